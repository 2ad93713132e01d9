/*
 * Starts Unity coroutines that fetch one named asset, or a list of them, of type T from an asset
 * bundle. The results go to a callback, and a persistant flag defaults to false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorvero
{
    public interface IExternalDownloadHandler
    {
        Coroutine downloadAsset<T>(string assetName, string assetBundle, Action<T> assetReturnCallback, bool persistant = false) where T : UnityEngine.Object;
        Coroutine downloadAssets<T>(List<String> assetName, string assetBundle, Action<List<T>> assetReturnCallback, bool persistant = false) where T : UnityEngine.Object;
    }
}
