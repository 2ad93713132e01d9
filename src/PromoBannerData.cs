/*
 * Scriptable data for promo banner groups, each holding an id, subtitle text and a sprite with a
 * local position and scale. build copies the placement of an existing icon in a banner into the
 * group. apply and applyEditor replace that icon with a new SpriteRenderer object that uses the
 * stored sprite and placement. findObjectOrSelf is the depth-first search all three use to locate
 * the icon.
 */
using UnityEngine;

public class PromoBannerData : ScriptableObject
{
	public PromoBannerGroup[] groups;
}

[System.Serializable]

public class PromoBannerGroup : ScriptableObject
{
	public string id;
	
	public string SubTitleText;
	public Sprite spriteImage;
	public Vector3 spritePosition = new Vector3(0, 0, 0);
	public Vector3 spriteScale = new Vector3(1, 1, 1);
	
	/// <summary>
	/// Searches from the topmost ancestor of root rather than root itself, and copies the local
	/// placement of the first icon found. Returns true in every case.
	/// </summary>
	public bool build(Transform root)
	{
		if(root != null)
		{
			PSLog.LogWarning("Promo Banner BUILD not yet entirely supported.");
			
			if(root != null)
			{
				Transform iconTransform = findObjectOrSelf(root.root, "Icon");
				
				if(iconTransform != null)
				{
					spritePosition = iconTransform.localPosition;
					spriteScale = iconTransform.localScale;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Hides the first matching icon and adds a sibling named Icon with the stored sprite, position
	/// and scale. With no sprite, the old icon simply stays hidden. Returns true in every case.
	/// </summary>
	public bool apply(Transform root)
	{
		if(root != null)
		{
			//Set the icon
			Transform iconTransform = findObjectOrSelf(root, "Icon");
			
			Transform iconParent = root;
			
			if(iconTransform != null)
			{
				iconParent = iconTransform.parent;
				iconTransform.gameObject.SetActive(false);
			}
			
			if(spriteImage != null)
			{
				GameObject iconObj = new GameObject();
				iconObj.transform.parent = iconParent;
				iconObj.name = "Icon";
				iconObj.layer = iconObj.transform.parent.gameObject.layer;
				
				SpriteRenderer renderer = iconObj.AddComponent<SpriteRenderer>();
				renderer.sprite = spriteImage;
				
				iconObj.transform.localPosition = spritePosition;
				iconObj.transform.localScale = spriteScale;
			}
		}
		return true;
	}
	
	/// <summary>
	/// With a null root, it instantiates the banner prefab from Resources and anchors it to the
	/// main camera's lower center, 44 pixels up. The old icon is destroyed rather than hidden, and
	/// a new icon is created even when spriteImage is null.
	/// </summary>
	public bool applyEditor(Transform root)
	{
		if ( root == null )
		{
			GameObject prefab = Resources.Load("Bundles/main/prefabs/widgets/PromoBanner") as GameObject;
			GameObject banner = GameObject.Instantiate(prefab) as GameObject;
			banner.AddComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main;
			banner.GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.LowerCenter;
			banner.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(0, 44);
			banner.AddComponent<AutoAnchor>().cameraChoice = AutoAnchor.CameraChoice.Main;
			root = banner.transform;
		}

		if(root != null)
		{
			//Set the icon
			Transform iconTransform = findObjectOrSelf(root.root, "Icon");
			
			Transform iconParent = root;
			
			if(iconTransform != null)
			{
				iconParent = iconTransform.parent;
				GameObject.DestroyImmediate(iconTransform.gameObject);
			}
			
			GameObject iconObj = new GameObject();
			iconObj.transform.parent = iconParent;
			iconObj.name = "Icon";
			iconObj.layer = iconObj.transform.parent.gameObject.layer;
			
			SpriteRenderer renderer = iconObj.AddComponent<SpriteRenderer>();
			renderer.sprite = spriteImage;
			
			iconObj.transform.localPosition = spritePosition;
			iconObj.transform.localScale = spriteScale;
		}

		return true;
	}

	/// <summary>
	/// Pre-order depth-first search that tests the node itself before its children and matches by
	/// substring, so a node named "IconFrame" also matches "Icon". Returns null when nothing
	/// matches.
	/// </summary>
	public Transform findObjectOrSelf(Transform root, string obj)
	{
		if(root.name.Contains(obj))
		{
			return root;
		}
		
		for(int i = 0; i < root.childCount; i++)
		{
			Transform t = findObjectOrSelf(root.GetChild(i), obj);
			
			if(t != null)
			{
				return t;
			}
		}
		
		return null;
	}
}
