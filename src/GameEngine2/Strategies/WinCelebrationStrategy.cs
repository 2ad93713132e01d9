namespace GameEngine2.Strategies
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using static GameEngine2.GameEvents;
	using GameEngine2.ModelStrategies;
	using DorveRo.Segmentation;
	using UnityEngine;

	/// <summary>
	/// Provides a default parent strategy for the overall win celebration flow
	/// An overall celebration plays coin burst sequences and particle sequence moments,
	/// and developers should generally inherit from the default class and override the defined
	/// game-specific variables for more tmage- and sfx-specific celebration styles.
	/// </summary>
	public class WinCelebrationStrategy : AWinCelebrationStrategy
	{
		/// <summary>
		/// The list of instantiated objects to be destroyed by the win celebration when it completes
		/// </summary>
		protected List<GameObject> objectClearList = new List<GameObject>();

		/// <summary>
		/// The list of instantiated objects to be destroyed by the epic win celebration when it completes
		/// </summary>
		protected List<GameObject> epicWinObjectClearList = new List<GameObject>();

		/// <summary>
		/// The list of line bet unlock metadata
		/// </summary>
		protected List<MetaInfoUnlock> lineBets;

		/// <summary>
		/// The chip doober movement and spawn logic script
		/// </summary>
		protected AChipDoobersStrategy chipDoobersStrategy;

		/// <summary>
		/// The Z position of the dooberr stratgey
		/// </summary>
		protected float chipDoobersZ;

		/// <summary>
		/// The name of the one-shot sound played during a small win
		/// </summary>
		protected string chipWinSmallSoundName = "ChipWinSmall";

		/// <summary>
		/// The name of the one-shot sound played during a medium win
		/// </summary>
		protected string chipWinMediumSoundName = "ChipWinMedium";

		/// <summary>
		/// The name of the one-shot sound played during a huge win
		/// </summary>
		protected string chipWinHugeSoundName = "ChipWinHuge";

		/// <summary>
		/// The name of the one-shot sound played during an epic win
		/// </summary>
		protected string chipWinEpicSoundName = "ChipWinEpic";

		/// <summary>
		/// The name of the one-shot sound played when the window appears
		/// </summary>
		protected string epicWindowAppearSoundName = "EpicWindowAppear";

		/// <summary>
		/// The bundle on which all resources for the strategy are stored
		/// </summary>
		protected string bundleName = "main";

		/// <summary>
		/// The explosion effect to play during a small win
		/// </summary>
		protected string smallWinExplosionEffectPathName = "prefabs/widgets/ChipExplosionSmall";

		/// <summary>
		/// The text effect to pay during a small win
		/// </summary>
		protected string smallWinTextEffectPathName = "prefabs/widgets/ChipWinSmall";

		/// <summary>
		/// The explostion effect to play during a medium win
		/// </summary>
		protected string mediumWinExplosionEffectPathName = "prefabs/widgets/ChipExplosionMedium";

		/// <summary>
		/// The text effect to play during a medium win
		/// </summary>
		protected string mediumWinTextEffectPathName = "prefabs/widgets/ChipWinMedium";

		/// <summary>
		/// The explosion effect to play during a huge win
		/// </summary>
		protected string hugeWinExplosionEffectPathName = "prefabs/widgets/ChipExplosionHuge";

		/// <summary>
		/// The text effect to play during a huge win
		/// </summary>
		protected string hugeWinTextEffectPathName = "prefabs/widgets/ChipWinHuge";

		/// <summary>
		/// The explosion effect to play during an epic win
		/// </summary>
		protected string epicWinExplosionEffectPathName = "prefabs/widgets/ChipExplosionEpic";

		/// <summary>
		/// The text effect to play during an epic win
		/// </summary>
		protected string epicWinTextEffectPathName = "prefabs/widgets/ChipWinEpic";

		/// <summary>
		/// The default Z - offset to position the win text effect
		/// </summary>
		protected float textEffectZOffset = -100f;

		/// <summary>
		/// The default Z - offset to position the chip explosion effect
		/// </summary>
		protected float chipEffectZOffset = -110f;

		/// <summary>
		/// The chip waterfall pathname
		/// </summary>
		protected string chipWaterfallPathName = "prefabs/widgets/ChipWinWaterfall";

		/// <summary>
		/// The chip collider pathname
		/// </summary>
		protected string chipColliderPathName = "prefabs/widgets/Doober_Collider";

		/// <summary>
		/// The epic fireworks effect pathname
		/// </summary>
		protected string fireworksEffectPathName = "prefabs/widgets/ChipWinEpicFireWorks";

		/// <summary>
		/// The time in seconds to scale up / scale down the text effect
		/// </summary>
		protected float textEffectScaleDuration = 0.3f;

		/// <summary>
		/// Time after the dooberr starts moving chips to update the chip balance UI
		/// </summary>
		protected float updateChipDisplayDuration = 1f;

		/// <summary>
		/// A collection of small win sound names
		/// </summary>
		protected List<string> smallWinSoundNames = new List<string>();

		/// <summary>
		/// A collection of medium win sound names
		/// </summary>
		protected List<string> mediumWinSoundNames = new List<string>();

		/// <summary>
		/// A collection of huge win sound names
		/// </summary>
		protected List<string> largeWinSoundNames = new List<string>();

		/// <summary>
		/// A collection of epic win sound names
		/// </summary>
		protected List<string> epicWinSoundNames = new List<string>();

		/// <summary>
		/// A multiplier of the world width to position a dooberr in the x dimension
		/// </summary>
		protected float chipDoobersXOffsetMultiplier = 0.2f;

		/// <summary>
		/// A multiplier of the world height to position a dooberr in the y dimension
		/// </summary>
		protected float chipDoobersYOffsetMultiplier = 0.45f;

		/// <summary>
		/// The z offset for the chip waterfall
		/// </summary>
		protected float chipWaterfallZ = 320f;

		/// <summary>
		/// A static offset to position the chip collider in the y dimension
		/// </summary>
		protected float chipColliderYOffset = 80f;

		/// <summary>
		/// A multiplier of the world height to position the chip collider in the y dimension
		/// </summary>
		protected float chipColliderYOffsetMultiplier = 0.5f;

		/// <summary>
		/// The z position for the chip collider
		/// </summary>
		protected float chipColliderZ = 75f;

		/// <summary>
		/// The number of chips to doober during a medium win
		/// </summary>
		protected int mediumChipsToDoober = 5;

		/// <summary>
		/// The number of chips to doober during a huge win
		/// </summary>
		protected int hugeChipsToDoober = 10;

		/// <summary>
		/// The number of chips to doober during an epic win
		/// </summary>
		protected int epicChipsToDoober = 10;

		/// <summary>
		/// The total delay time before hiding the win text effect after the dooberr triggers
		/// </summary>
		protected float hideTextDelay = 0.6f;

		/// <summary>
		/// The total delay between hiding the text effect and the chip balances actually updating
		/// </summary>
		protected float updateChipsDelay = 2f;

		/// <summary>
		/// The amount of time the huge win text is visible before hiding
		/// </summary>
		protected float hugeWinTextDuration = 0.5f;

		/// <summary>
		/// The amount of time the epic win text is visible before hiding
		/// </summary>
		protected float epicWinTextDuration = 0.5f;

		/// <summary>
		/// The emission rate for a huge chip win
		/// </summary>
		protected float hugeChipWaterfallEmissionRate = 75f;

		/// <summary>
		/// The emission rate for an epic chip win
		/// </summary>
		protected float epicChipWaterfallEmissionRate = 100f;

		/// <summary>
		/// The chip waterfall duration
		/// </summary>
		protected float chipWaterfallDuration = 2.0f;

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		public override void Init()
		{
			// The line bet unlocks are read once here, which fixes their value for the life of
			// this instance.
			lineBets = GameEngine2.GE2GameManager.GetInstance().GetLineBetUnlocks();
		}

		/// <summary>
		/// Coroutine to sequence a small win celebration
		/// </summary>
		/// <returns>The small win.</returns>
		/// <param name="totalWin">Total win.</param>
		protected IEnumerator coShowSmallWin(long totalWin)
		{
			// instantiate the chip explosion effect
			GameObject explosionEffectObject = null;
			GameObject textEffectObject = null;

			yield return GameObjectUtilities.BuildAndAnchorGameObject(
				BundleName,
				SmallWinExplosionEffectPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						explosionEffectObject = returnValue;
						AddObjectToClearList(explosionEffectObject);

						// set effect object z offset
						explosionEffectObject.transform.localPosition = new Vector3(0.0f, 0.0f, ChipEffectZOffset);
					}
				}, 
				NinePointAnchor.Location.MiddleCenter,
				Vector3.zero,
				GameObjectUtilities.LAYER.UI);

			// intialize the text effect

			yield return GameObjectUtilities.BuildAndAnchorGameObject(
				BundleName,
				SmallWinTextEffectPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						textEffectObject = returnValue;
						// The text is built inactive so it does not show at full size before
						// coWinShowText sets its scale to zero and activates it.
						textEffectObject.SetActive(false);
						this.AddObjectToClearList(textEffectObject);

						tk2dTextMesh textMesh = GameObjectUtils.GetChildGameObjectByName(textEffectObject, "ChipWinAmount").GetComponent<tk2dTextMesh>();

						tk2dTextMeshUtils.SetText(textMesh, Util.formatNumber(totalWin));

						// set effect object z offset
						textEffectObject.transform.localPosition = new Vector3(0.0f, 0.0f, this.TextEffectZOffset);
					}
				}, NinePointAnchor.Location.MiddleCenter,
				Vector3.zero,
				GameObjectUtilities.LAYER.UI);

			// send an event before playing
			GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.START_WIN_CELEBRATION, "SMALL");

			// The build callback above assigns this local. The check runs after the yield, so it
			// sees the callback's result. If the prefab failed to load, the sound and the text
			// animation are both skipped.
			if (textEffectObject != null)
			{
				// sfx
				this.PlaySoundEffect(this.ChipWinSmallSoundName);

				// animate in the text
				yield return this.StartCoroutine(this.coWinShowText(textEffectObject));
			}

			// The small win flies no chips. The chip displays update right away, and the wait
			// below keeps the effects on screen before they are destroyed.
			GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.MID_WIN_CELEBRATION, "SMALL");

			// update all the chip displays
			EventManager.OnUpdateChipDisplay(true, true);

			// wait for this length
			yield return new WaitForSeconds(this.UpdateChipDisplayDuration);

			// clean up effects
			this.ClearEffects();
		}

		/// <summary>
		/// Coroutine to sequence a medium win celebration
		/// </summary>
		/// <returns>The show medium win.</returns>
		/// <param name="totalWin">Total win.</param>
		protected IEnumerator coShowMediumWin(long totalWin)
		{
			// instantiate effects
			GameObject explosionEffectObject = null;
			GameObject textEffectObject = null;

			yield return GameObjectUtilities.BuildAndAnchorGameObject(
				BundleName,
				MediumWinExplosionEffectPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						explosionEffectObject = returnValue;
						AddObjectToClearList(explosionEffectObject);

						// set effect object z offset
						explosionEffectObject.transform.localPosition = new Vector3(0.0f, 0.0f, this.ChipEffectZOffset);
					}
				},
				NinePointAnchor.Location.MiddleCenter,
				Vector3.zero,
				GameObjectUtilities.LAYER.UI);

			yield return GameObjectUtilities.BuildAndAnchorGameObject(
				BundleName, 
				MediumWinTextEffectPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						textEffectObject = returnValue;
						textEffectObject.SetActive(false);
						AddObjectToClearList(textEffectObject);

						tk2dTextMesh textMesh = GameObjectUtils.GetChildGameObjectByName(textEffectObject, "ChipWinAmount").GetComponent<tk2dTextMesh>();

						tk2dTextMeshUtils.SetText(textMesh, Util.formatNumber(totalWin));

						// set effect object z offset
						textEffectObject.transform.localPosition = new Vector3(0.0f, 0.0f, this.TextEffectZOffset);
					}
				}, 
				NinePointAnchor.Location.MiddleCenter, 
				new Vector3(0.0f, 0.0f, this.TextEffectZOffset),
				GameObjectUtilities.LAYER.UI);

			// send an event before playing
			GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.START_WIN_CELEBRATION, "MEDIUM");

			if (textEffectObject != null)
			{
				// sfx
				PlaySoundEffect(this.ChipWinMediumSoundName);

				// animate the text in
				yield return this.StartCoroutine(this.coWinShowText(textEffectObject));
			}

			GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.MID_WIN_CELEBRATION, "MEDIUM");

			// set an array of dooberr start locations

			Vector3[] doobberPositions = new Vector3[1] { 

				new Vector3(
					ScreenUtils.ScreenCenterPosition.x, 
					ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * ChipDoobersYOffsetMultiplier), 
					ChipDoobersZ) };

			// doober chips
			if (ChipDoobersStrategy != null)
			{
				// The doober coroutine is started but not waited on, so chips fly while this
				// sequence goes on. HideTextDelay alone sets how long it runs before the text
				// scales out.
				StartCoroutine(ChipDoobersStrategy.DooberChips(doobberPositions, this.MediumChipsToDoober));

				yield return new WaitForSeconds(HideTextDelay);
			}

			// clean up

			// animate the text out (optionally)
			if (textEffectObject != null)
			{
				// animate the text out
				yield return this.StartCoroutine(this.coWinHideText(textEffectObject));
			}

			// doober more chips (optionally)
			if (ChipDoobersStrategy != null)
			{
				// A second burst from the same position means a medium win flies
				// MediumChipsToDoober twice. With the default 5, that is 10 chips in two waves.
				StartCoroutine(ChipDoobersStrategy.DooberChips(doobberPositions, this.MediumChipsToDoober));

				yield return new WaitForSeconds(HideTextDelay);
			}

			// update all the chip displays
			EventManager.OnUpdateChipDisplay(true, true);

			// Effects are destroyed only after the chip displays are told to update, so the
			// balance changes while the celebration is still visible.
			ClearEffects();

			// Track Leanplum Event
			if (SlotsConfig.LEANPLUM_ENABLED)
			{
				// track win parameters
				LeanplumManager.Instance.Track(LeanplumEventId.Game_Win,
					new Dictionary<string, object>() { { "size", "big" }, { "game", GE2GameManager.GetInstance().GameName }, { "chips", totalWin } });
			}
		}

		/// <summary>
		/// Coroutine to sequence a huge win celebration
		/// </summary>
		/// <returns>The show huge win.</returns>
		/// <param name="totalWin">Total win.</param>
		protected IEnumerator coShowHugeWin(long totalWin)
		{
			// instantiate effects
			GameObject explosionEffectObject = null;
			GameObject textEffectObject = null;
			GameObject chipWaterfallObject = null;
			GameObject colliderObject = null;

			yield return GameObjectUtilities.BuildAndAnchorGameObject(
				BundleName, 
				HugeWinExplosionEffectPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						// Every object is registered for cleanup as soon as it is built, so
						// ClearEffects can destroy it even if a later step is skipped.
						explosionEffectObject = returnValue;
						AddObjectToClearList(explosionEffectObject);

						// set effect object z offset
						explosionEffectObject.transform.localPosition = new Vector3(0.0f, 0.0f, this.ChipEffectZOffset);
					}
				}, 
				NinePointAnchor.Location.MiddleCenter,
				Vector3.zero,
				GameObjectUtilities.LAYER.UI);

			yield return GameObjectUtilities.BuildAndAnchorGameObject(
				BundleName,
				HugeWinTextEffectPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						textEffectObject = returnValue;
						textEffectObject.SetActive(false);

						AddObjectToClearList(textEffectObject);

						tk2dTextMesh textMesh = GameObjectUtils.GetChildGameObjectByName(textEffectObject, "ChipWinAmount").GetComponent<tk2dTextMesh>();

						tk2dTextMeshUtils.SetText(textMesh, Util.formatNumber(totalWin));

						// set effect object z offset
						textEffectObject.transform.localPosition = new Vector3(0.0f, 0.0f, this.TextEffectZOffset);
					}
				},
				NinePointAnchor.Location.MiddleCenter,
				new Vector3(0.0f, 0.0f, this.TextEffectZOffset),
				GameObjectUtilities.LAYER.UI);

			// send an event before playing
			GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.START_WIN_CELEBRATION, "HUGE");

			if (textEffectObject != null)
			{
				// sfx
				PlaySoundEffect(ChipWinHugeSoundName);

				// animate the text in
				yield return this.StartCoroutine(this.coWinShowText(textEffectObject));

				// Hold the text on screen a little bit longer
				yield return new WaitForSeconds(HugeWinTextDuration);
			}

			// instantiate the waterfall effect

			yield return GameObjectUtilities.BuildGameObject(
				BundleName, 
				ChipWaterfallPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						chipWaterfallObject = returnValue;
						AddObjectToClearList(chipWaterfallObject);
					}
				}, 
				null,
				new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y, ChipWaterfallZ),
				GameObjectUtilities.LAYER.UI);

			// instantiate the collider

			yield return GameObjectUtilities.BuildGameObject(
				BundleName,
				ChipColliderPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						colliderObject = returnValue;
						AddObjectToClearList(colliderObject);
					}
				}, 
				null,
				new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * ChipColliderYOffsetMultiplier) - ChipColliderYOffset, ChipColliderZ),
				GameObjectUtilities.LAYER.UI);

			// set increased emission rate
			if (chipWaterfallObject != null)
			{
				// A new emit controller is added each time, because the waterfall object is
				// rebuilt on every huge or epic win and destroyed again by ClearEffects.
				ParticleEmitControllerScript emitter = chipWaterfallObject.AddComponent<ParticleEmitControllerScript>();

				if (emitter != null)
				{
					emitter.SetEmissionRate(this.HugeChipWaterfallEmissionRate);
				}

				// wait for this duration to cancel waterfall
				yield return new WaitForSeconds(this.ChipWaterfallDuration);
			}

			GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.MID_WIN_CELEBRATION, "HUGE");

			// set an array of dooberr start locations

			Vector3[] doobberPositions = new Vector3[2] {

				new Vector3(
					ScreenUtils.ScreenCenterPosition.x - (ScreenUtils.WorldWidth * ChipDoobersXOffsetMultiplier), 
					ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * ChipDoobersYOffsetMultiplier), 
					ChipDoobersZ), 

				new Vector3(
					ScreenUtils.ScreenCenterPosition.x + (ScreenUtils.WorldWidth * ChipDoobersXOffsetMultiplier), 
					ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * ChipDoobersYOffsetMultiplier), 
					ChipDoobersZ) };

			// doober chips
			if (ChipDoobersStrategy != null)
			{
				StartCoroutine(ChipDoobersStrategy.DooberChips(doobberPositions, this.HugeChipsToDoober));

				yield return new WaitForSeconds(HideTextDelay);
			}

			// clean up

			// animate the text out (optionally)
			if (textEffectObject != null)
			{
				// animate the text out
				yield return this.StartCoroutine(this.coWinHideText(textEffectObject));
			}

			// wait before updating the chip displays
			if (ChipDoobersStrategy != null)
			{
				// The chip display update waits for the doobers only when a doober strategy
				// exists, since nothing would be flying otherwise.
				yield return new WaitForSeconds(UpdateChipsDelay);
			}

			// update all the chip displays
			EventManager.OnUpdateChipDisplay(true, true);

			ClearEffects();

			// Track Leanplum Event
			if (SlotsConfig.LEANPLUM_ENABLED)
			{
				// track win parameters
				LeanplumManager.Instance.Track(LeanplumEventId.Game_Win,
					new Dictionary<string, object>() { { "size", "huge" }, { "game", GE2GameManager.GetInstance().GameName }, { "chips", totalWin } });
			}
		}

		/// <summary>
		/// The coroutine to handle the epic win presentation
		/// </summary>
		protected IEnumerator coShowEpicWin(long totalWin)
		{
			// instantiate effects
			GameObject explosionEffectObject = null;
			GameObject textEffectObject = null;
			GameObject chipWaterfallObject = null;
			GameObject colliderObject = null;
			GameObject fireworksObject = null;

			yield return GameObjectUtilities.BuildAndAnchorGameObject(
				BundleName, 
				EpicWinExplosionEffectPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						explosionEffectObject = returnValue;
						AddObjectToClearList(explosionEffectObject);

						// set effect object z offset
						explosionEffectObject.transform.localPosition = new Vector3(0.0f, 0.0f, this.ChipEffectZOffset);
					}
				}, 
				NinePointAnchor.Location.MiddleCenter,
				Vector3.zero,
				GameObjectUtilities.LAYER.UI);

			yield return GameObjectUtilities.BuildAndAnchorGameObject(
				BundleName,
				EpicWinTextEffectPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						textEffectObject = returnValue;
						textEffectObject.SetActive(false);

						// The epic text goes on the epic clear list rather than the general one.
						// ClearEffects at the end of this coroutine therefore leaves it on screen,
						// and only ClearEpicWinEffects removes it.
						AddObjectToEpicWinClearList(textEffectObject);

						tk2dTextMesh textMesh = GameObjectUtils.GetChildGameObjectByName(textEffectObject, "ChipWinAmount").GetComponent<tk2dTextMesh>();

						tk2dTextMeshUtils.SetText(textMesh, Util.formatNumber(totalWin));

						// set effect object z offset
						textEffectObject.transform.localPosition = new Vector3(0.0f, 0.0f, this.TextEffectZOffset);
					}
				},
				NinePointAnchor.Location.MiddleCenter,
				new Vector3(0.0f, 0.0f, this.TextEffectZOffset),
				GameObjectUtilities.LAYER.UI);

			// send an event before playing
			GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.START_WIN_CELEBRATION, "EPIC");

			if (textEffectObject != null)
			{
				// sfx
				this.PlaySoundEffect(ChipWinEpicSoundName);
				// Both sounds are dispatched in the same frame, so they play together.
				this.PlaySoundEffect(EpicWindowAppearSoundName);

				// animate the text in
				yield return this.StartCoroutine(this.coWinShowText(textEffectObject));

				// play text pulse
				GameObjectUtils.GetChildGameObjectByName(textEffectObject, "ChipWinAmount").GetComponent<PulseScale>().Pulse();

				// Hold the text on screen a little bit longer
				yield return new WaitForSeconds(EpicWinTextDuration);
			}

			// instantiate the waterfall effect

			yield return GameObjectUtilities.BuildGameObject(
				this.BundleName, 
				ChipWaterfallPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						chipWaterfallObject = returnValue;
						AddObjectToClearList(chipWaterfallObject);
					}
				}, 
				null,
				new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y, ChipWaterfallZ),
				GameObjectUtilities.LAYER.UI);

			// instantiate the collider

			yield return GameObjectUtilities.BuildGameObject(
				this.BundleName, 
				ChipColliderPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						colliderObject = returnValue;
						AddObjectToClearList(colliderObject);
					}
				}, 
				null,
				new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * ChipColliderYOffsetMultiplier) - ChipColliderYOffset, ChipColliderZ),
				GameObjectUtilities.LAYER.UI);

			// instantiate the fire works

			yield return GameObjectUtilities.BuildAndAnchorGameObject(
				BundleName,
				FireworksEffectPathName,
				(GameObject returnValue) =>
				{
					if (returnValue != null)
					{
						fireworksObject = returnValue;
						// The fireworks also go on the epic clear list, so they outlive
						// ClearEffects and stay until ClearEpicWinEffects is called.
						AddObjectToEpicWinClearList(fireworksObject);
					}
				}, 
				NinePointAnchor.Location.LowerCenter,
				Vector3.zero,
				GameObjectUtilities.LAYER.UI);

			// set increased emission rate
			if (chipWaterfallObject != null)
			{
				ParticleEmitControllerScript emitter = chipWaterfallObject.AddComponent<ParticleEmitControllerScript>();

				if (emitter != null)
				{
					emitter.SetEmissionRate(this.EpicChipWaterfallEmissionRate);
				}

				// wait for this duration to cancel waterfall
				yield return new WaitForSeconds(this.ChipWaterfallDuration);
			}

			GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.MID_WIN_CELEBRATION, "EPIC");

			// set an array of dooberr start locations

			Vector3[] doobberPositions = new Vector3[3] {

				new Vector3(
					ScreenUtils.ScreenCenterPosition.x - (ScreenUtils.WorldWidth * ChipDoobersXOffsetMultiplier), 
					ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * ChipDoobersYOffsetMultiplier), 
					ChipDoobersZ), 

				new Vector3(
					ScreenUtils.ScreenCenterPosition.x, 
					ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * ChipDoobersYOffsetMultiplier), 
					ChipDoobersZ), 

				new Vector3(
					ScreenUtils.ScreenCenterPosition.x + (ScreenUtils.WorldWidth * ChipDoobersXOffsetMultiplier), 
					ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * ChipDoobersYOffsetMultiplier), 
					ChipDoobersZ) };

			// doober chips
			if (ChipDoobersStrategy != null)
			{
				StartCoroutine(ChipDoobersStrategy.DooberChips(doobberPositions, this.EpicChipsToDoober));

				yield return new WaitForSeconds(HideTextDelay);
			}

			// clean up
			if (ChipDoobersStrategy != null)
			{
				yield return new WaitForSeconds(UpdateChipsDelay);
			}

			// update all the chip displays
			EventManager.OnUpdateChipDisplay(true, true);

			// This destroys the explosion, waterfall and collider. The epic text and fireworks are
			// untouched because they sit on the separate epic list. Unlike the huge win, the epic
			// text is never scaled out here.
			this.ClearEffects();

			// Track Leanplum Event
			if (SlotsConfig.LEANPLUM_ENABLED)
			{
				// track win parameters
				LeanplumManager.Instance.Track(LeanplumEventId.Game_Win,
					new Dictionary<string, object>() { { "size", "epic" }, { "game", GE2GameManager.GetInstance().GameName }, { "chips", totalWin } });
			}
		}

		/// <summary>
		/// Plays the sound effect defined by the given sound name.
		/// </summary>
		/// <param name="soundName">Sound name.</param>
		protected void PlaySoundEffect(string soundName)
		{
			// The sound is requested through the game event bus rather than played directly, so
			// whatever listens for SOUND_EVENT decides how it plays.
			SoundEventData data = new SoundEventData();

			data.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
			data.SoundName = soundName;

			GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, data);
		}

		/// <summary>
		/// Coroutine function to animate the win text in.
		/// </summary>
		/// <returns>Enumerator to the caller.</returns>
		/// <param name="textEffectObject">Text effect object.</param>
		protected IEnumerator coWinShowText(GameObject textEffectObject)
		{
			// scale up
			if (textEffectObject != null)
			{
				// The scale is set to zero before activating so the first visible frame is not at
				// full size. The tween then grows the text to unit scale over
				// TextEffectScaleDuration.
				textEffectObject.transform.localScale = Vector3.zero;
				textEffectObject.SetActive(true);

				// The coroutine waits on the tween's completion, so callers that yield on it
				// resume only once the text is fully shown.
				yield return textEffectObject.transform.scaleTo(this.TextEffectScaleDuration, new Vector3(1.0f, 1.0f, 1.0f), false).waitForCompletion();
			}
		}

		/// <summary>
		/// Coroutine function to animate the win text out.
		/// </summary>
		/// <returns>Enumerator to the caller.</returns>
		/// <param name="textEffectObject">Text effect object.</param>
		protected IEnumerator coWinHideText(GameObject textEffectObject)
		{
			// scale down
			if (textEffectObject != null)
			{
				// The text is scaled to zero but left active. It disappears when its clear list is
				// destroyed.
				yield return textEffectObject.transform.scaleTo(this.TextEffectScaleDuration, Vector3.zero, false).waitForCompletion();
			}
		}

		/// <summary>
		/// Add a defined object to an internal list destroyed when the current effect targetMachine completes
		/// </summary>
		/// <param name="objectToAdd">The object to add to the list</param>
		protected void AddObjectToClearList(GameObject objectToAdd)
		{
			// Null objects are ignored, so a failed prefab build can be passed straight in without
			// checking first.
			if (objectToAdd != null)
			{
				this.objectClearList.Add(objectToAdd);
			}
		}

		/// <summary>
		/// Add a defined object to an internal list destroyed when the current effect targetMachine completes
		/// </summary>
		/// <param name="objectToAdd">The object to add to the list</param>
		protected void AddObjectToEpicWinClearList(GameObject objectToAdd)
		{
			// This list is separate from objectClearList and is emptied only by
			// ClearEpicWinEffects.
			if (objectToAdd != null)
			{
				this.epicWinObjectClearList.Add(objectToAdd);
			}
		}

		/// <summary>
		/// Gets the chip dooberr strategy object
		/// </summary>
		public override AChipDoobersStrategy ChipDoobersStrategy
		{
			get
			{
				return this.chipDoobersStrategy;
			}

			set
			{
				this.chipDoobersStrategy = value;
			}
		}

		/// <summary>
		/// The name of the one-shot sound played during a small win
		/// </summary>
		public override string ChipWinSmallSoundName
		{
			get
			{
				return this.chipWinSmallSoundName;
			}

			set
			{
				this.chipWinSmallSoundName = value;
			}
		}

		/// <summary>
		/// The name of the one-shot sound played during a medium win
		/// </summary>
		public override string ChipWinMediumSoundName
		{
			get
			{
				return this.chipWinMediumSoundName;
			}

			set
			{
				this.chipWinMediumSoundName = value;
			}
		}

		/// <summary>
		/// The name of the one-shot sound played during a huge win
		/// </summary>
		public override string ChipWinHugeSoundName
		{
			get
			{
				return this.chipWinHugeSoundName;
			}

			set
			{
				this.chipWinHugeSoundName = value;
			}
		}

		/// <summary>
		/// The name of the one-shot sound played during an epic win
		/// </summary>
		public override string ChipWinEpicSoundName
		{
			get
			{
				return this.chipWinEpicSoundName;
			}

			set
			{
				this.chipWinEpicSoundName = value;
			}
		}

		/// <summary>
		/// The name of the one-shot sound played when the window appears
		/// </summary>
		public override string EpicWindowAppearSoundName
		{
			get
			{
				return this.epicWindowAppearSoundName;
			}

			set
			{
				this.epicWindowAppearSoundName = value;
			}
		}

		/// <summary>
		/// The bundle on which all resources for the strategy are stored
		/// </summary>
		public override string BundleName
		{
			get
			{
				return this.bundleName;
			}
			
			set
			{
				this.bundleName = value;
			}
		}

		/// <summary>
		/// The explosion effect to play during a small win
		/// </summary>
		public override string SmallWinExplosionEffectPathName
		{
			get
			{
				return this.smallWinExplosionEffectPathName;
			}
			
			set
			{
				this.smallWinExplosionEffectPathName = value;
			}
		}

		/// <summary>
		/// The text effect to pay during a small win
		/// </summary>
		public override string SmallWinTextEffectPathName
		{
			get
			{
				return this.smallWinTextEffectPathName;
			}

			set
			{
				this.smallWinTextEffectPathName = value;
			}
		}

		/// <summary>
		/// The explostion effect to play during a medium win
		/// </summary>
		public override string MediumWinExplosionEffectPathName
		{
			get
			{
				return this.mediumWinExplosionEffectPathName;
			}

			set
			{
				this.mediumWinExplosionEffectPathName = value;
			}
		}

		/// <summary>
		/// The text effect to play during a medium win
		/// </summary>
		public override string MediumWinTextEffectPathName
		{
			get
			{
				return this.mediumWinTextEffectPathName;
			}

			set
			{
				this.mediumWinTextEffectPathName = value;
			}
		}

		/// <summary>
		/// The explosion effect to play during a huge win
		/// </summary>
		public override string HugeWinExplosionEffectPathName
		{
			get
			{
				return this.hugeWinExplosionEffectPathName;
			}

			set
			{
				this.hugeWinExplosionEffectPathName = value;
			}
		}

		/// <summary>
		/// The text effect to play during a huge win
		/// </summary>
		public override string HugeWinTextEffectPathName
		{
			get
			{
				return this.hugeWinTextEffectPathName;
			}

			set
			{
				this.hugeWinTextEffectPathName = value;
			}
		}

		/// <summary>
		/// The explosion effect to play during an epic win
		/// </summary>
		public override string EpicWinExplosionEffectPathName
		{
			get
			{
				return this.epicWinExplosionEffectPathName;
			}

			set
			{
				this.epicWinExplosionEffectPathName = value;
			}
		}

		/// <summary>
		/// The text effect to play during an epic win
		/// </summary>
		public override string EpicWinTextEffectPathName
		{
			get
			{
				return this.epicWinTextEffectPathName;
			}

			set
			{
				this.epicWinTextEffectPathName = value;
			}
		}

		/// <summary>
		/// The default Z - offset to position the win text effect
		/// </summary>
		public override float TextEffectZOffset
		{
			get
			{
				return this.textEffectZOffset;
			}

			set
			{
				this.textEffectZOffset = value;
			}
		}

		/// <summary>
		/// The default Z - offset to position the chip explosion effect
		/// </summary>
		public override float ChipEffectZOffset
		{
			get
			{
				return this.chipEffectZOffset;
			}

			set
			{
				this.chipEffectZOffset = value;
			}
		}

		/// <summary>
		/// The chip waterfall pathname
		/// </summary>	
		public override string ChipWaterfallPathName
		{
			get
			{
				return this.chipWaterfallPathName;
			}

			set
			{
				this.chipWaterfallPathName = value;
			}
		}

		/// <summary>
		/// The chip collider pathname
		/// </summary>	
		public override string ChipColliderPathName
		{
			get
			{
				return this.chipColliderPathName;
			}

			set
			{
				this.chipColliderPathName = value;
			}
		}

		/// <summary>
		/// The epic fireworks effect pathname
		/// </summary>
		public override string FireworksEffectPathName
		{
			get
			{
				return this.fireworksEffectPathName;
			}

			set
			{
				this.fireworksEffectPathName = value;
			}
		}

		/// <summary>
		/// The time in seconds to scale up / scale down the text effect
		/// </summary>
		public override float TextEffectScaleDuration
		{
			get
			{
				return this.textEffectScaleDuration;
			}

			set
			{
				this.textEffectScaleDuration = value;
			}
		}

		/// <summary>
		/// Time after the dooberr starts moving chips to update the chip balance UI
		/// </summary>
		public override float UpdateChipDisplayDuration
		{
			get
			{
				return this.updateChipDisplayDuration;
			}

			set
			{
				this.updateChipDisplayDuration = value;
			}
		}

		/// <summary>
		/// A collection of small win sound names
		/// </summary>
		public override List<string> SmallWinSoundNames
		{
			get
			{
				return this.smallWinSoundNames;
			}
			
			set
			{
				this.smallWinSoundNames = value;
			}
		}

		/// <summary>
		/// A collection of medium win sound names
		/// </summary>
		public override List<string> MediumWinSoundNames
		{
			get
			{
				return this.mediumWinSoundNames;
			}
			
			set
			{
				this.mediumWinSoundNames = value;
			}
		}

		/// <summary>
		/// A collection of huge win sound names
		/// </summary>
		public override List<string> LargeWinSoundNames
		{
			get
			{
				return this.largeWinSoundNames;
			}
			
			set
			{
				this.largeWinSoundNames = value;
			}
		}

		/// <summary>
		/// A collection of epic win sound names
		/// </summary>
		public override List<string> EpicWinSoundNames
		{
			get
			{
				return this.epicWinSoundNames;
			}
			
			set
			{
				this.epicWinSoundNames = value;
			}
		}

		/// <summary>
		/// A multiplier of the world width to position a dooberr in the x dimension
		/// </summary>
		public override float ChipDoobersXOffsetMultiplier
		{
			get
			{
				return this.chipDoobersXOffsetMultiplier;
			}

			set
			{
				this.chipDoobersXOffsetMultiplier = value;
			}
		}

		/// <summary>
		/// A multiplier of the world height to position a dooberr in the y dimension
		/// </summary>
		public override float ChipDoobersYOffsetMultiplier
		{
			get
			{
				return this.chipDoobersYOffsetMultiplier;
			}

			set
			{
				this.chipDoobersYOffsetMultiplier = value;
			}
		}

		/// <summary>
		/// The Z position of the dooberr stratgey
		/// </summary>
		public override float ChipDoobersZ 
		{ 
			get
			{
				return this.chipDoobersZ;
			}

			set
			{
				this.chipDoobersZ = value;
			}
		}

		/// <summary>
		/// The z position for the chip waterfall
		/// </summary>
		public override float ChipWaterfallZ 
		{ 
			get
			{
				return this.chipWaterfallZ;
			}

			set
			{
				this.chipWaterfallZ = value;
			}
		}

		/// <summary>
		/// A static offset to position the chip collider in the y dimension
		/// </summary>
		public override float ChipColliderYOffset 
		{ 
			get
			{
				return this.chipColliderYOffset;
			}

			set
			{
				this.chipColliderYOffset = value;
			}
		}

		/// <summary>
		/// A multiplier of the world height to position the chip collider in the y dimension
		/// </summary>
		public override float ChipColliderYOffsetMultiplier 
		{ 
			get
			{
				return this.chipColliderYOffsetMultiplier;
			}

			set
			{
				this.chipColliderYOffsetMultiplier = value;
			}
		}

		/// <summary>
		/// The z position for the chip collider
		/// </summary>
		public override float ChipColliderZ 
		{ 
			get
			{
				return this.chipColliderZ;
			}

			set
			{
				this.chipColliderZ = value;
			}
		}

		/// <summary>
		/// The number of chips to doober during a medium win
		/// </summary>
		public override int MediumChipsToDoober 
		{ 
			get
			{
				return this.mediumChipsToDoober;
			}

			set
			{
				this.mediumChipsToDoober = value;
			}
		}

		/// <summary>
		/// The number of chips to doober during a huge win
		/// </summary>
		public override int HugeChipsToDoober 
		{ 
			get
			{
				return this.hugeChipsToDoober;
			}

			set
			{
				this.hugeChipsToDoober = value;
			}
		}

		/// <summary>
		/// The number of chips to doober during an epic win
		/// </summary>
		public override int EpicChipsToDoober 
		{ 
			get
			{
				return this.epicChipsToDoober;
			}

			set
			{
				this.epicChipsToDoober = value;
			}
		}

		/// <summary>
		/// The total delay time before hiding the win text effect after the dooberr triggers
		/// </summary>
		public override float HideTextDelay 
		{ 
			get
			{
				return this.hideTextDelay;
			}

			set
			{
				this.hideTextDelay = value;
			}
		}

		/// <summary>
		/// The total delay between hiding the text effect and the chip balances actually updating
		/// </summary>
		public override float UpdateChipsDelay 
		{ 
			get
			{
				return this.updateChipsDelay;
			}

			set
			{
				this.updateChipsDelay = value;
			}
		}

		/// <summary>
		/// The amount of time the huge win text is visible before hiding
		/// </summary>
		public override float HugeWinTextDuration 
		{ 
			get
			{
				return this.hugeWinTextDuration;
			}

			set
			{
				this.hugeWinTextDuration = value;
			}
		}

		/// <summary>
		/// The amount of time the epic win text is visible before hiding
		/// </summary>
		public override float EpicWinTextDuration 
		{ 
			get
			{
				return this.epicWinTextDuration;
			}

			set
			{
				this.epicWinTextDuration = value;
			}
		}

		/// <summary>
		/// The emission rate for a huge chip win
		/// </summary>
		public override float HugeChipWaterfallEmissionRate 
		{ 
			get
			{
				return this.hugeChipWaterfallEmissionRate;
			}

			set
			{
				this.hugeChipWaterfallEmissionRate = value;
			}
		}

		/// <summary>
		/// The emission rate for an epic chip win
		/// </summary>
		public override float EpicChipWaterfallEmissionRate 
		{ 
			get
			{
				return this.epicChipWaterfallEmissionRate;
			}

			set
			{
				this.epicChipWaterfallEmissionRate = value;
			}
		}

		/// <summary>
		/// The chip waterfall duration
		/// </summary>
		public override float ChipWaterfallDuration 
		{ 
			get
			{
				return this.chipWaterfallDuration;
			}

			set
			{
				this.chipWaterfallDuration = value;
			}
		}

		/// <summary>
		/// Coroutine function to play the specific win celebration
		/// </summary>
		public override IEnumerator Play()
		{
			// The spin metadata model supplies the win celebration thresholds. If it is null, or
			// has no threshold entries, a positive payout plays no celebration and logs nothing.
			SpinMetaDataModelStrategy metaDataSpinModel = GameEngine2.GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinMetaDataModelStrategy>(string.Empty, string.Empty, true) as SpinMetaDataModelStrategy;

			// get defined total payout
			long totalPayout = GameEngine2.GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0L);

			// Only a positive payout starts a celebration. Zero or a negative total just yields
			// one frame and plays nothing, and it also sends no begin or end events.
			if (totalPayout > 0)
			{
				// need to get the total win as a function of the bet per line and the total payout
				// get last bet index
				int lastBetIndex = PlayerPrefs.GetInt("LastBet", 0);

				// get last payline wager, we are comparing the total payout to the base wager of the game
				long lastPaylineWager = GE2GameManager.GetInstance().getBetAtIndex(lastBetIndex);

				// get the total win amount per payline wager
				decimal winAmount = (decimal)totalPayout / (decimal)lastPaylineWager;

				// test if we have valid win celebration thresholds
				if (metaDataSpinModel != null && metaDataSpinModel.WinCelebrationThresholds != null && metaDataSpinModel.WinCelebrationThresholds.Entries.Length > 0)
				{
					// set up to evaluate largest value
					long largestValue = long.MaxValue;
					// -1 means no threshold matched yet. If it is still -1 after the loop, no
					// celebration plays and the else branch logs the index.
					int largestValueIndex = -1;

					// loop each win celebration threshold, attempt to find the larget win threshold that the total payout does not exceed
					for (int i = 0; i < metaDataSpinModel.WinCelebrationThresholds.Entries.Length; i++)
					{
						// The same cost-to-play is read on each pass. Each threshold's Max is
						// divided by it, so the thresholds are stored as chip amounts at that cost
						// and compared here as multiples of it.
						int baseBet = WagerController.GetCostToPlay();

						// getting the comparison value of the current loop as a function of the maximum threshold value and the base bet
						decimal comparisonValue = (decimal)metaDataSpinModel.WinCelebrationThresholds.Entries[i].Max / (decimal)baseBet;

						// compare the win amount per payline to the comparison amount
						if (winAmount < comparisonValue && comparisonValue < largestValue)
						{
							// set index
							largestValueIndex = i;

							// set new largest value
							largestValue = (long)Math.Floor(comparisonValue);
						}
					}

					// The Level string of the chosen entry picks the celebration. A level other
					// than the four handled cases plays nothing, but the end event below still
					// fires with that level.
					int index = 0;
					string soundName = string.Empty;

					// validate the index
					if (largestValueIndex >= 0 && largestValueIndex < metaDataSpinModel.WinCelebrationThresholds.Entries.Length)
					{
						switch (metaDataSpinModel.WinCelebrationThresholds.Entries[largestValueIndex].Level)
						{
						case "SMALL":
							// UnityEngine.Random.Range with int arguments excludes the upper
							// bound, so the index falls in 0..Count-1. A random entry from the
							// list plays on top of the per-level sound that the celebration
							// coroutine plays itself.
							if (this.SmallWinSoundNames.Count > 0)
							{
								index = UnityEngine.Random.Range(0, this.SmallWinSoundNames.Count);
								soundName = this.SmallWinSoundNames[index];

								this.PlaySoundEffect(soundName);
							}

							// The level coroutine gets the raw total payout, not the per-wager
							// multiple, because that is the amount shown in the win text and sent
							// to analytics.
							yield return this.StartCoroutine(this.coShowSmallWin(totalPayout));
							break;

						case "MEDIUM":
							if (this.MediumWinSoundNames.Count > 0)
							{
								index = UnityEngine.Random.Range(0, this.MediumWinSoundNames.Count);
								soundName = this.MediumWinSoundNames[index];

								this.PlaySoundEffect(soundName);
							}

							yield return this.StartCoroutine(this.coShowMediumWin(totalPayout));
							break;

						case "HUGE":
							if (this.LargeWinSoundNames.Count > 0)
							{
								index = UnityEngine.Random.Range(0, this.LargeWinSoundNames.Count);
								soundName = this.LargeWinSoundNames[index];

								this.PlaySoundEffect(soundName);
							}

							yield return this.StartCoroutine(this.coShowHugeWin(totalPayout));
							break;

						case "EPIC":
							if (this.EpicWinSoundNames.Count > 0)
							{
								index = UnityEngine.Random.Range(0, this.EpicWinSoundNames.Count);
								soundName = this.EpicWinSoundNames[index];

								this.PlaySoundEffect(soundName);
							}

							yield return this.StartCoroutine(this.coShowEpicWin(totalPayout));
							break;
						}

						// dispatch after effect event, clients should use to clean up any host-specific resources
						GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.END_WIN_CELEBRATION, metaDataSpinModel.WinCelebrationThresholds.Entries[largestValueIndex].Level);
					}
					else
					{
						// log error
						PSLog.LogError("Index out of bound! largestValueIndex = " + largestValueIndex + " (limit=" + metaDataSpinModel.WinCelebrationThresholds.Entries.Length + ")", true, false);
					}
				}
			}
			else
			{
				yield return null;
			}
		}

		/// <summary>
		/// Clean up instantiated effects and any classes invoked in the course of running the win celebration
		/// </summary>
		public override void ClearEffects()
		{
			if (this.objectClearList != null)
			{
				// Items already destroyed elsewhere compare equal to null in Unity, so they are
				// skipped.
				foreach (GameObject item in this.objectClearList)
				{
					if (item != null)
					{
						// destroy all objects
						UnityEngine.Object.Destroy(item);
					}
				}

				// initialize a new list
				this.objectClearList = new List<GameObject>();
			}
		}

		/// <summary>
		/// Clean up instantiated effects and any classes invoked in the course of running the win celebration
		/// </summary>
		public override void ClearEpicWinEffects()
		{
			// This is the only place the epic text and fireworks are destroyed, so it has to be
			// called after an epic win or those objects stay on screen.
			if (this.epicWinObjectClearList != null)
			{
				foreach (GameObject item in this.epicWinObjectClearList)
				{
					if (item != null)
					{
						// destroy all objects
						UnityEngine.Object.Destroy(item);
					}
				}

				// initialize a new list
				this.epicWinObjectClearList = new List<GameObject>();
			}
		}
	}
}
