/*
 * Looks up the scene's cameras under Viewport in Awake and hands them out, treating the main
 * camera as active when its object is active and otherwise the sub-view camera. It also runs
 * full-screen colour fades: Fade loads a prefab from Resources, parents it to the active camera
 * and raises its sprite alpha to 1, either at once or in a coroutine, and FadeToClear lowers that
 * same sprite to 0. The current overlay is held in fadeColor; IsFading reports on it, and PostFade
 * may destroy it before calling the caller's callback.
 */
using System.Collections;
using UnityEngine;

public class CameraManager : Manager
{
    public delegate void FadeCallback();

    private static CameraManager instance;

    private Camera mainCamera;
    private Camera subViewCamera;
    private Camera dialogCamera;
    private Camera uiDialogCamera;
    private Camera backgroundCamera;

    private GameObject fadeColor;

    public CameraManager()
    {
    }

    public static CameraManager GetInstance()
    {
        return GetInstance<CameraManager>(ref instance);
    }

    void Awake()
    {        
        // MainCamera, DialogCamera and UI-DialogCamera are required, since GetComponent is called
        // on the Find result directly; the sub-view and background cameras stay null when absent.
        mainCamera = GameObject.Find("/Viewport/MainCamera").GetComponent<Camera>();
        GameObject subViewCameraObj = GameObject.Find("Viewport/SubViewCamera");
        subViewCamera = null;
        if( subViewCameraObj != null )
        {
          subViewCamera = subViewCameraObj.GetComponent<Camera>();
        }
        dialogCamera = GameObject.Find("/Viewport/DialogCamera").GetComponent<Camera>();
        if( GameObject.Find("/Viewport/BackgroundCamera") != null )
        {
          backgroundCamera = GameObject.Find("/Viewport/BackgroundCamera").GetComponent<Camera>();
        }   
        uiDialogCamera = GameObject.Find("/Viewport/UI-DialogCamera").GetComponent<Camera>();
        // The UI dialog camera starts disabled.
        uiDialogCamera.gameObject.SetActive(false);
        // By default make the main camera the active camera.
        SwitchToMainCamera();
    }

    private IEnumerator FadeIn(tk2dSprite sprite, float fadeTime, bool destroyOnCompletion, FadeCallback callback)
    {
        
        // Waits until the sprite's alpha reaches 1 over fadeTime, stepped by the configured camera
        // fade interval, before finishing the fade.
        yield return StartCoroutine(tk2dSpriteUtils.Fade(sprite, 1.0f, fadeTime, ConfigManager.Config.CAMERA_FADE_INTERVAL, null));

        PostFade(destroyOnCompletion, callback);
    }

    private IEnumerator FadeOut(tk2dSprite sprite, float fadeTime, bool destroyOnCompletion, FadeCallback callback)
    {
        yield return StartCoroutine(tk2dSpriteUtils.Fade(sprite, 0.0f, fadeTime, ConfigManager.Config.CAMERA_FADE_INTERVAL, null));

        PostFade(destroyOnCompletion, callback);
    }

