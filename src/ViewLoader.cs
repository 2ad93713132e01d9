/*
 * Loads the transition for a view and drives it, or stands in for it when none is loaded.
 * SetViewTransition is a coroutine that picks a prefab by type, instantiates it from Resources or
 * from a bonus game's asset bundle, parents it here and runs type-specific setup. StartTransition
 * and EndTransition forward to that transition. Without one, the start callbacks fire at once and
 * the completion callback is held until EndTransition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ViewLoader : MonoBehaviour
{
	public enum Type
	{
		MENU,
		GAME,
	}

	protected ViewTransition viewTransition;
	protected ViewDataGrabber viewDataGrabber;
	protected Action completionCallback;

	public ViewTransition GetViewTransition()
	{
		return viewTransition;
	}

	public IEnumerator SetViewTransition(ViewTransition.Type transitionType, string gameName)
	{
		// Load transition prefab
		string bundleName = null;
		string transitionPrefabPath = null;

		switch (transitionType)
		{
			case ViewTransition.Type.NONE:
				break;
			case ViewTransition.Type.MENU:
				transitionPrefabPath = "Prefabs/Transitions/Menu/MenuTransition";
				break;
			// MEGALUCKYMACHINE shares the game prefab but has no case below, so it is not given a
			// game name.
			case ViewTransition.Type.MEGALUCKYMACHINE:
            case ViewTransition.Type.GAME:
                transitionPrefabPath = "Prefabs/Transitions/Game/GameTransition";
				break;
			case ViewTransition.Type.BONUSGAME_IN:
			case ViewTransition.Type.BONUSGAME_OUT:
				// Without a game name no path is set, so no transition is created.
				if (gameName == null)
				{
					PSLog.LogError(this, "Cannot add ViewTransition of type BONUSGAME without providing gameName paramater");
				}
				else 
				{
					bundleName = ConfigManager.Config.GetBundleForBonusGame(gameName);

					if (gameName == "SingleDeck") // SingleDeck doesn't have its own prefab, use the base Dice Bonus prefab
					{
						bundleName = ConfigManager.Config.GetBundleForBonusGame("DiceBonus");
					}

					transitionPrefabPath = "Prefabs/Transitions/BonusTransition";
				}
				break;
			default:
				PSLog.LogError(this, "Cannot add ViewTransition of unknown transitionType[" + transitionType + "]");
				break;
		}
			
		GameObject viewTransitionGO = null;

		if (transitionPrefabPath != null) 
		{
            // Only bonus transitions set a bundle name, so only they load asynchronously.
            if (bundleName == null)
            {
                // Load instantly if transition has no asset bundle
                viewTransitionGO = (GameObject.Instantiate(Resources.Load(transitionPrefabPath) as GameObject)) as GameObject;
            }
            else
            {
                yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, transitionPrefabPath,
                    new AssetBundleManager.AssetLoadedCallback<GameObject>((prefab) =>
                {
                    if (prefab != null)
                    {
                        viewTransitionGO = (GameObject.Instantiate(prefab)) as GameObject;
                    }
                }), false, false, false, true);
            }

            // When nothing was instantiated, viewTransition keeps its earlier value; the same
            // holds for NONE.
            if (viewTransitionGO != null) 
			{
				viewTransitionGO.transform.parent = this.transform;
				viewTransition = viewTransitionGO.GetComponent<ViewTransition>();
				viewTransition.TransitionType = transitionType;

				// Type-specific initializers
				switch (transitionType)
				{
					case ViewTransition.Type.GAME:
						((GameTransition)viewTransition).SetGameName(gameName);
						break;
					case ViewTransition.Type.BONUSGAME_IN:
					case ViewTransition.Type.BONUSGAME_OUT:
						// Bonus transitions are placed at this loader's origin.
						viewTransitionGO.transform.localPosition = Vector3.zero;
						((BonusGameTransition)viewTransition).SetGameName(gameName);
						break;
					case ViewTransition.Type.MENU:
						// no extra initialization required
						break;
				}
			}
			else
			{
				viewTransitionGO = null;
			}
		}
	}

	public void SetViewDataGrabber(ViewDataGrabber.Type grabberType)
	{
		switch (grabberType)
		{
			case ViewDataGrabber.Type.DEFAULT:
				break;
			case ViewDataGrabber.Type.GAME:
				// Each GAME call adds another GameDataGrabber component; DEFAULT leaves the field
				// as it was.
				viewDataGrabber = this.gameObject.AddComponent<GameDataGrabber>();
				break;
			default:
				PSLog.LogError(this, "Cannot add ViewDataGrabber of unknown grabberType[" + grabberType + "]");
				break;
		}
	}

	public virtual void StartTransition(Action completionCallback = null, Action readyToLoadCallback = null, Action waitingForLoadCallback = null, float minStartDelay = 0, float minWaitDelay = 0)
	{
		if (viewTransition != null)
		{
			viewTransition.StartTransition(completionCallback, readyToLoadCallback, waitingForLoadCallback, minStartDelay, minWaitDelay);
		}
		else
		{
			// Kept so that EndTransition can call it later.
			this.completionCallback = completionCallback;

			if (readyToLoadCallback != null)
			{
				readyToLoadCallback();
			}
			if (waitingForLoadCallback != null)
			{
				waitingForLoadCallback();
			}
		}
	}

	public virtual void EndTransition(bool restartingSession)
	{
		if (viewTransition != null)
		{
			// The transition always gets false here, so its stored completion callback is kept.
			viewTransition.EndTransition(false);
		}
		else if (completionCallback != null)
		{
			completionCallback();
		}
	}

	/// <summary>
	/// StartLoader and EndLoader just pass through to StartTransition and EndTransition.
	/// </summary>
	public virtual void StartLoader(Action completionCallback = null, Action readyToLoadCallback = null, Action waitingForLoadCallback = null, float minStartDelay = 0, float minWaitDelay = 0)
	{
		StartTransition(completionCallback, readyToLoadCallback, waitingForLoadCallback, minStartDelay, minWaitDelay);
	}

	public virtual void EndLoader()
	{
		EndTransition(false);
	}
}
