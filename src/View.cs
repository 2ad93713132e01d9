using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//===========================================================
//  View
//
//  Base class for all views.  Contains functionality for
//  initializing, opening and closing a view.  Anchor
//  functionality can also be accessed from this class.
//===========================================================
public class View : MonoBehaviour, IDestroyable
{
    #region Variables

    /// <summary>
    /// Distance in screen pixels between press and release below which a release still counts as a
    /// tap; a drag of 200 or more pixels produces OnTouchUp but no OnTap.
    /// </summary>
    private const float moveThreshold = 200f;

    public delegate void InitializationComplete();
    public delegate void BackButtonOverride();

    private bool isActive;
    private bool isDestroyed;
    private Vector3 touchDownPosition;


    #endregion

    #region Public Variables

    public NinePointAnchor viewAnchors;

    public InitializationComplete OnInitializationComplete;
    public BackButtonOverride OnBackButtonOverride;

    public GameObject backButtonGO;
    public GameObject touchEffectGO;

    #endregion

    #region Unity Methods

    // Called when the script instance is being loaded.
    protected virtual void Awake()
    {
        // Cleared in Awake so IsDestroyed reports false until Unity calls OnDestroy.
        isDestroyed = false;
        // Anchors are built in Awake so viewAnchors exists before any subclass Start or
        // PrepareView tries to anchor prefabs into the view.
        AnchorView();
    }

    // Called when the MonoBehaviour will be destroyed.
    protected virtual void OnDestroy()
    {
        isDestroyed = true;
    }

    // Creates the anchors used to lay out the view content.
    protected void AnchorView()
    {
        // Set up bounds for anchoring the view content. 
        GameObject viewAnchorsPrefab = Instantiate(Resources.Load("Prefabs/Views/NinePointAnchor"), Vector3.zero, Quaternion.identity) as GameObject;
        // If the NinePointAnchor resource fails to load, viewAnchors stays null and the
        // InstantiateAndAnchorPrefab overloads return null instead of anchoring.
        if (viewAnchorsPrefab != null)
        {
            viewAnchorsPrefab.name = "ViewAnchors";
            // Parenting to this view means the anchors are destroyed together with the view.
            viewAnchorsPrefab.transform.parent = this.transform;
            viewAnchors = viewAnchorsPrefab.GetComponent<NinePointAnchor>();

        }
    }

    // Invokes the OnInitializationComplete event(if set).
    protected void InitializationHasCompleted()
    {
        if (OnInitializationComplete != null)
        {
            OnInitializationComplete();
            // Cleared after the call so the handlers run at most once per subscription, even if
            // initialization completes again later.
            OnInitializationComplete = null;
        }
    }

    public virtual void Update()
    {
        // Input is ignored while the view is inactive, so touch handlers only run after
        // SetViewActive(true).
        if (isActive == true)
        {
            // Touch Down
            if (Input.GetMouseButtonDown(0) == true)
            {
                // Recorded on press so the release position can be measured against it for tap
                // detection.
                touchDownPosition = Input.mousePosition;
            }
            // Touch Move
            if (Input.GetMouseButton(0) == true)
            {
                OnTouchMove(Input.mousePosition);
            }

            // Touch Up
            if (Input.GetMouseButtonUp(0) == true)
            {
                OnTouchUp();
                // Example: press at (100,100) and release at (250,100) is 150 pixels, under the
                // 200 threshold, so OnTap fires after OnTouchUp.
                if (Vector3.Distance(this.touchDownPosition, Input.mousePosition) < moveThreshold)
                {
                    OnTap();
                }
            }
        }
    }

    #endregion

    #region Public Methods

    // Returns whether or not this view is currently active.
    public bool IsActive()
    {
        return isActive;
    }

    // Sets whether or not this view is active.
    public void SetViewActive(bool active)
    {
        isActive = active;
    }

    // Returns whether or not this view has been destroyed.
    public bool IsDestroyed()
    {
        return isDestroyed;
    }

    // Base class for setting up the view before its animation is played.
    public IEnumerator Base_ViewController_PrepareView()
    {
        // Yield so that the child class can set up everything it needs to.
        yield return null;

        // Invoke the appropriate event for initialization complete.
        InitializationHasCompleted();
    }

    // Set up the view before its animation is played.
    public virtual IEnumerator PrepareView()
    {
        // Overrides should do their own setup and then yield this, because the base yields one
        // frame and only then fires OnInitializationComplete.
        yield return StartCoroutine(Base_ViewController_PrepareView());
    }

    // Invoked when the view will begin animating in.
    public virtual void OnViewWillAppear()
    {
    }

    // Invoked when the view has finished animating in.
    public virtual void OnViewDidAppear()
    {
    }

    // Base class for doing anything before the view begins animating out.
    public void Base_ViewController_OnViewWillDisappear()
    {
    }

