/*
 * Switches the game between menu and game views through loaders and gives other code access to the
 * view controller and UI anchors. Awake caps the frame rate, creates the menu background and
 * instantiates a ViewController under /Viewport/Views, and Start then runs the first menu load.
 * Menu loads reuse one default MenuLoader unless a non-menu transition needs a separate one, while
 * each game load builds a new GameLoader. Every loader is parented under transitionAnchor and
 * stored in currentLoader. When a game is ready to load, the menu background and default loader
 * are destroyed, and later menu loads rebuild them.
 */
using System.Collections;

using UnityEngine;



/// <summary>
/// this is the overall view manager which includes the ViewController and ViewLoader
/// It serves as the go between for the rest of the game when it requests switching views
/// This includes getting the correct views and assets and running the transitions
/// </summary>
public class ViewManager : Manager {
	/// <summary>
	/// Assigned in Awake and passed by reference to the base class helper in GetInstance.
	/// </summary>
	private static ViewManager instance = null;

	//GETTERS
	public string CurrentGame { get; private set; }

	//internal
	private Hashtable views = new Hashtable();	// Store all allocated views
	/// <summary>
	/// Null after a game's ready-to-load step destroys it, until a menu's ready-to-load step
	/// recreates it.
	/// </summary>
	private GameObject background = null;

	/// <summary>
	/// Reused for MENU transitions and created lazily by StartMenuLoader. It is destroyed when a
	/// game is ready to load, so the next menu load creates a new one.
	/// </summary>
	private MenuLoader defaultMenuLoader = null;
	/// <summary>
	/// Holds the loader started most recently, menu or game, so that EndLoader reaches whichever
	/// one is running.
	/// </summary>
	private ViewLoader currentLoader = null;
	private ViewController viewController = null; // the main controller for views
	private Transform previousViewParent; // Cache the parent
	private Vector3 previousViewPosition; // Cache the video go original position

	//ANCHORS
	public GameObject backgroundAnchor;
	public GameObject viewAnchor;
	public GameObject dialogAnchor;
	public GameObject alertAnchor;
	/// <summary>
	/// Every loader created here is parented to this anchor at its local origin.
	/// </summary>
	public GameObject transitionAnchor;

    public static ViewManager GetInstance()
    {
        return GetInstance<ViewManager>(ref instance);
    }

#region BUILT-IN METHODS

	/// <summary>
	/// Instantiates the ViewController prefab and places it at the origin of /Viewport/Views. It
	/// then sets sleep to the system setting and subscribes to ViewChangeComplete.
	/// </summary>
	protected override void Initialize() {
		// Expected Hierarchy Name
		const string CONST_VIEW_CONTROLLER = "/Viewport/Views";

		// Main Controller where all the views will be attached
		GameObject viewHolder = GameObject.Find(CONST_VIEW_CONTROLLER);
		GameObject viewControllerPrefab = Instantiate(Resources.Load("Prefabs/Views/ViewController") as GameObject);
		if (viewControllerPrefab == null)
		{
			PSLog.LogError(this, "Prefab for Prefabs/Views/ViewController does not exist");
		}
		else
		{
			viewControllerPrefab.transform.parent = viewHolder.transform;
			viewControllerPrefab.transform.localPosition = Vector3.zero;
			// NOTE: Let's start by making it disabled
			viewControllerPrefab.SetActive(false);
			viewController = viewControllerPrefab.GetComponent<ViewController>();
			viewController.gameObject.SetActive(true);
		}

		SetScreenSleepMode(false);

		// After each completed view change, onRetargetedEvent checks for a pending remote
		// notification or deeplink.
		EventManager.ViewChangeComplete += new EventManager.InitialLoadCompleteHandler(onRetargetedEvent);
	}

	/// <summary>
	/// Frame rate is pinned to 60 and time scale reset to normal before anything else is built. The
	/// instance is set before Initialize runs.
	/// </summary>
	void Awake() {
		Application.targetFrameRate = 60;
		Time.timeScale = 1;
		CreateBackground();

		instance = this;
		this.Initialize();
	}

	void Start() {
		// The startup menu load uses no callbacks, no start delay and a half-second minimum wait.
		// defaultMenuLoader is still null here, so this call creates it and turns menu music on.
		StartCoroutine(StartMenuLoader(ViewTransition.Type.MENU, null, null, null, 0f, 0.5f));

		// Empty means no game has completed loading; the game loaders set this in their completion
		// callbacks.
		CurrentGame = string.Empty;
	}

