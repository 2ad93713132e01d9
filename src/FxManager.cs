/*
 * Groups managed effects by name, giving each group a child GameObject with its own FxCoroutainer
 * so that a whole group's coroutines can be stopped together. SpawnFX tags the effect with its
 * group and runner, then plays it with a callback that removes it when done; removing the last
 * effect destroys the group object. StopFXGroup ends every coroutine in a group, cleans up what
 * was still listed, and destroys the group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public delegate void fxCompleteCallback( IManagedFx fx);

#region IManagedFx
public interface IManagedFx
{
	string Group
	{
		get;
		set;
	}
	
	
	FxCoroutainer Coroutainer
	{
		get;
		set;
	}
	
	IEnumerator Play( fxCompleteCallback callback );
	
	IEnumerator CleanUp();
}
#endregion

public class FxManager : MonoBehaviour 
{	
	private IDictionary<string, GameObject> m_FxsList;
	
	private static FxManager m_instance = null;
	/// <summary>
	/// Made on a GameObject of its own when none exists, so SpawnFX has a transform; the
	/// constructor also makes the newest instance win.
	/// </summary>
	public static FxManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new GameObject("FxManager").AddComponent<FxManager>();
			}
			return m_instance;
		}
	}
	
	public FxManager()
	{
		m_FxsList = new Dictionary<string, GameObject >();
		m_instance = this;

	}
	
	/// <summary>
	/// Reuses the group object when the name is already known; otherwise a new one is parented at
	/// this manager's origin and registered.
	/// </summary>
	public Coroutine SpawnFX(IManagedFx fx, string group)
	{
		GameObject go = null;
		fx.Group = group;
		if (!m_FxsList.ContainsKey(group))
		{
			go = new GameObject();
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.name = "Fxgroup_" + group;
			go.AddComponent<FxCoroutainer>();	
			m_FxsList.Add(group, go);
		}
		else
		{
			go = m_FxsList[group];
		}
		
		// The completion callback finds the group by the effect's Group, so that group must still
		// be registered when Play calls back.
		return (fx.Coroutainer = go.GetComponent<FxCoroutainer>()).PlayFX(fx , delegate( IManagedFx completedFX){
			
			
			FxCoroutainer coroutainer = m_FxsList[completedFX.Group].GetComponent<FxCoroutainer>();
			coroutainer.StartCoroutine(RemoveFX(completedFX));
		});
	}
	public bool FXGroupIsRunning(string group)
	{
		if (!m_FxsList.ContainsKey(group))
		{
			return false;
		}
		return true;
	}
	
	public IEnumerator StopFXGroup(string group)
	{
		if (!m_FxsList.ContainsKey(group))
		{
			yield break;
		}
		
		GameObject fxGroup = m_FxsList[group];
	
		FxCoroutainer cor = fxGroup.GetComponent<FxCoroutainer>();		
		cor.StopAllCoroutines();
		yield return null;
		if (cor!= null)
		{
			yield return cor.StartCoroutine(cor.CleanUp());
		}
		yield return null;
		
		
		m_FxsList.Remove(group);
		Destroy(fxGroup);
		
	}
	
	public IEnumerator RemoveFX(IManagedFx fx)
	{
		GameObject fxObj = m_FxsList[fx.Group];
		FxCoroutainer cor = fxObj.GetComponent<FxCoroutainer>();
		cor.RemoveFX(fx);
		
		yield return cor.StartCoroutine(fx.CleanUp());
		yield return null;
		if (cor.FXsPlaying == 0)
		{
			m_FxsList.Remove(fx.Group);
			Destroy(fxObj);
		}

	}
	
}
