/*
 * Keeps one persistent scene object that builds and exposes shared meta-game controllers. In the
 * base setup, only the gift controller is created; its events are registered before the
 * initialized flag turns true.
 */
using UnityEngine;


[RequireComponent(typeof(TXMLLoader))]
public class MetaControllers : Manager {
    /// <summary>
    /// Cache passed by reference to the generic Manager lookup in GetInstance.
    /// </summary>
    protected static MetaControllers instance;

    public bool ControllersInitialized { get; private set; }

    public DorveRo.MyVegas.Mobile.Meta.Progressive.ProgressiveController ProgressiveController { get; protected set; }
    public BingoController BingoCtrl { get; protected set; }
    public DorveRo.MyVegas.Mobile.Meta.Social.Controllers.ClientGiftController GiftController { get; protected set; }

    public static new MetaControllers GetInstance() {
        return Manager.GetInstance<MetaControllers>(ref instance);
    }

    /// <summary>
    /// Keeps the object across scene loads so the controllers and their registered events persist.
    /// </summary>
    protected virtual void Awake() {
        DontDestroyOnLoad(gameObject);
        ControllersInitialized = false;
    }

    protected virtual void Start() {
        SetupGameSpecificControllers();
    }

    /// <summary>
    /// Searches the scene instead of using the cached instance; each call builds a new
    /// GiftController and registers events again.
    /// </summary>
    public static void SetupControllers() {
        GameObject.FindObjectOfType<MetaControllers>().SetupGameSpecificControllers();
    }

    public virtual void SetupGameSpecificControllers() {
        GiftController = new DorveRo.MyVegas.Mobile.Meta.Social.Controllers.ClientGiftController();
        GiftController.RegisterEvents();
        this.ControllersInitialized = true;
    }
}
