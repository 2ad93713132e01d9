using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static helpers for building, parenting and querying scene objects; every method is stateless and
/// must run on the Unity main thread.
/// </summary>
public class GameObjectUtils
{
	public enum CameraChoiceEnum{DontAutoSet = 0, Main, SubView}

	private const string nullComponentError = "GameObject {0} couldn't find component at name: {1}, please check that it's correct!";

	// Used to set the "y" position of a child object instead of replacing it in a simple way
	public static GameObject AddNewChild(GameObject parent, string gameObjectName, Vector3? offset = null, Vector3? scale = null)
	{
		GameObject newObj = new GameObject(gameObjectName);

		return AddExistingChild(parent, newObj, offset, scale);
	}

	public static GameObject AddNewChild(GameObject parent, GameObject prefab, Vector3? offset = null, Vector3? scale = null)
	{
		GameObject child = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

		return AddExistingChild(parent, child, offset, scale);
	}
	
	public static GameObject AddNewChildAndPositionRelative(GameObject parent, GameObject prefab)
	{
		Vector3 childLocalPosition = prefab.transform.localPosition;
		Quaternion childLocalRotation = prefab.transform.localRotation;
		Vector3 childLocalScale = prefab.transform.localScale;

		// Instantiate without a parent resets nothing, but parenting via transform.parent keeps
		// world position, so the prefab's local values are captured first and reapplied after
		// parenting.
		GameObject childObject = Object.Instantiate(prefab) as GameObject;		// This will maintain the "relative position" of children

		RectTransform rectTransform = childObject.GetComponent<RectTransform>();
		if(rectTransform == null)
		{
			childObject.transform.parent = parent.transform;
		}
		else
		{
			// RectTransforms are parented with worldPositionStays false so UI layout is not skewed
			// by the parent's scale.
			rectTransform.SetParent(parent.transform, false);
		}

		// Restoring after parenting makes the child sit at the prefab's local offset, rotation and
		// scale under the new parent.
		childObject.transform.localPosition = childLocalPosition;
		childObject.transform.localRotation = childLocalRotation;
		childObject.transform.localScale = childLocalScale;

		return childObject;
	}

	public static T AddNewChildWithComponent<T>(GameObject parent, string objectName, Vector3? offset = null, Vector3? scale = null) where T : MonoBehaviour
	{
		GameObject child = new GameObject(objectName);
		// The component is added before parenting, so its Awake runs while the object still has no
		// parent.
		T component = child.AddComponent<T>();
		
		AddExistingChild(parent, child, offset, scale);

		return component;
	}

	public static GameObject InstantiateFromResourceBundle(string resourceBundleName, string assetPath)
	{
		GameObject newObject = null;

		GameObject assetPrefab = AssetBundleManager.GetAssetFromResourceBundle<GameObject>(resourceBundleName, assetPath);
		if(assetPrefab == null)
		{
			PSLog.LogError("[GameObjectUtils] InstantiateFromResourceBundle: Prefab assetPath[" + assetPath + "] in bundle[" + resourceBundleName + "] does not exist!");
		}
		else
		{
			// A null here is logged and returned; callers get null rather than an exception.
			newObject = Object.Instantiate(assetPrefab) as GameObject;
			if(newObject == null)
			{
				PSLog.LogError("[GameObjectUtils] InstantiateFromResourceBundle: Unable to instantiate prefab[" + assetPath + "]");
			}
		}

		return newObject;
	}

	public static GameObject InstantiateFromResourceBundle(string assetPath)
	{
		// The single-argument overloads always read from the bundle named "main".
		return InstantiateFromResourceBundle("main", assetPath);
	}

	public static T InstantiateFromResourceBundleWithComponent<T>(string resourceBundleName, string assetPath) where T : Component
	{
		GameObject go = InstantiateFromResourceBundle(resourceBundleName, assetPath);
		if(go != null)
		{
			return GetOrAddComponent<T>(go);
		}

		return null;
	}

