/*
 * Holds a set of configuration flags and keys and stores them as XML through XmlSerializer. Save
 * writes the file under the project's Resources folder. Load reads it back: Android and iOS
 * players read the packaged Resources asset, and other platforms read the file from disk. If the
 * file or asset is missing, Load returns defaults.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

[Serializable]
public class OtherLevelsPreferences
{
private const string ResourcePath = "./Assets/Resources/";

	private const string ConfigPath = "configs/OtherLevelsPreferences";
	public bool enabled;
	public string appKey;
public string bundle_id;
	public string activityName;
	public bool push_enabled;
	public string portfolioAppKey;
	public bool loggingEnabled;
	public string androidSenderId;
	public string localnotif_token;

	/// <summary>
	/// These defaults apply whenever no saved config is found; bundle_id and activityName are left
	/// null.
	/// </summary>
	public OtherLevelsPreferences()
	{
		enabled = true;
		appKey = string.Empty;
		push_enabled = true;
		portfolioAppKey = string.Empty;
		loggingEnabled = true;
		androidSenderId = string.Empty;
		localnotif_token = string.Empty;
	}

	public void Save() {
		string fileName = ResourcePath + ConfigPath + ".xml";
		// FileMode.Create truncates any existing file, so each save fully replaces the previous
		// config.
		using (Stream fs = new FileStream(fileName, System.IO.FileMode.Create))
		{
			XmlSerializer x = new XmlSerializer(typeof(OtherLevelsPreferences));
			x.Serialize(fs, this);
			Debug.Log("OL =====> pref saved to "+Path.GetFullPath(fileName));
		}
	}

	private static OtherLevelsPreferences ResourceLoad() {
	    // Resources.Load takes a path relative to Resources without the extension, which is why
	    // ConfigPath has no .xml suffix.
	    TextAsset textAsset = Resources.Load(ConfigPath) as TextAsset;
	    if (textAsset == null) {
	        return new OtherLevelsPreferences();
	    }
	    XmlSerializer serializer = new XmlSerializer(typeof(OtherLevelsPreferences));
	    return (OtherLevelsPreferences)serializer.Deserialize(new StringReader(textAsset.text));
	}

	private static OtherLevelsPreferences FileLoad()
	{
		string fileName = ResourcePath + ConfigPath + ".xml";
		FileInfo f = new FileInfo(fileName);
		if(!f.Exists) {
	            return new OtherLevelsPreferences();
		}
		using (Stream fs = new FileStream(fileName, System.IO.FileMode.Open))
		{
			XmlSerializer x = new XmlSerializer(typeof(OtherLevelsPreferences));
			return ((OtherLevelsPreferences)x.Deserialize(fs));
		}
	}

	public static OtherLevelsPreferences Load()
	{
		// On these players the config comes from the built asset rather than the relative ./Assets
		// path.
		if (Application.platform == RuntimePlatform.Android
			|| Application.platform == RuntimePlatform.IPhonePlayer) {
			return ResourceLoad();
		} else {
			return FileLoad();
		}
	}
}
