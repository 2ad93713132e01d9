/*
 * Keeps a ParticleSystem advancing while Time.timeScale is zero. Start launches a coroutine that,
 * on each paused frame while the system is playing and within its duration, simulates one
 * TimeManager DeltaTime step including children without restarting, then calls Play. The loop ends
 * once the system stops playing. AppendToChildren adds this component to each ParticleSystem in
 * the object and its children and plays them.
 */
using System.Collections;


using UnityEngine;


public class UnpausableEffect : MonoBehaviour
{
	private ParticleSystem ps;

	private void Start()
	{
		this.ps = base.GetComponent<ParticleSystem>();
		if (this.ps != null)
		{
			base.StartCoroutine(this.delayAndThenPlayParticles());
		}
	}

	public void AppendToChildren()
	{
		foreach (ParticleSystem recursively in base.gameObject.GetComponentsInChildren<ParticleSystem>())
		{
			recursively.gameObject.AddComponent<UnpausableEffect>();
			recursively.Play();
		}
	}

	private IEnumerator delayAndThenPlayParticles()
	{
		for (;;)
		{
			if (Time.timeScale == 0f)
			{
				if (!this.ps.isPaused || !this.ps.isStopped)
				{
					if (this.ps.time <= this.ps.duration && this.ps.isPlaying)
					{
						this.ps.Simulate(TimeManager.GetInstance().DeltaTime, true, false);
						this.ps.Play(true);
					}
				}
			}
			if (!this.ps.isPlaying)
			{
				break;
			}
			yield return null;
		}
		yield return null;
		yield break;
	}
}
