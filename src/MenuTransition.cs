/*
 * Animates the menu loading screen: it scales the root and an optional loading label in or out
 * with sound, crossfades a bright logo, a dimmed logo and a shadow by alpha, and cycles dots on
 * the label while loading. It hooks the ViewTransition stages. OnLoading scales in and brightens
 * the logo, and the base class goes on to wait for the load only once that crossfade's callback
 * fires. OnWaitingForLoad starts the dot animation. OnEnding unhooks the network events, scales
 * out and fades, and the base completion callback runs when the fade is done. Network pause and
 * restore events hide and show the label text while the view is hooked up.
 */
using UnityEngine;
using System.Collections;
using DorveRo.Network;

public class MenuTransition : ViewTransition
{
    private const float LOGO_SCALE_TIME     = 1.0f;
    private const float LOGO_FADE_TIME      = 1.5f; // Total time for the shine/fade to happen

    /// <summary>
    /// The fade loops step by (int)(255 / 15) = 17, so i runs 0, 17, ..., 255, which gives sixteen
    /// colour updates per fade.
    /// </summary>
    private const int   LOGO_FADE_INTERVAL  = 15;   // Number of steps the fade takes across 255 alpha

    /// <summary>
    /// Alphas are kept on a 0..255 scale and divided by 255 before use, since Color alpha runs
    /// 0..1; the faded and shadow values are divided by it too, so 100 becomes about 0.39.
    /// </summary>
    private const float LOGO_BRILLIANT_ALPHA_MAX            = 255f;
    private const float LOGO_BRILLIANT_ALPHA_MIN            = 0f; //should be 0f to fade out. used to tweak fade out behavior for developers

    private const float LOGO_FADED_ALPHA_MAX                = 100.0f;
    private const float LOGO_FADED_ALPHA_MIN                = 0f; //should be 0f to fade out. used to tweak fade out behavior for developers

    private const float LOGO_SHADOW_ALPHA_MAX               = 100.0f;
    private const float LOGO_SHADOW_ALPHA_MIN               = 40f; //should be 40f to fade out. used to tweak fade out behavior for developers

    private const float LOADING_TEXT_UPDATE_INTERVAL        = 0.5f;
    private const float LOADING_TEXT_SHADOW_ALPHA_MAX       = 160f;
    private const float LOADING_TEXT_SHADOW_ALPHA_MIN       = 0f;

    /// <summary>
    /// Handles of the running crossfade coroutines, kept so that a fade in the opposite direction
    /// can stop one mid-fade.
    /// </summary>
    private IEnumerator     CrossFadeLogoToFadedIE;
    private IEnumerator     CrossFadeLogoToBrilliantIE;
    /// <summary>
    /// Target of the last crossfade requested; CrossfadeLogo skips the animation when it is asked
    /// for the same target again.
    /// </summary>
    private LogoCrossfadeType currentLogoCrossfadeType;
    /// <summary>
    /// Callback for the running crossfade; the coroutine invokes it and then clears it when the
    /// fade ends.
    /// </summary>
    private System.Action   logoCrossfadeCallback;

    [SerializeField] private AudioClip EnterSound;
    [SerializeField] private AudioClip ExitSound;
    /// <summary>
    /// PlayedMusic records that the enter sound played, and AnimateOut plays the exit sound only in
    /// that case.
    /// </summary>
    public bool				PlayMusic;
    public bool				PlayedMusic;

    // UI Stuff
    public tk2dSprite   brilliantLogo;
    public tk2dSprite   fadedLogo;
    public tk2dSprite   logoShadow;
    public GameObject   loadingText;
    private tk2dTextMesh loadingTextMesh;
    private string       loadingStr;
    /// <summary>
    /// Six characters, so the loading animation can show 0, 1, 2 or 3 dots by taking 0, 2, 4 or 6
    /// characters.
    /// </summary>
    private string       ellipsisStr = " . . .";