	public static T InstantiateFromResourceBundleWithComponent<T>(string assetPath) where T : Component
	{
		return InstantiateFromResourceBundleWithComponent<T>("main", assetPath);
	}

	public static void InstantiateFromBundle(string bundleName, string assetPath, System.Action<GameObject> callback)
	{
		// The callback may run later, once the bundle is loaded; it is always invoked, with null
		// when the prefab is missing or fails to instantiate.
		AssetBundleManager.GetAssetFromBundle(bundleName, assetPath, delegate(GameObject prefab)
		{
			GameObject newObject = null;

			if(prefab == null)
			{
				// A null bundleName is reported as the main resource bundle.
				PSLog.LogError("[GameObjectUtils] InstantiateFromBundle: Prefab assetPath[" + assetPath + "] in " + (bundleName == null ? "resourceBundle[main]" : "bundle[" + bundleName + "]") + " does not exist!");
			}
			else
			{
				newObject = Object.Instantiate(prefab) as GameObject;
				if(newObject == null)
				{
					PSLog.LogError("[GameObjectUtils] InstantiateFromBundle: Unable to instantiate prefab[" + assetPath + "] in " + (bundleName == null ? "resourceBundle[main]" : "bundle[" + bundleName + "]"));
				}
			}

			callback(newObject);
		});
	}

	public static void InstantiateFromBundleWithComponent<T>(string bundleName, string assetPath, System.Action<T> callback) where T : Component
	{
		InstantiateFromBundle(bundleName, assetPath, (go =>
		{
			T t = null;

			if(go != null)
			{
				t = GetOrAddComponent<T>(go);
			}

			callback(t);
		}));
	}

	public static GameObject AddExistingChild(GameObject parent, GameObject go, Vector3? offset = null, Vector3? scale = null)
	{
		// Null input is logged and handed back unchanged, so callers still receive null rather
		// than an exception.
		if(go == null)
		{
			PSLog.LogError("[GameObjectUtils] AddExistingObjectAndPosition: Attempt to add null GameObject!");
			return go;
		}

		if(parent == null)
		{
			PSLog.LogError("[GameObjectUtils] AddExistingObjectAndPosition: Attempt to add gameObject[" + go + "] to null parent!");
			return go;
		}

		RectTransform rectTransform = go.GetComponent<RectTransform>();
		if(rectTransform == null)
		{
			go.transform.parent = parent.transform;
		}
		else
		{
			rectTransform.SetParent(parent.transform, false);
		}

		// Missing offset means the origin of the parent and missing scale means unit scale, so any
		// prior local transform is overwritten.
		go.transform.localPosition = offset.HasValue ? offset.Value : Vector3.zero;
		go.transform.localScale = scale.HasValue ? scale.Value : Vector3.one;

		return go;
	}

	/// <summary>
	/// Gets the GameObject from the parent at the childPath location. This should only be used as a helper method
	/// during one-time initializations (i.e. not during real-time gameplay or in an Update loop).
	/// </summary>
	/// <param name="parent">The parent GameObject to get the child GameObject from.</param>
	/// <param name="childPath">The path to the child GameObject relative to the parent's Transform.</param>
	public static GameObject GetChild(GameObject parent, string childPath)
	{
		GameObject child = null;

		if(parent == null)
		{
			PSLog.LogError("[GameObjectUtils] GetChildGameObjectByName: Can't get child GameObject at path[" + childPath + "] because provided parent GameObject is NULL!");
			return child;
		}

		// FindChild accepts a slash-separated path but only follows it literally; it does not
		// search deeper levels by name.
		Transform childTransform = parent.transform.FindChild(childPath);
		
		if(childTransform != null)
		{
			child = childTransform.gameObject;
		}

		return child;
	}

