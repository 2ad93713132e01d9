using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

// This will load into memory a .json file that define environment variables
public class JsonConfigManager : Manager
{
	//singleton stuff
	private static JsonConfigManager _instance;

	protected StreamReader m_reader;
	protected Dictionary<String, System.Object> m_dictConfig;
	protected Dictionary<String, System.Object> m_flatLookup;

	public delegate void LoadCompleteHandler(string gameName);
	public event LoadCompleteHandler eventLoadComplete;

	
	public static JsonConfigManager GetInstance()
	{
		return GetInstance<JsonConfigManager>(ref _instance);
	}

	public bool Loaded
	{
		get;
		protected set;
	}


    protected override void Initialize()
    {
        base.Initialize();
    }

	/// <summary>
	/// Coroutine that loads AssetPath.json from a bundle. Loaded stays false on any failure, and
	/// eventLoadComplete fires only on success.
	/// </summary>
	public IEnumerator CoLoadJsonConfig(string AssetPath, string BundleName)
	{
        Loaded = false;
        
        string assetPath = string.Format("{0}.json", AssetPath);

        Coroutine<TextAsset> loadCoroutine = null;
        try
        {
            loadCoroutine = AssetBundleManager.GetAssetFromBundle<TextAsset>(BundleName, assetPath, true);
        }
        catch (Exception e)//if this not a callback from an external assetbundle, ie from compiler or from CreateAssetBundles, the bundle will not be found and will... logerror
        {
           PSLog.LogError("Failed to load asset from bundle:" + e.Message,true,false);
        }
        if (loadCoroutine == null)
        {
            yield break;
        }
        yield return loadCoroutine.coroutine;
        
        TextAsset text = loadCoroutine.Value;
        if (text == null)
        {
            PSLog.LogError("Failed to load json file for game: "+AssetPath, true, false);
            yield break;
        }
        
        string jsonString = text.text;
        // The cast throws if the JSON root is not an object.
        m_dictConfig = (Dictionary<string, System.Object>)DorveRo.Network.JSONWrapper.Deserialize(jsonString);

		m_flatLookup = new Dictionary<string, System.Object>();
		// The root name "object" becomes the class of top-level data members.
		RecursiveParse(m_dictConfig, "object");

		Loaded = true;


        if (eventLoadComplete != null)
        {
            eventLoadComplete(AssetPath);
        }
        

        yield break;

	}

	private void RecursiveParse(Dictionary<string, System.Object> dictionaryTree, string treeName)
	{
		foreach( KeyValuePair<string, System.Object> pair in dictionaryTree )
		{
			// Every value at a level must itself be an object; scalars are logged and skipped.
			Dictionary<string, System.Object> tree = pair.Value as Dictionary<string, System.Object>;
			if( tree == null )
			{
				PSLog.LogError("JSON data has error and can not be converted to a dictionary object.", true, false);
				continue;
			}


			//if we have a capital letter, it's a class and we recurse into those, 
			//otherwise it is a datamember and we add it to the dictionary with a link to its class
			if( Char.IsUpper(pair.Key[0]) )
			{
				RecursiveParse(tree, pair.Key);
			}
			else if( pair.Key == "@instances" )
			{
				// "@instances" is flattened into the enclosing class, so its entries take treeName
				// as their class.
				RecursiveParse( tree, treeName);
				continue;
			}
			else
			{
				AddFlatLookupEntry(tree, pair.Key, treeName);
			}
		}
	}

	private void AddFlatLookupEntry(Dictionary<string, System.Object> entry, string entryName, string className)
	{
		// Add throws on a duplicate key, so data names must be unique across the whole file. It
		// also writes "@class" into the parsed tree itself.
		m_flatLookup.Add(entryName, entry);
		entry.Add("@class", className);
	}

	/// <summary>
	/// Unknown names return an empty definition, whose getters give null or zero vectors, and whose
	/// numeric getters throw.
	/// </summary>
	public JsonGameDefinition GetConfig(string gameName)
	{
		//for only 1 game I think we're ok here.
		if(m_dictConfig.ContainsKey(gameName))
			return new JsonGameDefinition(gameName, m_dictConfig[gameName] as Dictionary<string, System.Object>);
		else
			return new JsonGameDefinition();
	}


	public Dictionary<string, System.Object> GetDefinition(string definitionName)
	{
		if(m_flatLookup.ContainsKey(definitionName))
			return (Dictionary<string, System.Object>)m_flatLookup[definitionName];
		
		return null;
	}

	public Type GetTypeByName(string definitionName)
	{
		var definition = GetInstance().GetDefinition(definitionName);
		if(definition != null && definition.ContainsKey("@class"))
		{
			string className = definition["@class"] as string;
			if(className == "object")
				return Type.GetType("System.Object");
			// Type.GetType returns null if the class name does not resolve.
			return Type.GetType(className);
		}

		return Type.GetType("System.Object");
	}
}
