using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.LiteConfig;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class MenuCardDynamic : ProgressCard
{
	/// <summary>
	/// This is set only after the dynamic background has been created.
	/// </summary>
	public bool prepared { get; protected set; }
	
	//	Dynamic sprites
	protected List<string> downloadBundleNames;

	protected virtual IEnumerator coWaitForDownload()
	{
		//	Move to next frame to allow bundle download request to be generated
 		yield return null;
 		
 		//	Move to flag that normal download is required.
		ConfigureCardDownloadRequired();
    	
		//	Wait a little before udpdating UI indicator that card is not being downloaded
		yield return new WaitForSeconds(2.0f);


		//	Wait for card to load.
		string cardbundle = GetCardBundle();
    	// The bundle is polled every 2 seconds until it loads, with no timeout, so a failed bundle
    	// keeps this loop running.
    	while(!AssetBundleManager.IsBundleLoaded(cardbundle))
	    {
	    	if(AssetBundleManager.IsBundleDownloading(cardbundle))
	    	{
		    	ConfigureCardDownloading();
			}
			else if (AssetBundleManager.DidBundleLoadFail(cardbundle))
			{
				ConfigureCardDownloadFailed();
			}
	       	yield return new WaitForSeconds(2.0f);
  		}
    }

	//	Override to handle download initiation
	protected override void StartCardDownload()
	{
		if (status == Status.CARD_DOWNLOAD_REQUIRED)
		{
			//	Attempt to load the bundle. If it is still downloading, return
			if (AssetBundleManager.LoadBundleIfRequired(GetCardBundle(), false, true))
			{
				ConfigureCardDownloading();
			}
			else
			{
				CreateCardDownloadSprites();
				ConfigureAvailability(availability);
			}
		}
	}

	//  Monitors card download pass that was queued earlier
    protected override IEnumerator coMonitorCardDownload()
    {
    	//	Set up dynamic cards for HOME
    	
    	//	We must retrieve the card data assets before enabling the card.
        //  Once the cardData is available, just set it.

		//	Wait for card bundle to download.

		//	Wait for the bundle to appear (if it is not already downloaded)
		string cardBundleName = GetCardBundle();
		yield return AssetBundleManager.WaitForBundle(cardBundleName, (int progress) => {
			if (!IsDestroyed())
			{
				ConfigureProgressMeter(progress);
			}
		}, (bool loadSuccess) => {
			if (!IsDestroyed())
			{
				//	Make card available.
				ConfigureReady();
				
				// Game downloads start automatically only when that was requested and the card
				// bundle did not fail.
				if (downloadWhenCardReady)
				{
					if (!AssetBundleManager.DidBundleLoadFail(cardBundleName))
					{
						//	Automatically kick off downloads for meter games.
						StartDownload();
					}
				}
			}
		});
    	
    	//  Perform the work that should be performed when the card
    	//  is done downloading.
    	if(AssetBundleManager.IsBundleLoaded(GetCardBundle()))
    	{
			CreateCardDownloadSprites();
		}    
    }
    
    //  Classes that can inherit from this will implement different checks for isCardReady.
    //  This should be cheaper to run over and over than creating the dynamic
    //  sprites below the card.
    protected override bool CheckCardReady()
    {    
        if (AssetBundleManager.IsBundleLoaded(GetCardBundle()))
        {
        	//	Only do this work once
    		if (!onCardReadyNotificationFired)
        	{
        		onCardReadyNotificationFired = true;

				//	Destroy any dynamic sprites as the OnCardReady will create them all over again.
				if (spritesFromTextures != null)
					DestroyDynamicSprites();
	            OnCardReady();
        	}
            return true;
        }
        else
        {
            return false;
        }
    }
    
    //	Method for instant reveal of card assets
    protected virtual void ShowCard()
    {
		// This needs a "Top" child, or FindChild returns null and this throws.
		Transform topTransform = gameObject.transform.FindChild("Top");

        //  When the card is finished downloading, we show the dynamic sprites
        Transform defaultSprite = topTransform.FindChild("DefaultSprite");
        if (defaultSprite != null && defaultSprite.gameObject != null)
        {
            defaultSprite.gameObject.SetActive(false);
        }
        if (background != null)
        {
       	    background.gameObject.SetActive(true);
        }
        if (foreground != null)
        {
        	foreground.gameObject.SetActive(true);
        }
        if (logo != null)
        {
       	    logo.gameObject.SetActive(true);
        }
    }

    //  Show card and animate toggle effect
    protected IEnumerator coShowCardLoadedEffects()
    {
		// The card is squashed to zero width, its art is swapped, and it is expanded back, each
		// step taking 0.125 s.
		GoTween tweenOut = transform.scaleTo(0.125f, new Vector3(0f, 1f, 1f));
		tweenOut.easeType = GoEaseType.QuadOut;
		tweenOut.play();
		yield return new WaitForSeconds(0.125f);
		
		//	Show the card instantly.
		ShowCard();
		
		GoTween tweenIn = transform.scaleTo(0.125f, Vector3.one);
		tweenIn.easeType = GoEaseType.QuadInOut;
		tweenIn.play();
		yield return new WaitForSeconds(0.125f);
	}
	
	protected override void CreateCardDownloadSprites()
	{
		// The guard means the card data is requested only once, however often this is called.
		if (!cardDownloadSpritesCreated)
		{
			cardDownloadSpritesCreated = true;
			
			this.LoadCardDataFromAssetBundle<MenuCardDynamicData>(GetCardBundle(), "carddata", delegate(MenuCardDynamicData cardData) {
				CheckCardReady();
			});
		}
	}
}
