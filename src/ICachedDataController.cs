using System;
using System.Collections;

/// <summary>
/// A controller whose data is fetched once at startup and kept by CachedDataManager.
/// </summary>
public interface ICachedDataController
{
    /// <summary>
    /// Coroutine that fetches the data; failureCallback is called when the fetch fails.
    /// </summary>
    IEnumerator FetchData(Action failureCallback = null);
}
