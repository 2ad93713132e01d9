/*
 * Builds and controls a column of HUD items anchored to the middle-center of a SubViewController.
 * Each item is placed at x -150 and given a visible target at x 150. Initialize must run first,
 * because it sets the subview, the starting y and the item list that every other method uses. Each
 * add call instantiates a prefab or takes the given object, attaches a HUDItem with its position
 * targets, registers it with the subview, hooks an optional press action onto any ScalingButton
 * and records it. The show, hide and lookup methods later find items by name or component type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GameSidebarController : MonoBehaviour {

	private SubViewController subView;
	/// <summary>
	/// X and z an item sits at when first placed; visiblePosition is built from the VISIBLE pair
	/// instead.
	/// </summary>
	private const float SIDEITEM_HIDING_X = -150.0f;
	private const float SIDEITEM_HIDING_Z = -150.0f;
	private const float SIDEITEM_VISIBLE_X = 150.0f;
	private const float SIDEITEM_VISIBLE_Z = -225.0f;
	
	/// <summary>
	/// These are fields, not constants, because Initialize overwrites the start; slot n lies at
	/// start minus n times spacing.
	/// </summary>
	private float SIDE_ITEM_START_Y_POS = -355.0f;
	private float SIDE_ITEM_Y_SPACING = 275.0f;

	private List<HUDItem> sideItems;

	/// <summary>
	/// Y the next AddSideItem call uses; each call moves it down by one spacing.
	/// </summary>
	private float sideItemYPos = -355.0f;
	
	public GameSidebarController(){}

	/// <summary>
	/// Instantiates at the world origin and parents the copy under this object, keeping its world
	/// position. The explicit position assignment is what moves it onto this object.
	/// </summary>
	private GameObject AddAndPosition(GameObject prefab)		
	{
		GameObject prefabInstance = Instantiate(prefab, new Vector3(0.0f,0.0f,0.0f), Quaternion.identity) as GameObject;
		prefabInstance.transform.parent = gameObject.transform;
		prefabInstance.transform.position = gameObject.transform.position;
		return prefabInstance;
	}
	
	/// <summary>
	/// Must be called before any add, since it creates the list and sets the subview the adds rely
	/// on; it also resets the running y to StartingY.
	/// </summary>
	public void Initialize(SubViewController subView, float StartingY = -355.0f)
	{
		sideItemYPos = StartingY;
		SIDE_ITEM_START_Y_POS = StartingY;
		this.subView = subView;
		sideItems = new List<HUDItem>();
	}

    public GameObject AddSideItem(GameObject prefab, string itemName = "", System.Action itemPressedCallback = null)
    {
        // The hiding x and z, together with the current running y, are passed as the offset from
        // the middle-center anchor.
        GameObject pref = subView.InstantiateAndAnchorPrefab(prefab,
            NinePointAnchor.Location.MiddleCenter, new Vector3(SIDEITEM_HIDING_X, sideItemYPos, SIDEITEM_HIDING_Z));

        pref.name = itemName;
        HUDItem item = pref.AddComponent<HUDItem>();
        // The anchored local position becomes both the showing and the hiding position; only
        // visiblePosition differs, at x 150 and z -225.
        item.showingPosition = pref.transform.localPosition;
        item.hidingPosition = item.showingPosition;
        item.visiblePosition = new Vector3(SIDEITEM_VISIBLE_X, sideItemYPos, SIDEITEM_VISIBLE_Z);

        item.Hide();

        subView.AddSubViewHUDItem(item);

        ScalingButton scaleButton = pref.GetComponent<ScalingButton>();
        if (scaleButton)
        {
            scaleButton.viewCamera = CameraManager.GetInstance().ActiveCamera();

            if (itemPressedCallback != null)
            {
                // The handler ignores which button fired and just calls the action; each add hooks
                // a new handler.
                scaleButton.ButtonPressedEvent += delegate(BaseButton scale) { itemPressedCallback(); };
            }
        }

        //  using normal spacing if menu items are prefabricated.
        sideItemYPos = sideItemYPos - (SIDE_ITEM_Y_SPACING);

        // With start -355 and spacing 275, the first three items land at y -355, -630 and -905.
        sideItems.Add(item);
        return pref;
    }

    public GameObject AddSideItemToIndex(GameObject prefab, int index, string itemName = "", System.Action itemPressedCallback = null, bool isPrefab = true)
    {
        GameObject pref = null;
        // With isPrefab false, the passed object itself is moved and used instead of a copy.
        if (isPrefab)
        {
            pref = subView.InstantiateAndAnchorPrefab(prefab,
                NinePointAnchor.Location.MiddleCenter, new Vector3(SIDEITEM_HIDING_X, sideItemYPos, SIDEITEM_HIDING_Z));
        }
        else
        {
            pref = prefab;
            pref.transform.localPosition = new Vector3(SIDEITEM_HIDING_X, sideItemYPos, SIDEITEM_HIDING_Z);
        }

        pref.name = itemName;
        // The slot y comes from the index alone, e.g. index 2 gives -355 - 2*275 = -905. The
        // object was already placed using the previous running y; showingPosition keeps that x but
        // takes the slot y and z -225.
        sideItemYPos = SIDE_ITEM_START_Y_POS - (SIDE_ITEM_Y_SPACING * index);
        HUDItem item = pref.AddComponent<HUDItem>();
        item.showingPosition = new Vector3(pref.transform.localPosition.x, sideItemYPos, SIDEITEM_VISIBLE_Z); 
        item.hidingPosition = item.showingPosition;
        item.visiblePosition = new Vector3(SIDEITEM_VISIBLE_X, sideItemYPos, SIDEITEM_VISIBLE_Z);

        // Unlike AddSideItem, Hide() is not called before registering.
        subView.AddSubViewHUDItem(item);

        ScalingButton scaleButton = pref.GetComponent<ScalingButton>();
        if (scaleButton)
        {
            scaleButton.viewCamera = CameraManager.GetInstance().ActiveCamera();

            if (itemPressedCallback != null)
            {
                scaleButton.ButtonPressedEvent += delegate(BaseButton scale) { itemPressedCallback(); };
            }
        }

        sideItems.Add(item);

        return pref;
    }

	
  
  
    // Removes a Side Item
    public void RemoveSideItem(HUDItem sideItemToRemove)
    {
        // Other items are not restacked and the running y is unchanged, so later adds continue
        // from where the running y already stood.
        sideItems.Remove(sideItemToRemove);
       

        sideItemToRemove.transform.localPosition = Vector3.zero;

        HUDItem hudItem = sideItemToRemove.GetComponent<HUDItem>();
        subView.RemoveSubViewHUDItem(hudItem);
        
         // Destroys the whole GameObject; Unity carries this out at the end of the frame.
         GameObject.Destroy(hudItem.gameObject);
    }


	
	public void ShowSideBar(bool show)
	{
		foreach(HUDItem item in sideItems)
		{
			if(show)
			{
				item.Show();
			}
			else
			{
				item.Hide();
			}
		}
	}

      
    public void ShowSideBarItem(bool show, string itemName)
    {
        HUDItem item  = GetSideHUDItemByName(itemName);      
        if(item != null)
        {
            if(show)
            {
                item.Show();
            }
            else
            {
                item.Hide();
            }
        }
    }

    public GameObject GetSideItemByName(string sideItemName)
    {
        // Returns the first match by exact name. If no item has that name, Find returns null and
        // reading gameObject throws, whereas GetSideHUDItemByName returns null.
        return  sideItems.Find((item) => { return item.gameObject.name == sideItemName; }).gameObject;
    }

    public HUDItem GetSideHUDItemByName(string sideItemName)
    {
        return sideItems.Find((item) => { return item.gameObject.name == sideItemName; });
    }

    /// <summary>
    /// Checks items in insertion order and returns the first T found on an item's GameObject, or
    /// null when none has one.
    /// </summary>
    public T GetSideItem<T>()where T : MonoBehaviour
    {
        var matches = (from it in sideItems where it.gameObject.GetComponent<T>() != null 
                       select  it.gameObject.GetComponent<T>());
        return matches.FirstOrDefault();

    }
}