	public static List<Transform> FetchAllTransformChildren(Transform tran)
	{
		List<Transform> results = new List<Transform>();
		// The root is included in the result, so the list is never empty and SetActiveRecursively
		// also toggles the root.
		results.Add(tran);

		foreach(Transform child in tran)
		{
			results.AddRange(FetchAllTransformChildren(child));
		}
		return results;
	}

	public static GameObject FindChildRecursive(GameObject parent, string name)
	{
		// Depth-first: a match deep in an earlier sibling wins over a later direct child. The
		// parent itself is never compared.
		foreach(Transform tran in parent.transform)
		{
			if(tran.name == name)
				return tran.gameObject;

			GameObject go = FindChildRecursive(tran.gameObject, name);
			if(go != null)
				return go;
		}
		return null;
	}

	/// <summary>
	/// Gets a component from a GameObject or adds a new instance of that component type if
	/// that GameObject does not already have a component of that type attached to it.
	/// </summary>
	/// <param name="go">GameObject to get the component from.</param>
	public static T GetOrAddComponent<T>(GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();

		if(component == null)
		{
			component = go.AddComponent<T>();
		}

		return component;
	}

	/// <summary>
	/// Attempts to find the child GameObject at the childPath relative to the parent GameObject
	/// and get its component of type as defined in the templated class. This method does not recurse
	/// any further down the hierarchy in its search.
	/// </summary>
	/// <param name="parent">The parent GameObject to find the child GameObject and its component type under.</param>
	/// <param name="childPath">The path to the child GameObject relative to the parent's Transform.</param>
	/// <see cref="GetChild"/>
	public static T GetChildComponent<T>(GameObject parent, string childPath) where T : Component
	{
		T childComponent = null;
		GameObject child = GetChild(parent, childPath);

		if(child != null)
		{	
			childComponent = child.GetComponent<T>();
			if(childComponent != null)
			{
				return childComponent;
			}
		}

		// Reached both when the child is missing and when it lacks the component; GetChild may
		// already have logged a null parent.
		PSLog.LogError("[GameObjectUtils] GetComponentInHierarchy: Failed to retrieve component of type["
		               + typeof(T) + "] from child at path[" + childPath + "] under parent gameObject[" + parent + "]");

		return null;
	}

	public static List<T> GetAllComponentsInChildren<T>(GameObject target) where T : Component
	{
		List<T> results = new List<T>();

		T c = target.GetComponent<T>();
		if(c != null)
			results.Add(c);

		foreach(Transform tran in target.transform)
		{
			results.AddRange(GetAllComponentsInChildren<T>(tran.gameObject));
		}

		return results;
	}

	public static void ResetGameObject(GameObject go)
	{
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localEulerAngles = Vector3.zero;
	}

	public static void SetActiveRecursively(Transform t, bool active)
	{
		List<Transform> all = FetchAllTransformChildren(t);
		
		foreach(Transform tran in all)
		{
			tran.gameObject.SetActive(active);
		}
	}

	public static void SetLayerRecursively(GameObject obj, int layer)
	{
		if(obj == null)
			return;
		
		obj.layer = layer;
		
		foreach(Transform tran in obj.transform)
		{			
			if(tran == null)
				continue;

			SetLayerRecursively(tran.gameObject, layer);
		}
	}
	
	public static Camera FindViewCamera(GameObject gameObj, GameObjectUtils.CameraChoiceEnum cameraChoiceEnum)
	{
		Camera ret = null;
		
		switch(cameraChoiceEnum)
		{
		case GameObjectUtils.CameraChoiceEnum.Main:
			ret = CameraManager.GetInstance().GetMainCamera();
			break;
		case GameObjectUtils.CameraChoiceEnum.SubView:
			ret = CameraManager.GetInstance().GetSubViewCamera();
			break;
		case GameObjectUtils.CameraChoiceEnum.DontAutoSet:
			Transform t = gameObj.transform;
			// Walks up from the object itself to the nearest ancestor holding a Camera, falling
			// back to the main camera when none exists.
			while(t && t.GetComponent<Camera>() == null)
			{
				t = t.parent;
			}
			
			if(t && t.GetComponent<Camera>() != null)
			{
				ret = t.GetComponent<Camera>();
			}
			if(ret == null)
			{
				return CameraManager.GetInstance().GetMainCamera();
			}
			break;
		}
		
		return ret;
	}

