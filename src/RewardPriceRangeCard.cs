/*
 * Shows a reward card for one price range, using images from a single configured rewards bundle.
 * Init stores the range label, puts it in the title and hides the title, marks the card available
 * and starts the base download wait. When the card is ready, OnCardReady loads the bundle's
 * "carddata", picks the foreground texture that matches the label, and builds background and
 * foreground sprites under the "Top" child. ShowCard reveals the title again, and
 * DestroyDynamicSprites removes both sprites. CheckLocked always reports the card as unlocked and
 * ready.
 */
using System;
using System.Collections.Generic;
using DorveRo.LiteConfig;
using UnityEngine;

public class RewardPriceRangeCard : MenuCardDynamic
{
	protected string priceRange;
	protected string priceRangeSprite;

	public RewardPriceRangeCard()
	{
	}

	protected override void DestroyDynamicSprites()
	{
		base.DestroyDynamicSprites();
		// Each reference is cleared after Destroy, so a second call skips it and later null checks
		// see the sprite as gone.
		if (this.foreground != null)
		{
			UnityEngine.Object.Destroy(this.foreground);
			this.foreground = null;
		}
		if (this.background != null)
		{
			UnityEngine.Object.Destroy(this.background);
			this.background = null;
		}
	}

	protected override string GetCardDownloadBundle()
	{
		return null;
	}

	protected override bool CheckLocked()
	{
		this.status = ProgressCard.Status.READY;
		this.ConfigureLocked(false, 0);
		return false;
	}

	protected override string GetCardBundle()
	{
		return ConfigManager.Config.BUNDLE_REWARDS_PRICE_RANGE;
	}

	protected override List<string> GetDownloadBundles()
	{
		// The list is built on the first call and cached, so every later call returns that same
		// one-bundle list.
		if (base.downloadBundleNames == null)
		{
			base.downloadBundleNames = new List<string>();
			base.downloadBundleNames.Add(this.GetCardBundle());
		}
		return base.downloadBundleNames;
	}

	protected override void OnCardReady()
	{
		string cardBundle = this.GetCardBundle();
		base.LoadCardDataFromAssetBundle<RewardCardPriceRangeData>(cardBundle, "carddata", delegate(RewardCardPriceRangeData cardData)
		{
			// A null result from the bundle skips all sprite creation, and the card keeps no
			// background or foreground.
			if (cardData != null)
			{
				Transform target = base.transform.Find("Top");
				PSLog.Log(this, "PRICE RANGE[" + this.priceRange + "]", false, false);
				Texture2D texture = null;
				string text = this.priceRange;
				// The label must match one of these four strings exactly; any other value leaves
				// texture null, and null is passed as the foreground texture.
				switch (text)
				{
				case "0-10K":
					texture = cardData.zeroToTenK;
					break;
				case "10K-20K":
					texture = cardData.tenKToTwentyK;
					break;
				case "20K-50K":
					texture = cardData.twentyKToFiftyK;
					break;
				case "50K+":
					texture = cardData.fiftyKPlus;
					break;
				}
				// The four lists line up by index: entry 0 is the background and entry 1 is the
				// foreground, both under the same "Top" transform.
				DynamicSpriteManager.GetInstance().CreateSpritesFromTextures(new List<string>
				{
					"Background",
					"Foreground"
				}, new List<Texture2D>
				{
					cardData.backgroundTexture,
					texture
				}, new List<Transform>
				{
					target,
					target
				}, new List<Vector3>
				{
					cardData.backgroundPosition,
					cardData.foregroundPosition
				}, delegate(List<tk2dSprite> cardSprites)
				{
					// This replaces any earlier list, and index 0 or 1 of the result is read below
					// in the same order as the names passed in.
					this.spritesFromTextures = cardSprites;
					if (cardSprites[0] != null)
					{
						this.background = cardSprites[0];
						this.background.scale = cardData.backgroundScale;
						this.background.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
						this.background.transform.localPosition = new Vector3(-9f, 321f, 0f);
						this.background.gameObject.layer = target.gameObject.layer;
					}
					if (cardSprites[1] != null)
					{
						this.foreground = cardSprites[1];
						this.foreground.scale = cardData.foregroundScale;
						this.foreground.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
						// The foreground sits at the same x and y as the background but at z -4
						// instead of 0, so the two sprites are apart in depth.
						this.foreground.transform.localPosition = new Vector3(-9f, 321f, -4f);
						this.foreground.gameObject.layer = target.gameObject.layer;
					}
					// At a time scale below 0.25 the sprites stay active and the loaded-effects
					// coroutine is not started.
					if (Time.timeScale >= 0.25f)
					{
						if (this.background != null)
						{
							this.background.gameObject.SetActive(false);
						}
						if (this.foreground != null)
						{
							this.foreground.gameObject.SetActive(false);
						}
						base.StartCoroutine(base.coShowCardLoadedEffects());
					}
				});
			}
		});
	}

	protected override void ShowCard()
	{
		base.ShowCard();
		this.title.SetActive(true);
	}

	public void Init(string priceRange, string priceRangeSprite)
	{
		base.Init(priceRange);
		// The label set here drives the texture choice in OnCardReady, so it must be set before
		// the card becomes ready.
		this.priceRange = priceRange;
		this.priceRangeSprite = priceRangeSprite;
		this.titleText.text = priceRange;
		// The title stays hidden until ShowCard turns it back on.
		this.title.SetActive(false);
		base.ConfigureAvailability(Availability.Available);
		base.StartCoroutine(base.coWaitForDownload());
	}
}
