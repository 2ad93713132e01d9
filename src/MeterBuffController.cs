/*
 * Slides buff bars on a meter in and out of view. Each buff is found by name under this object,
 * such as DoubleXP/BarObject with an Icon child. Showing activates the bar's parent, turns on its
 * effects and tweens the bar from the origin back to its laid-out position. HideBuff reverses this
 * with a tween and HideBuffImmediate does it without one. A shared flag drops any request that
 * arrives while a tween is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MeterBuffController : MonoBehaviour
{
	/// <summary>
	/// Activate effects turned on by ShowBuff; OnDisable switches them off and empties the list.
	/// </summary>
	protected List<GameObject> buffEffectsToDeactivate = new List<GameObject>();

	public enum BuffTypes
	{
		DoubleXP
	}

	/// <summary>
	/// Set for the length of a show or hide tween; while it is true, requests return at once and
	/// are dropped rather than queued.
	/// </summary>
	private bool movingBuffIntoPlace = false;

	protected virtual void Start() 
	{
	
	}

	protected virtual void Update() 
	{

	}

	void OnDisable(){
		foreach(GameObject effect in buffEffectsToDeactivate){
			effect.SetActive(false);
		}

		buffEffectsToDeactivate.Clear();
	}

	public virtual IEnumerator ShowBuff(BuffTypes buff,  bool activateBuff = true)
	{
		if (movingBuffIntoPlace)
		{
			yield break;
		}


		float moveTime = 0.15f;

		GameObject BuffObject = null;
		string Path = buff.ToString() + "/BarObject";
		BuffObject = GameObjectUtils.GetChildGameObjectByName(this.gameObject, Path);

		if(BuffObject == null)
		{
			PSLog.LogWarning("VIPMeter: BuffType: " + buff.ToString() + " not implemented for this project!");
			yield break;
		}
		
		// don't trigger effects the second time around
		if(BuffObject.transform.parent.gameObject.activeInHierarchy){
			yield break;
		}

		// The bar's laid-out position is the tween target; the bar is moved to the origin, keeping
		// z, so it can slide back out.
		Vector3 showPosition = BuffObject.transform.localPosition;
		BuffObject.transform.localPosition = new Vector3(0, 0, showPosition.z);

		// we need the idle effect to show up before triggering the doublexpshownevent, some games perform checks for this.
		BuffObject.transform.parent.gameObject.SetActive(true);
		yield return new WaitForEndOfFrame();

		// Loaders are matched by cloned object name, ignoring case; if two share a name, the last
		// one wins.
		NestedPrefabLoader[] buffEffects = BuffObject.transform.parent.GetComponents<NestedPrefabLoader>();
	
		NestedPrefabLoader activateBuffObj = null;
		NestedPrefabLoader idleBuffObj = null;
		
		foreach(NestedPrefabLoader buffEffect in buffEffects){
			if(buffEffect.ClonedGameObjectName.ToLower() == "activate"){
				activateBuffObj = buffEffect;
			}
			else if(buffEffect.ClonedGameObjectName.ToLower() == "idle"){
				idleBuffObj = buffEffect;
			}
		}
		
		if(idleBuffObj != null && idleBuffObj.InstantiatedObject != null){
			idleBuffObj.InstantiatedObject.SetActive(true);
		}
		
		// The idle effect always turns on, and the activate effect only when activateBuff is true;
		// only the activate effect is tracked for OnDisable.
		if(activateBuff && activateBuffObj != null && activateBuffObj.InstantiatedObject != null){
			activateBuffObj.InstantiatedObject.SetActive(true);
			buffEffectsToDeactivate.Add(activateBuffObj.InstantiatedObject);
		}
		
		movingBuffIntoPlace = true;
		BuffObject.transform.localPositionTo(moveTime, showPosition, false).easeType = GoEaseType.ElasticIn;
		yield return new WaitForSeconds(moveTime);
		EventManager.OnDoubleXPBuffShown();
		movingBuffIntoPlace = false;
	}

	public virtual IEnumerator HideBuff(BuffTypes buff)
	{
		if(movingBuffIntoPlace)
		{
			yield break;
		}

		float moveTime = 0.25f; 

		GameObject BuffObject = null;
		string Path = buff.ToString() + "/BarObject";
		BuffObject = GameObjectUtils.GetChildGameObjectByName(this.gameObject, Path);

		if(BuffObject == null)
		{
			PSLog.LogWarning("VIPMeter: BuffType: " + buff.ToString() + " not implemented for this project!");
			yield break;
		}

		if(BuffObject.transform.parent.transform.gameObject.activeInHierarchy == false)
		{
			yield break;
		}

		movingBuffIntoPlace = true;
		
		// The hide event fires before the slide starts, whereas ShowBuff fires its event after the
		// slide.
		EventManager.OnDoubleXPBuffHide();

		Vector3 showPosition = BuffObject.transform.localPosition;
		BuffObject.transform.localPositionTo(moveTime, new Vector3(0, 0, showPosition.z), false).easeType = GoEaseType.Linear;
		// The icon stays hidden during the 0.25 s slide, so IsBuffShowing returns false for the
		// whole slide.
		ShowBuffIcon(false, buff);
		yield return new WaitForSeconds(moveTime);

		ShowBuffIcon(true, buff);
		BuffObject.transform.parent.gameObject.SetActive(false);
		// Restoring the laid-out position matters because ShowBuff reads the current localPosition
		// as its target.
		BuffObject.transform.localPosition = showPosition;

		movingBuffIntoPlace = false;
	}

	public virtual void HideBuffImmediate(BuffTypes buff)
	{
		if(movingBuffIntoPlace)
		{
			return;
		}

		GameObject BuffObject = null;
		string Path = buff.ToString() + "/BarObject";
		BuffObject = GameObjectUtils.GetChildGameObjectByName(this.gameObject, Path);

		if(BuffObject == null)
		{
			PSLog.LogWarning("VIPMeter: BuffType: " + buff.ToString() + " not implemented for this project!");
			return;
		}

		if(BuffObject.transform.parent.transform.gameObject.activeInHierarchy == false)
		{
			return;
		}

		// Same outcome as HideBuff, without the tween or the flag: the event fires, the parent is
		// deactivated and the bar is left at its laid-out position.
		EventManager.OnDoubleXPBuffHide();

		Vector3 showPosition = BuffObject.transform.localPosition;
		BuffObject.transform.localPosition = new Vector3(0, 0, showPosition.z);
		BuffObject.transform.parent.gameObject.SetActive(false);
		BuffObject.transform.localPosition = showPosition;
	}

	public virtual void ShowBuffIcon(bool showIcon, BuffTypes buff)
	{
		GameObject BuffIcon = null;
		string Path = buff.ToString() + "/BarObject/Icon";
		BuffIcon = GameObjectUtils.GetChildGameObjectByName(this.gameObject, Path);
		if(BuffIcon != null)
		{
			BuffIcon.SetActive(showIcon);
		}
	}

	public virtual GameObject GetBuffIcon(BuffTypes buff)
	{
		GameObject BuffIcon = null;
		string Path = buff.ToString() + "/BarObject/Icon";
		BuffIcon = GameObjectUtils.GetChildGameObjectByName(this.gameObject, Path);
		return BuffIcon;
	}

	public virtual bool IsBuffShowing(BuffTypes buff)
	{
		GameObject BuffIcon = null;
		string Path = buff.ToString() + "/BarObject/Icon";
		BuffIcon = GameObjectUtils.GetChildGameObjectByName(this.gameObject, Path);
		// Uses activeInHierarchy, so a hidden icon and an inactive buff parent both count as not
		// showing.
		return BuffIcon != null && BuffIcon.activeInHierarchy;
	}
}