	public static void AddBoxCollider(GameObject objectToAddTo)
	{
		BoxCollider collider = objectToAddTo.AddComponent<BoxCollider>();
		
		// Bounds come back in the object's local space, which matches what BoxCollider.center and
		// size expect.
		Bounds bound = GetGameObjectBounds(objectToAddTo);
		
		collider.center = bound.center;
		collider.size = bound.size;
	}

	public static Rect GetScreenRenderRect(GameObject objectToSize)
	{
		// Seeds at the int extremes so the first non-empty renderer always replaces them.
		Vector3 leftBot = new Vector3(int.MaxValue, int.MaxValue, 0);
		Vector3 rightTop = new Vector3(int.MinValue, int.MinValue, 0);

		Renderer[] renderers = objectToSize.GetComponentsInChildren<Renderer>();

		if(renderers.Length == 0)
		{
			PSLog.LogWarning("GameObjectUtils::GetScreenRenderRect() - Trying to get the render rect of a game object with no Renderer components! Object name is \"" + objectToSize.name + "\".");
			return new Rect();
		}

		for(int i = 0; i < renderers.Length; i++)
		{
			Bounds bound = renderers[i].bounds;

			// Zero-sized renderers are skipped; if all are, the seeds survive and the rect is
			// meaningless.
			if(bound.size == Vector3.zero)
				continue;

			if(bound.center.x - bound.size.x / 2.0f < leftBot.x)
			{
				leftBot.x = bound.center.x - bound.size.x / 2;
			}	
			if(bound.center.x + bound.size.x / 2.0f > rightTop.x)
			{
				rightTop.x = bound.center.x + bound.size.x / 2;
			}	
			if(bound.center.y - bound.size.y / 2.0f < leftBot.y)
			{
				leftBot.y = bound.center.y - bound.size.y / 2;
			}	
			if(bound.center.y + bound.size.y / 2.0f > rightTop.y)
			{
				rightTop.y = bound.center.y + bound.size.y / 2;
			}
		}
		
		// Convert to screen coords
		leftBot = Camera.main.WorldToScreenPoint(leftBot);
		rightTop = Camera.main.WorldToScreenPoint(rightTop);
		
		float height = (rightTop.y - leftBot.y);
		// WorldToScreenPoint has y up from the bottom; flipping gives a GUI-style rect with y down
		// from the top. E.g. Screen.height 800, bottom at 100, height 50 gives y 650.
		return new Rect(leftBot.x, Screen.height - leftBot.y - height, (rightTop.x - leftBot.x), height);
	}

	public static Bounds GetObjectScreenRenderBounds(GameObject objectToSize)
	{
		Rect r = GetScreenRenderRect(objectToSize);
		float width = r.xMax - r.xMin;
		float height = r.yMax - r.yMin;
		float halfWidth = width / 2;
		float halfHeight = height / 2;
		
		return (new Bounds(new Vector3(r.xMin + halfWidth, r.yMin + halfHeight), new Vector3(width, height)));
	}

