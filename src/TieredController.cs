/*
 * Abstract controller holding a stack of SubViewStackData entries and the one live
 * SubViewController built from the top entry. PushSubView rejects an entry equal to the current
 * top, pushes the new one and calls LoadSubView. LoadSubView notifies listeners and starts a
 * coroutine that loads the prefab, instantiates it under the view anchor, prepares its
 * dependencies, hooks OnInitializationComplete to OnSubViewLoaded, then runs PrepareView and
 * updates the top nav. OnSubViewLoaded by default calls ShowSubView, which enables input and
 * starts the opening animation; popping the stack does not destroy the live view, which
 * DestroySubView does separately.
 */
using UnityEngine;
using System.Collections;
using System;




public abstract class TieredController : MonoBehaviour 
{
	/// <summary>
	/// Non-generic stack of SubViewStackData, so each Peek or Pop result is cast.
	/// </summary>
	protected Stack subViewStack = new Stack ();
	protected SubViewController subView = null;

	/// <summary>
	/// Overwritten on every push and read when the load coroutine sets GameID.
	/// </summary>
	private string gameName;

	public abstract void TransitionToHome();
    public abstract void TransitionToDailyBonus();
    public abstract void TransitionToDailyBonusChest();
    public abstract bool IsSubViewCurrentlyLoaded(string menuViewName);
    public abstract void TransitionToPrevious();

    protected IEnumerator WaitForBundleLoadThenLoadSubview ( string bundleName, string subViewPath )
    {
        // Grab & unwrap bundle & viewPrefab
        GameObject viewPrefab = null;

        // If the bundle load returns no prefab, the method stops without logging and removes the
        // entry already pushed from the stack.
        Coroutine<GameObject> coGetView = AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, subViewPath, true, false, false);
        yield return coGetView.coroutine;
        viewPrefab = coGetView.Value;

        if ( viewPrefab == null ) {
            // The pop happens only when the failed entry is still on top, so an entry pushed since
            // then is kept.
            if (SubViewCurrentlyLoaded(bundleName, subViewPath)) {
                subViewStack.Pop();
            }
            yield break;
        }

        // Instantiated at the origin; a failed instantiate is logged and the load stops.
        GameObject viewGO = GameObject.Instantiate (viewPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        if (viewGO == null) {
            PSLog.LogError("Failed to instantiate: " + viewPrefab);
            yield break;
        }

        subView = viewGO.GetComponent<SubViewController>();
			
        if (subView != null) {
			
            // Reads the shared gameName field after the bundle wait, so it reflects the latest
            // push.
            subView.GameID = ConfigManager.Config.GetBaseGameName(gameName);

            // Parented under the view anchor and placed at its local origin.
            viewGO.transform.parent = ViewManager.GetInstance().viewAnchor.transform;
            viewGO.transform.localPosition = Vector3.zero;

            yield return subView.StartCoroutine(subView.PrepareViewDependencies());

            // Subscribed before PrepareView starts; an exception from the loaded handler or the
            // event is logged, not rethrown.
            subView.OnInitializationComplete += () => {
                    try{
                        OnSubViewLoaded(); 
                        EventManager.OnSubViewLoaded(subView);

                    }
                catch(Exception ex)
                    {
                    PSLog.Log ("TieredController - subview.OnInitializationComplete - subview is likely null- " + ex.ToString () );
                    }
            };

            yield return subView.StartCoroutine(subView.PrepareView());
            // The top nav is updated only after PrepareView has finished.
            ViewManager.GetInstance().GetViewController().UpdateTopNav();
        } else {
            PSLog.LogError(this, "SubView [" + subViewPath + "] failed to load");
        }
    }

    protected bool SubViewCurrentlyLoaded(string bundleName, string subViewPath)
    {
        // Returns false on an empty stack instead of peeking.
        return subViewStack.Count > 0 && ((SubViewStackData)subViewStack.Peek()).Matches(bundleName, subViewPath);
    }

    protected void LoadSubView(SubViewStackData subViewStackData)
    {
        // Runs the load hook and event first, then starts the asynchronous load.
        OnSubViewLoad();
        EventManager.OnSubViewLoad();
        StartCoroutine(WaitForBundleLoadThenLoadSubview(subViewStackData.GetBundleName(), subViewStackData.GetPrefabPath()));
    }

