/*
 * After Init, the game card starts any needed download, and a coroutine polls it every frame until
 * it is ready. The coroutine then waits two seconds of real time and confirms the dialog. Pressing
 * a launchable card confirms immediately and stops that coroutine; pressing one that is not
 * launchable retries the download. Asset bundle cache cleans refresh the card until the dialog is
 * destroyed.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Dialog that downloads a game if required and then launches it.
/// </summary>
public class LoadGameDialog : Dialog
{
    private const float POST_DOWNLOAD_PAUSE_DELAY = 2.0f;
    
    private ProgressCard gameCard;
    
    protected override void Awake()
    {
        base.Awake();
        gameCard = transform.FindChild("Body/InnerContentArea/GameCard").GetComponent<ProgressCard>();

        EventManager.AssetBundleCacheClean += RefreshGameCard;
    }

    protected override void OnDestroy()
    {
        EventManager.AssetBundleCacheClean -= RefreshGameCard;
        // Stopping by name works only because the coroutine is started with its name as a string.
        StopCoroutine("coMonitorDownload");
        base.OnDestroy();
    }

    private IEnumerator coMonitorDownload()
    {
        while (!gameCard.IsReady())
        {
            yield return null;    
        }

        // Pauses for POST_DOWNLOAD_PAUSE_DELAY seconds of TimeManager real time before confirming.
        var startTime = TimeManager.GetInstance().RealTime;
        while (TimeManager.GetInstance().RealTime - startTime < POST_DOWNLOAD_PAUSE_DELAY)
        {
            yield return null;
        }
        
        OnOk();
    }

    private void RefreshGameCard()
    {
        gameCard.Refresh();
    }
    
    public void Init(string gameName)
    {
        //set up the game card for this game
        gameCard.Init(GameManager.GetInstance().GetGameCard(gameName));

        //listen for presses on the card's ScalingButton
        var cardButton = gameCard.gameObject.GetComponent<ScalingButton>();
        cardButton.ButtonPressedEvent += GameCardPressed;
        
        //determine if we need to download the game
        gameCard.DownloadIfRequired();

        StartCoroutine("coMonitorDownload");
    }

    public void GameCardPressed(BaseButton button)
    {
        if (gameCard.IsLaunchable())
        {
            // Input is switched off and the monitor stopped, so neither another press nor the
            // coroutine can trigger OnOk a second time.
            button.IsAcceptingInput = false;
            StopCoroutine("coMonitorDownload");
            OnOk();
        }
        else
        {
            gameCard.DownloadIfRequired();
        }
    }

    public override void OnClose(BaseButton button)
    {
        base.OnClose(false);
        GlobalEventManager.GetInstance().CheckSupressQueue();
    }
}
