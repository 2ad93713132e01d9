/*
 * A game card built from a GameCardData: Init copies the game id, unlock level and availability,
 * and the shared config maps that id to the card, card-download and game bundle names. Once the
 * card bundle is ready, OnCardReady makes background, foreground and logo sprites from textures in
 * that bundle and doubles their scale. It then hands the foreground and logo transforms to any
 * GameCardParallaxer on the same object.
 */
using System.Collections.Generic;
using DorveRo.LiteConfig;
using UnityEngine;

public class GameCardV2Dynamic : ProgressCard
{
	protected List<string> downloadBundleNames;
	
	//	Default constructor
	public GameCardV2Dynamic()
	{
	}

	public override void Init(GameCardData cardConfig)
	{
	    base.Init(cardConfig);
	    // gameName is stored here because every bundle lookup in this class is keyed on it.
	    gameName = cardConfig.GameId;
		unlockLevel = cardConfig.UnlockLevel;
		// When the game id is the literal "TBD", the logo is hidden.
		if (gameName == "TBD")
		{
			logo.gameObject.SetActive(false);
		}

		ConfigureAvailability(cardConfig.Availability);
	}
	
	protected override string GetCardDownloadBundle()
	{
		return ConfigManager.Config.GetBundleForGameCardDownload(gameName);
	}
	
	protected override string GetCardBundle()
	{
		return ConfigManager.Config.GetBundleForGameCard(gameName);
	}
	
	protected override List<string> GetDownloadBundles()
	{
		// The list is built on the first call and reused, so it reflects gameName as it was at
		// that moment.
		if (downloadBundleNames == null)
		{
			downloadBundleNames = new List<string>();
			downloadBundleNames.Add(ConfigManager.Config.GetBundleForGame(gameName));
		}
		
		return downloadBundleNames;
	}

	protected override void OnCardReady()
	{
		// The sprite names get a suffix for coming-soon cards. With gameName "G" and ComingSoon,
		// the names are "G_ComingSoon_Background", "G_ComingSoon_Foreground" and
		// "G_ComingSoon_Logo".
		string coreName = gameName + (this.availability == Availability.ComingSoon ? "_ComingSoon" : string.Empty);
		Transform topTransform = gameObject.transform.FindChild("Top");
		DynamicSpriteManager dynSpriteMgr = DynamicSpriteManager.GetInstance();
		string bundleName = ConfigManager.Config.GetBundleForGameCard(gameName);
		// The five lists are parallel: index i of each describes the same sprite, and the
		// callback's list follows that order.
		List<string> assetNames = new List<string>() {"Background", "Foreground", "Logo"};
		List<string> targetSpriteNames = new List<string>() {coreName + "_Background", coreName + "_Foreground", coreName + "_Logo"};
		List<Transform> parentTransforms = new List<Transform>() { topTransform, topTransform, topTransform };
		List<Vector3> spritePositions = new List<Vector3>() {new Vector3(0f, 0f, -1f), new Vector3(0f, 0f, -3f), new Vector3(0f, 256f, -2f)};
		// Each returned sprite is checked for null on its own, so a missing texture leaves only
		// that field unchanged.
		dynSpriteMgr.CreateSpritesFromTexturesInBundle(bundleName, assetNames, targetSpriteNames, parentTransforms, spritePositions, delegate(List<tk2dSprite> cardSprites) {
			if (cardSprites[0] != null)
			{
				background = cardSprites[0] as tk2dSprite;
				background.scale *= 2f;
			}
			if (cardSprites[1] != null)
			{
				foreground = cardSprites[1] as tk2dSprite;
				foreground.scale *= 2f;
			}
			if (cardSprites[2] != null)
			{
				logo = cardSprites[2] as tk2dSprite;
				logo.scale *= 2f;
			}

			GameCardParallaxer parallaxer = GetComponent<GameCardParallaxer>();
			if (parallaxer != null)
			{
				parallaxer.Initialize(foreground.transform, logo.transform);
			}
		});
	}
}
