/*
 * Acts as the singleton IExternalDownloadHandler by forwarding asset requests to
 * AssetBundleManager, fetching one named asset or a list of them from a bundle. Each method
 * returns the manager's Coroutine for callers to yield on, and the result reaches them through
 * their callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Dorvero;

using DorveRo.Ads;

public class DownloadHandler : Singleton<DownloadHandler, DownloadHandler> , IExternalDownloadHandler
{
    public Coroutine downloadAsset<T>(string assetName, string assetBundle, Action<T> assetReturnCallback, bool persistant=false ) where T:UnityEngine.Object
    {
        return AssetBundleManager.GetAssetFromBundle<T>(assetBundle, assetName, (asset) =>
        {
            assetReturnCallback(asset);
        }, true, persistant);
    }

    public Coroutine downloadAssets<T>(List<string> assetName, string assetBundle, Action<List<T>> assetReturnCallback, bool persistant = false) where T : UnityEngine.Object
    {
        return AssetBundleManager.GetAssetsFromBundle<T>(assetBundle, assetName, (asset) => {
            assetReturnCallback(asset);
        }, true, persistant);
    }
}