    /// <summary>
    /// Without destroyOnCompletion the overlay is kept, so IsFading stays true and FadeToClear can
    /// later fade the same sprite.
    /// </summary>
    private void PostFade(bool destroyOnCompletion, FadeCallback callback)
    {
        if (destroyOnCompletion)
        {
            GameObject.Destroy(fadeColor);
            fadeColor = null;
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Returns the active camera.
    /// </summary>
    public Camera ActiveCamera()
    {
        // The main camera wins when both are active; null comes back when the main camera is
        // inactive and the sub-view camera is inactive too.
        if (mainCamera.gameObject.activeSelf)
        {
            return mainCamera;
        }
        else if (subViewCamera.gameObject.activeSelf)
        {
            return subViewCamera;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the main camera.
    /// </summary>
    public Camera GetMainCamera()
    {
        return mainCamera;
    }

    /// <summary>
    /// Returns the sub viewport camera.
    /// </summary>
    public Camera GetSubViewCamera()
    {
        return subViewCamera;
    }

    /// <summary>
    /// Returns the dialog camera.  This camera actually renders in the main viewport.
    /// </summary>
    public Camera GetDialogCamera()
    {
        return dialogCamera;
    }

    /// <summary>
    /// Returns the UI dialog camera.  This camera renders stuff within the UI.
    /// </summary>
    public Camera GetUIDialogCamera()
    {
        return uiDialogCamera;
    }

    public Camera GetBackgroundCamera()
    {
      return backgroundCamera;
    }

    /// <summary>
    /// Returns true if the main camera is active.
    /// </summary>
    public bool IsMainCameraActive()
    {
        return (ActiveCamera() == mainCamera);
    }

    /// <summary>
    /// Switches the main camera to be the active camera.
    /// </summary>
    public void SwitchToMainCamera()
    {
        // Only activates the main camera, which is enough because ActiveCamera checks it first.
        mainCamera.gameObject.SetActive(true);
    }

    /// <summary>
    /// Checks if the camera manager is in the middle of a fade.
    /// </summary>
    public bool IsFading()
    {
        return (null != fadeColor);
    }

    public void Fade(string colorPrefabName, float fadeTime, bool destroyOnCompletion, FadeCallback callback)
    {        
        // Any earlier overlay is destroyed first, so only one fade object exists at a time.
        if (null != fadeColor)
        {
            GameObject.Destroy(fadeColor);
            fadeColor = null;
        }

        // The prefab is loaded from Prefabs/System/<colorPrefabName>; when it is missing the
        // callback still runs through PostFade, so callers always continue.
        GameObject fadeColorPrefab = Resources.Load("Prefabs/System/" + colorPrefabName) as GameObject;
        if (null != fadeColorPrefab)
        {
            fadeColor = Instantiate(fadeColorPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            fadeColor.transform.parent = ActiveCamera().transform;
            if (IsMainCameraActive()) {
                // Only the main camera's overlay is centred and sized in screen pixels: on a
                // 1920x1080 screen it sits at (960, 540, 25) with scale (1920, 1080, 1); under the
                // sub-view camera it keeps the prefab's transform.
                fadeColor.transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 25);
                fadeColor.transform.localScale = new Vector3(Screen.width, Screen.height, 1);
            }
            
            tk2dSprite fadeSprite = fadeColor.GetComponent<tk2dSprite>();
            // A fadeTime of zero or less sets full opacity at once and completes synchronously, so
            // the callback runs before Fade returns.
            if (fadeTime > 0.0f) {
                StartCoroutine(FadeIn(fadeSprite, fadeTime, destroyOnCompletion, callback));
            } else { 
                // Keeps the sprite's RGB and changes only its alpha.
                fadeSprite.color = new Color(fadeSprite.color.r, fadeSprite.color.g, fadeSprite.color.b, 1.0f);
                PostFade(destroyOnCompletion, callback);
            }
        }
        else
        {
            PostFade(destroyOnCompletion, callback);
        }     
    }

    public void FadeToClear(float fadeTime, bool destroyOnCompletion, FadeCallback callback)
    {
        // With no overlay present there is nothing to clear, and the callback is simply invoked.
        if (null != fadeColor)
        {
            tk2dSprite fadeSprite = fadeColor.GetComponent<tk2dSprite>();
            if (fadeTime > 0.0f) {
                StartCoroutine(FadeOut(fadeSprite, fadeTime, destroyOnCompletion, callback));
            } else { 
                fadeSprite.color = new Color(fadeSprite.color.r, fadeSprite.color.g, fadeSprite.color.b, 0.0f);
                PostFade(destroyOnCompletion, callback);
            }
        }
        else
        {
            PostFade(destroyOnCompletion, callback);
        }
    }
}
