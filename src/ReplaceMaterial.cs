/*
 * On Start, puts replaceWith on this object's Renderer as its material.
 */
using UnityEngine;

public class ReplaceMaterial : MonoBehaviour
{
    public Material replaceWith;
	
	void Start ()
    {
        gameObject.GetComponent<Renderer>().material = replaceWith;
    }
}
