/*
 * Pulses a tk2dSprite's alpha through a sine wave; 0.5 ± 0.65 swings alpha between -0.15 and 1.15.
 */
using UnityEngine;
using System; 

public class SpriteGlow : MonoBehaviour 
{
    public int index; 
    private tk2dSprite sprite; 
        
	void Start ()
    {
        sprite = GetComponent<tk2dSprite>(); 
	}
	
	void Update ()
    {
        if(sprite != null) 
        {
            sprite.color = new Color(1f, 1f, 1f, (float)Math.Sin(Time.time*3f) * 0.65f + 0.5f);
        }
	}
}