    protected virtual void OnSubViewLoad() { }

    protected virtual void OnSubViewLoaded()
    {
        ShowSubView();
    }

    protected void PopToView(string bundleName, string subViewPath)
    {
        // Pops until the top entry matches; a matching entry must be on the stack, since Peek on
        // an empty Stack throws InvalidOperationException.
        while (!((SubViewStackData)subViewStack.Peek()).Matches(bundleName, subViewPath))
        {
            PopSubView(false);
        }
    }

    /// <summary>
    /// gameName is set even when the push is rejected, and the stack is cleared only when the push
    /// is accepted.
    /// </summary>
    protected void PushSubView(SubViewStackData subViewStackData, bool clearSubViewStack = false, string _gameName = "")
    {	
		gameName = _gameName; 

        if (!SubViewCurrentlyLoaded(subViewStackData.GetBundleName(), subViewStackData.GetPrefabPath())) {
            if (clearSubViewStack) {
                subViewStack.Clear();
            }

            subViewStack.Push(subViewStackData);
            LoadSubView(subViewStackData);
        } else {
            PSLog.LogError(this, "Attempt to push SubView already at top of stack! bundleName[" + subViewStackData.GetBundleName() + "] prefabPath[" + subViewStackData.GetPrefabPath() + "]");
        }
    }

    /// <summary>
    /// Returns null and logs when the stack is empty; with the flag set, every remaining entry is
    /// dropped after the pop.
    /// </summary>
    protected SubViewStackData PopSubView(bool clearSubViewStackAfterPop = false)
    {
        SubViewStackData subViewStackData = null;
        
        if (subViewStack.Count > 0) {
            subViewStackData = (SubViewStackData)subViewStack.Pop();

            if (clearSubViewStackAfterPop) {
                subViewStack.Clear();
            }
        } else {
            PSLog.LogError(this, "Unable to pop SubView from stack: No SubViews in stack.");
        }

        return subViewStackData;
    }

    public void ClearSubViewStack() {
        subViewStack.Clear();
    }

    /// <summary>
    /// Enables input and unlocks the view, then drives the appear callbacks and activation in order
    /// before starting the opening animation.
    /// </summary>
    protected void ShowSubView() {
        GuiWidgetManager.GetInstance().EnableInput(true);
		EventManager.OnUnlockView();

        if (null != subView) {
            subView.OnViewWillAppear();
            subView.gameObject.SetActive(true);
            subView.SetViewActive(true);
            subView.OnViewDidAppear();
            StartCoroutine(coPlaySubViewOpeningAnimation());
        } else {
            PSLog.LogError("ShowSubView: SubView is null", true, true);
        }
    }

    /// <summary>
    /// The completion hook runs only if a subview existed when the coroutine started.
    /// </summary>
    protected IEnumerator coPlaySubViewOpeningAnimation() {
        if (subView != null) {
            yield return subView.StartCoroutine(subView.PlayOpeningAnimation());

            SubViewOpeningAnimationComplete();
        }
    }

    protected virtual void SubViewOpeningAnimationComplete()
    {
    }

    protected void OnSubViewWillDisappear() {
        if (subView != null) {
            subView.OnViewWillDisappear();
        }
    }

    protected void OnSubViewDidDisappear() {
        if (subView != null) {
            subView.OnViewDidDisappear();
        }
    }

    protected IEnumerator coPlaySubViewClosingAnimation() {
        if (subView != null) {
            yield return subView.StartCoroutine(subView.PlayClosingAnimation());

            SubViewClosingAnimationComplete();
        }
    }

    protected virtual void SubViewClosingAnimationComplete()
    {
    }

    /// <summary>
    /// Clears subView after teardown so the null checks elsewhere skip the destroyed view.
    /// </summary>
    protected void DestroySubView() {
        if (subView != null) {
            subView.DestroyView();
            subView = null;
        }
    }

    public SubViewController GetSubview() {
        return subView;
    }

    public SubViewController GetParentSubview()
    {
        return subViewStack.Peek() as SubViewController;
    }

    /// <summary>
    /// True whenever the stack holds entries, whether or not a view instance is live.
    /// </summary>
    public bool IsAnySubViewCurrentlyLoaded() {
        return subViewStack.Count > 0;
    }
}
