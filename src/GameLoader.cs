/*
 * Starts a view load while it fetches the game's launch data, and calls readyToLoadCallback only
 * after both the fetch and the loader's ready step have happened, in either order.
 */
using System;
using UnityEngine;

public class GameLoader : ViewLoader
{
  public void StartLoader(string gameName, object gameState = null, bool gameStateRequired = true, Action completionCallback = null, Action<string, object> readyToLoadCallback = null, Action waitingForLoadCallback = null, float minStartDelay = 0f, float minWaitDelay = 0f)
  {
    // launchReady works as a two-party latch for the fetch callback and the loader's ready
    // callback: the first to arrive sets it, and the second finds it set and fires
    // readyToLoadCallback.
    bool launchReady = false;
    string launchGameName = null;
    object launchGameState = null;
    // State supplied by the caller, or a caller that needs none, skips the fetch and counts as
    // already arrived.
    if (gameState == null && gameStateRequired)
    {
      viewDataGrabber.GetViewData(ConfigManager.Config.GetBaseGameName(gameName), delegate(string validatedGameName, object validatedGameState)
      {
        // If the loader was ready first, the fetched values go straight to the callback instead of
        // being stored.
        if (launchReady)
        {
          if (readyToLoadCallback != null)
          {
            readyToLoadCallback(validatedGameName, validatedGameState);
          }
        }
        else
        {
          launchReady = true;
          launchGameName = validatedGameName;
          launchGameState = validatedGameState;
        }
      });
    }
    else
    {
      launchReady = true;
      launchGameName = gameName;
      launchGameState = gameState;
    }
    StartLoader(delegate
    {
      if (completionCallback != null)
      {
        completionCallback();
      }
    }, delegate
    {
      if (launchReady)
      {
        if (readyToLoadCallback != null)
        {
          readyToLoadCallback(launchGameName, launchGameState);
        }
      }
      else
      {
        launchReady = true;
      }
    }, delegate
    {
      if (waitingForLoadCallback != null)
      {
        waitingForLoadCallback();
      }
    }, minStartDelay, minWaitDelay);
  }
}
