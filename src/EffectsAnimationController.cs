/*
 * Loops an Animator forever: after an optional start delay it repeatedly plays a random effect
 * sound with nameOfAnim, waits delayBetweenAnims, then plays a random idle sound, switches to
 * IdleState and waits 1 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectsAnimationController : MonoBehaviour
{
	public string nameOfAnim;
	public float startDelay;
	public float delayBetweenAnims;

	public string sfxBundle;
	public List<string> sfxToPlayEffect;
	public List<string> sfxToPlayIdle;

	// Use this for initialization
	void Start()
	{
		StartCoroutine(animationRepeat());	
	}

	IEnumerator animationRepeat()
	{
		Animator anim = gameObject.GetComponent<Animator>();
		if(startDelay > 0f)
		{
			// Disabled during the delay so the animator does not play before it.
			anim.enabled = false;
			yield return new WaitForSeconds(startDelay);
			anim.enabled = true;
		}
		else
		{
			anim.enabled = true;
		}

		while(true)
		{
			// Sounds play only with a bundle name and a non-empty list.
			if(sfxBundle != null && sfxToPlayEffect.Count > 0)
			{
				int rand = (int)(Random.value * sfxToPlayEffect.Count);
				SoundManager.GetInstance().PlaySoundEffect(sfxBundle, sfxToPlayEffect[rand]);
			}
			anim.Play(nameOfAnim);

			yield return new WaitForSeconds(delayBetweenAnims);
			if(sfxBundle != null && sfxToPlayIdle.Count > 0)
			{
				int rand = (int)(Random.value * sfxToPlayIdle.Count);
				SoundManager.GetInstance().PlaySoundEffect(sfxBundle, sfxToPlayIdle[rand]);
			}
			anim.Play("IdleState");	//currently animations don't last as long as the length

			yield return new WaitForSeconds(1f);
		}
	}
}
