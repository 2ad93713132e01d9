using System;
using System.Collections;
using UnityEngine;

public class NetworkEventHandler : MonoBehaviour {
  private const float REQUEST_TIMEOUT_WARNING_INTERVAL = 10f;
  private const float REQUEST_TIMEOUT_PROMPT_INTERVAL = 20f;
  
  private const string ASSET_ERROR_STR = "Error loading asset!\n\nBundle: {0}\nAsset: {1}\n\nPlease contact support with code: {2}";
  WaitingAlert waitingAlert = null;
  ConnectionErrorDialog conErr = null;
  bool isHidingWaitingAlert = false;
  
  private bool networkRequestTimerActive, networkRequestInProgress, networkRequestCancelled, networkRequestWarningVisible, networkRequestTimeoutVisible;
  private bool previousWaitingAlertWasVisible, previousWaitingAlertWasBlocking;
  private string previousWaitingAlertMessage;
  
  private Dialog requestTimeoutDialog;
  
  private static NetworkEventHandler instance;
  public static NetworkEventHandler GetInstance() {      
    if (null == instance) {
      GameObject NetworkEventHandlerObject = new GameObject("NetworkEventHandler");
      instance = NetworkEventHandlerObject.AddComponent<NetworkEventHandler>();
    }  
    return instance;
  }
  
  void Awake() {
    DorveRo.Network.INetworkManager networkManager = DorveRo.Network.Singleton<DorveRo.Network.INetworkManager, DorveRo.Network.NetworkManager>.Instance;
    
    networkManager.OnAccountReset += this.ShowAccountResetDialog;
    networkManager.OnFatalFailure += this.ShowFatalFailure;
    networkManager.OnNetworkError += this.ShowNetworkErrorAlert;
    networkManager.OnUpgradeRequired += this.ShowUpgradeRequired;
    networkManager.OnMultipleDeviceActivity += this.ShowMultipleDeviceActivity;
    
    EventManager.ShowWaitingAlert += ShowWaitingAlert;
    EventManager.HideWaitingAlert += HideWaitingAlert;

    DorveRo.Network.Singleton<DorveRo.Network.INetworkManager, DorveRo.Network.NetworkManager>.Instance.OnNetworkRequestStarted += new System.Action(this.OnNetworkRequestStart);
    DorveRo.Network.Singleton<DorveRo.Network.INetworkManager, DorveRo.Network.NetworkManager>.Instance.OnNetworkRequestComplete += new System.Action(this.OnNetworkRequestComplete);

    EventManager.PendingPurchaseValidated += ProcessPendingPurchaseValidation;
    
    EventManager.AssetBundleError += ShowAssetBundleErrorAlert;
  }
  
  IEnumerator coRestartSession() {
    yield return new WaitForSeconds(2);

    EventManager.OnSessionRestart();
  }
  
  private void RestartSession(bool forceReconnect, System.Action connectFinished = null) {
    Action<DorveRo.Network.Models.StartUpInfo> connectCallback = delegate(DorveRo.Network.Models.StartUpInfo startup){
      ViewManager.GetInstance().GetViewController().ClearSubViewStack();
      
      Debug.Log("Restarted the Session");
      ViewManager.GetInstance().GetViewController().TransitionToHome();

      StartCoroutine(coRestartSession());

      if (connectFinished!=null)
      {
        TopNavController topNav = TopNavController.instance;
        if (topNav != null)
        {
          topNav.ResetMeters();
        }

        EventManager.OnShowMetaMeters();

        connectFinished();
      }
    };

    if (forceReconnect || !DorveRo.Network.Singleton<DorveRo.Network.INetworkManager, DorveRo.Network.NetworkManager>.Instance.IsConnected) {
      Bootstrap.Instance.Reconnect(connectCallback);
    } else {
      connectCallback(null);  
    }
  }

  private void ShowFatalFailure() { 
    Debug.LogError("NETWORK FATAL FAILURE");
    
    StopNetworkRequestTimer(true);
    
    HideWaitingAlert(delegate { 
      SoundManager.GetInstance().StopAllLoopingSoundEffects();

      Dialog dialog = DialogManager.GetInstance().ShowDialog(false, "CONNECTION ERROR", "We can't connect you to our servers right now.\n\nTap OK to try again.", null, -1, false, 1, null, "OK", null, null, true, true);
      
      dialog.SetDismissedCallback(delegate { 
        RestartSession(true);
      });
    });
  }
  
