/*
 * Base for subviews, tracking the objects and HUD items a subview owns so they are destroyed with
 * it. After the view appears, its HUD items are shown one at a time, one tuned cascade interval
 * apart; closing hides them the same way. Subclasses override PlayOpeningAnimation and
 * PlayClosingAnimation and can yield on the Base_ coroutines to keep this default behavior.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SubViewController : View
{
	/// <summary>
	/// GameObjects destroyed along with the view in DestroyViewObjects.
	/// </summary>
	protected List<GameObject> viewObjects = new List<GameObject> ();
	protected List<HUDItem> subViewHUDItems = new List<HUDItem>();
	public Celebration currentCelebration = null;

	public string GameID; 
	
	protected void DestroyViewObjects ()
	{
		// Destroys the owned objects, then the HUD item components, then this view's own
		// GameObject; each list is cleared after its loop.
		for (int i = 0; i < viewObjects.Count; i++) {
			Destroy (viewObjects[i]);
		}
		
		viewObjects.Clear ();
		
		for (int i = 0; i < subViewHUDItems.Count; i++) {
			Destroy (subViewHUDItems[i]);
		}
		
		subViewHUDItems.Clear ();
		
		Destroy (this.gameObject);
	}
	
	public IEnumerator ShowSubViewHUDItems ()
	{
		foreach (HUDItem hi in subViewHUDItems) {
			// The wait comes before each Show, so the first item appears one interval after the
			// coroutine starts.
			yield return new WaitForSeconds (ConfigManager.Config.MasterAnimationTuner (ConfigManager.Config.SUBVIEW_HUD_ITEMS_CASCADE_INTERVAL));
			hi.Show();
		}
	}
	
	public IEnumerator HideSubViewHUDItems ()
	{
		foreach (HUDItem hi in subViewHUDItems) {
			yield return new WaitForSeconds (ConfigManager.Config.MasterAnimationTuner (ConfigManager.Config.SUBVIEW_HUD_ITEMS_CASCADE_INTERVAL));
			hi.Hide();
		}
	}
	
	public virtual string GetDisplayName ()
	{
		return null;
	}
	
	public virtual string GetSubviewName ()
	{
		return "Not_Set";
	}
	
	/// <summary>
	/// Starts the HUD cascade without waiting for it.
	/// </summary>
	public override void OnViewDidAppear() {
		base.OnViewDidAppear ();
		StartCoroutine ( ShowSubViewHUDItems () );
	}
	
	public IEnumerator Base_SubViewController_PlayOpeningAnimation()
    {
		yield return null;
    }
	
	public virtual IEnumerator PlayOpeningAnimation()
    {
		yield return StartCoroutine (Base_SubViewController_PlayOpeningAnimation ());
    }
	
	public IEnumerator Base_SubViewController_PlayClosingAnimation()
	{
		// Waits before each hide, skips items already destroyed, then waits one more interval;
		// with no HUD items it ends at once.
		if( subViewHUDItems.Count > 0 )
		{
			foreach (HUDItem hi in subViewHUDItems) 
			{
				yield return new WaitForSeconds (ConfigManager.Config.MasterAnimationTuner (ConfigManager.Config.SUBVIEW_HUD_ITEMS_CASCADE_INTERVAL));

				if (hi != null)
				{
					hi.Hide ();
				}
			}
			yield return new WaitForSeconds (ConfigManager.Config.MasterAnimationTuner (ConfigManager.Config.SUBVIEW_HUD_ITEMS_CASCADE_INTERVAL));
		}
	}

	public virtual IEnumerator PlayClosingAnimation ()
	{
		yield return StartCoroutine (Base_SubViewController_PlayClosingAnimation ());
	}

	

	/// <summary>
	/// DestroyViewObjects also destroys this GameObject before base.DestroyView runs.
	/// </summary>
	public override void DestroyView ()
	{
		DestroyViewObjects ();
		base.DestroyView ();
	}

	public virtual bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type) {
		return true;
	}

	public void AddSubViewHUDItem(HUDItem item)
	{
		subViewHUDItems.Add(item);
	}

	public bool RemoveSubViewHUDItem(HUDItem item)
	{
		return subViewHUDItems.Remove(item);
	}
}
