/*
 * Shows the celebration after a chip purchase, then hands off to the post-purchase flows. The
 * caller sets the chip count and product, and can also set gifting data and an
 * experience-multiplier end date. When the dialog finishes animating in, it builds a "ChipEffect"
 * object holding star and chip effects, moves the chip stack under it and keeps its controller in
 * effect. OK logs the collect event and closes, and may start ConnectFB and a double-XP reward.
 * Animating out tweens the body away, flies the chips off, fades the mask, and then raises the
 * purchase-success and gifting events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SuccessfulChipPurchaseDialog : Dialog
{
	/// <summary>
	/// Set only in OnAnimateInComplete, and only when the "Body/NP-ChipStack" child exists. While
	/// it is null, coAnimateOut skips the fly-off and mask fade, and OnOk places the XP reward at
	/// the dialog's own position.
	/// </summary>
	protected ChipPurchaseEffectControllerScript effect;

	protected long numChips;

	private DorveRo.Network.IapProduct product;

	protected DorveRo.Network.IGiftingDataInfo giftingData;

	protected System.Nullable<System.DateTime> experienceMultiplierUntil;

	protected PromoStoreGroup group;

	protected override System.Collections.IEnumerator coAnimateOut()
	{
		TimeManager.GetInstance().PauseGameTime(false);

		if (this.bodyTransform != null)
		{
			// Animate the dialog away
			GoTween t = this.bodyTransform.scaleTo(ConfigManager.Config.DIALOG_SCALE_INTERVAL, Vector3.zero, false);
			t.easeType = GoEaseType.BackIn;
			// Waits for the scale-out to finish, so the body is gone before the chips fly off.
			yield return this.StartCoroutine(t.waitForCompletion());
		}
		if (this.effect != null)
		{
			yield return this.StartCoroutine(this.effect.FlyChipsOff(true, null));
			if (this.alphaMaskSprite != null)
			{
				// The fade lasts twice the dialog scale interval, and it runs only when the chip
				// effect exists.
				yield return this.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(this.alphaMaskSprite, 0f, ConfigManager.Config.DIALOG_SCALE_INTERVAL * 2f));
			}
		}
		// Raised only after the exit animations, with the count from SetNumChipsPurchased; it
		// stays 0 if that was never called.
		EventManager.OnBuyCreditsSuccess(this.numChips);
		// The base animate-out is started but not awaited, so the gifting event below fires in the
		// same step.
		this.StartCoroutine(base.Base_Dialog_coAnimateOut());
		if (DorveRo.MyVegas.Mobile.Meta.Social.Controllers.ClientGiftController.GiftingEnabled)
		{
			// giftingData is still null here unless SetGiftingData received a non-null value.
			DorveRo.MyVegas.Mobile.Meta.Events.EventController.TriggerEvent("PurchaseSuccessConfirm", this.giftingData);
		}
		yield break;
	}


	protected IEnumerator ConnectFB()
	{
		yield return new WaitForSeconds(0.5f);
		// After a half-second delay, polls every frame until GameObject.Find no longer finds the
		// "ChipEffect" object made in OnAnimateInComplete, so the Facebook dialog does not open
		// over the chip effect.
		while (GameObject.Find("ChipEffect") != null)
		{
			yield return null;
		}
		DorveRo.Social.Singleton<DorveRo.Social.IFacebookManager, DorveRo.Social.FacebookManager>.Instance.LastFacebookConnectLocation = string.Empty;
		DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/FacebookBenefitsDialog", null, DialogManager.DialogTagEnum.FacebookLogin, null, false);

		yield break;
	}
	public override void OnAnimateInComplete()
	{
		// ConnectFB polls for this exact name, so renaming it here breaks that wait.
		GameObject go = new GameObject("ChipEffect");
		go.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, -3f);
		EffectsManager.GetInstance().CreateAndAttachEffects("Prefabs/Widgets/StarBurst", go, new Vector3(0f, 0f, 0f));
		EffectsManager.GetInstance().CreateAndAttachEffects("Prefabs/Widgets/ShiningStar", go, new Vector3(120f, 140f, -15f));
		EffectsManager.GetInstance().CreateAndAttachEffects("Prefabs/Widgets/ShiningStar", go, new Vector3(-140f, 10f, -15f));
		EffectsManager.GetInstance().CreateAndAttachEffects("Prefabs/Widgets/ShiningStar", go, new Vector3(80f, -110f, -15f));
		EffectsManager.GetInstance().CreateAndAttachEffects("Prefabs/Widgets/ChipPurchaseEffect", go, new Vector3(0f, 0f, -5f));
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.Garvetra_spinningChips, 0.5f, 0f, true, true, null, null);
		Transform t = this.transform.Find("Body/NP-ChipStack");
		if (t != null)
		{
			// Setting parent keeps the stack's world position; its local z is then reset to 0 so
			// it sits at the effect object's depth of -3.
			t.parent = go.transform;
			t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, 0f);
			this.effect = go.AddComponent<ChipPurchaseEffectControllerScript>();
			this.effect.ChipStack = t.gameObject;
		}
		base.OnAnimateInComplete();
		// Loyalty chips appear only for players in this promo group, starting from the OK button's
		// position.
		bool flag = PlayerProgressManager.GetInstance().IsInPromoGroup("LoyaltyOnPurchase", "ShowStoreLoyalty");

		if (flag)
		{
			EffectsManager.GetInstance().CreateLoyaltyChips(this.okButton.transform.position, null);
		}
	}

	public void SendDialogViewBIEvent()
	{
		// The product is looked up again by id to get its USD amount, which is then turned into
		// cents, e.g. 4.99 becomes 499.
		DorveRo.Network.IapProduct iAPProductWithIdentifier = UniversalIAPManager.GetInstance().GetIAPProductWithIdentifier(product.ProductId);
		int value = Mathf.RoundToInt((float)iAPProductWithIdentifier.USDAmount * 100f);
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Monetization_CelebrationView), new Dictionary<string, string>
        {
            { 
                "st2",
                DorveRo.Analytics.AnalyticsConfig.LastStoreViewSource
            }, 
            { "st3", UniversalIAPManager.GetShortProductId(product.ProductId) }, 
            { "v", value.ToString() }
        }, new Dictionary<string, string>
        {
            { 
                "GameView",
                ViewManager.GetInstance().GetTopViewName()
            }, 
            { "chips", numChips.ToString() }
        });
	}

	/// <summary>
	/// Must be called before SendDialogViewBIEvent or OnOk, because both read product.ProductId.
	/// For example, 5000 chips show as the formatted number, the upper-cased currency name and "!".
	/// </summary>
	public void SetNumChipsPurchased(long numChips, DorveRo.Network.IapProduct purchasedProduct)
	{
		this.numChips = numChips;
		this.product = purchasedProduct;
		tk2dTextMesh component = GameObjectUtils.GetChildGameObjectByName(this.BodyObject, "DynamicText").GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(component, Util.formatNumber(numChips) + " " + ConfigManager.Config.CURRENCY_NAME.ToUpper() + "!");
	}

	public void SetExperienceMultiplierEndDate(System.Nullable<System.DateTime> experienceMultiplierUntil)
    {
        this.experienceMultiplierUntil = experienceMultiplierUntil;
    }

    public void SetGiftingData(DorveRo.Network.IGiftingDataInfo giftingDataIn)
	{
		// A null value is logged and ignored, so any earlier gifting data is kept.
		if (giftingDataIn == null) { PSLog.LogError("Couldn't set gifting data, requested info can't be NULL!", true, false); return; };
		this.giftingData = giftingDataIn;
	}

	public override void OnOk()
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.Garvetra_fanningDoober, 0.5f, 0f, false, true, null, null);
		// In this collect event, "v" holds the chip count, while the view event puts cents there.
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Monetization_CelebrationCollect), new Dictionary<string, string>
        {
            { 
                "st2",
                DorveRo.Analytics.AnalyticsConfig.LastStoreViewSource
            }, 
            { "st3", UniversalIAPManager.GetShortProductId(product.ProductId) }, 
            { "v", numChips.ToString() }
        }, new Dictionary<string, string>
        {
            { 
                "GameView",
                ViewManager.GetInstance().GetTopViewName()
            }
        });
		base.OnClose(false);

		bool flag = PlayerProgressManagerBase.GetInstance().IsInPromoGroup("MonetizeFBBlocker", "show_blocker");
		DorveRo.Network.Models.CredentialsPreviewBase credentialsPreview = DorveRo.Network.Singleton<DorveRo.Network.INetworkManager, DorveRo.Network.NetworkManager>.Instance.CredentialsPreview;

        if (credentialsPreview != null)
		{
			PSLog.Log(this, string.Format(
				"MonetizeFBBlocker:{0}  ConnectedToFBBefore:{1}", 
				flag, 
				credentialsPreview.AnyAccountsAssociated
			));

			// The Facebook prompt needs all four conditions: a price of at least 9.99, not logged
			// in to Facebook, no associated accounts, and the promo flag. A 4.99 purchase never
			// shows it, and a null credentials preview skips the whole check.
			if (product.Price >= (decimal)9.99 && !DorveRo.Social.Singleton<DorveRo.Social.IFacebookManager, DorveRo.Social.FacebookManager>.Instance.IsLoggedIn && !credentialsPreview.AnyAccountsAssociated && flag)
			{
				PSLog.Log(this, string.Format(
					"MonetizeFBBlocker:{0}  ConnectedToFBBefore:{1}", 
					flag, 
					credentialsPreview.AnyAccountsAssociated
				));

				base.StartCoroutine(this.ConnectFB());
			}
		}

		System.Nullable<System.DateTime> experienceMultiplierUntil = this.experienceMultiplierUntil;
        // The double-XP reward runs only when SetExperienceMultiplierEndDate supplied a date.
        if (experienceMultiplierUntil != null)
		{
			// Uses effect's position, or the dialog's position if the chip stack was not found
			// when the dialog animated in.
			base.StartCoroutine(DorveRo.Network.Singleton<DoubleXPController>.Instance.CreateDoubleXPReward((System.DateTime)this.experienceMultiplierUntil, this.effect != null ? this.effect.transform.position : base.transform.position));
		}
	}

	public override bool OnAndroidBackButtonPressed()
	{
		// Returns true and does nothing else, so the back button neither closes the dialog nor
		// runs OnOk.
		return true;
	}
}
