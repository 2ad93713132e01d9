/*
 * At Start, hooks the ScalingButton on this object so that a press calls OpenSupport, which
 * initializes the Helpshift FAQ.
 */
using UnityEngine;
using DorveRo.Helpshift;

public class URLButton : MonoBehaviour {
    public string targetURL;

	// Use this for initialization
	void Start () {
        // A ScalingButton must sit on the same GameObject.
        ScalingButton ssb = this.GetComponent<ScalingButton>();
        ssb.targetObject = this.gameObject;
        ssb.ButtonPressedEvent += OpenSupport;
        ssb.messageName = "OpenSupport";
	}

    private void OpenSupport(BaseButton buttonPressed)
    {
        Singleton<IHelpshift, HelpshiftManager>.Instance.InitializeFAQ();
    }
}
