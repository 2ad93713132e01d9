/*
 * Plays Animation clips while Time.timeScale may be zero. A coroutine started by PlayAnimation
 * plays the clip, then on each frame it sets timeScale to 1, sends an Update message to the
 * animated object and restores the old scale. AppendToChildren adds this component to every
 * Animation in the object and its children and starts each one.
 */
using System.Collections;


using UnityEngine;


public class UnpausableAnimation : MonoBehaviour
{
	private Animation anim;

	private void Start()
	{
		this.anim = base.GetComponent<Animation>();
	}

	private void PlayAnimation(string clipName)
	{
		if (base.GetComponent<Animation>() != null)
		{
			base.StartCoroutine(this.delayAndThenPlayAnimation(clipName));
		}
	}

	public void AppendToChildren()
	{
		foreach (Animation recursively in base.gameObject.GetComponentsInChildren<Animation>())
		{
			recursively.gameObject.AddComponent<UnpausableAnimation>();
			recursively.Play();
		}
	}

	private IEnumerator delayAndThenPlayAnimation(string clipName)
	{
		this.anim.Play(clipName);
		while (this.anim.isPlaying)
		{
			float oldTimeScale = Time.timeScale;
			Time.timeScale = 1f;
			this.anim.gameObject.SendMessage("Update");
			Time.timeScale = oldTimeScale;
			yield return null;
		}
		yield break;
	}
}