  private void ShowAssetBundleErrorAlert(string bundle, string assetPath, string extraLog, bool shouldShowDialog = true) {
    if(!string.IsNullOrEmpty(extraLog)) {
      PSLog.LogError(extraLog);
    }
    
    StopNetworkRequestTimer(true);
    if(shouldShowDialog) {
      HideWaitingAlert(delegate {
        SoundManager.GetInstance().StopAllLoopingSoundEffects();
        Dialog activeDialog = DialogManager.GetInstance().activeDialog;
        if (activeDialog != null)
        {
          if (activeDialog.titleText.GetComponent<tk2dTextMesh>().text == "ASSET ERROR") {
            return;
          }
        }
        Dialog dialog = DialogManager.GetInstance().ShowDialog(false, "ASSET ERROR", string.Format(ASSET_ERROR_STR, bundle,
                                                                                                   assetPath, PlayerProgressManagerBase.GetInstance().accountSupportCode), null, -1, false, 1, null, "Try Again", null, null, true, true);
  
        // We are overflowing the dialog with a long asset path, so detect and scale back.
        Transform copyTransform = dialog.transform.Find("Body/NP-messageText");
        if(copyTransform != null) {
          tk2dTextMesh copyTextMesh = copyTransform.GetComponent<tk2dTextMesh>();
          if(copyTextMesh != null) {
            copyTextMesh.scale = new Vector3(0.7f, 0.7f, 1.0f);
          }
        }
        
        dialog.SetDismissedCallback(delegate {
          RestartSession(true);
        });
      });
    }
  }
  

  
  private void ShowNetworkErrorAlert(System.Action networkAction) {
    StopNetworkRequestTimer(true);
    
    if (conErr == null)
    {
      HideWaitingAlert(delegate {
        SoundManager.GetInstance().StopAllLoopingSoundEffects();

        DialogManager.GetInstance().ShowDialogInAssetBundle("main", 
                                                            "prefabs/Dialogs/ConnectionErrorDialog", 
                                                            delegate(Dialog d) {
                                                              if (conErr == null) {
                                                                conErr = (ConnectionErrorDialog) d;
                                                                conErr.retryAction = delegate {
                                                                  if (networkAction != null) {
                                                                    networkAction();
                                                                  }
                                                                };

                                                                conErr.SetDismissedCallback(delegate {
                                                                  conErr = null;
                                                                });
                                                              }
                                                            });

      });
    }
  }
  
  public void ShowAccountResetDialog() {
    StopNetworkRequestTimer(true);
    
    HideWaitingAlert(delegate{
      DialogManager.GetInstance().ShowDialogInAssetBundle("main", 
                                                          "prefabs/Dialogs/AccountResetDialog", 
                                                          delegate(Dialog d) {
      
                                                          });
    });
  }  
  
  public void ShowUpgradeRequired() {
    StopNetworkRequestTimer(true);

    HideWaitingAlert(delegate{
      SoundManager.GetInstance().StopAllLoopingSoundEffects();
      
      Dialog dialog = DialogManager.GetInstance().ShowDialog(false, "NEW VERSION", "A new version of my GARVETRA Slots is available!\n\nYou must update to continue playing.", null, 1100, true, 1, null, "Update", null, null, true, false);
      dialog.useUILayer = true;
      dialog.SetDismissedCallback ( delegate { 
        #if UNITY_ANDROID
        Application.OpenURL(ConfigManager.Config.AppStoreURL);              
        #elif UNITY_IPHONE || UNITY_TVOS || UNITY_WEBGL || UNITY_EDITOR
        Application.OpenURL(ConfigManager.Config.AppStoreURL);
        Application.Quit();
        #endif
      }); 
    });
  }
  
