/*
 * Runs a configurable game view through its life: it builds child nodes, loads art from a bundle,
 * asks the event system to parse strategies, then builds and starts a state machine from the
 * current stage's states. After PrepareView, the work is driven by events. LOAD_VIEW_ASSETS starts
 * processView, which loads or skips the art and then requests strategy parsing.
 * PARSED_STRATEGY_DATA stores the parsed dictionaries and builds the states, but the machine
 * starts only once AssetsLoaded is true. That flag is the shared gate between the two paths.
 * UNLOAD_VIEW_ASSETS and DestroyView undo this work.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using GameEngine2.Strategies;
using System.Diagnostics;
using static GameEngine2.GameEvents;

namespace GameEngine2
{
public class GenericView : SubViewController, IGenericView, IView
{
    /// <summary>
    /// Keyed by name and filled from the PARSED_STRATEGY_DATA payload; UnloadAllAssets empties it.
    /// </summary>
    protected Dictionary<string, AViewStrategy> parsedStrategies;
    /// <summary>
    /// The same sequence dictionary is handed to every state that BuildStates adds.
    /// </summary>
    protected Dictionary<string, SequenceViewModel> parsedSequences;

    /// <summary>
    /// Created by BuildStates and set to null by UnloadAllAssets, so it only exists between
    /// strategy parsing and unload.
    /// </summary>
    protected StateMachine stateMachine;

    /// <summary>
    /// Created and attached as a child in PrepareView.
    /// </summary>
    protected GenericTransitionView transitionView;

    /// <summary>
    /// Gate polled by BeginSequenceProcessing. It is set by LOAD_VIEW_ASSETS_READY, or directly by
    /// processView when no art is requested; nothing in this class sets it back to false.
    /// </summary>
    protected bool AssetsLoaded;

    /// <summary>
    /// Holds MainViewHUDItem.Type names as strings, matched exactly against type.ToString().
    /// </summary>
    public List<string> visibleHUDItems = new List<string>();

    //Events

    protected void Handle_INIT_COMPLETE (object eventData)
    {
        InitializationHasCompleted();
    }

    /**
     * Handler for LOAD_VIEW_ASSETS event
     *
     */
    protected void Handle_LOAD_VIEW_ASSETS (object eventData)
    {

	    // A missing or non-bool payload means no art is loaded, but the view is still processed.
	    bool shouldAddAssets = false;

        if (eventData is bool) {
            shouldAddAssets = (bool)eventData;
        }

	    StartCoroutine(processView(shouldAddAssets));
    }

    /**
     * Handler for PARSED_STRATEGY_DATA event
     *
     */
    protected void Handle_PARSED_STRATEGY_DATA (object eventData)
    {
        if(eventData is List<object>) {
            List<object> returnList = eventData as List<object>;
            ReceiveStrategyAndSequenceData(returnList);
            // Runs after ReceiveStrategyAndSequenceData has built the state machine, so
            // BeginSequenceProcessing has a machine to initialise once the assets gate opens.
            StartCoroutine(BeginSequenceProcessing());
        } else {
            Trace.TraceError("Event PARSED_STRATEGY_DATA Requires eventData in the form of a List<object>");
        }

    }

    /**
     * Handler for CHANGE_STATE event
     *
     */
    protected void Handle_CHANGE_STATE (object eventData)
    {
        if (eventData is string)
        {
            // The state change runs as a coroutine on this view, so it can span several frames.
            StartCoroutine(stateMachine.ChangeStateOnEvent(eventData as string));
        } else
        {
            Trace.TraceError("Event CHANGE_STATE Requires eventData in the form of a string");
        }
    }
    /**
     * Handler for UNLOAD_VIEW_ASSETS event
     * 
     */
    protected void Handle_UNLOAD_VIEW_ASSETS (object eventData)
    {
        // A missing or non-bool payload keeps the art and still tears down the strategies and
        // sequences.
        bool unloadArtAssets = false;

        if (eventData is bool)
        {
            unloadArtAssets = (bool)eventData;
        }

        UnloadAllAssets(unloadArtAssets);
    }

    /**
     * Handler for LOAD_VIEW_ASSETS_READY event
     * 
     */
    protected void Handle_LOAD_VIEW_ASSETS_READY (object eventData)
    {
        AssetsLoaded = true;
    }

    /** 
     *  Triggers sequence processing once initialization is complete.
     */
    protected IEnumerator BeginSequenceProcessing()
    {
        // Polls once per frame; without the AssetsLoaded gate the states could start before the
        // art they drive exists.
        while (!AssetsLoaded)
            yield return null;
        
        stateMachine.Init();
    }

    /**
     * call bundle manager to load asset.
     * @return Coroutine
     */
    protected IEnumerator AddAssets()
    {
        // Waits until a stage exists and has left the eUnparsed stage, because MetaData is read
        // from it next.
        while(GE2GameManager.GetInstance().getCurrentStage() == null || GE2GameManager.GetInstance().getCurrentStage().parsingStage == StageConfig.ParsingStage.eUnparsed)
            yield return null;

        if(GE2GameManager.GetInstance().getCurrentStage().MetaData != null){
            string bundleToLoad = GE2GameManager.GetInstance().getCurrentStage().MetaData.BundleToLoad;
            string prefabToLoad = GE2GameManager.GetInstance().getCurrentStage().MetaData.PrefabToLoad;

            // The bundle is loaded only when both names are non-empty; otherwise the method goes
            // straight to signalling readiness.
            if(bundleToLoad != null && bundleToLoad != string.Empty && prefabToLoad != null && prefabToLoad != string.Empty){
                // Yielding the returned enumerator suspends AddAssets until the bundle call has
                // run its callback.
                yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleToLoad,prefabToLoad, (GameObject prefab) => {
                    if(prefab != null) {
                        AddArtAssets(prefab);
                    }
                    else {
                        Trace.TraceError("Art Asset at ["+ bundleToLoad +"/"+ prefab +"] Not Found for GenericView");
                    }
                });
            }
        }
        // Dispatched even when no bundle was configured or the prefab was missing, so the
        // AssetsLoaded gate always opens after this coroutine.
        GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.LOAD_VIEW_ASSETS_READY);
        yield return null;
    }

    protected void AddArtAssets (GameObject assets)
    {
        // The prefab is anchored middle-centre with no offset and recorded in viewObjects
        // alongside the view's other objects.
        ArtAssets = InstantiateAndAnchorPrefab(assets, NinePointAnchor.Location.MiddleCenter, new Vector3(0, 0, 0));
        viewObjects.Add(ArtAssets);

        //load any animate events, such as sound effects
        GE2AnimateEvent[] animateEvents = ArtAssets.gameObject.GetComponentsInChildren<GE2AnimateEvent>(true);

        // Passing true to GetComponentsInChildren includes inactive children, so disabled animate
        // events are initialised too.
        foreach (GE2AnimateEvent anim in animateEvents)
        {
            anim.Init();
        }

        // Tagged components are initialised after the animate events, again including inactive
        // children.
        TagComponent[] taggedComponents = ArtAssets.gameObject.GetComponentsInChildren<TagComponent>(true);

        foreach (TagComponent tc in taggedComponents)
        {
            tc.Init();
        }
    }

    /// <summary>
    /// Handlers are registered before VIEW_READY is dispatched, so responses to it are not missed.
    /// </summary>
    public override IEnumerator PrepareView()
    {
        // Create Transition View
        GameObject TransitionViewHolder = new GameObject();

        // The holder is parented to this view below, so the transition view sits at the view's
        // origin.
        transitionView = TransitionViewHolder.gameObject.AddComponent<GenericTransitionView>();

        TransitionViewHolder.name = "TransitionView";
        TransitionViewHolder.transform.parent = transform;
        TransitionViewHolder.transform.localPosition = Vector3.zero;

        transitionView.Initilize();

        GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.CHANGE_STATE, Handle_CHANGE_STATE);
        GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.INIT_COMPLETE, Handle_INIT_COMPLETE);
        GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.LOAD_VIEW_ASSETS, Handle_LOAD_VIEW_ASSETS);
        GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.PARSED_STRATEGY_DATA, Handle_PARSED_STRATEGY_DATA);
        GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.UNLOAD_VIEW_ASSETS, Handle_UNLOAD_VIEW_ASSETS);
        GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.LOAD_VIEW_ASSETS_READY, Handle_LOAD_VIEW_ASSETS_READY);

        // The back button leads to BackButtonPressed, which dispatches LEAVE_GAME; DestroyView
        // removes this subscription.
        EventManager.TopNavBackButtonPressed += BackButtonPressed;   

        GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.VIEW_READY);

        yield return null;
    }

    public override void OnViewWillAppear()
    {
        
        // Shows the shared popup menu each time the view is about to appear.
        PopupMenuManager.GetInstance().ShowPopupMenu();

    }

    public IEnumerator processView(bool shouldAddAssets = true)
    {
        if (shouldAddAssets)
        {
            // Waits for the whole load, including the readiness dispatch, before strategy parsing
            // is requested.
            yield return StartCoroutine(AddAssets());
        }
        else
        {
            // Without an art load nothing dispatches LOAD_VIEW_ASSETS_READY, so the gate is opened
            // here or BeginSequenceProcessing would wait forever.
            AssetsLoaded = true;
        }


        // Wait for the game configuration to be loaded. It should already be
        // present, but on first start, the INIT_COMPLETE event may not have
        // had time to load the configuration.
        do
            yield return null;
        while (GE2GameManager.GetInstance().getCurrentStage() == null );
		// Because of the do-while, this runs at least one frame after the assets step. The
		// strategy parse request carries the new StrategyNode transform.
		AddStrategiesAndSequences();

        // Initalize all of the base level events and GameObject References
        InitGameObjectUtilities();
    }

    public override void DestroyView()
    {
        // ON_DESTROY goes out before the handlers are removed, so listeners still receive it.
        GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.ON_DESTROY);

        // While the application is quitting, the per-listener unregister is skipped.
        if (!GE2GameManager.isApplicationQuitting)
        {
            GE2GameManager.GetInstance().Events.UnRegisterAll(this);
        }
        EventManager.TopNavBackButtonPressed -= BackButtonPressed;
        // Requires GameModel.GameConfiguration.GameData to be present at destruction, since its
        // EndpointKey is passed on.
        EventManager.OnGameExit(GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey);

        GE2GameManager.GetInstance().Events.UnRegisterAll();

        base.DestroyView();
    }

    public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
    {
        // For example, a visibleHUDItems entry must equal the enum member's name exactly for that
        // item to count as visible.
        return visibleHUDItems.Contains(type.ToString());
    }

	public GameObject ArtAssets { get; set; }


    /// <summary>
    /// UnloadAllAssets later finds and destroys this node by its name, "StrategyNode".
    /// </summary>
    public void AddStrategiesAndSequences(){
        GameObject strategyParentObject = new GameObject();

        strategyParentObject.transform.parent = transform;
        strategyParentObject.name = "StrategyNode";
        
        GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.PARSE_STRATEGY_DATA, strategyParentObject.transform);

    }

    /**
    *  Method used to find necessary component objects like ViewAnchors and pass those to the GameObjectUtility.
    */
    public void InitGameObjectUtilities ()
    {
        //make sure there is an effects layer object
        GameObject effectsLayerObject = null;
        // FindChild searches direct children by name, so an existing EffectsNode is reused and
        // only a missing one is created on the Effects layer.
        Transform effectsLayerTransform = transform.FindChild("EffectsNode");
        if (effectsLayerTransform == null)
        {
            effectsLayerObject = new GameObject();
            effectsLayerObject.transform.parent = transform;
            effectsLayerObject.name = "EffectsNode";
            effectsLayerObject.layer = LayerMask.NameToLayer("Effects");
        } else
        {
            effectsLayerObject = effectsLayerTransform.gameObject;
        }

        // Find the 9-point anchor to use for view-specific positioning.
        Transform viewAnchorsTransform = transform.FindChild("ViewAnchors");
        NinePointAnchor viewAnchors = null;
        if (viewAnchorsTransform == null)
        {
            Trace.TraceError("GenericView.InitGameObjectUtilities: ViewAnchors transform not found.");
        } else
        {
            viewAnchors = viewAnchorsTransform.GetComponent<NinePointAnchor>();
        }

        // Reached both when the child is absent and when it lacks the component;
        // GameObjectUtilities.Init is still called, with null anchors.
        if (viewAnchors == null)
        {
            Trace.TraceError("GenericView.InitGameObjectUtilities: ViewAnchors not found.");
        }

        GameObjectUtilities.Init(effectsLayerObject, viewAnchors);
    }

    public void ReceiveStrategyAndSequenceData(List<object> returnList){

        // The payload layout is fixed: index 0 holds the strategies and index 1 the sequences. A
        // mismatched type becomes null, and a list with fewer than two items throws.
        parsedStrategies = returnList [0] as Dictionary<string,AViewStrategy>;
        parsedSequences = returnList [1] as Dictionary<string, SequenceViewModel>;

        BuildStates ();
    }

    public void BuildStates ()
    {
        // A fresh "State Machine" child is created on each call; UnloadAllAssets destroys it.
        GameObject stateHolder = new GameObject();
        stateHolder.transform.parent = transform;
        stateHolder.name = "State Machine";
        stateMachine = stateHolder.AddComponent<StateMachine>();
        
        StageConfig config = GE2GameManager.GetInstance().getCurrentStage();

        // States are added in the dictionary's enumeration order, each keyed by its config key.
        foreach(var stateConfig in config.States) 
        {
            stateMachine.AddState(stateConfig.Key, stateConfig.Value, parsedSequences);
        }

        // Without an EntryState in the metadata, the state machine keeps its own initial state.
        if(config.MetaData != null && config.MetaData.EntryState != null)
        {
            stateMachine.InitialState = config.MetaData.EntryState;
        }
    }

    /// <summary>
    /// Strategies and sequences are torn down on every call, but the art is destroyed only when
    /// unloadArtAssets is true. UNLOAD_VIEW_ASSETS_COMPLETE is always dispatched at the end.
    /// </summary>
    public void UnloadAllAssets (bool unloadArtAssets)
    {
        if (stateMachine != null && stateMachine.gameObject != null)
        {
            // Destroy is deferred, so the field is cleared right away to stop this class from
            // reusing the old machine.
            Destroy(stateMachine.gameObject);
            stateMachine = null;
        }

        if (parsedStrategies != null) {
            // These are the dictionary instances received from the parse event, so clearing them
            // empties them for every holder of the same references.
            parsedStrategies.Clear();
        }

        if (parsedSequences != null) {
            parsedSequences.Clear();
        }

        Transform strategyNode = gameObject.transform.FindChild("StrategyNode");
        if (strategyNode != null)
        {
            Destroy(strategyNode.gameObject);
        }

        // A child named ParentObject, if present, is destroyed along with the strategy node.
        Transform parentObject = gameObject.transform.FindChild("ParentObject");
        if (parentObject != null)
        {
            Destroy(parentObject.gameObject);
        }

        // The prefab cache is cleared on every unload, even when the art is kept.
        GameObjectUtilities.ClearPrefabCache();

        if (unloadArtAssets && ArtAssets != null)
        {
            Destroy(ArtAssets);
            ArtAssets = null;
        }
        GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.UNLOAD_VIEW_ASSETS_COMPLETE);
    }

    public void BackButtonPressed()
    {
        GE2GameManager.GetInstance ().Events.DispatchEvent (CoreEvents.LEAVE_GAME);
    }
}
}
