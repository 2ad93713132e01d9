// The scene the Unity player would load: the first objects, with the project's own components, as the
// code finds them (Managers with SlotsConfigManager, Managers/NativeBridge, Managers/MetaControllers,
// Managers/EffectsManager (the slots' one), Managers/GlobalEventManager, Managers/UniversalIAPManager, Managers/ViewManager and its anchors,
// /Viewport/Views, the /Viewport/*Camera objects, Bootstrap), and the
// build's data assets that no file holds here. Every root is built inactive and then activated, so that,
// as on a scene load, all of them exist before the first Awake.
using UnityEngine;
using DorveRo.NativeBridge;

namespace DorveRo.Host
{
    public static class Scene
    {
        public static void Build()
        {
            GameObject managers = Root("Managers");
            managers.AddComponent<SlotsConfigManager>();
            AddBuildAssets();   // after the config's manager: a prefab's component may read the config as it is made
            Child(managers, "NativeBridge").AddComponent<NativeBridgeManager>();
            Child(managers, "MetaControllers").AddComponent<SlotsMetaControllers>();
            Child(managers, "EffectsManager").AddComponent<SlotsEffectsManager>();
            Child(managers, "GlobalEventManager").AddComponent<GlobalEventManager>();
            Child(managers, "UniversalIAPManager").AddComponent<UniversalIAPManager>();

            GameObject viewport = Root("Viewport");
            Child(viewport, "Views");
            // The main camera, by which the widgets take touches: a 2D camera in front of the UI (the views' top bar
            // at z -200, a view's Popsicle at z -300, the dialogs and alerts before them), a unit a pixel.
            GameObject main = Camera(viewport, "MainCamera");
            main.tag = "MainCamera";
            main.transform.position = new Vector3(0f, 0f, -1000f);
            main.GetComponent<UnityEngine.Camera>().orthographic = true;
            main.GetComponent<UnityEngine.Camera>().orthographicSize = Screen.height / 2f;
            // Its 2D camera (the screen's own size), which the views' camera anchors (AutoAnchor) take.
            tk2dCamera main2d = main.AddComponent<tk2dCamera>();
            main2d.nativeResolutionWidth = Screen.width;
            main2d.nativeResolutionHeight = Screen.height;
            Camera(viewport, "SubViewCamera");
            Camera(viewport, "DialogCamera");
            Camera(viewport, "BackgroundCamera");
            Camera(viewport, "UI-DialogCamera");
            Camera(viewport, "UICamera").AddComponent<tk2dCamera>();
            Camera(viewport, "EffectsCamera");

            ViewManager viewManager = Child(managers, "ViewManager").AddComponent<ViewManager>();
            viewManager.backgroundAnchor = Child(viewport, "BackgroundAnchor");
            viewManager.viewAnchor = Child(viewport, "ViewAnchor");
            viewManager.dialogAnchor = Child(viewport, "DialogAnchor");
            viewManager.alertAnchor = Child(viewport, "AlertAnchor");
            viewManager.dialogAnchor.transform.position = new Vector3(0f, 0f, -300f);
            viewManager.alertAnchor.transform.position = new Vector3(0f, 0f, -400f);
            viewManager.transitionAnchor = Child(viewport, "TransitionAnchor");

            GameObject bootstrap = Root("Bootstrap");
            bootstrap.AddComponent<Bootstrap>();

            viewport.SetActive(true);
            managers.SetActive(true);
            bootstrap.SetActive(true);
        }

        /// <summary>
        /// The build's prefabs and the data assets that no file can hold here (ScriptableObject assets, e.g. the bingo
        /// config of the "main" bundle), Prefabs/, which the client's bundle manifest
        /// (Resources/Bundles/AssetManifest-Android.json) serves from Resources. Plain defaults.
        /// </summary>
        static void AddBuildAssets()
        {
            Prefabs.Prefab.RegisterAll();
        }

        static GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        static GameObject Camera(GameObject viewport, string name)
        {
            GameObject go = Child(viewport, name);
            go.AddComponent<UnityEngine.Camera>();
            return go;
        }
    }
}
