/*
 * Loads a JSON game configuration from an asset bundle and merges into it any external
 * configurations it lists, recursively and depth-first. LoadConfigJSON starts the coroutine.
 * coLoadConfigJSON waits for the download through the game manager's DownloadHandler, deserializes
 * the text with Json.NET, then loads each external path with the same coroutine and folds its
 * Models and Stages into the root before handing the result to the callback. Because the download
 * handler is read from GE2GameManager, that manager must already hold one before a load starts.
 * LoadMetaData separately runs a meta data request through NetworkController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using UnityEngine;

namespace GameEngine2
{
    public class GE2ConfigManager : Singleton<GE2ConfigManager>
	{
        /// <summary>
        /// Coroutine that yields until the asset and every external config have loaded. If the
        /// asset is missing, failureCallback runs when given and loadedCallback does not. Otherwise
        /// loadedCallback receives the merged config, which is null if the JSON deserializes to
        /// null.
        /// </summary>
        private IEnumerator coLoadConfigJSON(string pathName, Action<GameConfiguration> loadedCallback, Action failureCallback = null)
        {
            // Stays null unless the download callback delivers a non-null asset, which the check
            // after the yield relies on.
            TextAsset jsonTextAsset = null;

            string assetBundleName = GameEngineCommonConfig.BUNDLE_DATA_DRIVEN_CONFIGS;

            // Paths are lower-cased and given a .json extension, so "Slots/Base" requests
            // "slots/base.json".
            string assetPath = string.Format("{0}.json", pathName.ToLower());
			// Yielding the nested enumerator keeps this coroutine paused until the download
			// finishes and the callback has run.
			yield return GE2GameManager.GetInstance().DownloadHandler.downloadAsset<TextAsset>(assetPath, assetBundleName, (assetLoaded) =>
			{
				if (assetLoaded != null)
				{
					jsonTextAsset = assetLoaded;
				}

			}, true);

            if (jsonTextAsset == null)
            {
                Trace.TraceError("Failed to load json config file: " + pathName);
                if (failureCallback != null)
                {
                    failureCallback();
                }
            }
            else
            {
                GameConfiguration loadedConfig = JsonConvert.DeserializeObject<GameConfiguration>(jsonTextAsset.text);

                // External configs are followed only when the root deserialized and has an
                // ExternalConfiguration list.
                if (loadedConfig != null && loadedConfig.ExternalConfiguration != null)
                {
                    GameConfiguration externalLoadedConfig;
                    foreach (string externalConfig in loadedConfig.ExternalConfiguration)
                    {
                        // Reset on each pass so a failed external load reads as null instead of
                        // reusing the previous external's result.
                        externalLoadedConfig = null;
                        // The recursive call passes no failure callback, so a missing external is
                        // logged and skipped. Any externals it lists are merged into it before it
                        // is returned here.
                        yield return StartCoroutine(coLoadConfigJSON(externalConfig, (GameConfiguration configLoaded) =>
                        {
                            externalLoadedConfig = configLoaded;
                        }));

                        if (externalLoadedConfig != null)
                        {

                            // A root config with no Models adopts the external's Models as is.
                            if (externalLoadedConfig.Models != null && loadedConfig.Models == null)
                            {
                                loadedConfig.Models = externalLoadedConfig.Models;
                            }
                            else if (externalLoadedConfig.Models != null)
                            {
                                // Each list is appended to the root's list. When the root has
                                // none, it takes over the external's list object itself, so
                                // appends from later externals go into that same list.
                                if (externalLoadedConfig.Models.ModelStrategies != null)
                                {
                                    if (loadedConfig.Models.ModelStrategies != null)
                                    {
                                        loadedConfig.Models.ModelStrategies.AddRange(externalLoadedConfig.Models.ModelStrategies);
                                    }
                                    else
                                    {
                                        loadedConfig.Models.ModelStrategies = externalLoadedConfig.Models.ModelStrategies;
                                    }
                                }

                                if (externalLoadedConfig.Models.Triggers != null)
                                {
                                    if (loadedConfig.Models.Triggers != null)
                                    {
                                        loadedConfig.Models.Triggers.AddRange(externalLoadedConfig.Models.Triggers);
                                    }
                                    else
                                    {
                                        loadedConfig.Models.Triggers = externalLoadedConfig.Models.Triggers;
                                    }
                                }

                                if (externalLoadedConfig.Models.SavedTriggerData != null)
                                {
                                    if (loadedConfig.Models.SavedTriggerData != null)
                                    {
                                        loadedConfig.Models.SavedTriggerData.AddRange(externalLoadedConfig.Models.SavedTriggerData);
                                    }
                                    else
                                    {
                                        loadedConfig.Models.SavedTriggerData = externalLoadedConfig.Models.SavedTriggerData;
                                    }
                                }

                                if (externalLoadedConfig.Models.Overrides != null)
                                {
                                    if (loadedConfig.Models.Overrides != null)
                                    {
                                        loadedConfig.Models.Overrides.AddRange(externalLoadedConfig.Models.Overrides);
                                    }
                                    else
                                    {
                                        loadedConfig.Models.Overrides = externalLoadedConfig.Models.Overrides;
                                    }
                                }
                            }

                            // Stages merge by key and the first one seen wins. For example, if the
                            // root has "Base" and an external has "Base" and "Bonus", only "Bonus"
                            // is added.
                            if (externalLoadedConfig.Stages != null)
                            {
                                if (loadedConfig.Stages == null)
                                {
                                    loadedConfig.Stages = new Dictionary<string, StageConfig>();
                                }

                                foreach (var externalStage in externalLoadedConfig.Stages)
                                {
                                    if (!loadedConfig.Stages.ContainsKey(externalStage.Key))
                                    {
                                        loadedConfig.Stages.Add(externalStage.Key, externalStage.Value);
                                    }
                                }
                            }
                        }
                    }
                }

                // Runs only after every listed external has been loaded and merged.
                if (loadedCallback != null)
                {
                    loadedCallback(loadedConfig);
                }
            }
        }

        public static GE2ConfigManager GetInstance()
        {
            return Singleton<GE2ConfigManager>.Instance;
        }

        //==================
        //Call meta data
        //==================
        public void LoadMetaData(Action<GE2Transaction> loadedCallback)
        {
            // Runs NetworkController's processRequest as a coroutine with a strategy name and
            // method name. The resulting transaction goes to loadedCallback.
            StartCoroutine(NetworkController.GetInstance().processRequest("MetaDataNetworkStrategy", "GetMetaData", null, loadedCallback, null));
        }

        public void LoadConfigJSON(string pathName, Action<GameConfiguration> loadedCallback)
        {
            
            // No failure callback is passed, so a missing root asset only logs an error and
            // loadedCallback is never called.
            StartCoroutine(coLoadConfigJSON(pathName, loadedCallback));
        }
    }
}
