/*
 * Loads the main-menu prefab once, anchors it to the middle-left of the current subview, and then
 * shows, hides, detaches or re-anchors that one HUD item on request. BuildPopupMenu must run
 * first: its asset callback fills mainMenu and mainMenuHUDItem, and every other method does
 * nothing while mainMenuHUDItem is still null. Show and Hide both reset any PopSlideItem under the
 * item after starting the HUDItem transition. DetachPopupMenuParent and AnchorPopupMenu let the
 * item be unparented and later pinned back to the subview.
 */
using UnityEngine;

public class PopupMenuManager : Manager
{
	#region member variables

    private const float MAIN_MENU_HIDING_X = 154f;
    private const float MAIN_MENU_HIDING_Y = -133f;
    private const float MAIN_MENU_HIDING_Z = -300f;

    /// <summary>
    /// These hold the same values as the hiding constants, so AnchorPopupMenu re-anchors the item
    /// at the offset it was first instantiated with.
    /// </summary>
    private const float MAIN_MENU_SHOWING_X = 154f;
	private const float MAIN_MENU_SHOWING_Y = -133f;
	private const float MAIN_MENU_SHOWING_Z = -300f;

	private static PopupMenuManager instance = null;

	public MainMenu mainMenu { get; private set; }
	public HUDItem mainMenuHUDItem { get; private set; }

	#endregion

	#region member functions

	public static PopupMenuManager GetInstance() 
	{
		return GetInstance<PopupMenuManager>(ref instance);
	}

	public void BuildPopupMenu()
	{
		if(mainMenuHUDItem == null)
		{
			// The prefab arrives in a callback, so mainMenu and mainMenuHUDItem stay null until
			// the load finishes.
			AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/MainMenu", (GameObject prefab) => {
				
				GameObject hudGameObject = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleLeft, new Vector3(MAIN_MENU_HIDING_X, MAIN_MENU_HIDING_Y, MAIN_MENU_HIDING_Z));
				mainMenu = hudGameObject.GetChildGameObjectByName("MenuUI").GetComponent<MainMenu>();
				mainMenuHUDItem = hudGameObject.GetComponent<HUDItem>();
				// The menu's own xOffset shifts the slide positions sideways, while the anchor
				// offset above stays unshifted.
				mainMenuHUDItem.hidingPosition = new Vector3(MAIN_MENU_HIDING_X + mainMenu.xOffset, MAIN_MENU_HIDING_Y, MAIN_MENU_HIDING_Z);
				//The offsets of this HUD item and the timed bonus item are slightly different since they have differently sized backgrounds.
				//Need to do this so the HUD items don't overlap incorrectly.
				mainMenuHUDItem.showingPosition = new Vector3(MAIN_MENU_HIDING_X + mainMenu.xOffset, MAIN_MENU_HIDING_Y, MAIN_MENU_HIDING_Z);
				mainMenuHUDItem.visiblePosition = mainMenu.GetVisiblePosition();
				// The item starts inactive and only becomes active when ShowPopupMenu runs.
				mainMenuHUDItem.gameObject.SetActive(false);
			});
		}
	}
	
	public void ShowPopupMenu()
	{
		if(mainMenuHUDItem != null)
		{
			mainMenuHUDItem.gameObject.SetActive(true);
			// The visible position is read again on every show rather than kept from build time.
			mainMenuHUDItem.visiblePosition = mainMenu.GetVisiblePosition();
            mainMenuHUDItem.Show();
			PopSlideItem popupItem = mainMenuHUDItem.GetComponentInChildren<PopSlideItem>();

			if(popupItem != null)
			{
				popupItem.Reset();
			}
		}
	}
	
	public void HidePopupMenu()
	{
		if(mainMenuHUDItem != null)
		{
			mainMenuHUDItem.Hide();
			PopSlideItem popupItem = mainMenuHUDItem.GetComponentInChildren<PopSlideItem>();
			
			if(popupItem != null)
			{
				popupItem.Reset();
			}
		}
	}

    public void DetachPopupMenuParent()
    {
        if(mainMenuHUDItem != null)
        {
            mainMenuHUDItem.transform.parent = null;
        }
    }

	public void AnchorPopupMenu()
	{
		if(mainMenuHUDItem != null)
		{
            ViewManager.GetInstance().GetViewController().GetSubview().AnchorPrefab(mainMenuHUDItem.gameObject, NinePointAnchor.Location.MiddleLeft, new Vector3(MAIN_MENU_SHOWING_X, MAIN_MENU_SHOWING_Y, MAIN_MENU_SHOWING_Z));
		}
	}

	#endregion
}
