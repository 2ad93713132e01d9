/*
 * Help dialog that wires four buttons in Awake. Three open fixed web pages through the pressed
 * button, and the FAQ button opens the Helpshift FAQ.
 */
using UnityEngine;
using DorveRo.Helpshift;

public class HelpDialog : Dialog
{
	private const string fanPageUrl = "https://fanpage.example/slots/";
	private const string faqPageUrl =  "https://support.example/a/slots/";
	private const string privacyUrl = "http://studio.example/privacy-policy";
	private const string termsUrl = "http://www.studio.example/terms-of-service";
	
	[SerializeField] private ScalingButton fanPageBtn;
	[SerializeField] private ScalingButton faqBtn;
	[SerializeField] private ScalingButton privacyBtn;
	[SerializeField] private ScalingButton termsBtn;
	
	protected override void Awake()
	{
		// Base Awake runs before the handlers are attached, and each serialized button must be
		// assigned or subscribing throws.
		base.Awake();
		fanPageBtn.ButtonPressedEvent += OnFanPageClick;
		faqBtn.ButtonPressedEvent += OnFaqClick;
		privacyBtn.ButtonPressedEvent += OnPrivacyClick;
		termsBtn.ButtonPressedEvent += OnTermsClick;
	}
	
	private void OnFanPageClick(BaseButton btn)
	{
		btn.OpenUrl(fanPageUrl);
	}
	private void OnFaqClick(BaseButton btn)
	{
		// Goes through the shared Helpshift instance rather than opening a URL.
		Singleton<IHelpshift, HelpshiftManager>.Instance.InitializeFAQ();
	}

	private void TestHelpshiftMetadata()
	{
	}

	private void OnPrivacyClick(BaseButton btn)
    {
        btn.OpenUrl(privacyUrl);
    }
	
	private void OnTermsClick(BaseButton btn)
    {
        btn.OpenUrl(termsUrl);
    }
}