  private void ShowMultipleDeviceActivity() {
    StopNetworkRequestTimer(true);

    HideWaitingAlert(delegate{
      SoundManager.GetInstance().StopAllLoopingSoundEffects();
      
      Dialog dialog = DialogManager.GetInstance().ShowDialog(false, "NEW SESSION", "It looks like you're playing on another device or browser!\n\nTap Play to start playing on this one.", null, 1000, true, 1, null, "Play", null, null, true, false);
      
      dialog.SetDismissedCallback(delegate { 
        RestartSession(true);
      });
    });
  }
  
  
  private void ShowWaitingAlert(bool isBlocking, string message, System.Action<Dialog> readyCallback)
  {
    if(waitingAlert == null)
    {
      GameObject waitingAlertPrefab = Resources.Load("Prefabs/Alerts/WaitingAlert") as GameObject;
      waitingAlert = AlertManager.GetInstance().ShowAlert(waitingAlertPrefab) as WaitingAlert;
      waitingAlert.SetReadyCallback(readyCallback);        
      waitingAlert.SetBlocking(isBlocking);
      waitingAlert.SetMessage(false, message);
    }
    else
    {
      waitingAlert.SetBlocking(isBlocking);
      waitingAlert.SetMessage(false, message);

      if (readyCallback != null)
        readyCallback(waitingAlert);
    }        
  }
  
  void HideWaitingAlert(System.Action dismissedCallback) {
    StartCoroutine(coHideWaitingAlert(dismissedCallback));
  }
  
  IEnumerator coHideWaitingAlert(System.Action dismissedCallback) {
    yield return null;
    
    while (isHidingWaitingAlert) {
      yield return null;  
    }
    
    if (waitingAlert != null) {
      isHidingWaitingAlert = true;
          
      waitingAlert.SetDismissedCallback(delegate { 
        waitingAlert = null;
        isHidingWaitingAlert = false;

        if (dismissedCallback != null) {
          dismissedCallback();
        }
      });  
      
      AlertManager.GetInstance().DismissAlert();
    } else if (dismissedCallback != null) {
      dismissedCallback();
    }

  }
  
  private void OnNetworkRequestStart() {
    networkRequestInProgress = true;
    networkRequestCancelled = false;
    networkRequestWarningVisible = false;
    networkRequestTimeoutVisible = false;
    previousWaitingAlertWasVisible = waitingAlert != null;
    previousWaitingAlertWasBlocking = previousWaitingAlertWasVisible ? waitingAlert.IsBlocking() : false;
    previousWaitingAlertMessage = previousWaitingAlertWasVisible ? waitingAlert.GetMessage() : null;

    StartNetworkRequestTimer();
  }

  private void StartNetworkRequestTimer() {
    StartCoroutine("coStartNetworkRequestTimer");
  }

  private void StopNetworkRequestTimer(bool triggerPauseNetworkEvent) {
    StopCoroutine("coStartNetworkRequestTimer");
    networkRequestTimerActive = false;

    if (triggerPauseNetworkEvent) {
      EventManager.OnNetworkPaused();
    }
  }
  
