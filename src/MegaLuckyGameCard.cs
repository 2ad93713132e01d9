/*
 * Extends the slots card with a ticket badge that shows the configured cost, and picks a snipe per
 * state. Init follows the cross-promo card: when the card bundle is already loaded it applies
 * availability at once; otherwise it stores availability and starts waitForDownload. Each override
 * calls the base and, unless the card is destroyed, sets the badge and title. The badge shows in
 * the ready, new, download-required and locked states and is hidden otherwise. The title stays
 * hidden except for "TRY AGAIN" on failures and "MORE TO COME!" for coming soon.
 */
using DorveRo.LiteConfig;
using UnityEngine;

public class MegaLuckyGameCard : SlotsGameCard
{
	[SerializeField]
	private tk2dTextMesh ticketCostText;

	[SerializeField]
	private GameObject ticketObject;

	/// <summary>
	/// Copied from the config in Init and shown as "x" plus the number; for example, 3 displays
	/// "x3".
	/// </summary>
	public int ticketCost;

	public override void Init(MegaLuckyCardConfig cardConfig)
	{
		base.Init(cardConfig);
		gameName = cardConfig.GameId;
		unlockLevel = cardConfig.UnlockLevel;
		ticketCost = cardConfig.TicketCost;
		string bundleName = GetCardBundle();
		if (AssetBundleManager.IsBundleLoaded(bundleName))
		{
			ConfigureAvailability(cardConfig.Availability);
			return;
		}
		availability = cardConfig.Availability;
		StartCoroutine(waitForDownload());
	}

	protected override void ConfigureCardDownloadRequired()
	{
		if (!IsDestroyed())
		{
			if (ticketObject != null)
			{
				ticketObject.SetActive(false);
			}
			if (titleText != null && titleText.gameObject != null)
			{
				titleText.gameObject.SetActive(false);
			}
		}
		// The card-level download overrides change the badge before the base runs, while the state
		// overrides below run the base first.
		base.ConfigureCardDownloadRequired();
	}

	protected override void ConfigureCardDownloading()
	{
		if (!IsDestroyed())
		{
			if (ticketObject != null)
			{
				ticketObject.SetActive(false);
			}
			if (titleText != null && titleText.gameObject != null)
			{
				titleText.gameObject.SetActive(false);
			}
		}
		base.ConfigureCardDownloading();
	}

	protected override void ConfigureCardDownloadFailed()
	{
		if (!IsDestroyed())
		{
			if (ticketObject != null)
			{
				ticketObject.SetActive(false);
			}
			if (titleText != null && titleText.gameObject != null)
			{
				titleText.gameObject.SetActive(true);
				tk2dTextMeshUtils.SetText(titleText, "TRY AGAIN");
			}
		}
		base.ConfigureCardDownloadFailed();
	}

	/// <summary>
	/// Ready shows the ticket badge and writes the configured cost into its text.
	/// </summary>
	protected override void ConfigureReady()
	{
		base.ConfigureReady();
		if (!IsDestroyed())
		{
			if (ticketObject != null)
			{
				// Without a cost text, the badge is hidden rather than shown empty.
				if (ticketCostText != null)
				{
					ticketObject.SetActive(true);
					tk2dTextMeshUtils.SetText(ticketCostText, "x" + ticketCost);
					PSLog.Log("Setting ticket cost ConfigureReady: " + ticketCost);
				}
				else
				{
					ticketObject.SetActive(false);
				}
			}
			if (titleText != null && titleText.gameObject != null)
			{
				titleText.gameObject.SetActive(false);
			}
			// Only the snipe name is passed; both other arguments are null.
			SetSnipeInfo(null, null, "Snipe_Play");
		}
	}

	protected override void ConfigureNew()
	{
		base.ConfigureNew();
		// Unlike the other states, the snipe is set before the destroyed check, so it runs even on
		// a destroyed card.
		SetSnipeInfo(null, null, "Snipe_New");
		if (!IsDestroyed())
		{
			if (ticketObject != null)
			{
				if (ticketCostText != null)
				{
					ticketObject.SetActive(true);
					tk2dTextMeshUtils.SetText(ticketCostText, "x" + ticketCost);
				}
				else
				{
					ticketObject.SetActive(false);
				}
			}
			if (titleText != null && titleText.gameObject != null)
			{
				titleText.gameObject.SetActive(false);
			}
		}
	}

	protected override void ConfigureDownloadRequired()
	{
		base.ConfigureDownloadRequired();
		if (!IsDestroyed())
		{
			if (ticketObject != null)
			{
				if (ticketCostText != null)
				{
					ticketObject.SetActive(true);
					tk2dTextMeshUtils.SetText(ticketCostText, "x" + ticketCost);
					PSLog.Log("Setting ticket cost ConfigureDownloadRequired: " + ticketCost);
				}
				else
				{
					ticketObject.SetActive(false);
				}
			}
			if (titleText != null && titleText.gameObject != null)
			{
				titleText.gameObject.SetActive(false);
			}
			SetSnipeInfo(null, null, "Snipe_Load");
		}
	}

	protected override void ConfigureDownloading()
	{
		base.ConfigureDownloading();
		if (!IsDestroyed())
		{
			if (ticketObject != null)
			{
				// Download-in-progress hides the badge, while download-required shows it.
				ticketObject.SetActive(false);
			}
			if (titleText != null && titleText.gameObject != null)
			{
				titleText.gameObject.SetActive(false);
			}
		}
	}

	protected override void ConfigureDownloadFailed()
	{
		base.ConfigureDownloadFailed();
		if (!IsDestroyed())
		{
			if (ticketObject != null)
			{
				ticketObject.SetActive(false);
			}
			if (titleText != null && titleText.gameObject != null)
			{
				titleText.gameObject.SetActive(true);
				tk2dTextMeshUtils.SetText(titleText, "TRY AGAIN");
			}
		}
	}

	protected override void ConfigureLocked(bool locked, int unlockLevel = 0)
	{
		base.ConfigureLocked(locked, unlockLevel);
		if (!IsDestroyed())
		{
			SetSnipeInfo(null, null, "Snipe_Lock");
			if (ticketObject != null)
			{
				// Locked cards show the badge even without a cost text, unlike the ready, new and
				// download-required states.
				ticketObject.SetActive(true);
				if (ticketCostText != null)
				{
					PSLog.Log("Setting ticket cost ConfigureLocked: " + ticketCost);
					tk2dTextMeshUtils.SetText(ticketCostText, "x" + ticketCost);
				}
			}
			if (titleText != null && titleText.gameObject != null)
			{
				titleText.gameObject.SetActive(false);
			}
		}
	}

	protected override void ConfigureComingSoon()
	{
		base.ConfigureComingSoon();
		if (!IsDestroyed())
		{
			if (titleText != null && titleText.gameObject != null)
			{
				titleText.gameObject.SetActive(true);
				// Coming soon replaces the badge with the title text.
				tk2dTextMeshUtils.SetText(titleText, "MORE TO COME!");
			}
			if (ticketObject != null)
			{
				ticketObject.SetActive(false);
			}
		}
	}
}
