/*
 * Holds nine tk2dCameraAnchor references, one per screen region, and places objects against the
 * one selected by Location. An object is either parented under that anchor and given a local
 * offset, or moved once to the anchor's world position plus an offset without reparenting. The
 * prefab helpers instantiate first and then take the parenting route.
 */
using UnityEngine;

public class NinePointAnchor : MonoBehaviour
{
	public tk2dCameraAnchor upperLeft;
	public tk2dCameraAnchor upperCenter;
	public tk2dCameraAnchor upperRight;
	public tk2dCameraAnchor middleLeft;
	public tk2dCameraAnchor middleCenter;
	public tk2dCameraAnchor middleRight;
	public tk2dCameraAnchor lowerLeft;
	public tk2dCameraAnchor lowerCenter;
	public tk2dCameraAnchor lowerRight;

	public enum Location
	{
		UpperLeft,   UpperCenter,  UpperRight,
		MiddleLeft,  MiddleCenter, MiddleRight,
		LowerLeft,   LowerCenter,  LowerRight
	}

	public GameObject InstantiateAndAnchorPrefab(string prefabPath, Location anchorLocation, Vector3 offset)
	{
		// Resources.Load takes a path relative to a Resources folder; the instance starts at the
		// world origin before it is parented.
		GameObject newGameObject = Instantiate(Resources.Load(prefabPath) as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
		SetParent(newGameObject, anchorLocation);
		// Runs after SetParent so the offset is local to the anchor; if the chosen anchor field is
		// unassigned, the object stays unparented and the offset becomes its world position.
		Position(newGameObject, offset);
		return newGameObject;
	}

	public GameObject InstantiateAndAnchorPrefab(GameObject prefab, Location anchorLocation, Vector3 offset)
	{
		GameObject newGameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		SetParent(newGameObject, anchorLocation);	
		Position(newGameObject, offset);
		return newGameObject;
	}
	
	public void AnchorPrefab(GameObject prefab, Location anchorLocation, Vector3 offset)
	{
		SetParent(prefab, anchorLocation);
		Position(prefab, offset);
	}
	
	public void Position(GameObject go, Vector3 offset)
	{
		if (go == null)
		{
			return;
		}
			
		go.transform.localPosition = offset;
	}
	
	public void SetParent(GameObject prefab, Location anchorLocation) 
	{
		if(prefab != null)
		{
			tk2dCameraAnchor cameraAnchor = null;
			
			switch (anchorLocation)
			{
				case Location.UpperLeft:	cameraAnchor = upperLeft;	break;	
				case Location.UpperCenter:	cameraAnchor = upperCenter;	break;
				case Location.UpperRight:	cameraAnchor = upperRight;	break;
				case Location.MiddleLeft:	cameraAnchor = middleLeft;	break;
				case Location.MiddleCenter:	cameraAnchor = middleCenter;break;
				case Location.MiddleRight:	cameraAnchor = middleRight;	break;
				case Location.LowerLeft:	cameraAnchor = lowerLeft;	break;
				case Location.LowerCenter:	cameraAnchor = lowerCenter;	break;
				case Location.LowerRight:	cameraAnchor = lowerRight;	break;
			}
			
			// An unassigned anchor leaves the object's current parent unchanged; assigning
			// transform.parent keeps the world position, which Position then overrides.
			if (cameraAnchor != null)
			{
				prefab.transform.parent = cameraAnchor.transform;
			}
		}
	}

	public void AnchorWithoutParenting(GameObject prefab, Location anchorLocation, Vector3 offset, bool keepZPos=false) 
	{
		if(prefab != null)
		{
			tk2dCameraAnchor cameraAnchor = null;
			
			switch (anchorLocation)
			{
				case Location.UpperLeft:	cameraAnchor = upperLeft;	break;	
				case Location.UpperCenter:	cameraAnchor = upperCenter;	break;
				case Location.UpperRight:	cameraAnchor = upperRight;	break;
				case Location.MiddleLeft:	cameraAnchor = middleLeft;	break;
				case Location.MiddleCenter:	cameraAnchor = middleCenter;break;
				case Location.MiddleRight:	cameraAnchor = middleRight;	break;
				case Location.LowerLeft:	cameraAnchor = lowerLeft;	break;
				case Location.LowerCenter:	cameraAnchor = lowerCenter;	break;
				case Location.LowerRight:	cameraAnchor = lowerRight;	break;
			}
			
			// Copies the anchor position once, so the object does not follow later anchor moves.
			// For example, anchor (10,5,0), offset (1,1,3) and an object z of -2 give (11,6,-2)
			// with keepZPos and (11,6,3) without it.
			if (cameraAnchor != null)
			{
				if (keepZPos == true)
					prefab.transform.position = new Vector3(cameraAnchor.transform.position.x + offset.x, cameraAnchor.transform.position.y + offset.y, prefab.transform.position.z);
				else
					prefab.transform.position = cameraAnchor.transform.position + offset;
			}
		}
	}
}