  private IEnumerator coStartNetworkRequestTimer() {
    if (networkRequestInProgress && !networkRequestTimerActive) {
      networkRequestTimerActive = true;
      
      float timerStartTime = TimeManager.GetInstance().RealTime;
      while (networkRequestInProgress && (TimeManager.GetInstance().RealTime-timerStartTime) < REQUEST_TIMEOUT_WARNING_INTERVAL)
        yield return null;

      if (networkRequestInProgress) {
        networkRequestWarningVisible = true;
        PSLog.LogWarning(this, "Displaying slow network warning");
        EventManager.OnNetworkPaused();
        EventManager.OnNetworkDelaySeen();

        ShowWaitingAlert(previousWaitingAlertWasVisible ? previousWaitingAlertWasBlocking : false, "Waiting For Network...", null);
        DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Error_WaitingForNetwork));

        while (networkRequestInProgress && (TimeManager.GetInstance().RealTime-timerStartTime) < REQUEST_TIMEOUT_PROMPT_INTERVAL)
          yield return null;

        // Wait till the network request completes.  If 10 more seconds passes, then show the waiting popup (with continue/cancel options)
        if (networkRequestInProgress) {
          networkRequestWarningVisible = false;
          HideWaitingAlert(delegate {
            if (networkRequestInProgress) {
              networkRequestTimeoutVisible = true;
              SoundManager.GetInstance().StopAllLoopingSoundEffects();
              PSLog.LogWarning(this, "Displaying slow network timeout dialog");
              DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Error_NetworkDelay));
              requestTimeoutDialog = DialogManager.GetInstance().ShowDialog(false, "NETWORK DELAY", "Network communication is taking longer than expected.\n\nContinue waiting\nor restart?", null, -1, false, 1, "Wait", "Restart", delegate(Dialog dialog) {
                // wait - resume waiting (dismiss the popup then reset the timer)
                if (networkRequestInProgress) {
                  EventManager.OnNetworkDelaySeen();
                  PSLog.LogWarning(this, "User decided to wait longer after server timeout");
                  DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Error_NetworkDelayWait));
                  
                  // dismiss popup, then restart the network request warning timer
                  if (requestTimeoutDialog != null) {
                    requestTimeoutDialog.SetDismissedCallback(delegate {
                      DorveRo.Network.Singleton<DorveRo.Network.INetworkManager, DorveRo.Network.NetworkManager>.Instance.RestoreNetwork();
  
                      if (previousWaitingAlertWasVisible) {
                        ShowWaitingAlert(previousWaitingAlertWasBlocking, previousWaitingAlertMessage, null);
                      }

                      networkRequestTimerActive = false;
                      StartNetworkRequestTimer();
                    });
                  }
                  
                  networkRequestTimeoutVisible = false;
                  requestTimeoutDialog = null;
                }
              }, delegate(Dialog dialog) {
                // restart - terminate request and restart session
                if (networkRequestInProgress) {
                  PSLog.LogWarning(this, "User decided to cancel server request");
                  DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Error_NetworkDelayRestart));
                  
                  networkRequestInProgress = false;
                  networkRequestCancelled = true;
                  DorveRo.Network.Singleton<DorveRo.Network.INetworkManager, DorveRo.Network.NetworkManager>.Instance.Reset();
                  
                  // dismiss popup, then restart the session
                  if (requestTimeoutDialog != null) {
                    requestTimeoutDialog.SetDismissedCallback(delegate {
                      DorveRo.Network.Singleton<DorveRo.Network.INetworkManager, DorveRo.Network.NetworkManager>.Instance.RestoreNetwork();
  
                      EventManager.OnShowWaitingAlert(true, "Restarting...", delegate(Dialog waitingAlert) {});
                      
                      networkRequestTimerActive = false;

                      RestartSession(true, delegate() {
                        EventManager.OnHideWaitingAlert(null);
                      });                      
                    });
                  }
                  
                  networkRequestTimeoutVisible = false;
                  requestTimeoutDialog = null;
                }
              });
            }
          });
        }
      }
    }
  }

  private void OnNetworkRequestComplete() {
    if (networkRequestInProgress) {
      networkRequestInProgress = false;
      StopNetworkRequestTimer(false);
      
      if (networkRequestWarningVisible) {
        networkRequestWarningVisible = false;
        if (!previousWaitingAlertWasVisible) {
          PSLog.Log(this, "Network recovered during slow network warning");
          HideWaitingAlert(null);
        }
      } else if (networkRequestTimeoutVisible) {
        PSLog.Log(this, "Network recovered during slow network timeout dialog");
        networkRequestTimeoutVisible = false;
        requestTimeoutDialog.shouldAnimateOut = false;
        requestTimeoutDialog.SetCancelCallback(null);
        requestTimeoutDialog.SetDismissedCallback(null);
        requestTimeoutDialog.OnClose(false);
        requestTimeoutDialog = null;
      }
    }
  }
  
  private void ProcessPendingPurchaseValidation(int bundleType, decimal creditsPurchased, decimal loyaltyPurchased) {
    switch((BuyCreditsDialog.BundleType) bundleType) {
      case BuyCreditsDialog.BundleType.COINS:
      case BuyCreditsDialog.BundleType.COINS_ROOMS:
        PlayerProgressManagerBase.GetInstance().UpdateBalances(creditsPurchased, loyaltyPurchased, 0, 0);
        EventManager.OnUpdateChipDisplay(true, true);    
        break;
      case BuyCreditsDialog.BundleType.ROOMS: // Rooms don't reward coins. This eliminates unnecessary server calls.
        break;
    }
  }
  
  public bool WasNetworkRequestCancelled() {
    return networkRequestCancelled;
  }
}
