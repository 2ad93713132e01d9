//	MenuAdvertisingCard is the super class for the 2 kinds of Advertising cards on the Home Screen.
//	It can be used to create new cards that use data bundles and replacement textures.

using System.Collections.Generic;
using DorveRo.Analytics;
using UnityEngine;

public class MenuAdvertisingCard : MenuCardDynamic
{
	//	Data models
	protected MenuAdvertisingCardConfig cardConfig;
	protected string assetBundle;
	
	//	Component GameObjects
	protected GameObject actionPanel;
	protected	tk2dTextMesh mainText;
	protected	tk2dTextMesh secondaryText;
	protected	CardSnipe snipe;
	protected ScalingButton actionButton;

	//	Monobehaviour LifeCycle

   	protected override void Awake()
    {
		base.Awake();
		
		//	Find the labels
		actionPanel = GameObjectUtils.GetChildGameObjectByName(gameObject, "Bottom/ActionPanel");
		
		GameObject go;
		if (actionPanel != null)
		{
			go = GameObjectUtils.GetChildGameObjectByName(actionPanel, "Text/MainText");
			if (go != null)
			{
				mainText = go.GetComponent<tk2dTextMesh>();
				// The texts and snipe start hidden, and ShowCard reveals them once the card is
				// ready.
				mainText.gameObject.SetActive(false);
			}
			go = GameObjectUtils.GetChildGameObjectByName(actionPanel, "Text/SecondaryText");
			if (go != null)
			{
				secondaryText = go.GetComponent<tk2dTextMesh>();
				secondaryText.gameObject.SetActive(false);
			}
		}
		
		//	Find the Snipe
		go = GameObjectUtils.GetChildGameObjectByName(gameObject, "Top/CardSnipe");
		if (go != null)
		{
			snipe = go.gameObject.GetComponent<CardSnipe>();
			snipe.gameObject.SetActive(false);
		}
		
		//	Find the button
		actionButton = gameObject.GetComponent<ScalingButton>();
	}

    protected override void DestroyDynamicSprites()
    {
		base.DestroyDynamicSprites();

		//	Grab the background too, if it is not null
		if (background != null)
		{
			// Destroy here removes only the sprite component, not its GameObject.
			Destroy(background);
			background = null;
		}
	}
	
    /// <summary>
    /// Advertising cards are never locked, and calling this marks them ready straight away.
    /// </summary>
    protected override bool CheckLocked()
    {
    	status = Status.READY;
    	ConfigureLocked(false);
    	return false;
    }

	protected override string GetCardDownloadBundle()
	{
		//	No card download bundles
		return null;
	}
	
	protected override string GetCardBundle()
	{
		return assetBundle;
	}
	
	protected override List<string> GetDownloadBundles()
	{
		if (downloadBundleNames == null)
		{
			downloadBundleNames = new List<string>();
			// The only download is the card bundle itself, so the card and download bundles are
			// the same.
			downloadBundleNames.Add(GetCardBundle());
		}
		
		return downloadBundleNames;
	}
	
	protected override void OnCardReady()
	{
		string cardBundle = GetCardBundle();
        this.LoadCardDataFromAssetBundle<MenuCardDynamicData>(cardBundle, "carddata", delegate(MenuCardDynamicData cardData) {

        	if (cardData != null)
			{
				Transform topTransform = this.transform.Find("Top");
				
				DynamicSpriteManager dynSpriteMgr = DynamicSpriteManager.GetInstance();
				List<string> assetNames = new List<string>() {"Background"};
				List<Texture2D> textures = new List<Texture2D>() {cardData.backgroundTexture};
				List<Transform> parentTransforms = new List<Transform>() { topTransform };
				List<Vector3> spritePositions = new List<Vector3>() { cardData.backgroundPosition };
				dynSpriteMgr.CreateSpritesFromTextures(assetNames, textures, parentTransforms, spritePositions, delegate(List<tk2dSprite> cardSprites) {
					// The new list replaces spritesFromTextures, so these are the sprites
					// destroyed on teardown.
					spritesFromTextures = cardSprites;

					Transform defaultSprite = topTransform.FindChild("DefaultSprite");
					if (defaultSprite != null && defaultSprite.gameObject != null)
					{
						defaultSprite.gameObject.SetActive(false);
					}
					if (cardSprites[0] != null)
					{
						background = cardSprites[0] as tk2dSprite;
						background.scale = cardData.backgroundScale;
						// This quaternion is all zeros, not the identity (0,0,0,1).
						background.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
						// The layer is copied from Top so the sprite renders with the same cameras
						// as the rest of the card.
						background.gameObject.layer = topTransform.gameObject.layer;
					}
					
					//  Temporal sledgehammer fix to workaround the lack of support for immediate
					//  show of just-downloaded characters in the Your Cards To Home transition animation.
					if (Time.timeScale >= 0.25f)
					{
						if (background != null)
						{
							background.gameObject.SetActive(false);
						}
						if (defaultSprite != null && defaultSprite.gameObject != null)
						{
							defaultSprite.gameObject.SetActive(false);
						}
						StartCoroutine(coShowCardLoadedEffects());
					}

					//	Card is ready show the downloaded sprite if we are at home (no downloads pending)
					prepared = true;
				});
			}
        });
    }
    
