/*
 * Drives a cross-promotion menu card from its config. Init records the identity and unlock level.
 * If the card bundle is already loaded, it applies availability at once; otherwise it starts a
 * coroutine that checks the bundle every two seconds and shows the required, downloading or failed
 * state. OnCardReady loads a data object from the bundle, and its callback builds the background
 * and foreground sprites from that data's textures. It then greys them for coming-soon cards,
 * plays a flip-in reveal and hooks up the parallaxer. The title is hidden while downloading and
 * reads "TRY AGAIN" on failure.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.LiteConfig;
using UnityEngine;

public class CrossPromoMenuCard : ProgressCard
{
	protected List<string> downloadBundleNames;

	public bool isLocked = false;

	public bool playAnimation = true;

	/// <summary>
	/// Seconds for each half of the reveal tween, so a full reveal takes 2 × 0.125 = 0.25 s.
	/// </summary>
	private float showEffectDelay = 0.125f;

	public CrossPromoMenuCardData cardData { get; protected set; }

	public bool prepared { get; protected set; }

	public void Init(CrossPromoCardConfig cardConfig)
	{
		id = cardConfig.GameId;
		initialized = true;
		gameName = cardConfig.GameId;
		unlockLevel = cardConfig.UnlockLevel;
		string bundleName = GetCardBundle();
		if (AssetBundleManager.IsBundleLoaded(bundleName))
		{
			ConfigureAvailability(cardConfig.Availability);
			return;
		}
		// Availability is stored here but not applied, so the card stays in a download state while
		// its bundle is missing.
		availability = cardConfig.Availability;
		StartCoroutine(waitForDownload());
	}

	public IEnumerator waitForDownload()
	{
		yield return null;
		titleText.gameObject.SetActive(false);
		ConfigureCardDownloadRequired();
		yield return new WaitForSeconds(2f);
		// Repeats every 2 s until the bundle is loaded; the loop itself never applies the stored
		// availability.
		while (!AssetBundleManager.IsBundleLoaded(GetCardBundle()))
		{
			if (AssetBundleManager.IsBundleDownloading(GetCardBundle()))
			{
				ConfigureCardDownloading();
			}
			else if (AssetBundleManager.DidBundleLoadFail(GetCardBundle()))
			{
				ConfigureCardDownloadFailed();
			}
			else
			{
				ConfigureCardDownloadRequired();
			}
			yield return new WaitForSeconds(2f);
		}
	}

	protected override void OnCardReady()
	{
		// The asset name is fixed; the loaded object comes back through CrossPromoDataCallback.
		LoadCardDataFromAssetBundle<CrossPromoMenuCardData>(GetCardBundle(), "crosspromomenucarddata", CrossPromoDataCallback<CrossPromoMenuCardData>);
	}

	private void CrossPromoDataCallback<T>(T cardDataObject)
	{
		try
		{
			cardData = cardDataObject as CrossPromoMenuCardData;
		}
		catch
		{
			cardData = null;
		}
		// A missing or mistyped data object leaves cardData null. The card then gets no sprites,
		// its BoxCollider is disabled so it can't be tapped, and it is still marked prepared.
		if (cardData != null)
		{
			DynamicSpriteManager instance = DynamicSpriteManager.GetInstance();
			List<string> spriteNames = new List<string> { "Background", "Foreground" };
			List<Texture2D> textures = new List<Texture2D> { cardData.backgroundTexture, cardData.foregroundTexture };
			List<Transform> parentTransforms = new List<Transform> { topTransform, topTransform, topTransform };
			// Each authored position is shifted by (-7, 325, 0); for example, a background at (0,
			// 0, 0) is placed at (-7, 325, 0).
			List<Vector3> positions = new List<Vector3>
			{
				cardData.backgroundPosition + new Vector3(-7f, 325f, 0f),
				cardData.foregroundPosition + new Vector3(-7f, 325f, 0f)
			};
			// Creation finishes in SpriteLoadedCallback, which tells the sprites apart by the
			// names in spriteNames.
			instance.CreateSpritesFromTextures(spriteNames, textures, parentTransforms, positions, SpriteLoadedCallback);
			tk2dTextMeshUtils.SetText(titleText, cardData.CardTitle);
		}
		else
		{
			if (base.gameObject.GetComponent<BoxCollider>() != null)
			{
				(base.gameObject.GetComponent<BoxCollider>()).enabled = false;
			}
			prepared = true;
		}
	}

	protected void SpriteLoadedCallback(List<tk2dSprite> cardSprites)
	{
		// A null sprite list or missing data returns without setting prepared.
		if (cardSprites != null && cardData != null)
		{
			spritesFromTextures = cardSprites;
			if (defaultSprite != null && defaultSprite.gameObject != null)
			{
				defaultSprite.gameObject.SetActive(false);
			}
			foreach (tk2dSprite cardSprite in cardSprites)
			{
				if ((cardSprite.gameObject).name == "Background")
				{
					background = cardSprite;
					background.scale = cardData.backgroundScale;
					(background.transform).localRotation = new Quaternion(0f, 0f, 0f, 0f);
					(background).gameObject.layer = (topTransform).gameObject.layer;
				}
				else if ((cardSprite.gameObject).name == "Foreground")
				{
					foreground = cardSprite;
					foreground.scale = cardData.foregroundScale;
					(foreground.transform).localRotation = new Quaternion(0f, 0f, 0f, 0f);
					(foreground).gameObject.layer = (topTransform).gameObject.layer;
				}
			}
			// Coming-soon cards draw both layers with the tk2d BlackAndWhite shader.
			if (availability == Availability.ComingSoon)
			{
				if (foreground != null)
				{
					((foreground).GetComponent<Renderer>()).material.shader = Shader.Find("tk2d/BlackAndWhite");
				}
				if (background != null)
				{
					((background).GetComponent<Renderer>()).material.shader = Shader.Find("tk2d/BlackAndWhite");
				}
			}
			// The reveal is skipped when animation is off or timeScale is below 0.25; the sprites
			// then stay visible as created.
			if (playAnimation && Time.timeScale >= 0.25)
			{
				if (background != null)
				{
					(background).gameObject.SetActive(false);
				}
				if (foreground != null)
				{
					(foreground).gameObject.SetActive(false);
				}
				if (defaultSprite != null && defaultSprite.gameObject != null)
				{
					(defaultSprite).gameObject.SetActive(false);
				}
				// The sprites are hidden first, so that the coroutine can switch them on while the
				// card is squeezed flat.
				StartCoroutine(coShowGamecardLoadedEffects());
			}
			GameCardParallaxer component = GetComponent<GameCardParallaxer>();
			if (component != null)
			{
				// Only the foreground moves with the parallax, because no logo is passed.
				component.Initialize(foreground == null ? null : (foreground).transform, null);
			}
			prepared = true;
		}
	}

	protected IEnumerator coShowGamecardLoadedEffects()
	{
		// The first half scales x to 0. The sprites are switched on while the card is flat, and
		// the second half scales x back to 1.
		var tweenOut = base.transform.scaleTo(showEffectDelay, new Vector3(0f, 1f, 1f), false);
		tweenOut.easeType = GoEaseType.SineIn;
		EffectsManager.GetInstance().ForceTweenPlay(tweenOut);
		yield return new WaitForSeconds(showEffectDelay);
		if (defaultSprite != null && defaultSprite.gameObject != null)
		{
			(defaultSprite).gameObject.SetActive(false);
		}
		if (background != null)
		{
			(background).gameObject.SetActive(true);
		}
		if (foreground != null)
		{
			(foreground).gameObject.SetActive(true);
		}
		var tweenIn = base.transform.scaleTo(showEffectDelay, new Vector3(1f, 1f, 1f), false);
		tweenIn.easeType = GoEaseType.SineInOut;
		EffectsManager.GetInstance().ForceTweenPlay(tweenIn);
		yield return new WaitForSeconds(showEffectDelay);
	}

	protected override void ConfigureCardDownloadRequired()
	{
		if (!IsDestroyed() && titleText != null && titleText.gameObject != null)
		{
			titleText.gameObject.SetActive(false);
		}
		base.ConfigureCardDownloadRequired();
	}

	protected override void ConfigureCardDownloading()
	{
		if (!IsDestroyed() && titleText != null && titleText.gameObject != null)
		{
			titleText.gameObject.SetActive(false);
		}
		base.ConfigureCardDownloading();
	}

	protected override void ConfigureCardDownloadFailed()
	{
		if (!IsDestroyed() && titleText != null && titleText.gameObject != null)
		{
			titleText.gameObject.SetActive(true);
			// Failure is the only download state that shows the title, which is reused as a retry
			// prompt.
			tk2dTextMeshUtils.SetText(titleText, "TRY AGAIN");
		}
		base.ConfigureCardDownloadFailed();
	}

	protected override void ConfigureReady()
	{
		base.ConfigureReady();
		if (!IsDestroyed() && titleText != null && titleText.gameObject != null)
		{
			titleText.gameObject.SetActive(true);
		}
	}

	protected override string GetCardDownloadBundle()
	{
		return ConfigManager.Config.GetBundleForGameCardDownload(gameName);
	}

	protected override string GetCardBundle()
	{
		// The art bundle path is the fixed "_menus/_crosspromo/" prefix followed by gameName.
		return "_menus/_crosspromo/" + gameName;
	}

	protected override List<string> GetDownloadBundles()
	{
		// Built once and cached. Unlike the game cards, it holds only the card's own bundle.
		if (null == downloadBundleNames)
		{
			downloadBundleNames = new List<string>();
			downloadBundleNames.Add(GetCardBundle());
		}
		return downloadBundleNames;
	}

	protected override bool CheckLocked()
	{
		// The card is locked when the player's level is below unlockLevel; for example, level 4
		// with unlockLevel 5 is locked, and level 5 is not.
		isLocked = !(PlayerProgressManagerBase.GetInstance().currentLevel >= unlockLevel);
		if (isLocked)
		{
			status = Status.LOCKED;
			// A negative unlockLevel is shown as 99.
			ConfigureLocked(true, (unlockLevel >= 0 ? unlockLevel : 99));
		}
		else
		{
			ConfigureLocked(false);
		}
		return isLocked;
	}

	public string GetCrossPromoName()
	{
		return gameName;
	}
}
