/*
 * Sets up a standard game card from GameCardData. After the base setup, it records the name and
 * unlock level, hides the logo for the "TBD" id and wires the parallaxer to the foreground and
 * logo. It then applies availability, and its bundle names all come from the config by game name.
 */
using System.Collections.Generic;
using DorveRo.LiteConfig;

public class GameCardV2 : ProgressCard
{
	protected List<string> downloadBundleNames;

	public override void Init(GameCardData cardConfig)
	{
		base.Init(cardConfig);
		gameName = cardConfig.GameId;
		unlockLevel = cardConfig.UnlockLevel;
		if (gameName == "TBD")
		{
			logo.gameObject.SetActive(false);
		}
		GameCardParallaxer component = GetComponent<GameCardParallaxer>();
		if (component != null)
		{
			component.Initialize(foreground == null ? null : foreground.transform, logo == null ? null : logo.transform);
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
		if (null == downloadBundleNames)
		{
			downloadBundleNames = new List<string>();
			// Unlike the card-art bundle, the download list holds the game's own bundle.
			downloadBundleNames.Add(ConfigManager.Config.GetBundleForGame(gameName));
		}
		return downloadBundleNames;
	}
}
