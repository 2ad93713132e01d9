/*
 * Reskins this object's tk2dSprite with a progressive game's theme loaded from an asset bundle:
 * shader colour, a crown child sprite, a colour stripe and a logo child sprite.
 * LoadProgressiveTheme records the game id and restarts the loading coroutine. The coroutine
 * waits, fetches the game's data, loads its jackpot level if it is missing, then rebuilds the
 * children. In highest-jackpot mode the object also follows whichever game holds the largest
 * progressive value and reloads each time the jackpot event fires.
 */
using UnityEngine;
using System.Collections;


class ThemeAssetDynamic : MonoBehaviour 
{

	public enum dynamicTypes
	{ 
		eNone,
		eHighestJackpotValue
	};

	public string gameId = "";
	public dynamicTypes dynamicType;

	protected GameObject themeGo;

	/// <summary>
	/// Holds the last jackpot level applied, compared by reference, so the material and crown are
	/// rebuilt only when the level object changes.
	/// </summary>
	private ProgressiveLevelData previousProgressiveLevel = null;

	protected void Awake () 
	{
		// A preset gameId starts loading right away. In highest-jackpot mode the call below may
		// restart the load with a different id.
		if(gameId != null && gameId != string.Empty)
		{
			LoadProgressiveTheme(gameId);
		}

		themeGo = this.gameObject;

		switch(dynamicType)
		{
			case dynamicTypes.eHighestJackpotValue:
				// Applies the current highest value immediately and then follows later updates.
				// OnDestroy removes this handler.
				OnJackpotValueUpdated();
				EventManager.SetJackpotValueUpdated += OnJackpotValueUpdated;

				break;
			default:
				break;
		}
	}

	protected void OnDestroy()
	{
		EventManager.SetJackpotValueUpdated -= OnJackpotValueUpdated;
	}

	/**
	 * Set the theme to highest jackpot value theme or this asset's gameId
	 */
	public void LoadProgressiveTheme (string gameId)
	{
		this.gameId = gameId;
		// Stopping by name only affects coroutines that were started by name, which is why
		// StartCoroutine is given the string. This keeps a single load running at a time.
		this.StopCoroutine("coLoadProgressiveTheme");
		// Unity cannot start a coroutine on an inactive object, so the object is activated first.
		this.gameObject.SetActive(true);
		StartCoroutine("coLoadProgressiveTheme");
	}

	public IEnumerator coLoadProgressiveTheme()
	{
		yield return new WaitForSeconds (1f);

		//Get game resource
		string actionStr = "_menus/_progressive/" + gameId;

		GameObject gameLogo = new GameObject();
		gameLogo.name = "GameLogo";
		gameLogo.transform.localScale = Vector3.one;
		tk2dSprite baseSprite = this.GetComponent<tk2dSprite>();
		// Without a tk2dSprite on this object, nothing is fetched or changed.
		if(baseSprite != null) 
		{
			Coroutine<ProgressiveGameData> gameCor = AssetBundleManager.GetAssetFromBundle<ProgressiveGameData>(actionStr, "progressivegamedata", true, true, false, true);
			yield return gameCor.coroutine;
			
			if(gameCor.Value != null) 
			{
				if(gameCor.Value.getJackpotLevel() == null)
				{
					yield return StartCoroutine(MetaControllers.GetInstance().ProgressiveController.LoadProgressiveData(gameCor.Value));
					// If the level is still missing after loading, the theme is left as it is.
					if(gameCor.Value.getJackpotLevel() == null)
					{
						yield break;	
					}
					
					yield return new WaitForSeconds(0.5f); // Add an artificial delay to avoid synchronous issues updating the texture
				}
				
				if(gameCor.Value.getJackpotLevel() != null)
				{
					//new jackpot level theme data
					if( gameCor.Value.getJackpotLevel() != previousProgressiveLevel)
					{
						previousProgressiveLevel =  gameCor.Value.getJackpotLevel();
						//Update the texture on the sprite	
						baseSprite.GetComponent<Renderer>().material.shader = Shader.Find("Custom/OverlayBlend");
						baseSprite.GetComponent<Renderer>().material.SetColor ("_Color",  gameCor.Value.getJackpotLevel().CardColor);
						
						Transform CrownObj = baseSprite.gameObject.transform.FindChild("PlaceholderJ");
						if(CrownObj != null && gameCor.Value.getJackpotLevel().JTexGamesMenu != null)
						{
							//Get rid of the old crown						
							Transform previousJ = CrownObj.transform.FindChild("J");
							if(previousJ != null)
							{
								// Destroy takes effect at the end of the frame, so the old child
								// still exists when the new one is attached.
								Destroy (previousJ.gameObject);
							}
							//create new one		
							tk2dSprite crownSprite =  DynamicSpriteManager.GetInstance().CreateSpriteFromTexture(gameCor.Value.getJackpotLevel().JTexGamesMenu);							
							crownSprite.name = "J";
							crownSprite.transform.parent = CrownObj.transform;
							crownSprite.transform.localPosition = new Vector3(0,0,0);
							crownSprite.transform.localScale = new Vector3(1f, 1f, 1f);
							// Shifts the crown -10 in z from its placeholder and adds the level's
							// own offset.
							crownSprite.transform.localPosition += new Vector3(0, 0, -10) +  gameCor.Value.getJackpotLevel().JTexGamesMenuOffset;
						}
					}






					
					//Begin jackpot color stripe
					Transform ColorPeices = baseSprite.gameObject.transform.FindChild("JackpotColorPieces");
					
					if(ColorPeices != null)
					{
						tk2dSprite ColorPeicesSpr = ColorPeices.GetComponent<tk2dSprite>();
                        // The stripe and logo are refreshed on every load, unlike the material and
                        // crown.
                        ColorPeicesSpr.color = gameCor.Value.colorTop;
					}

					//End Jackpot


					Transform LogoObj = baseSprite.gameObject.transform.FindChild("Logo");
					if(LogoObj != null && gameCor.Value.LogoTexture != null)
					{
						//Get rid of the old logo
						Transform previousLogo = LogoObj.transform.FindChild("Logo");
						if(previousLogo != null)
						{
							Destroy (previousLogo.gameObject);
						}
						
						tk2dSprite logoSprite =  DynamicSpriteManager.GetInstance().CreateSpriteFromTexture(gameCor.Value.LogoTexture);
						logoSprite.name = "Logo";
						
						logoSprite.transform.parent = LogoObj.transform;
						logoSprite.transform.localPosition = new Vector3(0,0,0);					
						// The logo takes the game data's scale, while the crown is reset to unit
						// scale.
						logoSprite.transform.localScale = gameCor.Value.LogoScale;
						logoSprite.transform.localPosition += new Vector3(0, 0, -10) +  gameCor.Value.LogoOffSet;
					}
                    
				}
				
				
				
				

			}
		}

		yield return null;
	}

	public void OnJackpotValueUpdated()
	{
		if(MetaControllers.GetInstance().ProgressiveController != null)
		{
			string maxProgressive = MetaControllers.GetInstance().ProgressiveController.getMaximumProgressiveValue();
			// An empty id skips the reload and keeps the current theme.
			if(maxProgressive != string.Empty)
			{
				LoadProgressiveTheme(maxProgressive);
			}
		}
	}

}
