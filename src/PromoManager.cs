/*
 * Singleton that loads promo configuration and owns four promo controllers as child objects. The
 * first Init runs Build, which prepares the asset bundle cache and merges localized dynamic text
 * entries before parsing. Later calls run Rebuild, which only reparses. Parsing creates any
 * missing controller, rebuilds all four, and compares their current bundle names with those saved
 * in PlayerPrefs, deleting the cached bundle whose name changed. isLoaded is false before the
 * first build finishes and while a rebuild runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System;
using DorveRo.LiteConfig;
using DorveRo.Network;

public class PromoManager : Manager
{
	protected const string MAIN_SHEET_TITLE = "Sheet1";
	protected const string PROMO_SHEET_TITLE = "Dynamic_Sheet";

	/// <summary>
	/// Filled by FetchPromoData from promodata.txt. It is null when the asset is missing or does
	/// not deserialize to a JSON object.
	/// </summary>
	protected Dictionary<string, object> promoDataConfig;

	/// <summary>
	/// Bundle names saved in PlayerPrefs by the last parse, compared with the controllers' current
	/// names to decide which cached bundle to delete.
	/// </summary>
	protected string cachedPromoBlocker;
	protected string cachedPromoBanner;
	protected string cachedPromoStore;

	private static PromoManager instance = null;
	public static PromoManager GetInstance ()
	{
		return GetInstance<PromoManager>(ref instance);
	}

	public bool isLoaded { get; protected set; }

	public EventPromoController eventPromoController { get; protected set; }
	public TimedPromoController timedPromoController { get; protected set; }
	public LowFundBundleController lowFundBundleController { get; protected set; }
	public BottomBannerController bottomBannerController { get; protected set; }

	/// <summary>
	/// True once parsing has created the event and bottom banner controllers, and it stays true
	/// through later rebuilds.
	/// </summary>
	public bool HasInitializedOnce
	{
		get
		{
			return this.eventPromoController != null && this.bottomBannerController != null;
		}
	}
	
	/// <summary>
	/// Both paths run as coroutines on this object, so the callback fires after parsing completes,
	/// not during this call.
	/// </summary>
	public virtual void Init (GarvetraDataModel dataModel, Action completionCallback)
	{
		if (!isLoaded)
		{
			StartCoroutine(Build(dataModel, completionCallback));
		}
		else
		{
			StartCoroutine(Rebuild(dataModel, completionCallback));
		}
	}

	protected virtual IEnumerator Build (GarvetraDataModel dataModel, Action completionCallback)
	{
		AssetBundleManager.InitilizeCache();
		yield return StartCoroutine(AddDynamicFields ());
		yield return StartCoroutine(ParsePromoData(dataModel));
		
		isLoaded = true;
		
		if (completionCallback != null)
		{
			completionCallback();
		}
	}

	protected virtual IEnumerator Rebuild (GarvetraDataModel dataModel, Action completionCallback)
	{
		isLoaded = false;
		yield return StartCoroutine(ParsePromoData(dataModel));
		isLoaded = true;
		
		if (completionCallback != null)
		{
			completionCallback();
		}
	}
	
	protected virtual IEnumerator FetchPromoData ()
	{
		yield return AssetBundleManager.GetAssetFromBundle<TextAsset>("_promos/data", "promodata.txt", 
		(ta) =>
		{
			promoDataConfig = null == ta ? null : JSONWrapper.Deserialize(ta.text, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;
		}
		);
	}
	
	protected virtual IEnumerator ParsePromoData (GarvetraDataModel dataModel)
	{
		this.cachedPromoBlocker = PlayerPrefs.GetString("CachedPromoBlocker");
		this.cachedPromoBanner = PlayerPrefs.GetString("CachedPromoBanner");
		this.cachedPromoStore = PlayerPrefs.GetString("CachedPromoStore");

		// Each controller is created once and parented to this manager. Later parses reuse it and
		// only call Build again.
		if (null == this.eventPromoController)
		{
			this.eventPromoController = EventPromoController.Create(dataModel);
			this.eventPromoController.transform.parent = this.transform;
		}

		if (null == this.timedPromoController)
		{
			this.timedPromoController = TimedPromoController.Create(dataModel);
			this.timedPromoController.transform.parent = this.transform;
		}

		if (null == this.lowFundBundleController)
		{
			this.lowFundBundleController = LowFundBundleController.Create(dataModel);
			this.lowFundBundleController.transform.parent = this.transform;
		}
		
		if (null == this.bottomBannerController)
		{
			this.bottomBannerController = BottomBannerController.Create(dataModel);
			this.bottomBannerController.transform.parent = this.transform;
		}

		this.timedPromoController.Build();
		this.lowFundBundleController.Build();
		this.bottomBannerController.Build();

		// Only the event controller's Build is a coroutine that is waited on; the other three
		// build synchronously.
		yield return StartCoroutine(this.eventPromoController.Build());

		// Example: with cached banner "A" and current banner "B", bundle A is deleted from the
		// cache and "B" becomes the cached name. An empty cached name deletes nothing, and an
		// unchanged name keeps its bundle.
		if (this.eventPromoController.CurrentPromoBlocker != this.cachedPromoBlocker)
		{
			if (!string.IsNullOrEmpty(this.cachedPromoBlocker))
			{
				AssetBundleManager.DeleteCachedBundle(this.cachedPromoBlocker);
			}
			this.cachedPromoBlocker = this.eventPromoController.CurrentPromoBlocker;
		}

		if (this.timedPromoController.CurrentPromoStore != this.cachedPromoStore)
		{
			if (!string.IsNullOrEmpty(this.cachedPromoStore))
			{
				AssetBundleManager.DeleteCachedBundle(this.cachedPromoStore);
			}
			this.cachedPromoStore = this.timedPromoController.CurrentPromoStore;
		}

		if (this.bottomBannerController.CurrentPromoBanner != this.cachedPromoBanner)
		{
			if (!string.IsNullOrEmpty(this.cachedPromoBanner))
			{
				AssetBundleManager.DeleteCachedBundle(this.cachedPromoBanner);
			}
			this.cachedPromoBanner = this.bottomBannerController.CurrentPromoBanner;
		}

		// Saved after all three comparisons, so the next parse compares against this run's names.
		PlayerPrefs.SetString("CachedPromoBlocker", this.cachedPromoBlocker);
		PlayerPrefs.SetString("CachedPromoBanner", this.cachedPromoBanner);
		PlayerPrefs.SetString("CachedPromoStore", this.cachedPromoStore);
	}
	
	/// <summary>
	/// When a PromoTester object is in the scene, each non-empty bundle id on it overrides the
	/// matching controller's bundle and is logged.
	/// </summary>
	protected virtual void TestOveride()
	{
		GameObject promoConfig = null;
		promoConfig = GameObject.Find("PromoTester");
		if(promoConfig == null)
		{
			return;
		}
		
		var mPromoTester = promoConfig.GetComponent<PromoTester>();
		if ( mPromoTester != null )
		{
			if (mPromoTester.StoreBundleId != string.Empty)
			{
				this.timedPromoController.SetBundle(mPromoTester.StoreBundleId);
				PSLog.LogWarning("Store Bundle ==> " + this.timedPromoController.GetBundle());
			}
			if (mPromoTester.BlockerBundleId != string.Empty)
			{
				this.eventPromoController.SetBundle(mPromoTester.BlockerBundleId);
				PSLog.LogWarning("Blocker Bundle ==> " + this.eventPromoController.GetBundle());
			}
			if (mPromoTester.BottomBannerBundleId != string.Empty)
			{
				this.bottomBannerController.SetBundle(mPromoTester.BottomBannerBundleId);
				PSLog.LogWarning("Banner Bundle ==> " + this.bottomBannerController.GetBundle());
			}
		}
	}

	/// <summary>
	/// Loads the current language's Dynamic_Sheet XML from the promo bundle and writes each named
	/// entry into the main sheet, overwriting existing keys. If the asset is missing, it ends
	/// without changes.
	/// </summary>
	protected virtual IEnumerator AddDynamicFields()
	{
		byte[] languageXmlBytes = null;

		yield return AssetBundleManager.GetAssetFromBundle<TextAsset>("_promos/data", Language.CurrentLanguage() + "_Dynamic_Sheet.xml", 
		(ta) =>
		{
			if (null != ta)
			{
				languageXmlBytes = ta.bytes;
			}
		}
		);
		
		if(languageXmlBytes == null)
		{
			yield break;
		}
		
		MemoryStream stream = new MemoryStream(
		languageXmlBytes);
		
		XmlReader reader = XmlReader.Create(stream);
		bool alreadyOnNextNode = false;
		
		// ReadElementContentAsString already moves the reader past the entry, so the flag skips
		// one Read call. Without it, the node right after each entry would be skipped.
		while (alreadyOnNextNode || reader.Read())
		{
			alreadyOnNextNode = false;
			if (reader.NodeType == XmlNodeType.Element && reader.Name == "entry")
			{
				string entryTag = reader.GetAttribute("name");
				
				if (entryTag != null)
				{
					
					// Reads past the element, leaving the reader on the node after this entry.
					string entryData = reader.ReadElementContentAsString();
					alreadyOnNextNode = true;
					
					if (entryData != null)
					{
						// Text is trimmed and XML-unescaped before storing. Entries without a name
						// attribute are left out.
						Language.currentEntrySheets[MAIN_SHEET_TITLE][entryTag] = StringExtensions.UnescapeXML(entryData.Trim());		
					}
				}
			}
		}
	}
}