	public static bool ScreenOverlapsBox(Bounds bounds)
	{
		float widthOver2 = Screen.width / 2f;
		float heightOver2 = Screen.height / 2f;
		// A rect from (0,0) to (Screen.width, Screen.height); any overlap with the object's screen
		// box counts as visible.
		Bounds screen = new Bounds(new Vector3(widthOver2, heightOver2), new Vector3(Screen.width, Screen.height));
		
		if(screen.Intersects(bounds))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public static bool IsVisible(GameObject objectToCheck)
	{
		return ScreenOverlapsBox(GetObjectScreenRenderBounds(objectToCheck));
	}
	
	public static Bounds GetGameObjectBounds (GameObject objectToSize, List<string> ignoreList = null)
	{
		Bounds results = new Bounds();

		Vector2 leftBot = new Vector2(int.MaxValue, int.MaxValue);
		Vector2 rightTop = new Vector2(int.MinValue, int.MinValue);

		List<Renderer> renderers = new List<Renderer>(objectToSize.GetComponentsInChildren<Renderer>());
		
		if(ignoreList != null)
		{
			foreach(string ignoreName in ignoreList)
			{
				// Ignored names are direct children only (with the optional "NP-" prefix); their
				// whole subtrees are removed from the renderer list.
				GameObject go = GetChildGameObjectByName(objectToSize, ignoreName);
				if (null != go)
				{	
					Renderer[] renderersInGO = go.GetComponentsInChildren<Renderer>();
					
					foreach(Renderer rend in renderersInGO)
					{
						renderers.Remove(rend);
					}
				}
			}
		}

		// Return a size of 0 if no renderers were found
		if(renderers.Count == 0)
		{
			PSLog.LogError("GameObjectUtils::GetGameObjectBounds() - Trying to get the bounds of a game object with no Renderer components!");
			return results;
		}
		
		for(int i = 0; i < renderers.Count; i++)
		{
			Bounds bound = renderers[i].bounds;

			if (bound.center.x - bound.size.x / 2.0f < leftBot.x)
			{
				leftBot.x = bound.center.x - bound.size.x / 2;
			}	
			if (bound.center.x + bound.size.x / 2.0f > rightTop.x)
			{
				rightTop.x = bound.center.x + bound.size.x / 2;
			}	
			if (bound.center.y - bound.size.y / 2.0f < leftBot.y)
			{
				leftBot.y = bound.center.y - bound.size.y / 2;
			}	
			if (bound.center.y + bound.size.y / 2.0f > rightTop.y)
			{
				rightTop.y = bound.center.y + bound.size.y / 2;
			}			
		}

		Vector3 extents = new Vector3(0,0,0);
		extents.x = ((rightTop.x - leftBot.x) / 2);			
		extents.y = ((rightTop.y - leftBot.y) / 2);		
		
		Vector3 center = new Vector3(0,0,0);
		// The world-space centre, e.g. leftBot.x 2 with extent 3 gives centre 5.
		center.x = (leftBot.x + (extents.x));			
		center.y = (leftBot.y + (extents.y));		
		
		// The centre is moved into the object's local space and z dropped, since only the 2D
		// footprint is used.
		center = objectToSize.transform.InverseTransformPoint(center);
		center.z = 0;
		
		// Extents are divided by local scale only, so a scaled parent above this object is not
		// accounted for; a zero scale gives infinity.
		extents.x *= 1.0f / objectToSize.transform.localScale.x;
		extents.y *= 1.0f / objectToSize.transform.localScale.y;
		
		results.center = center;		
		results.extents = extents;
		
		return results;
	}

	public static GameObject GetObjectInHierarchy(GameObject parentObj, string parentName, string hierarchyPath)
	{
		GameObject child = null;
		
		child = GetChildGameObjectByName(parentObj, hierarchyPath);
		
		if(child == null)
		{
			PSLog.LogError(string.Format(nullComponentError, parentName, hierarchyPath));
		}
		
		return child;
	}

	public static T GetComponentInHierarchy<T>(GameObject parentObj, string parentName, string hierarchyPath) where T : MonoBehaviour
	{
		// get the child object
		GameObject child = GetObjectInHierarchy(parentObj, parentName, hierarchyPath);
		if(child != null)
		{
			return child.GetComponent<T> ();
		}
		
		PSLog.LogError("Failed to retrieve component of type: " + typeof(T) + " from object: " + parentName);
		
		return null;
	}
	
	/// <summary>
	/// Get a gameobject's direct child by name (does not recurse down the hierarchy)
	/// </summary>
	/// <param name="objectToSearch">A complete game object tree, search begins with direct children</param>
	/// <param name="childName">Name of an immediate child of objectToSearch</param>
	/// <returns>Matching gameobject if found, null otherwise</returns>
	public static GameObject GetChildGameObjectByName(GameObject objectToSearch, string childName)
	{
		if(objectToSearch == null)
		{
			PSLog.LogError("Can't get child gameobject, parent object is NULL!");
			return null;
		}
		GameObject result = null;
		
		Transform childTransform = objectToSearch.transform.FindChild(childName);
		if(null != childTransform)
		{
			result = childTransform.gameObject;
		}
		
		if(null == result)
		{
			// Tries the plain name first, then with "NP-" prefixed, so either asset naming
			// resolves.
			childTransform = objectToSearch.transform.FindChild("NP-" + childName); // allows the "NP-" prefix to be optional for graphics asset swapping
			if(null != childTransform)
			{
				result = childTransform.gameObject;
			}
		}
		
		return result;
	}
	
	public static GameObject AddAndPosition(GameObject prefab, GameObject target)
	{
		return AddAndPosition(prefab, target, Vector3.zero);
	}
	
	public static GameObject AddAndPosition(GameObject prefab, GameObject target, Vector3 offset)
	{
		if(prefab == null)
			return null;
		
		GameObject go = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		
		// transform.parent keeps the world position at origin; the offset then sets the local
		// position explicitly.
		go.transform.parent = target.gameObject.transform;
		go.transform.localPosition = offset;
		
		return go;
	}
	
	public static GameObject AddExistingObjectAndPosition(GameObject go, GameObject target, Vector3 offset)
	{
		go.transform.parent = target.gameObject.transform;
		go.transform.localPosition = offset;
		
		return go;
	}

	public static GameObject AddNewObjectAndPosition(GameObject target)
	{
		GameObject go = new GameObject();
		go.transform.parent = target.gameObject.transform; 
		// Sets world position, not local, so the new object sits exactly on the target even if the
		// target is scaled.
		go.transform.position = target.gameObject.transform.position;
		return go;
	}


	public static void TransformZLayerSort(Transform tran, int layer)
	{
		tk2dBaseSprite bs;
		
		// Z is compared against the parent's z, not the previous sibling's.
		float lastZ = tran.position.z;
		
		foreach(Transform t in tran)
		{
			bs = t.GetComponent<tk2dBaseSprite>();
			
			if(null == bs)
				continue;
			
			int newLayer = layer;
			if(lastZ < t.position.z)
			{
				newLayer++;
			}
			
			else if(lastZ > t.position.z)
			{
				newLayer--;
			}
			
			// Every sprite child receives newLayer, derived from its z; the recursion also uses
			// newLayer.
			bs.SortingOrder = newLayer;
			
			TransformZLayerSort(t, newLayer);
		}
	}

	public static void TransformZLayerExpensive(Transform tran, int layer)
	{
		List<Transform> all = FetchAllTransformChildren(tran);

		// Sorted ascending by z, then walked from the largest z down, so the farthest object gets
		// order 0 and nearer ones get higher counts.
		all.Sort(delegate(Transform x, Transform y) { 
			return x.position.z.CompareTo(y.position.z);
		});

		int count = 0;
		float compare = all[all.Count - 1].position.z;
		
		for(int i = all.Count - 1; i > -1; i--)
		{
			// Objects with equal z share one sorting order; the count only rises when z strictly
			// decreases.
			if(compare > all[i].position.z)
			{
				count++;
			}
			
			// A transform with both a sprite and a text mesh only has the sprite updated.
			tk2dBaseSprite b = all[i].GetComponent<tk2dBaseSprite>();
			
			if(null != b)
			{
				b.SortingOrder = count;
			}
			else
			{
				tk2dTextMesh txt = all[i].GetComponent<tk2dTextMesh>();
				if(null != txt)
				{
					txt.SortingOrder = count;
				}
			}
			
			compare = all[i].position.z;
		}
	}
	
	public static Transform FindRecursive(Transform tran, string name)
	{		
		foreach(Transform t in tran)
		{
			if(t.name == name)
				return t;

			Transform t2 = FindRecursive(t, name);
			if(t2 != null)
				return t2;
		}
		return null;
	}
	
	public static MonoType CreateChildObjectWithComponent<MonoType>(GameObject parent, string objectName) where MonoType : MonoBehaviour
	{
		// create the object
		GameObject go = new GameObject(objectName);
		MonoType typeComp = go.AddComponent<MonoType>();
		
		// parent the object if we have a parent
		if(parent != null)
		{
			go.transform.parent = parent.transform;
		}
		
		return typeComp;
	}


	#region Shader setter
	public static void setShader(GameObject go, string shader)
	{													
		if ( go.GetComponent<Renderer>() != null )
		{	
			// Accessing .material creates a per-renderer material instance; Shader.Find returns
			// null for an unknown name.
			go.GetComponent<Renderer>().material.shader = Shader.Find(shader);
		}
	}
	
	public static void setShaderRecursivly(GameObject go, string shader)
	{						
		setShader(go, shader);					
				
		for(int i = 0; i < go.transform.childCount; i++)
		{
			setShaderRecursivly (go.transform.GetChild (i).gameObject, shader);
		}		
	}
	#endregion

	// This function allows us to instantiate a prefab, but not trigger awake so any properties can be initialized first
	public static T BeforeAwakeInstantiate<T>(T unityObject, System.Action<T> beforeAwake = null) where T : UnityEngine.Object
	{
		// Attempt to get the game object
		GameObject unityObjectAsGameObject = unityObject as GameObject;
		// If the object could not be cast into a game object, then see if we can get the game object from a component
		Component unityObjectAsComponent = unityObject as Component;
		if (unityObjectAsGameObject == null && unityObjectAsComponent != null)
			unityObjectAsGameObject = unityObjectAsComponent.gameObject;
		bool wasActive = false;
		// If we managed to get a game object, then make it inactive before instantiation
		// This will cause the awake function to not be called immediately
		// If we try to call awake without this, the awake will fire instantly
		// Not sure why, but it seems to fire immediately after leaving this function, so the object no longer would be able to be initialized
		if (unityObjectAsGameObject != null)
		{
			wasActive = unityObjectAsGameObject.activeSelf;
			// Deactivating the source before Instantiate makes the copy inactive too, so its Awake
			// is deferred until beforeAwake has run.
			unityObjectAsGameObject.SetActive(false);
		}

		// Instantiate the Unity Object
		T instantiatedUnityObject = (T)UnityEngine.Object.Instantiate(unityObject);
		if (instantiatedUnityObject == null)
			throw new System.Exception("Failed to instantiate Object " + unityObject);

		if (beforeAwake != null)
			beforeAwake(instantiatedUnityObject);

		// Reactivate if necessary
		if (unityObjectAsGameObject != null)
			unityObjectAsGameObject.SetActive(wasActive);

		unityObjectAsGameObject = instantiatedUnityObject as GameObject;
		unityObjectAsComponent = instantiatedUnityObject as Component;
		if (unityObjectAsGameObject == null && unityObjectAsComponent != null)
			unityObjectAsGameObject = unityObjectAsComponent.gameObject;
		if (unityObjectAsGameObject != null)
			unityObjectAsGameObject.SetActive(wasActive);

		return instantiatedUnityObject;
	}



	public static Transform findObjectOrSelf(Transform root, string obj)
	{
		// Substring match, checked on the root first, then depth-first through children.
		if (root.name.Contains(obj))
			return root;
		for (int i = 0; i < root.childCount; ++i)
		{
			Transform retVal = findObjectOrSelf(root.GetChild(i), obj);
			if (retVal != null)
				return retVal;
		}
		return null;
	}


}
