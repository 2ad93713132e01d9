/*
 * Loads a JSON list of game entries through an injected download handler and answers lookups about
 * them. FetchData has to be run as a coroutine before the other methods, because GameList stays
 * null until the download callback builds it; only getVersionByGameName checks for that. GameList
 * turns each entry's engine version string into the enum once, when it is built. An entry is
 * active when it has no promoId, or when the game manager's meta info reports its own promo group
 * or the "default" group active. That active check filters both the name list and the version
 * lookup.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GameEngine2;
using Dorvero;
using UnityEngine;
using System;

	public class GameListEntry
	{
		public GameListEntry() 
		{
		}

		[Newtonsoft.Json.JsonProperty]
		public string GameName
		{ get; set; }

		[Newtonsoft.Json.JsonProperty]
		public string GameEngineVersion
		{ get; set; }

		/// <summary>
		/// Not read from JSON; GameList's constructor fills it from GameEngineVersion, and a null,
		/// empty or unknown string leaves the enum default, Version1.
		/// </summary>
		public GameEngineCommonConfig.GameEngineVersion ParsedGameEngineVersion
		{ get;set; }

		[Newtonsoft.Json.JsonProperty]
		public string promoId
		{ get; set; }

		[Newtonsoft.Json.JsonProperty]
		public string groupId
		{ get; set; }
	}

	public class GameList
	{
		public GameList(string asset) 
		{
			List = Newtonsoft.Json.JsonConvert.DeserializeObject<List<GameListEntry>>(asset);
			foreach (GameListEntry entry in List)
			{
				if(entry.GameEngineVersion != null && entry.GameEngineVersion != string.Empty)
				{
					try
					{					
						// Enum.Parse matches member names case-sensitively and throws for an
						// unknown name, so one bad entry only logs a warning and the remaining
						// entries are still parsed.
						entry.ParsedGameEngineVersion = (GameEngineCommonConfig.GameEngineVersion)Enum.Parse(typeof(GameEngineCommonConfig.GameEngineVersion),entry.GameEngineVersion);	
					}
					catch
					{
						Trace.TraceWarning("Could not find game engine version for string: [" + entry.GameEngineVersion + "]");
					}
				}
			}
		}
		
		[Newtonsoft.Json.JsonProperty]
		public List<GameListEntry> List
		{ get; set; }
	}

	public class GameListController : ICachedDataController
	{
		private const string GAME_LIST = "gamelist.json";
        protected int? currentGame = null;
        private IExternalDownloadHandler DownloadHandler;

		public GameListController(IExternalDownloadHandler downloadHandler)
		{
			this.DownloadHandler = downloadHandler;
		}

		public GameList GameList
		{ get; set; }

		public IEnumerator FetchData(Action failureCallback = null)
		{
			// On failure the callback receives a null asset, GameList keeps its previous value,
			// and failureCallback runs if one was given.
			yield return this.DownloadHandler.downloadAsset<TextAsset>(GAME_LIST, GameEngineCommonConfig.BUNDLE_DATA_DRIVEN_CONFIGS, (asset) =>
			{
				if (asset != null)
					GameList = new GameList(asset.text);
				else
				{
					Trace.TraceError("gamelist.json failed to load!");
					if( failureCallback != null )
						failureCallback();
				}
			},false);
		}

		public string GetGameNameByIndex(int index)
        {
			if (index >= 0 && index < GameList.List.Count)
        	    return GameList.List[index].GameName;
			return null;
        }

        public string GetCurrentGameName()
        {
            // Throws if no game has been selected yet, because Value is read on an empty nullable.
            return GameList.List[currentGame.Value].GameName;
        }

        public int? GetCurrentGameIndex()
        {
            return currentGame;
        }

        public void SetCurrentGameIndex(int index)
        {
            currentGame = index;
        }

        /// <summary>
        /// The first entry with a matching name wins; if no entry matches, the current selection is
        /// left unchanged.
        /// </summary>
        public void SetCurrentGameByName(string name)
        {
            for (int i = 0; i < GameList.List.Count; ++i)
            {
                if (name == GameList.List[i].GameName)
                {
                    currentGame = i;
                    break;
                }
            }
        }

		public List<string> getActiveGameNameList()
		{
			List<string> ret = new List<string>();
			for (int i = 0; i < GameList.List.Count; ++i)
            {
				if(isEntryActive(i))
				{
					ret.Add(GameList.List[i].GameName);
				}
			}
			return ret;
		}
		public bool isEntryActive(int index)
		{
			// An index at or past Count returns false. An empty promoId skips the meta info calls,
			// and the group-specific check runs before the "default" one.
			if( index < GameList.List.Count && ((GameList.List[index].promoId == null) || (GameList.List[index].promoId == string.Empty) || GameEngine2.GE2GameManager.GetInstance().MetaInfo.GetPromoGroupActive(GameList.List[index].promoId, GameList.List[index].groupId) || GameEngine2.GE2GameManager.GetInstance().MetaInfo.GetPromoGroupActive(GameList.List[index].promoId,"default") ) )
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// Inactive entries are skipped, so with duplicate names the first active one wins: [A
		/// inactive Version2, A active UNITY_RHYTHM] returns UNITY_RHYTHM. A missing list or no
		/// active match returns Version1.
		/// </summary>
		public GameEngineCommonConfig.GameEngineVersion getVersionByGameName(string name)
		{
			
			if (GameList == null || GameList.List == null)
			{
				return GameEngineCommonConfig.GameEngineVersion.Version1;
			}

            for (int i = 0; i < GameList.List.Count; ++i)
            {
				if(GameList.List[i] != null && name == GameList.List[i].GameName)
                {
					if( !isEntryActive(i))
					{
						continue;
					}
					
                    return GameList.List[i].ParsedGameEngineVersion;
                }
            }
			return GameEngineCommonConfig.GameEngineVersion.Version1;
		}
	}
