/*
 * Activates a target object once delay seconds have accumulated and plays an optional sound once.
 * Clearing sfxBundle afterwards stops the sound repeating, while activation is reapplied every
 * frame.
 */
using UnityEngine;

public class DelayedActivation : MonoBehaviour {


	public GameObject activateThis;
	public float delay = 2.0f;
	private float delaytime = 0.0f;
	public string sfxBundle;
	public string sfxToPlayEffect;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		delaytime += Time.deltaTime;
		if(delaytime>delay)
		{
			activateThis.gameObject.SetActive (true);
			if (sfxBundle != null)
			{    
				if (sfxBundle != string.Empty)
				{

				  SoundManager.GetInstance().PlaySoundEffect(sfxBundle, sfxToPlayEffect, 0.5f, 0f, false);
				}
                 
				sfxBundle = null;
			}
		}
	}
}