    private void Awake()
    {
        // Both the restore and the request-complete events show the label text; OnEnding removes
        // all three handlers.
        EventManager.NetworkPaused += OnNetworkPaused;
        DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.OnNetworkRestored += OnNetworkRequestComplete;
        DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.OnNetworkRequestComplete += OnNetworkRequestComplete;

        transform.position = new Vector3(0f, 0f, 425f);

        // Start in the bright look: brilliant alpha 255/255 = 1, faded 0/100 = 0, shadow 100/255 ≈
        // 0.39; only alpha changes and each sprite keeps its RGB.
        Color c = brilliantLogo.color;
        brilliantLogo.color = new Color(c.r, c.g, c.b, LOGO_BRILLIANT_ALPHA_MAX / LOGO_BRILLIANT_ALPHA_MAX);

        c = fadedLogo.color;
        fadedLogo.color = new Color(c.r, c.g, c.b, LOGO_FADED_ALPHA_MIN / LOGO_FADED_ALPHA_MAX);

        c = logoShadow.color;
        logoShadow.color = new Color(c.r, c.g, c.b, LOGO_SHADOW_ALPHA_MAX / LOGO_BRILLIANT_ALPHA_MAX);

        // Matches the starting look, so the first OnLoading request for TO_BRILLIANT skips the
        // fade and calls its callback at once.
        currentLogoCrossfadeType = LogoCrossfadeType.TO_BRILLIANT;

        if (loadingText != null)
        {
            // The label's text mesh lives on a child named Text; the label gets the localized
            // string with full dots and is centered on x.
            GameObject textGO = loadingText.transform.Find("Text").gameObject;
            loadingTextMesh = textGO.GetComponent<tk2dTextMesh>();
            loadingStr = Language.Get("VIEW_LOADER_LOADING");
            tk2dTextMeshUtils.SetText(loadingTextMesh, loadingStr + ellipsisStr);

            loadingText.transform.localPosition = new Vector3(0f, loadingText.transform.localPosition.y, loadingText.transform.localPosition.z);
        }

        // Starts collapsed so AnimateIn can scale up from zero; loadingText is scaled only when
        // it is assigned.
        transform.localScale = Vector3.zero;
        if (loadingText != null)
        {
            loadingText.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Shows the label text again after a pause; does nothing when no label was assigned.
    /// </summary>
    private void OnNetworkRequestComplete()
    {
        if (loadingTextMesh != null)
        {
            loadingTextMesh.gameObject.SetActive(true);
        }
    }

    private void OnNetworkPaused()
    {
        if (loadingTextMesh != null)
        {
            loadingTextMesh.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Forces a scale-in from zero to one over LOGO_SCALE_TIME with a BackEaseOut tween, for the
    /// root and the label; playing the enter sound needs an AudioSource on this object.
    /// </summary>
    private void AnimateIn()
    {
        if (EnterSound != null && PlayMusic)
        {
			PlayedMusic = true;
            GetComponent<AudioSource>().PlayOneShot(EnterSound);
        }

        transform.localScale = Vector3.zero;
        GoTween scaleTween = transform.scaleTo(LOGO_SCALE_TIME, Vector3.one);
        scaleTween.easeType = GoEaseType.BackEaseOut;
        EffectsManager.GetInstance().ForceTweenPlay(scaleTween);

        if (loadingText != null)
        {
            loadingText.transform.localScale = Vector3.zero;
            scaleTween = loadingText.transform.scaleTo(LOGO_SCALE_TIME, Vector3.one);
            scaleTween.easeType = GoEaseType.BackEaseOut;
            EffectsManager.GetInstance().ForceTweenPlay(scaleTween);   
        }
    }

    /// <summary>
    /// Mirror of AnimateIn: it scales to zero with BackEaseIn, starting from whatever scale is
    /// current.
    /// </summary>
    private void AnimateOut()
    {
        if (ExitSound != null && PlayedMusic)
        {
            GetComponent<AudioSource>().PlayOneShot(ExitSound);
        }
        GoTween scaleTween = transform.scaleTo(LOGO_SCALE_TIME, Vector3.zero);
        scaleTween.easeType = GoEaseType.BackEaseIn;
        EffectsManager.GetInstance().ForceTweenPlay(scaleTween);

        if (loadingText != null)
        {
            scaleTween = loadingText.transform.scaleTo(LOGO_SCALE_TIME, Vector3.zero);
            scaleTween.easeType = GoEaseType.BackEaseIn;
            EffectsManager.GetInstance().ForceTweenPlay(scaleTween);
        }
    }

    /// <summary>
    /// Redraws the label every half second while the state stays WAITINGFORLOAD, then restores the
    /// full dots once the state moves on.
    /// </summary>
    private IEnumerator coUpdateLoadingText()
    {
        // Need to yield here so the loading state is properly registered
        yield return null;

        int waitFrames = 0;

        while (GetState() == ViewTransition.State.WAITINGFORLOAD)
        {
            yield return new WaitForSeconds(LOADING_TEXT_UPDATE_INTERVAL);

            // The dot count cycles through 4 lengths because (6 / 2) + 1 = 4: waitFrames 0, 1, 2,
            // 3, 4 take substrings of 0, 2, 4, 6, then 0 characters, going from no dots to three
            // and back.
            tk2dTextMeshUtils.SetText(loadingTextMesh, loadingStr + ellipsisStr.Substring(0, ((waitFrames % ((ellipsisStr.Length / 2) + 1)) * 2)));
            ++waitFrames;
        }
        tk2dTextMeshUtils.SetText(loadingTextMesh, loadingStr + ellipsisStr);
    }

    /// <summary>
    /// Starts a fade only when forced or when the target differs from the last one; otherwise it
    /// calls the given callback right away so that callers still continue. Before starting, it
    /// stops any fade in the other direction, and that fade's stored callback is replaced by the
    /// new one without being invoked.
    /// </summary>
    private void CrossfadeLogo(LogoCrossfadeType crossfadeType, System.Action logoCrossfadeCallback = null, bool force = false)
    {
        if (force || currentLogoCrossfadeType != crossfadeType)
        {
            currentLogoCrossfadeType = crossfadeType;

            // The parameter shadows the field, so this. is needed here; in the else branch the
            // bare name means the parameter.
            this.logoCrossfadeCallback = logoCrossfadeCallback;
            switch (crossfadeType)
            {
                case LogoCrossfadeType.TO_BRILLIANT:
                    if (CrossFadeLogoToFadedIE != null)
                    {
                        StopCoroutine(CrossFadeLogoToFadedIE);
                    }
                    CrossFadeLogoToBrilliantIE = coCrossfadeLogoToBrilliant();
                    StartCoroutine(CrossFadeLogoToBrilliantIE);
                    break;
                case LogoCrossfadeType.TO_FADED:
                    if (CrossFadeLogoToBrilliantIE != null)
                    {
                        StopCoroutine(CrossFadeLogoToBrilliantIE);
                    }
                    CrossFadeLogoToFadedIE = coCrossfadeLogoToFaded();
                    StartCoroutine(CrossFadeLogoToFadedIE);
                    break;
            }
        }
        else if (logoCrossfadeCallback != null)
        {
            logoCrossfadeCallback();
        }
    }

    /// <summary>
    /// Fades to the bright look, keeping each sprite's RGB. At each step brilliant alpha is i/255,
    /// faded alpha drops from 100/255 to 0, and shadow alpha rises from 40/255 to 100/255. For
    /// example, at i = 170 brilliant is about 0.67, faded is (100*85/255)/255 ≈ 0.13 and shadow is
    /// (40 + 60*170/255)/255 ≈ 0.31.
    /// </summary>
    private IEnumerator coCrossfadeLogoToBrilliant()
    {
        Color origBrilliantLogo = brilliantLogo.color;
        Color origFadedLogo = fadedLogo.color;
        Color origLogoShadow = logoShadow.color;

        for (int i = (int)LOGO_BRILLIANT_ALPHA_MIN; i <= LOGO_BRILLIANT_ALPHA_MAX; i += (int)(LOGO_BRILLIANT_ALPHA_MAX / LOGO_FADE_INTERVAL))
        {
            brilliantLogo.color = new Color(
                origBrilliantLogo.r,
                origBrilliantLogo.g,
                origBrilliantLogo.b,
                (LOGO_BRILLIANT_ALPHA_MIN + ((LOGO_BRILLIANT_ALPHA_MAX - LOGO_BRILLIANT_ALPHA_MIN) *
                    (Mathf.Min(i, LOGO_BRILLIANT_ALPHA_MAX) / LOGO_BRILLIANT_ALPHA_MAX))) / LOGO_BRILLIANT_ALPHA_MAX);

            fadedLogo.color = new Color(
                origFadedLogo.r,
                origFadedLogo.g,
                origFadedLogo.b,
                (LOGO_FADED_ALPHA_MIN + ((LOGO_FADED_ALPHA_MAX - LOGO_FADED_ALPHA_MIN) *
                (Mathf.Max((LOGO_BRILLIANT_ALPHA_MAX - i), 0) / LOGO_BRILLIANT_ALPHA_MAX))) / LOGO_BRILLIANT_ALPHA_MAX);

            logoShadow.color = new Color(
                origLogoShadow.r,
                origLogoShadow.g,
                origLogoShadow.b,
                (LOGO_SHADOW_ALPHA_MIN + ((LOGO_SHADOW_ALPHA_MAX - LOGO_SHADOW_ALPHA_MIN) *
                    (Mathf.Min(i, LOGO_BRILLIANT_ALPHA_MAX) / LOGO_BRILLIANT_ALPHA_MAX))) / LOGO_BRILLIANT_ALPHA_MAX);

            // Each step waits the tuned fade time divided by 15, scaled by timeScale; with
            // timeScale 0 nothing yields, so all steps run in a single frame.
            if (Time.timeScale > 0)
            {
                yield return new WaitForSeconds((ConfigManager.Config.MasterAnimationTuner(LOGO_FADE_TIME) / LOGO_FADE_INTERVAL) * Time.timeScale);
            }
        }
        // Snap to the exact end alphas after the loop.
        brilliantLogo.color = new Color(
            origBrilliantLogo.r,
            origBrilliantLogo.g,
            origBrilliantLogo.b,
            LOGO_BRILLIANT_ALPHA_MAX / LOGO_BRILLIANT_ALPHA_MAX);

        fadedLogo.color = new Color(
            origFadedLogo.r,
            origFadedLogo.g,
            origFadedLogo.b,
            LOGO_FADED_ALPHA_MIN / LOGO_FADED_ALPHA_MAX);

        logoShadow.color = new Color(
            origLogoShadow.r,
            origLogoShadow.g,
            origLogoShadow.b,
            LOGO_SHADOW_ALPHA_MAX / 255f);

        // Cleared after invoking so that a later fade does not run this callback a second time.
        if (logoCrossfadeCallback != null)
        {
            logoCrossfadeCallback();
            logoCrossfadeCallback = null;
        }
    }

    /// <summary>
    /// Reverse of the bright fade: brilliant goes from 1 to 0, faded from 0 to 100/255 and shadow
    /// from 100/255 to 40/255, ending in the same look that SetIdle sets.
    /// </summary>
    private IEnumerator coCrossfadeLogoToFaded()
    {
        Color origBrilliantLogo = brilliantLogo.color;
        Color origFadedLogo = fadedLogo.color;
        Color origLogoShadow = logoShadow.color;

        for (int i = (int)LOGO_BRILLIANT_ALPHA_MIN; i <= LOGO_BRILLIANT_ALPHA_MAX; i += (int)(LOGO_BRILLIANT_ALPHA_MAX / LOGO_FADE_INTERVAL))
        {
            brilliantLogo.color = new Color(
                origBrilliantLogo.r,
                origBrilliantLogo.g,
                origBrilliantLogo.b,
                (LOGO_BRILLIANT_ALPHA_MIN + ((LOGO_BRILLIANT_ALPHA_MAX - LOGO_BRILLIANT_ALPHA_MIN) *
                    (Mathf.Max((LOGO_BRILLIANT_ALPHA_MAX - i), 0) / LOGO_BRILLIANT_ALPHA_MAX))) / LOGO_BRILLIANT_ALPHA_MAX);

            fadedLogo.color = new Color(
                origFadedLogo.r,
                origFadedLogo.g,
                origFadedLogo.b,
                (LOGO_FADED_ALPHA_MIN + ((LOGO_FADED_ALPHA_MAX - LOGO_FADED_ALPHA_MIN) *
                    (Mathf.Min(i, LOGO_BRILLIANT_ALPHA_MAX) / LOGO_BRILLIANT_ALPHA_MAX))) / LOGO_BRILLIANT_ALPHA_MAX);

            logoShadow.color = new Color(
                origLogoShadow.r,
                origLogoShadow.g,
                origLogoShadow.b,
                (LOGO_SHADOW_ALPHA_MIN + ((LOGO_SHADOW_ALPHA_MAX - LOGO_SHADOW_ALPHA_MIN) *
                (Mathf.Max((LOGO_BRILLIANT_ALPHA_MAX - i), 0) / LOGO_BRILLIANT_ALPHA_MAX))) / LOGO_BRILLIANT_ALPHA_MAX);

            if (Time.timeScale > 0)
            {
                yield return new WaitForSeconds((ConfigManager.Config.MasterAnimationTuner(LOGO_FADE_TIME) / LOGO_FADE_INTERVAL) * Time.timeScale);
            }
        }

        brilliantLogo.color = new Color(
            origBrilliantLogo.r,
            origBrilliantLogo.g,
            origBrilliantLogo.b,
            LOGO_BRILLIANT_ALPHA_MIN / LOGO_BRILLIANT_ALPHA_MAX);

        fadedLogo.color = new Color(
            origFadedLogo.r,
            origFadedLogo.g,
            origFadedLogo.b,
            LOGO_FADED_ALPHA_MAX / LOGO_BRILLIANT_ALPHA_MAX);

        logoShadow.color = new Color(
            origLogoShadow.r,
            origLogoShadow.g,
            origLogoShadow.b,
            LOGO_SHADOW_ALPHA_MIN / LOGO_BRILLIANT_ALPHA_MAX);

        if (logoCrossfadeCallback != null)
        {
            logoCrossfadeCallback();
            logoCrossfadeCallback = null;
        }
    }

    /// <summary>
    /// base.OnLoading, which starts waiting for the load, is deferred until the bright crossfade
    /// reports done.
    /// </summary>
    protected override void OnLoading()
    {
        AnimateIn();
        CrossfadeLogo(LogoCrossfadeType.TO_BRILLIANT, () => { base.OnLoading(); });
    }

    protected override void OnWaitingForLoad()
    {
        // The base version does nothing, so it is not called.
        StartCoroutine(coUpdateLoadingText());
    }

    /// <summary>
    /// Handlers are removed here rather than on destroy. The completion callback in base.OnEnding
    /// waits for the fade, while coEndTransition sets the state to IDLE as soon as this returns.
    /// </summary>
    protected override void OnEnding()
    {
        EventManager.NetworkPaused -= OnNetworkPaused;
        DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.OnNetworkRestored -= OnNetworkRequestComplete;
        DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.OnNetworkRequestComplete -= OnNetworkRequestComplete;
        AnimateOut();
        CrossfadeLogo(LogoCrossfadeType.TO_FADED, () => { base.OnEnding(); });
    }

    /// <summary>
    /// Puts the sprites in the faded look and the root at zero scale at once, with no tween or
    /// callback; currentLogoCrossfadeType is left unchanged.
    /// </summary>
    public void SetIdle()
    {
        brilliantLogo.color = new Color(
            brilliantLogo.color.r,
            brilliantLogo.color.g,
            brilliantLogo.color.b,
            LOGO_BRILLIANT_ALPHA_MIN / LOGO_BRILLIANT_ALPHA_MAX);

        fadedLogo.color = new Color(
            fadedLogo.color.r,
            fadedLogo.color.g,
            fadedLogo.color.b,
            LOGO_FADED_ALPHA_MAX / LOGO_BRILLIANT_ALPHA_MAX);

        logoShadow.color = new Color(
            logoShadow.color.r,
            logoShadow.color.g,
            logoShadow.color.b,
            LOGO_SHADOW_ALPHA_MIN / LOGO_BRILLIANT_ALPHA_MAX);

        transform.localScale = Vector3.zero;
    }

    private enum LogoCrossfadeType
    {
        TO_BRILLIANT,
        TO_FADED
    }
}
