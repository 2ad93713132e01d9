/*
 * Runs the win celebration after a spin. It reads the total win and the win-threshold level from
 * component models and registers the win as a chip claim. It then plays a tiered celebration of
 * rolling win text, sounds and lowered music, with a fireworks object at the top levels. Sounds
 * started, objects created and the saved music volume are all kept in fields so ClearEffects,
 * ClearEpicWinEffects and CleanUp can undo them. CleanUp also settles any outstanding chip claim
 * before stopping every coroutine.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using GameEngine2.ModelStrategies;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	/// <summary>
	/// Adds the model names used to look up the win threshold and the total win, a roll-up status
	/// query and a full reset.
	/// </summary>
	public abstract class AGarvetraWinCelebrationStrategy : AWinCelebrationStrategy
	{
		public abstract string WinThresholdModelName { get; set; }
		public abstract string TotalWinModelName { get; set; }
		public abstract bool IsDoneRollingUp();
		public abstract void CleanUp();
	}

	public class K3WinCelebrationStrategy : AGarvetraWinCelebrationStrategy
	{
		protected bool isRollingUp;
		protected List<GameObject> objectClearList = new List<GameObject>();
		protected float minimumMusicVolume;
		protected List<string> soundsPlaying = new List<string>();
		/// <summary>
		/// -1 means no volume is saved; RestoreMusicVolume acts only on a non-negative value.
		/// </summary>
		protected float savedMusicVolume = -1f;

		/// <summary>
		/// The id returned by ChipMeter.AddClaim; together with hasChipsToClaim it describes at
		/// most one pending claim.
		/// </summary>
		private int claimID = -1;
		private bool hasChipsToClaim;

		protected string bundleName = "_games/commonkonami";
		protected string fireworksEffectPathName = "FX/GarvetraFireworksCelebration02";

		protected float hideTextDelay = 0.6f;
		protected float updateChipsDelay = 2.0f;

		protected string winThresholdModelName = "GarvetraWinThresholdModelStrategy";
		protected string totalWinModelName = "GarvetraTotalWinModelStrategy";

		/// <summary>
		/// Both tables are indexed by win level minus one, from Win_01 at index 0 to Win_24 at
		/// index 23. soundsLengths sets how long Play waits after the level's sound, and
		/// rollUpLengths sets how long the win text counts up.
		/// </summary>
		private float[] soundsLengths = { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.9f, 1.0f, 1.02f, 1.52f, 2.14f, 2.96f, 3.8f, 4.0f, 5.8f, 7.73f, 9.0f, 13.2f, 16.7f, 22.9f, 27.86f, 32.96f, 36.38f, 52.9f, 55.2f };
		private float[] rollUpLengths = { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.9f, 1.0f, 1.02f, 1.52f, 2.14f, 2.96f, 3.8f, 4.0f, 5.8f, 7.73f, 9.0f, 13.2f, 16.7f, 22.9f, 27.86f, 32.96f, 36.38f, 52.9f, 55.2f };

		public override void Init()
		{
			CleanUp();
		}

		private void AddChipsClaim(long totalWin)
		{
			// Settles any earlier pending claim first, so a new win never replaces an unsettled
			// one.
			ClaimChipsIfAny();
			claimID = ChipMeter.instance.AddClaim(totalWin);
			hasChipsToClaim = true;
		}

		private void ClaimChipsIfAny()
		{
			if (hasChipsToClaim)
			{
				// A negative id means no usable claim was registered, so the chip display is
				// refreshed directly instead.
				if (claimID < 0)
				{
					EventManager.OnUpdateChipDisplay(true, true);
				}
				else
				{
					EventManager.OnClaimChips(claimID);
				}

				claimID = -1;
				hasChipsToClaim = false;
			}
		}

		/// <summary>
		/// Counts the displayed amount from 0 up to totalPayout over duration seconds: with 1000
		/// over 2 s, the text shows 250 after 0.5 s. The final SetText shows the exact total,
		/// because the loop can stop short of t = 1. This needs a child named "WinAmount" under
		/// WinDialogObject.
		/// </summary>
		private IEnumerator ShowWinTextOverlay(long totalPayout, float duration)
		{
			if (WinDialogObject == null)
			{
				yield break;
			}

			WinDialogObject.SetActive(true);

			GameObject _textObject = WinDialogObject.transform.Find("WinAmount").gameObject;
			_textObject.SetActive(true);

			tk2dTextMesh _winTextMesh = _textObject.GetComponent<tk2dTextMesh>();
			_winTextMesh.text = "0";

			// Shrinks the text to 1% of its scale before scaleTo animates it.
			_textObject.transform.localScale *= 0.01f;
			_textObject.transform.scaleTo(0.5f, 2.5f, false);

			long _growingTotal = 0;
			float _timeElapsed = 0f;

			while (_timeElapsed < duration)
			{
				_timeElapsed += Time.deltaTime;
				_growingTotal = (long)Mathf.Lerp(0, totalPayout, _timeElapsed / duration);
				SetText(_textObject, Util.formatNumber(_growingTotal), 1);

				yield return null;
			}

			SetText(_textObject, Util.formatNumber(totalPayout), 1);
		}

		private void HideWinDialog()
		{
			if (WinDialogObject != null)
			{
				WinDialogObject.transform.Find("WinAmount").gameObject.SetActive(false);
				WinDialogObject.SetActive(false);
			}
		}

		private void SetText(GameObject textObject, string value, float scale)
		{
			tk2dTextMesh _component = textObject.GetComponent<tk2dTextMesh>();
			// Each update also resets the mesh scale to the given factor.
			_component.scale = new Vector3(1f, 1f, 1f) * scale;
			tk2dTextMeshUtils.SetText(_component, value);
		}

		protected void PlaySoundEffect(string soundName)
		{
			SoundEventData _soundEventData = new SoundEventData();
			_soundEventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
			_soundEventData.SoundName = soundName;
			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, _soundEventData);

			// The name is recorded so StopSoundEffects can stop this sound later.
			soundsPlaying.Add(soundName);
		}

		protected void StopSoundEffects()
		{
			foreach (string _sound in soundsPlaying)
			{
				SoundEventData _soundEventData = new SoundEventData();
				_soundEventData.Handler = SoundEventData.SoundEventHandler.StopSoundEffect;
				_soundEventData.SoundName = _sound;
				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, _soundEventData);
			}

			soundsPlaying.Clear();
		}

		protected void FadeMusic(float volume)
		{
			// Saves the current volume before every fade so RestoreMusicVolume can return to it.
			savedMusicVolume = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<float>("MusicVolume", 0.0f);

			SoundEventData _soundEventData = new SoundEventData();
			_soundEventData.Handler = SoundEventData.SoundEventHandler.FadeMusic;
			_soundEventData.Volume = volume;
			_soundEventData.FadeOutDuration = 1.0f;
			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, _soundEventData);
		}

		protected void RestoreMusicVolume()
		{
			if (savedMusicVolume >= 0f)
			{
				// FadeMusic overwrites savedMusicVolume, so the -1 sentinel must be set after the
				// call, not before it.
				FadeMusic(savedMusicVolume);
				savedMusicVolume = -1f;
			}
		}

		protected void AddObjectToEpicWinClearList(GameObject objectToAdd)
		{
			if (objectToAdd != null)
			{
				objectClearList.Add(objectToAdd);
			}
		}

		public GameObject WinDialogObject { get; set; }

		public override string BundleName
		{
			get { return bundleName; }
			set { bundleName = value; }
		}

		public override string FireworksEffectPathName
		{
			get { return fireworksEffectPathName; }
			set { fireworksEffectPathName = value; }
		}

		public override float HideTextDelay
		{
			get { return hideTextDelay; }
			set { hideTextDelay = value; }
		}

		public override float UpdateChipsDelay
		{
			get { return updateChipsDelay; }
			set { updateChipsDelay = value; }
		}

		public float MinimumMusicVolume
		{
			get { return minimumMusicVolume; }
			set { minimumMusicVolume = value; }
		}

		public override string WinThresholdModelName
		{
			get { return winThresholdModelName; }
			set { winThresholdModelName = value; }
		}

		public override string TotalWinModelName
		{
			get { return totalWinModelName; }
			set { totalWinModelName = value; }
		}

		public override IEnumerator Play()
		{
			isRollingUp = false;

			GarvetraWinThresholdModelStrategy _winThresholdModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraWinThresholdModelStrategy>(WinThresholdModelName, string.Empty, true);

			GarvetraTotalWinModelStrategy _totalWinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraTotalWinModelStrategy>(TotalWinModelName, string.Empty, true);
			long _totalWin = _totalWinModel.ProcessedTotalWin;
			if (_totalWin > 0L)
			{
				AddChipsClaim(_totalWin);

				if (_winThresholdModel != null && !string.IsNullOrEmpty(_winThresholdModel.WinThreshold))
				{
					string _level = _winThresholdModel.WinThreshold;
					// Takes the two digits after "Win_": "Win_12" gives 12 - 1 = 11, which means a
					// 3.8 s roll-up and a 3.8 + 0.5 = 4.3 s wait below.
					int _levelIndex = int.Parse(_level.Substring(4,2)) - 1;

					// A level past the end of the tables logs an error and skips the celebration,
					// but the win is still claimed after the 2 s wait.
					if ((_levelIndex < rollUpLengths.Length) && (_levelIndex < soundsLengths.Length))
					{
						isRollingUp = true;
						float _rollUpTime = rollUpLengths[_levelIndex];
						float _soundTime = soundsLengths[_levelIndex];

						switch (_level)
						{
							case "Win_01":
							case "Win_02":
							case "Win_03":
							case "Win_04":
							case "Win_05":
							case "Win_06":
							case "Win_07":
							case "Win_08":
							case "Win_09":
								{
									StartCoroutine(ShowWinTextOverlay(_totalWin, _rollUpTime));
									PlaySoundEffect(_level);
									break;
								}

							case "Win_10":
							case "Win_11":
							case "Win_12":
							case "Win_13":
							case "Win_14":
							case "Win_15":
							case "Win_16":
							case "Win_17":
							case "Win_18":
							case "Win_19":
								{
									FadeMusic(MinimumMusicVolume);
									StartCoroutine(ShowWinTextOverlay(_totalWin, _rollUpTime));
									PlaySoundEffect(_level);
									break;
								}

							case "Win_20":
							case "Win_21":
							case "Win_22":
								{
									FadeMusic(MinimumMusicVolume);

									// play sound
									PlaySoundEffect("HitP1");
									// Holds back the roll-up so the HitP1 sound plays first.
									yield return new WaitForSeconds(2.4f);

									StartCoroutine(ShowWinTextOverlay(_totalWin, _rollUpTime));
									PlaySoundEffect(_level);
									break;
								}

							case "Win_23":
							case "Win_24":
								{
									// fireworks effect
									GameObject _fireworksEffectObject = null;
									// Waits for the fireworks object to be built; the object is
									// registered for ClearEpicWinEffects only when the callback
									// receives a non-null object.
									yield return GameObjectUtilities.BuildAndAnchorGameObject(BundleName, FireworksEffectPathName, (returnValue) =>
										{
											if (returnValue != null)
											{
												_fireworksEffectObject = returnValue;
												AddObjectToEpicWinClearList(_fireworksEffectObject);
											}
										}, NinePointAnchor.Location.MiddleCenter, Vector3.zero, GameObjectUtilities.LAYER.MAIN);

									FadeMusic(MinimumMusicVolume);

									//play sound
									PlaySoundEffect("Rumble");
									PlaySoundEffect("HitP2");
									yield return new WaitForSeconds(1.9f);

									StartCoroutine(ShowWinTextOverlay(_totalWin, _rollUpTime));
									PlaySoundEffect(_level);
									break;
								}
						}

						// Waits out the level's sound plus half a second, then removes the
						// fireworks and restores any music volume lowered above.
						yield return new WaitForSeconds(_soundTime + 0.5f);

						ClearEpicWinEffects();
						RestoreMusicVolume();
					}
					else
					{
						PSLog.LogError("Index out of bound! Unknown win threshold.", true, false);
					}
				}

				// Keeps the win dialog on screen for 2 s before hiding it and settling the claim.
				yield return new WaitForSeconds(2f);

				HideWinDialog();
				ClaimChipsIfAny();
			}

			isRollingUp = false;
		}

		public override void ClearEffects()
		{
			StopSoundEffects();
			RestoreMusicVolume();
			HideWinDialog();
		}

		public override void ClearEpicWinEffects()
		{
			if (objectClearList != null)
			{
				foreach (GameObject _gameobject in objectClearList)
				{
					if (_gameobject != null)
					{
						// Unity's overloaded null check above skips objects that were already
						// destroyed elsewhere.
						Object.Destroy(_gameobject);
					}
				}

				objectClearList.Clear();
			}
		}

		public override void CleanUp()
		{
			isRollingUp = false;
			ClaimChipsIfAny();
			ClearEffects();
			ClearEpicWinEffects();

			// Also stops Play and any win-text roll-up still running on this behaviour.
			StopAllCoroutines();
		}

		public override bool IsDoneRollingUp()
		{
			return !isRollingUp;
		}
	}
}