    protected override void ShowCard()
    {
		base.ShowCard();
   
		//	Reenable all the action panel GameObjects
		if (actionPanel != null)
		{
			actionPanel.SetActive(true);
		}
		if (mainText != null)
		{
			mainText.gameObject.SetActive(true);
		}
		if (secondaryText != null)
		{
			secondaryText.gameObject.SetActive(true);
		}
		if (snipe != null)
		{
			// The snipe shows only when the config asks for it, and this needs CardConfig to be
			// set first.
			snipe.gameObject.SetActive(cardConfig.useSnipe);
		}
    }
    
    protected virtual void LaunchDialog(BaseButton button)
    {
    	//	Open dialog
    	SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_button_toggle, 0.5f); 	 
    	DialogManager.GetInstance().ShowDialogInAssetBundle(cardConfig.dialogBundle, cardConfig.dialogPrefab);
    	
    	//	Analytics tracking
    	UniversalAnalyticsManager analyticsMgr = UniversalAnalyticsManager.Instance;
		var trackingEvent = ConfigManager.Analytics.GetCommonTrackingEvent(cardConfig.trackEvent);
   		var parameters = new Dictionary<string, string>();
    	// The config's st2 value is logged as the "st2" parameter.
    	parameters.Add("st2", cardConfig.st2Value);
	   	analyticsMgr.LogEventWithParameters(trackingEvent, parameters);
    }
    
    protected virtual void LaunchBrowser(BaseButton button)
    {
		Application.OpenURL(cardConfig.browserURL);
    }

	/// <summary>
	/// Set this after Awake, since the text, snipe and button references it fills in are found
	/// there.
	/// </summary>
	public MenuAdvertisingCardConfig CardConfig
	{
		set
		{
			cardConfig = value;
			assetBundle = cardConfig.assetBundle;
			
			if (mainText != null)
				mainText.SetText(string.IsNullOrEmpty(cardConfig.mainText) ? string.Empty : cardConfig.mainText);
			if (secondaryText != null)
			{
				secondaryText.SetText(string.IsNullOrEmpty(cardConfig.secondaryText) ? string.Empty : cardConfig.secondaryText);
				secondaryText.color = cardConfig.secondaryTextColor;
			}
			
			if (cardConfig.useSnipe && snipe != null)
				snipe.SetText(cardConfig.snipeMessage);
			
			//	Register any button callback
			switch (cardConfig.buttonAction)
			{
				case MenuAdvertisingCardConfig.ButtonType.LAUNCH_BROWSER:
					if (actionButton != null)
					{
						// Each set adds another handler, so setting the config twice makes one
						// press fire the action twice.
						actionButton.ButtonPressedEvent += LaunchBrowser;
					}
				break;
				case MenuAdvertisingCardConfig.ButtonType.LAUNCH_DIALOG:
					if (actionButton != null)
					{
						actionButton.ButtonPressedEvent += LaunchDialog;
					}
				break;
				case MenuAdvertisingCardConfig.ButtonType.NONE:
				default:
					//	Disable the button effects on the background
					if (actionButton != null)
					{
						// With no action, the button's press scaling is neutralised and the button
						// is disabled.
						actionButton.SetTargetScale(1f);
						actionButton.SetButtonEnabled(false);
					}
				break;
			}
		}
	}
	
	//	Public Methods

	
	public void Init()
    {
		// This has to run after CardConfig is set, because coWaitForDownload reads the bundle name
		// from it.
		this.Init("MenuAdvertisingCard");

		//	Enable all advertising cards (for now)
		ConfigureAvailability(DorveRo.LiteConfig.Availability.Available);
    	
    	//	Wait for the bundle to download if it is not already in progress
    	StartCoroutine(coWaitForDownload());
	}
}
