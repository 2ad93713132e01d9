/*
 * Shows a reward card for one property by downloading two web images, a background from
 * PropertyImageUrl and a logo from LogoImageUrl, and turning each into a sprite. Init parses the
 * passed name into an id, looks up the property data and marks the card as needing a download.
 * StartCardDownload starts both image requests and the monitor coroutine. The monitor waits until
 * both bgLoaded and logoLoaded are set, by the success callbacks after their sprite exists or by
 * the shared failure callback. It then hides the placeholder planes, starts the loaded effects,
 * hands the sprites to any parallaxer and sets prepared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.LiteConfig;
using DorveRo.Network;
using UnityEngine;

public class RewardPropertyCard : MenuCardDynamic
{
	protected int propertyId;
	protected bool logoLoaded;
	protected bool bgLoaded;
	protected IRewardPropertyData propertyData;

	/// <summary>
	/// These set the target box for the background (492 x 608) and the box the logo must fit inside
	/// (428 x 136), in the sprites' bound units.
	/// </summary>
	protected float fullBGWidth = 492f;

	protected float fullBGHeight = 608f;

	protected float fullLogoWidth = 428f;

	protected float fullLogoHeight = 136f;

	public GameObject LogoPlane;

	public GameObject BGPlane;

	public Transform BGAnchor;

	public Transform LogoAnchor;

	protected override void DestroyDynamicSprites()
	{
		base.DestroyDynamicSprites();
		if (this.background != null)
		{
			UnityEngine.Object.Destroy(this.background);
			this.background = null;
		}
		if (this.logo != null)
		{
			UnityEngine.Object.Destroy(this.logo);
			this.logo = null;
		}
	}

	protected override bool CheckLocked()
	{
		this.status = ProgressCard.Status.READY;
		this.ConfigureLocked(false, 0);
		return false;
	}

	protected override string GetCardDownloadBundle()
	{
		return null;
	}

	protected override string GetCardBundle()
	{
		// The property image URL is used as the bundle name, so coWaitForDownload polls
		// AssetBundleManager with that URL.
		return this.propertyData.PropertyImageUrl;
	}

	protected override List<string> GetDownloadBundles()
	{
		if (base.downloadBundleNames == null)
		{
			base.downloadBundleNames = new List<string>();
			base.downloadBundleNames.Add(this.GetCardBundle());
		}
		return base.downloadBundleNames;
	}

	protected override void StartCardDownload()
	{
		if (this.status == ProgressCard.Status.CARD_DOWNLOAD_REQUIRED)
		{
			// This only runs while the status is CARD_DOWNLOAD_REQUIRED, which Init sets.
			this.DownloadPropertyImages();
			base.StopCoroutine("coMonitorCardDownload");
			base.StartCoroutine(this.coMonitorCardDownload());
		}
	}

	protected override IEnumerator coWaitForDownload()
	{
		this.ConfigureCardDownloadRequired();
		yield return new WaitForSeconds(1f);
		string cardbundle = this.GetCardBundle();
		// The loop ends only when the bundle reports loaded; a failure does not stop it, and it
		// keeps re-applying the failed state every 2 seconds.
		while (!AssetBundleManager.IsBundleLoaded(cardbundle))
		{
			if (AssetBundleManager.IsBundleDownloading(cardbundle))
			{
				this.ConfigureCardDownloading();
			}
			else if (AssetBundleManager.DidBundleLoadFail(cardbundle))
			{
				this.ConfigureCardDownloadFailed();
			}
			yield return new WaitForSeconds(2f);
		}
		yield break;
	}

	protected override IEnumerator coMonitorCardDownload()
	{
		// Both downloads must report back before the card is revealed; a failed download still sets
		// its flag, so the card is prepared without that image.
		while (!this.bgLoaded || !this.logoLoaded)
		{
			yield return new WaitForSeconds(0.25f);
		}
		// The placeholder planes are hidden once both downloads have reported back, loaded or failed.
		this.BGPlane.SetActive(false);
		this.LogoPlane.SetActive(false);
		base.StartCoroutine(base.coShowCardLoadedEffects());
		// A missing background or logo is passed to the parallaxer as null.
		GameCardParallaxer parallaxer = base.GetComponent<GameCardParallaxer>();
		if (parallaxer != null)
		{
			parallaxer.Initialize((!(this.background != null)) ? null : this.background.transform, (!(this.logo != null)) ? null : this.logo.transform);
		}
		this.prepared = true;
		yield break;
	}

	protected override void ShowCard()
	{
		base.ShowCard();
		// This makes visible every sprite that the success callbacks created and left inactive.
		foreach (tk2dSprite tk2dSprite in this.spritesFromTextures)
		{
			tk2dSprite.gameObject.SetActive(true);
		}
	}

	protected override bool CheckCardReady()
	{
		return false;
	}

	protected void DownloadPropertyImages()
	{
		// Both requests use the same failure callback, which tells them apart by comparing URLs.
		WWWImageGet.GetDataForImageURL(this.propertyData.PropertyImageUrl, this.BGPlane, new WWWImageGet.ImageDataCallback(this.OnRewardPropertyForegroundLoadSuccess), new WWWImageGet.ImageDataErrorCallback(this.OnRewardPropertyImageFailed), true);
		WWWImageGet.GetDataForImageURL(this.propertyData.LogoImageUrl, this.LogoPlane, new WWWImageGet.ImageDataCallback(this.OnRewardPropertyLogoLoadSuccess), new WWWImageGet.ImageDataErrorCallback(this.OnRewardPropertyImageFailed), true);
	}

	private void OnRewardPropertyForegroundLoadSuccess(WWW connection, string imageUrl, Texture2D texture)
	{
		try
		{
			connection.LoadImageIntoTexture(texture);
			DynamicSpriteManager.GetInstance().CreateSpritesFromTextures(new List<string>
			{
				"PropertyForeground"
			}, new List<Texture2D>
			{
				texture
			}, new List<Transform>
			{
				this.BGAnchor
			}, new List<Vector3>
			{
				new Vector3(0f, 0f, 1f)
			}, delegate(List<tk2dSprite> cardSprites)
			{
				this.spritesFromTextures.AddRange(cardSprites);
				foreach (tk2dSprite tk2dSprite in cardSprites)
				{
					// Width and height are scaled separately, which stretches the image to exactly
					// 492 x 608; for example, bounds of 246 x 304 give a scale of (2, 2, 1).
					tk2dSprite.scale = new Vector3(this.fullBGWidth / tk2dSprite.GetBounds().size.x, this.fullBGHeight / tk2dSprite.GetBounds().size.y, 1f);
					tk2dSprite.gameObject.SetActive(false);
				}
				// The flag is set only after the sprite exists, so the monitor waits for sprite
				// creation as well as the download.
				this.bgLoaded = true;
			});
		}
		catch (Exception e)
		{
			PSLog.LogError(this, "Error loading preview reward image[" + imageUrl + "]: " + e, true, false);
		}
	}

	private void OnRewardPropertyLogoLoadSuccess(WWW connection, string imageUrl, Texture2D texture)
	{
		try
		{
			connection.LoadImageIntoTexture(texture);
			DynamicSpriteManager.GetInstance().CreateSpritesFromTextures(new List<string>
			{
				"PropertyLogo"
			}, new List<Texture2D>
			{
				texture
			}, new List<Transform>
			{
				this.LogoAnchor
			}, new List<Vector3>
			{
				new Vector3(0f, 0f, -3f)
			}, delegate(List<tk2dSprite> cardSprites)
			{
				this.spritesFromTextures.AddRange(cardSprites);
				foreach (tk2dSprite tk2dSprite in cardSprites)
				{
					// The smaller of the two ratios is used, so the logo keeps its aspect ratio
					// and fits the box; for example, bounds of 214 x 34 give ratios of 2 and 4, so
					// the scale is 2 and the logo is 428 x 68.
					float logoScale = this.fullLogoWidth / tk2dSprite.GetBounds().size.x;
					if (logoScale > this.fullLogoHeight / tk2dSprite.GetBounds().size.y)
					{
						logoScale = this.fullLogoHeight / tk2dSprite.GetBounds().size.y;
					}
					tk2dSprite.scale = new Vector3(logoScale, logoScale, 1f);
					tk2dSprite.gameObject.SetActive(false);
				}
				this.logoLoaded = true;
			});
		}
		catch (Exception e)
		{
			PSLog.LogError(this, "Error loading preview reward image[" + imageUrl + "]: " + e, true, false);
		}
	}

	private void OnRewardPropertyImageFailed(string imageUrl, string error)
	{
		PSLog.Log("OnRewardPropertyImageFailed: this[" + this + "]", false, false);
		PSLog.LogError(this, "Error loading property reward image[" + imageUrl + "]: " + error, true, false);
		// If both URLs are the same string, one failure sets both flags.
		if (imageUrl == this.propertyData.PropertyImageUrl)
		{
			this.bgLoaded = true;
		}
		if (imageUrl == this.propertyData.LogoImageUrl)
		{
			this.logoLoaded = true;
		}
	}

	public override void Init(string partnerName)
	{
		base.Init(partnerName);
		// If the name does not parse, TryParse leaves propertyId at 0, and property 0 is then
		// looked up.
		int.TryParse(partnerName, out this.propertyId);
		this.propertyData = RewardsManager.GetInstance().GetProperty(this.propertyId);
		base.ConfigureAvailability(Availability.Available);
		this.ConfigureCardDownloadRequired();
	}
}
