/*
 * Runs the managed effects of one group as coroutines on this component and tracks which are still
 * playing; CleanUp waits on each effect's own CleanUp in turn, then starts a new empty list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FxCoroutainer : MonoBehaviour 
{
	private List<IManagedFx> m_FxsPlaying = new List<IManagedFx>();
	public int FXsPlaying
	{
		get { return m_FxsPlaying.Count;}
	}
	
	public void RemoveFX(IManagedFx fx)
	{
		m_FxsPlaying.Remove(fx);
	}
	
	public IEnumerator CleanUp()
	{
		foreach(IManagedFx fx in m_FxsPlaying)
		{
			yield return StartCoroutine( fx.CleanUp());
		}
		m_FxsPlaying = new List<IManagedFx>();
	}
	
	public Coroutine PlayFX(IManagedFx fx, fxCompleteCallback callback)
	{
		m_FxsPlaying.Add(fx);
		return StartCoroutine(fx.Play(callback));
	}
}
