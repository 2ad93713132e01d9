/*
 * Shows a game logo from an asset bundle as a child of this object. Awake loads the logo for
 * gameId if one is set. In jackpot mode it also loads the game id that the progressive controller
 * reports, and reloads on every jackpot update until destroyed. LoadLogo keeps one load coroutine
 * running, which replaces the previous logo object, builds a sprite from the bundle's
 * ProgressiveGameData and hands that data to the progressive controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class SetGameLogoDynamic : MonoBehaviour
{	
	public enum dynamicTypes
	{
		eNone,
		eHighestJackpotValue,
	}
#region Private Variables

	private IEnumerator coLoadLogoIE;
	private GameObject currentGameLogo;
#endregion

#region Public Variables

	public string gameId;
	public dynamicTypes dynamicType = dynamicTypes.eNone;

#endregion

#region Protected Variables

	protected tk2dSprite LogoInst;
	protected GameObject LogoGo;
#endregion

	protected void Awake()
	{
		if(gameId != null && gameId != string.Empty)
		{
			LoadLogo(gameId);
		}

		// Set after LoadLogo starts, which works because the coroutine reads LogoGo only after its
		// one-second wait.
		LogoGo = transform.gameObject;

		switch(dynamicType)
		{
		case dynamicTypes.eHighestJackpotValue:
			// Fills the logo at once, then follows later jackpot changes; OnDestroy
			// unsubscribes.
			OnJackpotValueUpdated();
			EventManager.SetJackpotValueUpdated += OnJackpotValueUpdated;
			break;
		}
	}

	protected void OnDestroy()
	{
		EventManager.SetJackpotValueUpdated -= OnJackpotValueUpdated;
	}

	public void LoadLogo(string gameId)
	{
		this.gameId = gameId;	

		// Stopping the earlier run lets only the newest gameId finish; any object that run already
		// created is still destroyed through currentGameLogo by the new run.
		if(coLoadLogoIE != null)
		{
			StopCoroutine(coLoadLogoIE);
		}

		coLoadLogoIE = coLoadLogo();

		StartCoroutine(coLoadLogoIE);
	}

	/*
	 * This function is used to load game logos for the progressive controller
	 * */
	public IEnumerator coLoadLogo()
	{
		yield return new WaitForSeconds(1);

		string actionStr = "_menus/_progressive/" + gameId;

		if(currentGameLogo != null)
		{
			Destroy(currentGameLogo);
		}
		GameObject gameLogo = new GameObject();
		currentGameLogo = gameLogo;
		gameLogo.name = "GameLogo";
		gameLogo.transform.localScale = Vector3.one;

		Coroutine<ProgressiveGameData> gameLogoCor = AssetBundleManager.GetAssetFromBundle<ProgressiveGameData>(actionStr,
		                                                                                                    "progressivegamedata",
		                                                                                                    true,
		                                                                                                    true);

		yield return gameLogoCor.coroutine;

		// Without bundle data an empty GameLogo object is still attached below.
		if(gameLogoCor.Value != null)
		{
			tk2dSprite sprite = DynamicSpriteManager.GetInstance().CreateSpriteFromTexture(gameLogoCor.Value.LogoTexture);
			sprite.gameObject.name = "Logo";
			sprite.transform.parent = gameLogo.transform;
			sprite.transform.localScale = gameLogoCor.Value.LogoScale;			
			sprite.transform.localPosition += new Vector3(0, 0, -10) + gameLogoCor.Value.LogoOffSet;
			LogoInst = sprite;

			MetaControllers.GetInstance().ProgressiveController.progressiveGameData = gameLogoCor.Value;
		}

		gameLogo.layer = (int)Layer.TRANSITION_2D; // Loading Screen Cameras Layer
		gameLogo.transform.parent = LogoGo.transform.parent;
		
		
		// GetComponentInChildren returns gameLogo's own Transform, so the loop sets layer 0 on its
		// direct children, such as the Logo sprite, while gameLogo keeps the transition layer.
		Transform allChildren = gameLogo.GetComponentInChildren<Transform>();
		foreach (Transform child in allChildren)
		{
			child.gameObject.layer = 0;
		}
		
		gameLogo.transform.parent = LogoGo.transform;
		
		gameLogo.transform.localPosition = new Vector3(0, 0, 0);
		gameLogo.transform.localScale = Vector3.one * 0.5f;

		yield return null;
	}

	public void OnJackpotValueUpdated()
	{
		if(MetaControllers.GetInstance().ProgressiveController != null)
		{
			// An empty id keeps the current logo.
			string setLogoToThisGameId = MetaControllers.GetInstance().ProgressiveController.getMaximumProgressiveValue();
            if (setLogoToThisGameId != string.Empty)
            {
                LoadLogo(setLogoToThisGameId);
            }
		}
	}
}