    // Invoked when the view will begin animating out.
    public virtual void OnViewWillDisappear()
    {
        Base_ViewController_OnViewWillDisappear(); // Make sure the base class does it first        
    }

    // Invoked when the view has finished animating out.
    public virtual void OnViewDidDisappear()
    {
    }

    /// <summary>
    /// Destroy everything associated with this view.
    /// </summary>
    public virtual void DestroyView()
    {
    }

    // Touch Down Event
    public void OnTouchDown()
    {
        // Uses the last press position, so the effect only lands correctly if a press has been
        // recorded; requires Camera.main and touchEffectGO with a ParticleSystem.
        Vector3 screenPos = Camera.main.ScreenToWorldPoint(this.touchDownPosition);
        this.touchEffectGO.transform.position = screenPos;
        Vector3 localPos = this.touchEffectGO.transform.localPosition;
        // A fixed local depth of -380 places the effect at a set depth relative to its parent,
        // whatever z the camera conversion produced.
        localPos.z = -380;
        this.touchEffectGO.transform.localPosition = localPos;
        this.touchEffectGO.GetComponent<ParticleSystem>().Emit(1);
    }

    // Touch Move Event
    public void OnTouchMove(Vector3 pos)
    {
    }

    // Touch Up Event
    public void OnTouchUp()
    {
    }

    // Tap Event
    public void OnTap()
    {
    }

    public virtual void OnObjectTapped(string objName)
    {
    }

    /// <summary>
    /// The Android back button was pressed
    // To be overridden by view classes which need to react to the back
    // button being pressed.
    /// </summary>
    /// <returns>
    /// Return true from this to indicate that the back button was caught
    /// and processed.
    /// </returns>
    public virtual bool OnAndroidBackButtonPressed() { return false; }

    public virtual List<string> GetBundleDependencies()
    {
        return new List<string>();
    }

    public IEnumerator PrepareViewDependencies()
    {
        yield return null;

        // Bundles not named here are released first, so each view must list every bundle it still
        // needs.
        List<string> bundleDependencies = GetBundleDependencies();
        AssetBundleManager.UnloadUnusedBundles(bundleDependencies);

        bool allBundlesLoaded = true;
        do
        {
            allBundlesLoaded = true;
            foreach (string bundleName in bundleDependencies)
            {
                // A true result means the bundle is not ready yet, so the whole list is checked
                // again on the next pass.
                if (AssetBundleManager.LoadBundleIfRequired(bundleName, false, false))
                {
                    allBundlesLoaded = false;
                }
            }

            if (!allBundlesLoaded)
            {
                // Polls every 0.05 seconds until one pass finds every bundle loaded; an empty list
                // finishes after the first pass.
                yield return new WaitForSeconds(0.05f);
            }

        } while (!allBundlesLoaded);
    }

    public IEnumerator CleanUpMemory()
    {
        // Waits frame by frame until Unity finishes releasing unreferenced assets, so callers can
        // yield on this before loading the next view.
        AsyncOperation unload = Resources.UnloadUnusedAssets();

        while (!unload.isDone)
        {
            yield return null;
        }
    }

    // Instantiates a prefab and anchors it in this view
    public GameObject InstantiateAndAnchorPrefab(string prefabPath, NinePointAnchor.Location anchorLocation, Vector3 offset)
    {
        if (viewAnchors != null)
        {
            return viewAnchors.InstantiateAndAnchorPrefab(prefabPath, anchorLocation, offset);
        }
        else
        {
            return null;
        }
    }

    // Instantiates a prefab and anchors it in this view
    public GameObject InstantiateAndAnchorPrefab(string prefabPath, NinePointAnchor.Location anchorLocation)
    {
        return InstantiateAndAnchorPrefab(prefabPath, anchorLocation, Vector3.zero);
    }

    // Instantiates a prefab and anchors it in this view
    public GameObject InstantiateAndAnchorPrefab(GameObject prefab, NinePointAnchor.Location anchorLocation, Vector3 offset)
    {
        if (viewAnchors != null)
        {
            return viewAnchors.InstantiateAndAnchorPrefab(prefab, anchorLocation, offset);
        }
        else
        {
            return null;
        }
    }

    // Instantiates a prefab and anchors it in this view
    public GameObject InstantiateAndAnchorPrefab(GameObject prefab, NinePointAnchor.Location anchorLocation)
    {
        return InstantiateAndAnchorPrefab(prefab, anchorLocation, Vector3.zero);
    }

    // Anchors a prefab that is already instantiated in this view.
    public void AnchorPrefab(GameObject prefab, NinePointAnchor.Location anchorLocation, Vector3 offset)
    {
        // Unlike the instantiate overloads this does not check viewAnchors for null.
        viewAnchors.AnchorPrefab(prefab, anchorLocation, offset);
    }

    #endregion
}
