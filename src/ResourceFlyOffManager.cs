/*
 * Spawns resource fly-off icons that travel to the matching meter. CreateResourceFlyOff loads the
 * prefab for the type, instantiates it at the starting transform's world position, reparents it
 * under the meter target's parent and attaches ResourceFlyOffAnimation with the target's local
 * position, which drives the flight and cleanup. ResourceFlyoffMultiples repeats this with a short
 * stagger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceFlyOffManager : Manager
{
	public enum ResourceFlyOffType
	{
		Chip,
		Loyalty,
		Xp,
		Token
	}

	private static ResourceFlyOffManager instance;
	
	public static ResourceFlyOffManager GetInstance()
	{
		return GetInstance<ResourceFlyOffManager>(ref instance);
	}
	
	/// <summary>
	/// Must be run with StartCoroutine; icons spawn 0.05 seconds apart, so a count of 10 spreads
	/// over about half a second, and a count of zero or less spawns none.
	/// </summary>
	public IEnumerator ResourceFlyoffMultiples(Transform startingTransform, ResourceFlyOffType resourceType, int flyoffCount)
	{
		for (int i = 0; i < flyoffCount; i++)
		{
			CreateResourceFlyOff(startingTransform, resourceType);
			yield return new WaitForSeconds(0.05f);
		}
	}

	public void CreateResourceFlyOff(Transform startingTransform, ResourceFlyOffType resourceType)
	{
		GameObject prefab = null;
		Transform bezierTransform;
		Transform bezierParent = null;
		Vector3 bezierTargetPosition = Vector3.zero;

		switch (resourceType)
		{
			case ResourceFlyOffType.Chip :
				prefab = Resources.Load("Prefabs/Widgets/ChipFlyoff") as GameObject;
				bezierTransform = ChipMeter.instance.GetBezierTarget().transform;
				bezierParent = bezierTransform.parent;
				bezierTargetPosition = bezierTransform.localPosition;
				break;
			case ResourceFlyOffType.Loyalty :
				prefab = Resources.Load("Prefabs/Widgets/LoyaltyFlyoff") as GameObject;
				bezierTransform = LoyaltyMeter.instance.GetBezierTarget().transform;
				bezierParent = bezierTransform.parent;
				bezierTargetPosition = bezierTransform.localPosition;
				break;
			case ResourceFlyOffType.Token :
				prefab = Resources.Load("Prefabs/Widgets/TokenFlyoff") as GameObject;
				bezierTransform = TokenMeter.instance.GetBezierTarget().transform;
				bezierParent = bezierTransform.parent;
				bezierTargetPosition = bezierTransform.localPosition;
				break;
			case ResourceFlyOffType.Xp :
				prefab = Resources.Load("Prefabs/Widgets/XPFlyoff") as GameObject;
				bezierTransform = XPMeter.instance.GetBezierTarget().transform;
				bezierParent = bezierTransform.parent;
				bezierTargetPosition = bezierTransform.localPosition;
				break;
			default:
				// Reached only for a value outside the enum; prefab stays null so nothing is
				// spawned.
				PSLog.LogError(this, "Resource type[" + resourceType + "] not handled in ResourceFlyOffManager", true, false);
				break;
		}

		// Resources.Load yields null for a missing path, which also skips spawning.
		if (prefab != null)
		{
			var newFlyoff = Instantiate(prefab, startingTransform.position, Quaternion.identity) as GameObject;
			// Setting parent keeps the world position, so the icon's local coordinates become
			// relative to the meter's parent, the same space as bezierTargetPosition.
			newFlyoff.transform.parent = bezierParent;
			// Only z is forced to -1; x and y keep the converted start point.
			newFlyoff.transform.localPosition = new Vector3(newFlyoff.transform.localPosition.x, newFlyoff.transform.localPosition.y, -1);
			ResourceFlyOffAnimation scriptToMove = newFlyoff.AddComponent<ResourceFlyOffAnimation>();
			scriptToMove.targetPosition = bezierTargetPosition;
			scriptToMove.flyOffType = resourceType;
		}
	}
}
