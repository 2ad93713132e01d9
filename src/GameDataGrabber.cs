/*
 * Resolves a view name to the game to launch by requesting that game's metadata from the mobile
 * server, then passes its GameToLaunch with null state to the callback. On failure it only logs an
 * error and does not call the callback.
 */
using DorveRo;
using System;
using UnityEngine;

public class GameDataGrabber : ViewDataGrabber
{
  private void OnSuccess(string gameName, IGameModelsMetaData metaData, Action<string, object> callback)
  {
    callback(metaData.GameToLaunch, null);
  }

  private void OnFailure(string gameName)
  {
    PSLog.LogError(this, "Error getting game state for gameName[" + gameName + "]", true, false);
  }

  public override void GetViewData(string viewName, Action<string, object> callback)
  {
    string gameName = viewName;
    DotNetMobileServer.GetInstance().Game_GetMetaData(gameName, delegate(IGameModelsMetaData metaData)
    {
      OnSuccess(gameName, metaData, callback);
    }, delegate
    {
      OnFailure(gameName);
    }, true);
  }
}
