using UnityEngine;

// Defines the settings used to create a card
public class CardConfig
{
	/// <summary>
	/// All fields are set once by the constructor and only read afterwards; every argument is
	/// optional, so a default config carries no bundle, path, callback or tag.
	/// </summary>
	private string m_bundleName			= null;
	private string m_assetPath			= null;
	private BaseButton.ButtonHandlerDelegate m_buttonCallback = null;
	private object m_buttonTag			= null;
	private bool m_menuCardAdvertising	= false;
	
	public CardConfig(string bundleName=null, string assetPath=null, BaseButton.ButtonHandlerDelegate buttonCallback=null,object buttonTag=null,bool menuCardAdvertising=false)
	{
		m_bundleName			= bundleName;
		m_assetPath				= assetPath;
		m_buttonCallback		= buttonCallback;
		m_buttonTag				= buttonTag;
		m_menuCardAdvertising	= menuCardAdvertising;
	}
	
	// Bundle containing the prefab for this card
	public string BundleName			{ get { return m_bundleName; } }

	// Asset path for prefab for this card
	public string AssetPath				{ get { return m_assetPath; } }

	// Button callback instance (or null, if no callback)
	public BaseButton.ButtonHandlerDelegate ButtonCallback { get { return m_buttonCallback; } }

	// Object passed as the button tag (or null, if no tag)
	public object ButtonTag				{ get { return m_buttonTag; } }

	// Flag indicating if card is for advertising
	public bool MenuAdvertisingCardConfig { get { return m_menuCardAdvertising; } }

	/// <summary>
	/// Only the bundle and path are printed, so two configs that differ only in callback, tag or
	/// advertising flag log the same text.
	/// </summary>
	public override string ToString()
	{
		return "CardConfig: BundleName[" + BundleName + "] AssetPath[" + AssetPath + "]";
	}
}
