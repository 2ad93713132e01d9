/*
 * Drives a progressive jackpot banner. Each frame it shows the jackpot value, and it switches
 * between a qualifying and a non-qualifying look using 0.25 s colour fades and timed warning
 * popups. It also plays a local win celebration, a flip animation announcing a remote winner, and
 * a level lock overlay. initilize must run as a coroutine before any state change, because
 * setContainerActive and setContainerInactive use the effect instance it creates. State changes
 * made while the object is inactive are queued and applied by Update. Event handlers hooked in
 * Start are removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorveRo.MyVegas.Mobile.Meta.Progressive
{
	public class ProgressiveContainerController : MonoBehaviour
	{
		/// <summary>
		/// eNone means no state has been set yet; in queuedGameState it means nothing is waiting to
		/// be applied.
		/// </summary>
		public enum ProgressiveGameState
		{
			eNone,
			eStateQualifying, // When the player is qualified for a progressive win.
			eStateNonqualifying // When the player is not qualified for a progressive win.
		}

		/// <summary>
		/// Set by initilize; used to build the asset bundle path and to query the progressive
		/// controller for this game.
		/// </summary>
		protected string gameId;

		public GameObject logoGo;
		public tk2dTextMesh textObject;

		public tk2dSlicedSprite BodySprite;
		/// <summary>
		/// The colour transitions tint this only when it is non-null.
		/// </summary>
		protected tk2dSprite LogoInst;

		public ScalingButton helpDialogButton;

		public GameObject jackpotWarningUIQual;
		public GameObject jackpotWarningUINonQual;

		public GameObject SpinningObject;
		public GameObject WinnerElement;
		public GameObject WinnerDataElement;

		public ProgressiveWinner RemoteWinner;

		public GameObject ContainerActiveEffect;

		/// <summary>
		/// Created in initilize only when ContainerActiveEffect is assigned. setContainerActive and
		/// setContainerInactive call SetActive on it without a check, so it must exist before any
		/// state change.
		/// </summary>
		protected GameObject ContainerActiveEffectInst;
		public ProgressiveWinCelebration WinCelebration;

		/// <summary>
		/// Parented to this object's parent rather than to this object, so hideContainer sliding
		/// the banner does not move the celebration.
		/// </summary>
		public ProgressiveWinCelebration WinCelebrationInst;

		/// <summary>
		/// Holds the inverse of the value passed to setIsBetMaxEnabled.
		/// </summary>
		protected bool canIncreaseBetLevel = false;
		public GameObject CanIncreaseBetLevel;
		public GameObject CannotIncreaseBetLevel;
		/// <summary>
		/// Set true when initilize skips evaluation; cleared by Update when the controller reports
		/// a first entry while a non-qualifying state is queued.
		/// </summary>
		protected bool hasPoppedPopsicle = false;

		/// <summary>
		/// The asset fade coroutines tint every sprite in this list; coLoadLogo appends the level
		/// plate, both end caps and the gem to it.
		/// </summary>
		public List<tk2dBaseSprite> staticSprites;
		public tk2dSprite levelEndCap;
		public tk2dSlicedSprite rightEndCap;
		public tk2dSlicedSprite leftEndCap;

		public GameObject levelLock;
		public tk2dTextMesh levelLockText;

		/// <summary>
		/// Read by setContainerActive before it is updated, so the activation sound plays only on a
		/// change into qualifying.
		/// </summary>
		protected ProgressiveGameState currentGameState = ProgressiveGameState.eNone;
		/// <summary>
		/// Holds a state requested while the object was inactive until Update can apply it through
		/// changeState.
		/// </summary>
		protected ProgressiveGameState queuedGameState = ProgressiveGameState.eNone;

		protected int progressiveUnlockLevel;

		/// <summary>
		/// Guard that keeps a second fadeAllWarningDialogs from starting while one is still waiting
		/// out its fade.
		/// </summary>
		private bool runningFade = false;
		/// <summary>
		/// Set by hideContainer, so showContainer slides the banner back and plays its sound only
		/// after a hide.
		/// </summary>
		protected bool containerHidden = false;
		/// <summary>
		/// Serialises remote-winner animations: a new request polls every 0.5 s until
		/// coPlayRemoteWinnerAnimation clears this flag.
		/// </summary>
		bool playingAnim = false;

		protected void OnDestroy()
		{
			EventManager.LockView -= OnLockView;
			EventManager.UnlockView -= OnUnlockView;
			EventManager.UpdatedUserLevel -= OnUserLevelChange;
		}

		/// <summary>
		/// Paired with OnDestroy, which unsubscribes the same three handlers.
		/// </summary>
		protected void Start()
		{
			EventManager.LockView += OnLockView;
			EventManager.UnlockView += OnUnlockView;
			EventManager.UpdatedUserLevel += OnUserLevelChange;
		}

		/// <summary>
		/// Order matters here. It stores gameId, shows the cached value and waits one frame. It
		/// then awaits coLoadLogo, which itself waits 2 s, so everything after runs at least 2 s
		/// later. Next it creates the effect and celebration instances, then either evaluates the
		/// qualifying state or skips it. Last it hooks the help button and applies the level lock.
		/// </summary>
		public IEnumerator initilize(string gameId, bool evaluateProgressive = false)
		{
			this.gameId = gameId;

			updateValues();

			yield return null;
			// Awaited rather than only started, so the banner styling is in place before the state
			// colours are faded in.
			yield return StartCoroutine(coLoadLogo());
			if (ContainerActiveEffect != null)
			{
				ContainerActiveEffectInst = GameObject.Instantiate(ContainerActiveEffect) as GameObject;
				ContainerActiveEffectInst.transform.parent = transform;
				ContainerActiveEffectInst.transform.localPosition = new Vector3(0, 0, 0);
				// Starts hidden; setContainerActive switches it on.
				ContainerActiveEffectInst.SetActive(false);
			}
			if (WinCelebration != null)
			{
				WinCelebrationInst = GameObject.Instantiate(WinCelebration.gameObject).GetComponent<ProgressiveWinCelebration>();
				WinCelebrationInst.transform.parent = transform.parent;
				WinCelebrationInst.transform.localPosition = new Vector3(0, 0, 0);
				WinCelebrationInst.gameObject.SetActive(true);
				WinCelebrationInst.initilize();
			}
			if (evaluateProgressive)
			{
				evaluateProgressiveState();
			}
			else
			{
				// Without evaluation, no state is applied here; Update or an outside changeState
				// call sets it later.
				hasPoppedPopsicle = true;
			}
			if (helpDialogButton)
			{
				helpDialogButton.ButtonPressedEvent += showHelpDialog;
			}

			// Read after the instances are created; OnUserLevelChange later compares new levels
			// against this cached value.
			progressiveUnlockLevel = MetaControllers.GetInstance().ProgressiveController.getProgressiveUnlockLevel(gameId);
			UpdateLevelLock(PlayerProgressManager.GetInstance().currentLevel);
		}

		/// <summary>
		/// A coroutine cannot be started on an inactive object, so an inactive banner only records
		/// the state and returns. Update applies it once the object is active again. If the state
		/// is requested twice while inactive, only the last request is kept.
		/// </summary>
		public virtual void changeState(ProgressiveGameState state, bool shouldShowWarningDialog = true)
		{
			if (!gameObject.activeInHierarchy)
			{
				queuedGameState = state;
				return;
			}

			// Cleared first, so Update does not apply the same state again on the next frame.
			queuedGameState = ProgressiveGameState.eNone;
			switch (state)
			{
			case ProgressiveGameState.eStateQualifying:
				if (shouldShowWarningDialog)
				{
					StartCoroutine(showJackpotWarningQual());
				}
				// Called before currentGameState is assigned, because setContainerActive compares
				// against the previous state to decide on the activation sound.
				setContainerActive();
				currentGameState = ProgressiveGameState.eStateQualifying;
				break;
			case ProgressiveGameState.eStateNonqualifying:
				if (shouldShowWarningDialog)
				{
					StartCoroutine(showJackpotWarningNonQual());
				}
				setContainerInactive();
				currentGameState = ProgressiveGameState.eStateNonqualifying;
				break;
			}
		}

		public virtual void dismissAllWarningDialogs()
		{
			StartCoroutine(fadeAllWarningDialogs());
		}

		public void updateValues()
		{
			tk2dTextMeshUtils.SetText(textObject, Util.formatNumber(MetaControllers.GetInstance().ProgressiveController.getProgressiveCachedValue()));
		}

		public void updateValues(long balance)
		{
			tk2dTextMeshUtils.SetText(textObject, Util.formatNumber(balance));
		}

		/// <summary>
		/// Refreshes the displayed value every frame, then drains any queued state. The warning
		/// popup appears only when consumeFirstEntry returns true. For example, a queued
		/// non-qualifying state with a true result clears hasPoppedPopsicle and shows the warning.
		/// With a false result, the state changes silently.
		/// </summary>
		protected virtual void Update()
		{
			updateValues();
			if (queuedGameState != ProgressiveGameState.eNone)
			{
				bool shouldShowWarningDialog = false;
				if (MetaControllers.GetInstance().ProgressiveController.consumeFirstEntry())
				{
					if (queuedGameState == ProgressiveGameState.eStateNonqualifying)
					{
						hasPoppedPopsicle = false;
					}
					shouldShowWarningDialog = true;
				}
				changeState(queuedGameState, shouldShowWarningDialog);
			}
		}

		public void setPlayable(bool playable)
		{

		}

		/// <summary>
		/// Waits 2 s, then loads this game's ProgressiveGameData from the bundle path built from
		/// gameId. If the data has no jackpot level, it asks the controller to load one and stops
		/// if one is still missing. Otherwise it recolours the body and adds the level plate, two
		/// end caps and the gem, registering each in staticSprites.
		/// </summary>
		public virtual IEnumerator coLoadLogo()
		{
			yield return new WaitForSeconds(2);
			
			string actionStr = "_menus/_progressive/" + gameId;
			Coroutine<ProgressiveGameData> gameCor = AssetBundleManager.GetAssetFromBundle<ProgressiveGameData>(actionStr, "progressivegamedata");
			yield return gameCor.coroutine;
			// A missing asset leaves the banner unstyled and staticSprites unchanged.
			if (gameCor.Value != null)
			{
				if (gameCor.Value.getJackpotLevel() == null)
				{
					yield return StartCoroutine(MetaControllers.GetInstance().ProgressiveController.LoadProgressiveData(gameCor.Value));
					if (gameCor.Value.getJackpotLevel() == null)
					{
						yield break;
					}
				}
				ProgressiveLevelData level = gameCor.Value.getJackpotLevel();
				// Swaps the body material's shader and sets its _Color to the level's banner
				// colour.
				BodySprite.transform.GetComponent<Renderer>().material.shader = Shader.Find("Custom/OverlayBlend");
				BodySprite.transform.GetComponent<Renderer>().material.SetColor("_Color", level.BannerColor);
				levelEndCap = GameObjectUtils.AddAndPosition(level.LevelPlate, BodySprite.transform.Find("WinLevel").gameObject).GetComponent<tk2dSprite>();
				levelEndCap.transform.localPosition = new Vector3(5, -1, 0);
				levelEndCap.transform.localScale = new Vector3(1, 1, 1);
				staticSprites.Add(levelEndCap);
				// The same EndCap prefab serves both sides; the right one is mirrored below with
				// an x scale of -1.
				rightEndCap = GameObjectUtils.AddAndPosition(level.EndCap, BodySprite.transform.Find("EndR").gameObject).GetComponent<tk2dSlicedSprite>();
				leftEndCap = GameObjectUtils.AddAndPosition(level.EndCap, BodySprite.transform.Find("EndL").gameObject).GetComponent<tk2dSlicedSprite>();
				leftEndCap.dimensions = new Vector2(650, 174);
				rightEndCap.dimensions = new Vector2(650, 174);
				rightEndCap.scale = new Vector3(-1, 1, 1);
				rightEndCap.transform.localScale = new Vector3(0.9f, 1, 1);
				leftEndCap.transform.localScale = new Vector3(0.9f, 1, 1);
				staticSprites.Add(rightEndCap);
				staticSprites.Add(leftEndCap);
				tk2dSprite gem = GameObjectUtils.AddAndPosition(level.Gem, BodySprite.transform.Find("GemContainer").gameObject).GetComponent<tk2dSprite>();
				gem.transform.localPosition = new Vector3(-24, 20, -1);
				gem.transform.localScale = Vector3.one;
				staticSprites.Add(gem);
			}
		}

		public virtual void showHelpDialog(BaseButton btn)
		{
		}

		/// <summary>
		/// A qualifying level of 1 or more selects the qualifying state; 0 or a negative value
		/// selects non-qualifying. Both paths use the default and show the warning popup.
		/// </summary>
		public virtual void evaluateProgressiveState()
		{
			int qualifyingLevel = MetaControllers.GetInstance().ProgressiveController.progressiveQualifyingLevel(gameId);

			if (qualifyingLevel >= 1)
			{
				changeState(ProgressiveGameState.eStateQualifying);
			}
			else
			{
				changeState(ProgressiveGameState.eStateNonqualifying);
			}
		}

		/// <summary>
		/// Stores the inverse: passing true sets canIncreaseBetLevel to false.
		/// </summary>
		public virtual void setIsBetMaxEnabled(bool isEnabled)
		{
			canIncreaseBetLevel = !isEnabled;
		}

		/// <summary>
		/// Text colour for the non-qualifying state, RGB 227, 192, 62 out of 255. Subclasses may
		/// override it.
		/// </summary>
		protected virtual Color getInActiveTextColor()
		{
			return new Color(227.0f / 255.0f, 192.0f / 255.0f, 62.0f / 255.0f);
		}

		/// <summary>
		/// Text colour for the qualifying state, RGB 255, 253, 130 out of 255.
		/// </summary>
		protected virtual Color getActiveTextColor()
		{
			return new Color(255.0f / 255.0f, 253.0f / 255.0f, 130.0f / 255.0f);
		}

		/// <summary>
		/// The sequence takes about 6 s. It picks the bet-level hint, then removes a visible
		/// non-qualifying popup with a 0.05 s fade and a 0.1 s wait. It then fades the qualifying
		/// popup in over 0.25 s, holds it for 5 s, fades it out over 0.5 s and deactivates it.
		/// Nothing happens when jackpotWarningUIQual is unassigned.
		/// </summary>
		protected IEnumerator showJackpotWarningQual()
		{
			if (jackpotWarningUIQual != null)
			{
				StopCoroutine("showJackpotWarningNonQual");
				StopCoroutine("fadeAllWarningDialogs");

				// A false result activates CanIncreaseBetLevel, and a true result activates
				// CannotIncreaseBetLevel.
				if (!MetaControllers.GetInstance().ProgressiveController.progressiveCanIncreaseBetLevel())
				{
					CanIncreaseBetLevel.SetActive(true);
					CannotIncreaseBetLevel.SetActive(false);
				}
				else
				{
					CanIncreaseBetLevel.SetActive(false);
					CannotIncreaseBetLevel.SetActive(true);
				}

				if (jackpotWarningUIQual.GetComponent<tk2dFade>() != null)
				{
					tk2dFade fadeObj = jackpotWarningUIQual.GetComponent<tk2dFade>();
					fadeObj.GetAlphableComponents();
				}

				if (jackpotWarningUINonQual != null && jackpotWarningUINonQual.gameObject.activeInHierarchy == true)
				{
					if (jackpotWarningUINonQual.GetComponent<tk2dFade>() != null)
					{
						tk2dFade fadeObj = jackpotWarningUINonQual.GetComponent<tk2dFade>();
						fadeObj.FadeOutTo0(0.05f);
					}
					yield return new WaitForSeconds(0.10f);
					jackpotWarningUINonQual.SetActive(false);
				}

				// Returns if the popup is already showing, so a repeat request does not restart
				// its fade and timers.
				if (jackpotWarningUIQual.gameObject.activeInHierarchy == true)
				{
					yield break;
				}
				jackpotWarningUIQual.SetActive(true);

				if (jackpotWarningUIQual.GetComponent<tk2dFade>() != null)
				{
					tk2dFade fadeObj = jackpotWarningUIQual.GetComponent<tk2dFade>();
					fadeObj.GetAlphableComponents();
					fadeObj.FadeInTo1(0.25f);
				}
				yield return new WaitForSeconds(0.25f);
				yield return new WaitForSeconds(5.0f);

				if (jackpotWarningUIQual.GetComponent<tk2dFade>() != null)
				{
					tk2dFade fadeObj = jackpotWarningUIQual.GetComponent<tk2dFade>();
					fadeObj.FadeOutTo0(0.5f);
				}
				yield return new WaitForSeconds(0.5f);
				jackpotWarningUIQual.SetActive(false);
			}
			yield return null;
		}

		/// <summary>
		/// Mirrors showJackpotWarningQual for the non-qualifying popup, without the bet-level hint,
		/// and with the same 0.1 s, 0.25 s, 5 s and 0.5 s timing.
		/// </summary>
		protected IEnumerator showJackpotWarningNonQual()
		{
			if (jackpotWarningUINonQual != null)
			{
				StopCoroutine("showJackpotWarningQual");
				StopCoroutine("fadeAllWarningDialogs");

				if (jackpotWarningUIQual != null && jackpotWarningUIQual.gameObject.activeInHierarchy == true)
				{
					if (jackpotWarningUIQual.GetComponent<tk2dFade>() != null)
					{
						tk2dFade fadeObj = jackpotWarningUIQual.GetComponent<tk2dFade>();
						fadeObj.FadeOutTo0(0.05f);
					}
					yield return new WaitForSeconds(0.10f);
					jackpotWarningUIQual.SetActive(false);
				}

				if (jackpotWarningUINonQual.gameObject.activeInHierarchy == true)
				{
					yield break;
				}
				jackpotWarningUINonQual.SetActive(true);

				if (jackpotWarningUINonQual.GetComponent<tk2dFade>() != null)
				{
					tk2dFade fadeObj = jackpotWarningUINonQual.GetComponent<tk2dFade>();
					fadeObj.FadeInTo1(0.25f);
				}
				yield return new WaitForSeconds(0.25f);
				yield return new WaitForSeconds(5.0f);

				if (jackpotWarningUINonQual.GetComponent<tk2dFade>() != null)
				{
					tk2dFade fadeObj = jackpotWarningUINonQual.GetComponent<tk2dFade>();
					fadeObj.GetAlphableComponents();
					fadeObj.FadeOutTo0(0.5f);
				}
				yield return new WaitForSeconds(0.5f);
				jackpotWarningUINonQual.SetActive(false);
			}
			yield return null;
		}

		/// <summary>
		/// Fades out both popups over 0.2 s and waits 0.25 s so the fade finishes. It then
		/// deactivates both whether or not they were showing. runningFade is cleared only at the
		/// end, so calls made during the wait return at once.
		/// </summary>
		public IEnumerator fadeAllWarningDialogs()
		{
			if (runningFade == true)
			{
				yield break;
			}
			runningFade = true;

			StopCoroutine("showJackpotWarningQual");
			StopCoroutine("showJackpotWarningNonQual");

			if (jackpotWarningUIQual != null && jackpotWarningUIQual.gameObject.activeInHierarchy == true)
			{
				if (jackpotWarningUIQual.GetComponent<tk2dFade>() != null)
				{
					tk2dFade fadeObj = jackpotWarningUIQual.GetComponent<tk2dFade>();
					fadeObj.FadeOutTo0(0.2f);
				}
			}

			if (jackpotWarningUINonQual != null && jackpotWarningUINonQual.gameObject.activeInHierarchy == true)
			{
				if (jackpotWarningUINonQual.GetComponent<tk2dFade>() != null)
				{
					tk2dFade fadeObj = jackpotWarningUINonQual.GetComponent<tk2dFade>();
					fadeObj.FadeOutTo0(0.2f);
				}
			}

			yield return new WaitForSeconds(0.25f);
			if (jackpotWarningUIQual != null)
			{
				jackpotWarningUIQual.SetActive(false);
			}
			if (jackpotWarningUINonQual != null)
			{
				jackpotWarningUINonQual.SetActive(false);
			}
			runningFade = false;
		}

		/// <summary>
		/// Starts the grey text, asset and base fades, and hides the active effect.
		/// </summary>
		protected virtual void setContainerInactive()
		{
			StopCoroutine("transitionTextToActive");
			StartCoroutine(transitionTextToInactive());
			StartCoroutine(transitionAssetsToInactive());
			StopCoroutine("transitionBaseToWhite");
			StartCoroutine(transitionBaseToGrey());
			ContainerActiveEffectInst.SetActive(false);
		}

		/// <summary>
		/// Starts the qualifying text, asset and base fades and shows the active effect. It plays
		/// the activation sound only when the previous state was not qualifying.
		/// </summary>
		protected virtual void setContainerActive()
		{
			StopCoroutine("transitionTextToInactive");
			StartCoroutine(transitionTextToActive());
			StartCoroutine(transitionAssetsToActive());
			StopCoroutine("transitionBaseToGrey");
			StartCoroutine(transitionBaseToWhite());
			ContainerActiveEffectInst.SetActive(true);
			if (currentGameState != ProgressiveGameState.eStateQualifying)
			{
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_prog_activate);
			}
		}

		/// <summary>
		/// Fades the body, logo and end caps from the body's current colour to grey over 0.25 s. t
		/// is clamped to exactly time, so the last frame lands on endColor and the equality break
		/// ends the loop. For example, with a 0.1 s frame, t goes 0.1, 0.2, then 0.25, giving lerp
		/// factors 0.4, 0.8 and 1.0.
		/// </summary>
		protected IEnumerator transitionBaseToGrey()
		{
			float t = 0;
			float time = 0.25f;

			Color startColor = BodySprite.color;
			Color endColor = new Color(100.0f / 255.0f, 100.0f / 255.0f, 100.0f / 255.0f);

			// These look for a tk2dSprite on the EndL and EndR containers and are null-checked,
			// since a container may not have one.
			tk2dSprite LeftObj = BodySprite.transform.Find("EndL").GetComponent<tk2dSprite>();
			tk2dSprite RightObj = BodySprite.transform.Find("EndR").GetComponent<tk2dSprite>();

			while (true)
			{
				t += Time.deltaTime;
				if (t > time)
				{
					t = time;
				}
				BodySprite.color = Color.Lerp(startColor, endColor, t / time);
				if (LogoInst != null)
				{
					LogoInst.color = Color.Lerp(startColor, endColor, t / time);
				}

				if (LeftObj != null)
				{
					LeftObj.color = Color.Lerp(startColor, endColor, t / time);
				}

				if (RightObj != null)
				{
					RightObj.color = Color.Lerp(startColor, endColor, t / time);
				}

				if (t == time)
				{
					break;
				}

				yield return null;
			}
		}

		protected IEnumerator transitionAssetsToInactive()
		{
			float t = 0;
			float time = 0.25f;

			// Every listed sprite starts from the body's colour, not from its own, so the sprites
			// jump to that colour on the first frame.
			Color startColor = BodySprite.color;
			Color endColor = new Color(100.0f / 255.0f, 100.0f / 255.0f, 100.0f / 255.0f);

			// Ends for the same reason as the clamp above: t is set exactly to time on the final
			// step.
			while (t != time)
			{
				t += Time.deltaTime;
				if (t > time)
				{
					t = time;
				}
				foreach (tk2dBaseSprite sprite in staticSprites)
				{
					sprite.color = Color.Lerp(startColor, endColor, t / time);
				}
				yield return null;
			}
		}

		protected IEnumerator transitionAssetsToActive()
		{
			float t = 0;
			float time = 0.25f;

			Color startColor = BodySprite.color;
			// Fades the listed sprites to full white over 0.25 s.
			Color endColor = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);

			while (t != time)
			{
				t += Time.deltaTime;
				if (t > time)
				{
					t = time;
				}
				foreach (tk2dBaseSprite sprite in staticSprites)
				{
					sprite.color = Color.Lerp(startColor, endColor, t / time);
				}
				yield return null;
			}
		}

		/// <summary>
		/// Same clamped 0.25 s fade as transitionBaseToGrey, ending at the colour returned by
		/// Util.col for these three channel values.
		/// </summary>
		protected IEnumerator transitionBaseToWhite()
		{
			float t = 0;
			float time = 0.25f;

			Color startColor = BodySprite.color;
			Color endColor = Util.col(189, 241, 255);

			tk2dSprite LeftObj = BodySprite.transform.Find("EndL").GetComponent<tk2dSprite>();
			tk2dSprite RightObj = BodySprite.transform.Find("EndR").GetComponent<tk2dSprite>();

			while (true)
			{
				t += Time.deltaTime;
				if (t > time)
				{
					t = time;
				}
				BodySprite.color = Color.Lerp(startColor, endColor, t / time);
				if (LogoInst != null)
				{
					LogoInst.color = Color.Lerp(startColor, endColor, t / time);
				}

				if (LeftObj != null)
				{
					LeftObj.color = Color.Lerp(startColor, endColor, t / time);
				}

				if (RightObj != null)
				{
					RightObj.color = Color.Lerp(startColor, endColor, t / time);
				}

				if (t == time)
				{
					break;
				}

				yield return null;
			}
		}

		/// <summary>
		/// Lerps the jackpot text, and the winner text mesh if WinnerDataElement has one, towards
		/// getActiveTextColor over 0.25 s. Both start from textObject's colour. WinnerDataElement
		/// must be assigned.
		/// </summary>
		protected IEnumerator transitionTextToActive()
		{
			float t = 0;
			float time = 0.25f;

			Color startColor = textObject.color;
			Color endColor = getActiveTextColor();

			while (true)
			{
				t += Time.deltaTime;
				if (t > time)
				{
					t = time;
				}
				textObject.color = Color.Lerp(startColor, endColor, t / time);

				if (WinnerDataElement.GetComponent<tk2dTextMesh>())
				{
					WinnerDataElement.GetComponent<tk2dTextMesh>().color =  Color.Lerp(startColor, endColor, t / time);
				}

				if (t == time)
				{
					break;
				}

				yield return null;
			}
		}

		/// <summary>
		/// Counterpart of transitionTextToActive that ends at getInActiveTextColor.
		/// </summary>
		protected IEnumerator transitionTextToInactive()
		{
			float t = 0;
			float time = 0.25f;

			Color startColor = textObject.color;
			Color endColor = getInActiveTextColor();

			while (true)
			{
				t += Time.deltaTime;
				if (t > time)
				{
					t = time;
				}
				textObject.color = Color.Lerp(startColor, endColor, t / time);

				if (WinnerDataElement.GetComponent<tk2dTextMesh>())
				{
					WinnerDataElement.GetComponent<tk2dTextMesh>().color =  Color.Lerp(startColor, endColor, t / time);
				}

				if (t == time)
				{
					break;
				}

				yield return null;
			}
		}

		/// <summary>
		/// Does nothing without a celebration instance. Otherwise it slides the banner away, hides
		/// the value text for 1 s and starts the celebration with the amount.
		/// </summary>
		public void showWinCelebration(long Amount)
		{
			if (WinCelebrationInst != null)
			{
				hideContainer();
				StartCoroutine(coHideTextGameObject());
				WinCelebrationInst.showWinCelebration(Amount);
			}
		}

		protected IEnumerator coHideTextGameObject() {
			textObject.gameObject.SetActive(false);
			yield return new WaitForSeconds(1.0f);
			textObject.gameObject.SetActive(true);
		}

		public void hideWinCelebration()
		{
			if (WinCelebrationInst != null)
			{
				showContainer();
				WinCelebrationInst.hideWinCelebration();
			}
		}

		/// <summary>
		/// Needs a HUDItem on this object and a prior hideContainer call. It clears the hidden
		/// flag, plays the meter-down sound and asks the HUDItem to show itself.
		/// </summary>
		public void showContainer()
		{
			if (gameObject.GetComponent<HUDItem>() && containerHidden)
			{
				containerHidden = false;
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_prog_jackpot_meter_down);
				gameObject.GetComponent<HUDItem>().Show();
			}
		}

		/// <summary>
		/// Tweens this object to the HUDItem's hiding position over 0.25 s and plays the meter-up
		/// sound. It marks the banner hidden even if it is already hidden.
		/// </summary>
		public void hideContainer()
		{
			if (gameObject.GetComponent<HUDItem>())
			{
				containerHidden = true;
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_prog_jackpot_meter_up);
				gameObject.transform.localPositionTo(0.25f, gameObject.GetComponent<HUDItem>().hidingPosition);
			}
		}

		public virtual void onWinCelebrationComplete()
		{

		}

		public virtual void onWinCelebrationStart()
		{

		}

		public void playRemoteWinnerAnimation(long? facebookId, long Amount)
		{
			StartCoroutine(coSetupRemoteWinnerAnimation(facebookId, Amount));
		}

		/// <summary>
		/// Waits until no other announcement is running, then claims playingAnim. It resets the
		/// profile picture and requests the winner's name asynchronously. When an id is present, it
		/// waits frame by frame until the name has arrived and the picture has loaded, or until it
		/// finds there is no picture controller. It then writes the uppercase "NAME WON AMOUNT"
		/// text and hands off to coPlayRemoteWinnerAnimation, which clears playingAnim.
		/// </summary>
		protected IEnumerator coSetupRemoteWinnerAnimation(long? facebookId, long Amount)
		{
			while (playingAnim)
			{
				yield return new WaitForSeconds(0.5f);
			}
			playingAnim = true;

			if (null != RemoteWinner)
			{
				RemoteWinner.SetupWinner(facebookId, Amount);
			}

			bool nameCallbackFinished = false;
			string amountWon = NumberUtil.formatNumberToCharacters(Amount);
			// Shown when there is no id to look up.
			string userName = "Guest";

			DorveRo.MyVegas.Mobile.Meta.Social.Controllers.ProfilePicController ctrl = WinnerDataElement.GetComponentInChildren<DorveRo.MyVegas.Mobile.Meta.Social.Controllers.ProfilePicController>();

			if (ctrl != null)
			{
				ctrl.ShowDefaultUserImage();
				ctrl.unloadImage();
			}

			// A non-null long? always HasValue, so this reduces to "an id is present and is not
			// 0"; an id of 0 keeps "Guest".
			if (facebookId != null && (facebookId != 0 || !facebookId.HasValue))
			{
				DorveRo.Social.Singleton<DorveRo.Social.IFacebookManager, DorveRo.Social.FacebookManager>.Instance.GetFacebookUser(facebookId.Value, user =>
				{
					nameCallbackFinished = true;
                    // Shortens the name with FirstNameLastInitial and a limit of 12, then
                    // uppercases it.
                    userName = Util.FirstNameLastInitial(user.Name, 12).ToUpper();
				});
			}

			//Have to turn it to on to make the ctrl get intialized.
			WinnerDataElement.SetActive(true);
			// Left inactive until the flip reveals it.
			WinnerDataElement.SetActive(false);
			
			if (facebookId != null && (facebookId != 0 || !facebookId.HasValue))
			{
				bool shouldContinue = false;

				while (!shouldContinue)
				{
					if (nameCallbackFinished)
					{
						if (ctrl != null && ctrl.isImageLoaded())
						{
							shouldContinue = true;
						}
						else if (ctrl == null)
						{
							shouldContinue = true;
						}
					}
					yield return new WaitForEndOfFrame();
				}
			}

			//We have the winners facebook id, pic. Now we can finnaly start the animation!
			if (WinnerDataElement.GetComponent<tk2dTextMesh>() != null)
			{
				tk2dTextMeshUtils.SetText(WinnerDataElement.GetComponent<tk2dTextMesh>(), (userName + " won " + amountWon).ToUpper());
			}

			// playingAnim remains true until this coroutine reaches its end.
			StartCoroutine(coPlayRemoteWinnerAnimation(ctrl, facebookId));
		}

		/// <summary>
		/// A timed flip sequence of about 9.5 s. It plays the sound and rotates SpinningObject with
		/// BackIn easing. At 1.05 s it swaps the value text for the winner data and applies the
		/// picture, then holds. It flips 180 degrees twice with holds in between and finally
		/// rotates -360 degrees. Partway through that last turn it restores the value text, and it
		/// releases playingAnim 0.4 s later.
		/// </summary>
		protected IEnumerator coPlayRemoteWinnerAnimation(DorveRo.MyVegas.Mobile.Meta.Social.Controllers.ProfilePicController ctrl, long? facebookId)
		{
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_prog_win_announcement);
			WinnerElement.SetActive(false);
			// A 360-degree x-axis tween over 1.2 s; the swap below happens at 1.05 s, near the end
			// of the turn.
			var tweenTwo = SpinningObject.transform.localEularAnglesTo(1.2f, new Vector3(360, 0, 0), true);
			tweenTwo.easeType = GoEaseType.BackIn;

			yield return new WaitForSeconds(1.05f);

			textObject.gameObject.SetActive(false);
			WinnerDataElement.SetActive(true);

			if (ctrl != null && (facebookId != null && (facebookId != 0 || !facebookId.HasValue)))
			{
				// Applies the picture only when there is a controller and a non-zero id, matching
				// the condition under which it was loaded.
				ctrl.applyImage();
			}

			yield return new WaitForSeconds(2.50f);

			WinnerElement.SetActive(true);
			var tweenOne = SpinningObject.transform.localEularAnglesTo(0.6f, new Vector3(180, 0, 0), true);
			tweenOne.easeType = GoEaseType.BackIn;

			yield return new WaitForSeconds(0.60f);

			yield return new WaitForSeconds(1.5f);

			textObject.gameObject.SetActive(false);
			WinnerDataElement.SetActive(true);

			var tweenThree = SpinningObject.transform.localEularAnglesTo(0.6f, new Vector3(180, 0, 0), true);
			tweenThree.easeType = GoEaseType.BackIn;

			yield return new WaitForSeconds(0.60f);
			WinnerElement.SetActive(false);

			yield return new WaitForSeconds(2.50f);

			WinnerElement.SetActive(false);
			var tweenFour = SpinningObject.transform.localEularAnglesTo(0.8f, new Vector3(-360, 0, 0), true);
			tweenFour.easeType = GoEaseType.BackIn;

			yield return new WaitForSeconds(0.40f);

			// Brought back 0.4 s into the 0.8 s final rotation.
			textObject.gameObject.SetActive(true);
			WinnerDataElement.SetActive(false);

			yield return new WaitForSeconds(0.40f);
			playingAnim = false;
		}

		/// <summary>
		/// Shows the lock while the player is below the unlock level. For example, with an unlock
		/// level of 10, a player at level 9 sees the lock and a player at level 10 does not.
		/// </summary>
		protected void UpdateLevelLock(int playerLevel)
		{
			tk2dTextMeshUtils.SetText(levelLockText, progressiveUnlockLevel.ToString());
			levelLock.SetActive(playerLevel < progressiveUnlockLevel);
		}

		/// <summary>
		/// Disables the help button whatever the value of lockedBack.
		/// </summary>
		private void OnLockView(bool lockedBack)
		{
			if (helpDialogButton != null)
			{
				helpDialogButton.SetButtonEnabled(false);
			}
		}

		private void OnUnlockView()
		{
			if (helpDialogButton != null)
			{
				helpDialogButton.SetButtonEnabled(true);
			}
		}

		/// <summary>
		/// Re-evaluates the lock against the cached unlock level each time the player's level
		/// changes.
		/// </summary>
		private void OnUserLevelChange(int newLevel)
		{
			UpdateLevelLock(newLevel);
		}
	}
}
