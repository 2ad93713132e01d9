/*
 * Keeps two groups of HUDItems on a SubViewController. Side items are anchored upper-center, stack
 * in a column and get visible targets at x -140. Top items are anchored upper-left and have fixed
 * y targets. Initialize must run first, since it sets the subview, starting y, spacing and both
 * lists. Side adds attach or reuse a HUDItem, register it with the subview, wire any ScalingButton
 * press to the given action and track the item. RepositionHUDItems then packs the side items that
 * are shown or heading to show into consecutive slots, so hiding one closes the gap. Top items are
 * shown and hidden along with side items but are never restacked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MetaSidebarController : MonoBehaviour {

	private SubViewController subView;
	/// <summary>
	/// Hiding and visible z are equal, and the adds use the hiding z for visible targets too.
	/// </summary>
	private const float SIDEITEM_HIDING_X = 225.0f;
	private const float SIDEITEM_HIDING_Z = -150.0f;
	private const float SIDEITEM_VISIBLE_X = -140.0f;
	private const float SIDEITEM_VISIBLE_Z = -150.0f;

	/// <summary>
	/// Both are overwritten by Initialize; slot n lies at start minus n times spacing.
	/// </summary>
	private float SIDE_ITEM_START_Y_POS = -355.0f;
	private float SIDE_ITEM_Y_SPACING = 275.0f;

	private List<HUDItem> sideItems;
    private List<HUDItem> topItems;

	/// <summary>
	/// Holds the last slot y worked out by an add or by RepositionHUDItems.
	/// </summary>
	private float sideItemYPos = -355.0f;

	/// <summary>
	/// Must run before any add or show call, since it creates both lists.
	/// </summary>
	public void Initialize(SubViewController subview, float StartingY = -355.0f, float spacing = 275.0f)
	{
		subView = subview;
		sideItems = new List<HUDItem>();
        topItems = new List<HUDItem>();

        SIDE_ITEM_START_Y_POS = StartingY;
        sideItemYPos = SIDE_ITEM_START_Y_POS;

        SIDE_ITEM_Y_SPACING = spacing;
	}

    public GameObject AddSideItem(GameObject prefab, string itemName = "", System.Action itemPressedCallback = null, bool isPrefab = true, bool addToLists = true)
    {
        // Uses the base HUDItem type, so any HUDItem already on the object is reused.
        return AddSideItem<HUDItem>(prefab, itemName, itemPressedCallback, isPrefab, addToLists);
    }

	// adds item to side bar, registers the callback, returns the created prefab.
	public GameObject AddSideItem<T>(GameObject prefab, string itemName = "", System.Action itemPressedCallback = null, bool isPrefab = true, bool addToLists = true) where T:HUDItem
	{
        GameObject pref = null;
         if (isPrefab)
         {

             pref = subView.InstantiateAndAnchorPrefab(prefab,
                                                 NinePointAnchor.Location.UpperCenter,
                                                 new Vector3(SIDEITEM_HIDING_X, sideItemYPos, SIDEITEM_HIDING_Z));
         }
         else
         {
                pref = prefab;

                pref.transform.localPosition = new Vector3(SIDEITEM_HIDING_X, sideItemYPos, SIDEITEM_HIDING_Z);
         }

        // The new item's slot is the current count, because it has not been added yet. With two
        // items, start -355 and spacing 275, y is -355 - 2*275 = -905. With addToLists false the
        // count does not grow, so the next add gets the same slot.
        sideItemYPos = SIDE_ITEM_START_Y_POS - (SIDE_ITEM_Y_SPACING * sideItems.Count);
		pref.name = itemName;
        // An existing component of type T is reused; one is added only when absent.
        T item = pref.GetComponent<T>();

        if (item == null)
        {
            item = pref.AddComponent<T>();

        }

        item.showingPosition = new Vector3(pref.transform.localPosition.x, sideItemYPos, SIDEITEM_HIDING_Z);
		item.hidingPosition = item.showingPosition;
		item.visiblePosition = new Vector3(SIDEITEM_VISIBLE_X, sideItemYPos, SIDEITEM_HIDING_Z);

		item.Hide();
        // With addToLists false, the item is neither registered with the subview nor kept in
        // sideItems, so show calls, lookups and RepositionHUDItems skip it.
        if(addToLists)
        {
		    subView.AddSubViewHUDItem(item);
        }
		
		ScalingButton scaleButton = pref.GetComponent<ScalingButton>();
		if(scaleButton)
		{
			scaleButton.viewCamera = CameraManager.GetInstance().ActiveCamera();
			
			if(itemPressedCallback != null)
			{
                scaleButton.ButtonPressedEvent += delegate(BaseButton scale) { itemPressedCallback(); };
			}
		}

        if(addToLists)
        {
		    sideItems.Add(item);
        }

        RepositionHUDItems();
		return pref;
	}

    public GameObject AddSideItemToIndex(GameObject prefab, int index, string itemName = "", System.Action itemPressedCallback = null, bool isPrefab = true, bool addToLists = true)
    {
        GameObject pref = null;
        if (isPrefab)
        {

            pref = subView.InstantiateAndAnchorPrefab(prefab,
                                                NinePointAnchor.Location.UpperCenter,
                                                new Vector3(SIDEITEM_HIDING_X, sideItemYPos, SIDEITEM_HIDING_Z));
        }
        else
        {
            pref = prefab;

            pref.transform.localPosition = new Vector3(SIDEITEM_HIDING_X, sideItemYPos, SIDEITEM_HIDING_Z);
        }

        pref.name = itemName;
        // The slot comes from the index, not the count. Unlike AddSideItem, a new HUDItem is
        // always added, Hide() is not called and no restack follows, so the next
        // RepositionHUDItems may move the item.
        sideItemYPos = SIDE_ITEM_START_Y_POS - (SIDE_ITEM_Y_SPACING * index);
        HUDItem item = pref.AddComponent<HUDItem>();
        item.showingPosition = new Vector3(pref.transform.localPosition.x, sideItemYPos, SIDEITEM_HIDING_Z);
        item.hidingPosition = item.showingPosition;
        item.visiblePosition = new Vector3(SIDEITEM_VISIBLE_X, sideItemYPos, SIDEITEM_HIDING_Z);

        if (addToLists)
        {
            subView.AddSubViewHUDItem(item);
        }

        ScalingButton scaleButton = pref.GetComponent<ScalingButton>();
        if (scaleButton)
        {
            scaleButton.viewCamera = CameraManager.GetInstance().ActiveCamera();

            if (itemPressedCallback != null)
            {
                scaleButton.ButtonPressedEvent += delegate(BaseButton scale) { itemPressedCallback(); };
            }
        }

        if (addToLists)
        {
            sideItems.Add(item);
        }



        return pref;
    }

    /// <summary>
    /// The object must already carry a HUDItem, since none is added here.
    /// </summary>
    public GameObject AddTopItem(GameObject prefab, string itemName = "", System.Action itemPressedCallback = null, bool isPrefab = true, Vector3 visiblePos = new Vector3())
    {
        GameObject pref = null;
        if (isPrefab)
        {

            pref = subView.InstantiateAndAnchorPrefab(prefab,
                                                NinePointAnchor.Location.UpperLeft,
                                                new Vector3(0, 0, 0));
        }
        else
        {
            pref = prefab;

            pref.transform.localPosition = new Vector3(0, 0, 0);
        }
        pref.SetActive(true);
        pref.name = itemName;
        HUDItem item = pref.GetComponent<HUDItem>();
        // Showing and hiding positions are the same fixed point, (0, 300, -10).
        item.showingPosition = new Vector3(0, 300.0f, -10.0f);
        item.hidingPosition = item.showingPosition;
        // A visiblePos left at its default zero vector counts as not given, so (0, -227, -10) is
        // used instead; a zero target cannot be requested.
        if(visiblePos != new Vector3())
        {
            item.visiblePosition = visiblePos;
        }
        else
        {
            item.visiblePosition = new Vector3(0, -227.0f, -10.0f);
        }
        

        item.Hide();

        subView.AddSubViewHUDItem(item);
     
        
        ScalingButton scaleButton = pref.GetComponent<ScalingButton>();
        if(scaleButton)
        {
            scaleButton.viewCamera = CameraManager.GetInstance().ActiveCamera();
			
            if(itemPressedCallback != null)
            {
                scaleButton.ButtonPressedEvent += delegate(BaseButton scale) { itemPressedCallback(); };
            }
        }
        
        // Kept only in topItems, so name lookups, GetSideItem and RepositionHUDItems ignore it.
        topItems.Add(item);
        return pref;
    }
   
	/// <summary>
	/// Touches only items in either list whose runtime type is T or derives from it; for example,
	/// ShowSideBar&lt;HUDItem&gt; reaches every item. Ends with a restack so the shown side items
	/// close up.
	/// </summary>
	public void ShowSideBar<T>(bool show)
	{
		foreach(HUDItem item in sideItems)
		{
            if(!typeof(T).IsAssignableFrom(item.GetType()))
            {
                continue;
            }
			if(show)
			{
				item.Show();
			}
			else
			{
				item.Hide();
			}
		}
        foreach (HUDItem item in topItems)
        {
            if (!typeof(T).IsAssignableFrom(item.GetType()))
            {
                continue;
            }
            if (show)
            {
                item.Show();
            }
            else
            {
                item.Hide();
            }
        }

        RepositionHUDItems();
	}


    /// <summary>
    /// Shows or hides every item in both lists without restacking, unlike the generic overload.
    /// </summary>
    public void ShowSideBar(bool show)
    {
        foreach (HUDItem item in sideItems)
        {
            if (show)
            {
                item.Show();
            }
            else
            {
                item.Hide();
            }
        }

        foreach (HUDItem item in topItems)
        {
            if (show)
            {
                item.Show();
            }
            else
            {
                item.Hide();
            }
        }
    }

    public void RepositionHUDItems()
    {        
        int sideItemIndex = 0;
        foreach (HUDItem item in sideItems)
        {
            // Counts an item that is shown and not heading to hide, or one heading to show. For
            // example, with A hidden and B and C shown, B goes to -355 and C to -630, while A
            // keeps its old target.
            if ((item.isShown() && !item.transitioningToHide) || item.transitioningToShow)
            {
                sideItemYPos = SIDE_ITEM_START_Y_POS - (SIDE_ITEM_Y_SPACING * sideItemIndex);
                item.visiblePosition = new Vector3(item.visiblePosition.x, sideItemYPos, SIDEITEM_VISIBLE_Z);

                // A settled item gets Show() again so it moves to its new target; an item
                // mid-transition only has its target changed.
                if (!item.IsTransitioning)
                {
                    item.Show();
                }
                sideItemIndex++;
            }
        }
    }

    /// <summary>
    /// Returns the first T found on a side item's GameObject in list order, or null; top items are
    /// not searched.
    /// </summary>
    public T GetSideItem<T>() where T : MonoBehaviour
    {

        var matches = (from it in sideItems
                       where it.gameObject.GetComponent<T>() != null
                       select it.gameObject.GetComponent<T>());
    
        return matches.FirstOrDefault();
    }

    public void ShowSideBarItem(bool show, string itemName)
    {
        HUDItem item = GetSideHUDItemByName(itemName);      
        if (item != null)
        {
            if (show)
            {
                item.Show();              
            }
            else
            {
                item.Hide();
            }
        }

        // Restacks after the change so the remaining shown side items close up.
        RepositionHUDItems();
        
    }

    /// <summary>
    /// Returns the first side item with that exact name, or null; top items are not searched.
    /// </summary>
    public HUDItem GetSideHUDItemByName(string sideItemName)
    {
        return sideItems.Find((item) => { return item.gameObject.name == sideItemName; });
    }
}