	void Update() {
		// Found a forum stating we need to manually hack the screen to toggle back and forth in order to get the orientation working
		// South American country patch fix
		if (Device.ShouldReverseOrientation()) {
			if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft) {
				Screen.orientation = ScreenOrientation.LandscapeRight;
			}
			else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			}
		}
	}

#endregion

#region VIEW MANAGER

	#region MENU BACKGROUND

	private void CreateBackground() {
		// The null check keeps a single background when this is called again, as each menu's
		// ready-to-load step does.
		if (background == null) {
			background = Instantiate(Resources.Load("Prefabs/Transitions/Menu/BackgroundV2") as GameObject);
			background.transform.parent = backgroundAnchor.transform;
			background.transform.localPosition = Vector3.zero;
		}
	}

	private void DestroyBackground() {
		if (background != null) {
			Destroy(background.gameObject);
			background = null;
		}
	}

	#endregion

	#region MENU LOADER

	/// <summary>
	/// Clearing the field lets the next StartMenuLoader detect the null and build a fresh default
	/// loader.
	/// </summary>
	private void DestroyDefaultMenuLoader() {
		if (defaultMenuLoader != null) {
			Destroy(defaultMenuLoader.gameObject);
			defaultMenuLoader = null;
		}
	}

	//call into the top level of the views 
	IEnumerator PrepareAndDisplayView(View nextViewController) {
		//1. fetch the data
		yield return StartCoroutine(nextViewController.PrepareViewDependencies());

		// The view is activated only after its dependencies are prepared. The completion handler
		// is attached before PrepareView starts.
		nextViewController.gameObject.SetActive(true);
		nextViewController.OnInitializationComplete += new View.InitializationComplete(onRetargetedEvent);

		//2. display
		yield return StartCoroutine(nextViewController.PrepareView());
	}

	/// <summary>
	/// Adds the loader component that matches the type to the given object; an unknown type logs an
	/// error and returns null.
	/// </summary>
	private ViewLoader GetComponentForLoaderType(ViewLoader.Type viewLoaderType, GameObject viewLoaderGO) {
		switch (viewLoaderType) {
			case ViewLoader.Type.MENU:
				return viewLoaderGO.AddComponent<MenuLoader>();
			case ViewLoader.Type.GAME:
				return viewLoaderGO.AddComponent<GameLoader>();
			default:
				PSLog.LogError(this, "Cannot get Component name for unknown viewLoaderType[" + viewLoaderType + "]");
				return null;
		}
	}

	/// <summary>
	/// Adds the typed loader to a new bare object and waits for its transition to be set up for
	/// gameName. It then attaches the data grabber and only then hands the object to the callback.
	/// </summary>
	private IEnumerator CreateViewLoader(ViewLoader.Type loaderType, ViewTransition.Type transitionType, ViewDataGrabber.Type grabberType, string gameName, System.Action<GameObject> callback) {
		GameObject viewLoaderGO = new GameObject("ViewLoader");

		ViewLoader viewLoader = GetComponentForLoaderType(loaderType, viewLoaderGO);
		yield return StartCoroutine(viewLoader.SetViewTransition(transitionType, gameName));
		viewLoader.SetViewDataGrabber(grabberType);

		callback(viewLoaderGO);
	}

	private IEnumerator CreateMenuLoader(ViewTransition.Type transitionType, System.Action<MenuLoader> callback) {
		// Menu loaders use the DEFAULT data grabber and no game name; the callback renames the
		// object and passes on its MenuLoader.
		yield return StartCoroutine(CreateViewLoader(ViewLoader.Type.MENU, transitionType, ViewDataGrabber.Type.DEFAULT, null, (menuLoaderGO) => {
			menuLoaderGO.name = "MenuLoader";
			callback(menuLoaderGO.GetComponent<MenuLoader>());
		}));
	}

	private IEnumerator CreateGameLoader(string gameName, ViewTransition.Type transitionType, System.Action<GameLoader> callback) {
		// Game loaders use the GAME data grabber and carry the game name into their transition
		// setup.
		yield return StartCoroutine(CreateViewLoader(ViewLoader.Type.GAME, transitionType, ViewDataGrabber.Type.GAME, gameName, (gameLoaderGO) => {
			gameLoaderGO.name = "GameLoader";
			callback(gameLoaderGO.GetComponent<GameLoader>());
		}));
	}

	public ViewController GetViewController() {
		return viewController;
	}

	/// <summary>
	/// Because the cast uses as, this returns null when the controller is not a T.
	/// </summary>
	public T GetViewController<T>() where T : TieredController {
		return GetViewController() as T;
	}

	public string GetTopViewName()
    {
        // Fallback used when there is no controller or it has no subview.
        string viewName = "[No Current View]";
        if( (viewController != null) && (viewController.GetSubview() != null) )
        {
			viewName = viewController.GetSubview().GetSubviewName();
        }
	    return viewName;
    }

	public GameObject GetViewGameObjectNamed(string viewName) {
		// The Hashtable indexer returns null for a missing name, so an unknown view gives null
		// rather than an exception.
		return views[viewName] as GameObject;
	}

	public GameObject GetDialogAnchor() {
		return dialogAnchor;
	}

	public GameObject GetAlertAnchor() {
		return alertAnchor;
	}


	/// <summary>
	/// A pending remote notification takes priority. A deeplink is handled only when no
	/// notification is waiting, so each event handles at most one of them.
	/// </summary>
	private void onRetargetedEvent()
	{
		PSLog.LogWarning("onRetargetedEvent DEEPLINK REMOTE NOTIF");
		if( NotificationManager.GetInstance().HasRemoteNotification() )
		{
			PSLog.LogWarning("REMOTE NOTIF");
			NotificationManager.GetInstance().HandleRemoteNotification(null);
		}
		else if( DeeplinkManager.GetInstance().HasDeeplinkContent() )
		{
			PSLog.LogWarning("DEEPLINK");
			DeeplinkManager.GetInstance().HandleDeeplinkContent();
		}
	}

	#endregion

	#region MENUS

	/// <summary>
	/// First takes care of creating menu assets, then loads the proper view based on the data
	/// </summary>
	public IEnumerator StartMenuLoader(ViewTransition.Type transitionType, System.Action completionCallback = null, System.Action readyToLoadCallback = null, System.Action waitingForLoadCallback = null, float minStartDelay = 0.5f, float minWaitDelay = 0.5f) {

		// True only when this call created the default loader; for MENU transitions it decides
		// whether menu music plays.
		bool firstLoad = false;
		if (defaultMenuLoader == null) {
			yield return StartCoroutine(CreateMenuLoader(ViewTransition.Type.MENU, (menuLoader) => {
				defaultMenuLoader = menuLoader;
				defaultMenuLoader.gameObject.name = "DefaultMenuLoader";
				defaultMenuLoader.transform.parent = transitionAnchor.transform;
				defaultMenuLoader.transform.localPosition = Vector3.zero;
			}));
			firstLoad = true;
		}

		// If we're going to the menu loader, let's reuse this guy.
		if (transitionType == ViewTransition.Type.MENU) {
			// Music plays only on the load that created the default loader, such as the first menu
			// at startup, and not on later returns to the menu.
			defaultMenuLoader.gameObject.SetActive(true);
			currentLoader = defaultMenuLoader;
			if (firstLoad)
				((MenuTransition)defaultMenuLoader.GetViewTransition()).PlayMusic = true;
			else
				((MenuTransition)defaultMenuLoader.GetViewTransition()).PlayMusic = false;
		}
		// else, we need to create a new one just in case we want to switch players ;)
		else {
			// For other transitions the default loader is hidden and set idle. A separate
			// MenuLoader with the requested transition is then created and made current.
			defaultMenuLoader.gameObject.SetActive(false);
			((MenuTransition)defaultMenuLoader.GetViewTransition()).SetIdle();
			yield return StartCoroutine(CreateMenuLoader(transitionType, (menuLoader) => {
				menuLoader.transform.parent = transitionAnchor.transform;
				menuLoader.transform.localPosition = Vector3.zero;
				currentLoader = menuLoader;
			}));
		}

		// Launch it
		((MenuLoader)currentLoader).StartLoader(
			() => {
				if (completionCallback != null) {
					completionCallback();
				}
			},
			() => {
				// The background is recreated if a game destroyed it, and the default loader is
				// shown again, even when a separate loader ran the transition.
				CreateBackground();
				defaultMenuLoader.gameObject.SetActive(true);
				if (readyToLoadCallback != null) {
					readyToLoadCallback();
				}
			},
			waitingForLoadCallback,
			minStartDelay,
			minWaitDelay);

	}


	#endregion

	#region GAMES

	/// <summary>
	/// Each call creates a new GameLoader and starts it with the given game state. CurrentGame
	/// changes only in the completion callback, after the caller's own completion callback.
	/// </summary>
	public IEnumerator StartGameLoader(string gameName, object gameState, bool gameStateRequired, ViewTransition.Type transitionType, System.Action completionCallback = null, System.Action<string, object> readyToLoadCallback = null, System.Action waitingForLoadCallback = null, float minStartDelay = 0, float minWaitDelay = 0) {
		yield return StartCoroutine(CreateGameLoader(gameName, transitionType, (gameLoader) => {
			gameLoader.transform.parent = transitionAnchor.transform;
			gameLoader.transform.localPosition = Vector3.zero;
			currentLoader = gameLoader;
		}));

		((GameLoader)currentLoader).StartLoader(gameName, gameState, gameStateRequired,
			() => {
				if (completionCallback != null) {
					completionCallback();
				}
				CurrentGame = gameName;
			},
			(validatedGameName, validatedGameState) => {
				// When the game is ready to load, the menu background and default menu loader are
				// destroyed before the caller configures the game.
				DestroyBackground();
				DestroyDefaultMenuLoader();

				// When the game has been loaded, we let the Game start configuring things
				if (readyToLoadCallback != null) {
					readyToLoadCallback(validatedGameName, validatedGameState);
				}
			},
			() => {
				if (waitingForLoadCallback != null) {
					waitingForLoadCallback();
				}
			},
			minStartDelay,
			minWaitDelay);
	}

    /// <summary>
    /// Follows the same flow as StartGameLoader but passes no game state and does not require one.
    /// </summary>
    public IEnumerator StartMLMLoader(string gameName, ViewTransition.Type transitionType, System.Action completionCallback = null, System.Action<string, object> readyToLoadCallback = null, System.Action waitingForLoadCallback = null, float minStartDelay = 0, float minWaitDelay = 0)
    {
        yield return StartCoroutine(CreateGameLoader(gameName, transitionType, (gameLoader) =>
		{
            gameLoader.transform.parent = transitionAnchor.transform;
            gameLoader.transform.localPosition = Vector3.zero;
            currentLoader = gameLoader;
        }));

        ((GameLoader)currentLoader).StartLoader(gameName, null, false,
            () =>
            {
                if (completionCallback != null)
                {
                    completionCallback();
                }
                CurrentGame = gameName;

            },
            (validatedGameName, validatedGameState) =>
            {
                DestroyBackground();
                DestroyDefaultMenuLoader();
                if (readyToLoadCallback != null)
                {
                    readyToLoadCallback(validatedGameName, validatedGameState);
                }
            },
            () =>
            {
                if (waitingForLoadCallback != null)
                {
                    waitingForLoadCallback();
                }
            },
            minStartDelay,
            minWaitDelay);
    }

	#endregion


	/// <summary>
	/// Forwards to the most recently started loader and does nothing if no loader has been created
	/// yet.
	/// </summary>
	public void EndLoader() {
		if (currentLoader != null) {
			currentLoader.EndLoader();
		}
	}

	#endregion

	/// <summary>
	/// True keeps the screen awake; false returns the timeout to the system setting, which
	/// Initialize selects at startup.
	/// </summary>
	public void SetScreenSleepMode(bool canNotSleep) {
		// We need to be check if it's iOS as iOS default is sleepTimeout = NeverSleep ~ same as -1.
		if (canNotSleep) {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else {
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	/// <summary>
	/// Assigns the named layer to root and then, depth first, to every descendant.
	/// </summary>
	public static void ChangeLayersRecursively(GameObject root, string name) {
		root.layer = LayerMask.NameToLayer(name);
		for (int index = 0; index < root.transform.childCount; index++)
			ChangeLayersRecursively(root.transform.GetChild(index).gameObject, name);
	}
}
