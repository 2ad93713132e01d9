/*
 * Tracks a single-purchase pack offer. Setup picks the eligible promo and starts a ten-minute
 * countdown when its group is "on". GetSinglePurchasePackProduct returns the matching IAP product
 * while more than a second remains, and PurchaseComplete ends the offer. Time is measured with
 * Time.realtimeSinceStartup, and StatusChange subscribers are notified after Setup and after
 * PurchaseComplete.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DorveRo.Network;
using UnityEngine;


public class SinglePurchasePackController : Singleton<SinglePurchasePackController>
{
    public delegate void SinglePurchasePackStatusChange();

    private const int COUNTER_MINUTES = 10;
    private const string ON_GROUP = "on";

    public SinglePurchasePackStatusChange StatusChange;
    private TimeSpan SetupTime;
    private TimeSpan CountdownTime;

    public bool BlockerShown { get; private set; }

    public  void Setup(List<IPromo> promos)
    {
        var activePromo = GetActivePromo(promos);
        if (activePromo != null && activePromo.Group == ON_GROUP)
        {
            this.CountdownTime = TimeSpan.FromMinutes(COUNTER_MINUTES);
            // Remaining time is SetupTime plus CountdownTime minus the current time; if set up at
            // 100 s, the offer ends at 700 s, so at 400 s there are 300 s left.
            this.SetupTime = TimeSpan.FromSeconds(Time.realtimeSinceStartup);
            this.BlockerShown = false;
        }
        else
        {
            // With a zero countdown, the remaining time is already at or below zero, so no product
            // is offered.
            this.CountdownTime = TimeSpan.Zero;
            this.SetupTime = TimeSpan.FromSeconds(Time.realtimeSinceStartup);
        }

        if(this.StatusChange != null)
        {
            this.StatusChange(); 
        }
    }

    public  void PurchaseComplete ()
    {
        // Zeroing the countdown makes the remaining time non-positive, which ends the offer.
        this.CountdownTime = TimeSpan.Zero;
        if (this.StatusChange != null)
        {
            this.StatusChange(); 
        } 
    }

    private IPromo GetActivePromo(List<IPromo> promos)
    {
        var playerLevel = PlayerProgressManager.GetInstance().currentLevel;

        // no SPP pack for player levels below 2
        if (playerLevel <= 1)
            return null;

        // The checks below run in order and the first match decides: the Default group needs level
        // 20, SPPAnyLevel skips the later checks, SPPLevel10 needs level 10, and NoSPP returns
        // nothing.
        var activePromo = promos.Where(x => x.Id == "SPPDeco3" || x.Id == "SPPDeco4").FirstOrDefault();
        
        if (PlayerProgressManager.GetInstance().IsInPromoGroup("SppTest", "Default") && playerLevel < 20)
        {
            return null;
        }
        
        if (PlayerProgressManager.GetInstance().IsInPromoGroup("SppTest", "SPPAnyLevel"))
        {
            return activePromo;
        }
        
        if (PlayerProgressManager.GetInstance().IsInPromoGroup("SppTest", "SPPLevel10") && playerLevel < 10)
        {
            return null;
        }
        
        if (PlayerProgressManager.GetInstance().IsInPromoGroup("SppTest", "NoSPP"))
        {
            return null;
        }
        
        return activePromo;
    }

	public SPPOption GetSinglePurchasePackProduct ()
	{
		var promos = PlayerProgressManager.GetInstance().GetPromoGroups();
        // BlockerShown is set on every call, before the promo is checked, even when no product is
        // returned.
        BlockerShown = true; 
        var activePromo = GetActivePromo(promos);       

		if (activePromo != null)
		{
            // SPPDeco3 maps to the FIRST_PAYER_NONMON decoration, and SPPDeco4 to
            // FIRST_PAYER_LAPSEMON.
            var decoType = (activePromo.Id == "SPPDeco3") ? 
                DorveRo.Network.IapProductDecorationTypes.FIRST_PAYER_NONMON : 
                DorveRo.Network.IapProductDecorationTypes.FIRST_PAYER_LAPSEMON;

            var product = UniversalIAPManager.GetInstance().GetSinglePurchasePackProducts().Where(x => x.DecorationType == decoType).FirstOrDefault();
			if (product != null)
            {
                // The promo group is not checked here; whether the offer shows depends on the
                // countdown that Setup started.
                if (GetTimeRemaining().TotalSeconds > 1)
                {
					return new SPPOption(true, product);
				}
			}
		}

		return new SPPOption(false, null);
	}

	public TimeSpan GetTimeRemaining()
	{
		return SetupTime.Add(CountdownTime).Subtract(TimeSpan.FromSeconds(Time.realtimeSinceStartup));
	}
}

/// <summary>
/// GetSinglePurchasePackProduct sets Active only together with a found product.
/// </summary>
public class SPPOption
{
	public readonly bool Active;
	public readonly DorveRo.Network.IapProduct Product;

	public SPPOption(bool active, DorveRo.Network.IapProduct product = null)
	{
		this.Active = active;
		this.Product = product;
	}
}
