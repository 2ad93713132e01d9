/*
 * Passes game events on to a sound manager singleton, turning symbolic sound names into data
 * looked up in the current stage's sound list metadata. Init caches marked entries, subscribes to
 * the destroy and sound events, and seeds the MusicVolume model value. Handle_SOUND_EVENT packs
 * fields of a SoundEventData into a six-slot string array and calls the matching method. Each
 * method parses its slots by position with the invariant culture and uses defaults when the array
 * is short. Music switches keep the model's MusicVolume and the current loop name in step, and
 * OnDestroy unregisters the handlers unless the application is quitting.
 */
using GameEngine2;
using static GameEngine2.GameEvents;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace GameEngine2.Strategies
{
    public class SoundManagerAdapterStrategy : ASoundManagerAdapterStrategy
    {
        /// <summary>
        /// Name of the music started by SwitchMusicLoop; SwitchMusic and StopMusic reset it to
        /// empty so that the same loop can be started again.
        /// </summary>
        protected string currentMusicLoopName = string.Empty;
        #region Constructor
        public SoundManagerAdapterStrategy()
        {
        }
        #endregion

        #region IViewStrategy implementation
        public override void Init()
        {
            // Each sound list entry maps a name to a string list. Slot 0 and the concatenation of
            // slots 1 and 2 are passed to the sound manager, and slot 3 equal to "cache" marks
            // entries to cache up front.
            Dictionary<string, List<string>> SoundData = GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList;
            for(int ns = 0; ns < SoundData.Count; ns++)
            {
                KeyValuePair<string, List<string>> dt = SoundData.ElementAt(ns);
                List<string> DataList = dt.Value;

                // Slot 3 is read for every entry, so each list needs at least four slots.
                if(DataList[3] == "cache")
                {
                    SoundManager.GetInstance().CacheSoundEffect( DataList[0], DataList[1]+DataList[2], null);
                }
            }

            GE2GameManager.GetInstance().Events.RegisterEvent( CoreEvents.ON_DESTROY, Handle_ON_DESTROY );
			GE2GameManager.GetInstance().Events.RegisterEvent( CoreEvents.SOUND_EVENT, Handle_SOUND_EVENT );
			// Sets the starting music volume in the shared model; SwitchMusic and SwitchMusicLoop
			// overwrite it with the volume they use.
			GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<float>("MusicVolume",0.5f);

        }

        public void OnDestroy()
        {
            // Unregisters only while the application is not quitting; during quit the game manager
            // instance is not asked for.
            if (!GE2GameManager.isApplicationQuitting)
            {
                GE2GameManager.GetInstance().Events.UnRegisterAll(this);
            }
        }

        protected void Handle_ON_DESTROY(object eventData)
        {
            // Music stops whenever the core ON_DESTROY event fires.
            SoundManager.GetInstance().StopMusic();
        }
		
		protected void Handle_SOUND_EVENT(object eventData)
        {
			// Event data that is not a SoundEventData is logged as an error and ignored.
			var sed = eventData as SoundEventData;
			if(sed == null)
			{
				PSLog.LogError("Event SOUND_EVENT Requires eventData in the form of a SoundEventData",true);
				return;
			}

			// Every handler receives this six-slot array, so its Length checks pass on the event
			// path, and defaults apply only to direct callers that pass shorter arrays.
			var tArr = new string[6]; // place to store temp params for strategy calls
			switch(sed.Handler)
			{
			case SoundEventData.SoundEventHandler.PlaySoundEffect:
				tArr[0] = sed.SoundName;
				tArr[1] = sed.Volume.ToString(System.Globalization.CultureInfo.InvariantCulture);
				tArr[2] = sed.AfterDelay.ToString(System.Globalization.CultureInfo.InvariantCulture);
				// Booleans are lowercased because the handlers compare against "true", while
				// bool.ToString gives "True".
				tArr[3] = sed.Replace.ToString().ToLower();
				tArr[4] = sed.ProvideSource.ToString().ToLower();
				tArr[5] = sed.ProvidedSourceTag.ToLower();
				PlaySoundEffect(tArr);
				break;
			case SoundEventData.SoundEventHandler.LoopSoundEffect:
				tArr[0] = sed.SoundName;
				tArr[1] = sed.Volume.ToString(System.Globalization.CultureInfo.InvariantCulture);
				tArr[2] = sed.AfterDelay.ToString(System.Globalization.CultureInfo.InvariantCulture);
				tArr[3] = sed.Replace.ToString().ToLower();
				tArr[4] = sed.ProvideSource.ToString().ToLower();
				// The tag at index 5 is passed on so a looped sound can use a provided source.
				tArr[5] = sed.ProvidedSourceTag == null ? null : sed.ProvidedSourceTag.ToLower();
				LoopSoundEffect(tArr);
				break;
			case SoundEventData.SoundEventHandler.PauseAllSoundEffects:
				PauseAllSoundEffects();
				break;
			case SoundEventData.SoundEventHandler.ResumeAllSoundEffects:
				ResumeAllSoundEffects();
				break;
			case SoundEventData.SoundEventHandler.StopSoundEffect:
				tArr[0] = sed.SoundName;
				StopSoundEffect(tArr);
				break;
			case SoundEventData.SoundEventHandler.StopLoopingSoundEffect:
				tArr[0] = sed.SoundName;
				StopLoopingSoundEffect(tArr);
				break;
			case SoundEventData.SoundEventHandler.StopAllLoopingSoundEffects:
				StopAllLoopingSoundEffects();
				break;
			case SoundEventData.SoundEventHandler.SwitchMusic:
				tArr[0] = sed.SoundName;
				tArr[1] = sed.Volume.ToString(System.Globalization.CultureInfo.InvariantCulture);
				tArr[2] = sed.AfterDelay.ToString(System.Globalization.CultureInfo.InvariantCulture);
				tArr[3] = sed.FadeInDuration.ToString(System.Globalization.CultureInfo.InvariantCulture);
				SwitchMusic(tArr);
				break;
            case SoundEventData.SoundEventHandler.SwitchMusicLoop:
                tArr[0] = sed.SoundName;
                tArr[1] = sed.Volume.ToString(System.Globalization.CultureInfo.InvariantCulture);
                tArr[2] = sed.AfterDelay.ToString(System.Globalization.CultureInfo.InvariantCulture);
                tArr[3] = sed.FadeInDuration.ToString(System.Globalization.CultureInfo.InvariantCulture);
                SwitchMusicLoop(tArr);
                break;

			case SoundEventData.SoundEventHandler.PlayMusic:
				// PlayMusic and PlayMusicOnce take the delay and fade-in in slots 0 and 1, not in
				// the slot layout used by the sound effects.
				tArr[0] = sed.AfterDelay.ToString(System.Globalization.CultureInfo.InvariantCulture);
				tArr[1] = sed.FadeInDuration.ToString(System.Globalization.CultureInfo.InvariantCulture);
				PlayMusic(tArr);
				break;
			case SoundEventData.SoundEventHandler.PlayMusicOnce:
				tArr[0] = sed.AfterDelay.ToString(System.Globalization.CultureInfo.InvariantCulture);
				tArr[1] = sed.FadeInDuration.ToString(System.Globalization.CultureInfo.InvariantCulture);
				PlayMusicOnce(tArr);
				break;
			case SoundEventData.SoundEventHandler.ClearMusicName:
				ClearMusicName();
				break;
			case SoundEventData.SoundEventHandler.StopMusic:
				StopMusic();
				break;
			case SoundEventData.SoundEventHandler.PauseMusic:
				PauseMusic();
				break;
			case SoundEventData.SoundEventHandler.ResumeMusic:
				ResumeMusic();
				break;
			case SoundEventData.SoundEventHandler.FadeMusic:
				tArr[0] = sed.Volume.ToString(System.Globalization.CultureInfo.InvariantCulture);
				tArr[1] = sed.FadeOutDuration.ToString(System.Globalization.CultureInfo.InvariantCulture);
				FadeMusic(tArr);
				break;
			case SoundEventData.SoundEventHandler.ToggleMusic:
				ToggleMusic();
				break;
			case SoundEventData.SoundEventHandler.PanStereo:
                tArr[0] = sed.PanValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
				// PanStereo reads its tag from slot 5, the same slot the sound-effect handlers use
				// for the provided source tag.
				tArr[5] = sed.ProvidedSourceTag.ToLower();
                PanStereo(tArr);
                break;
			}
        }
		
		protected void OnDispatchEvent( string eventName, object eventData )
		{
		}
		
        /// <summary>
        /// Plays a sound list entry with parameters name, volume, delay, replace flag,
        /// provide-source flag and source tag; e.g. ["hit","0.8","1","false","true","speaker"]
        /// plays hit at volume 0.8 after a delay of 1 on the AudioSource of the object tagged
        /// speaker.
        /// </summary>
        public override void PlaySoundEffect(string[] parameters)
		{
			var soundName = parameters[0];
			float volume = 0.5f;
			float wait = 0.0f;
			bool replace = true;
            bool ProvideSource = false;
            AudioSource pAs = null;



            if (parameters.Length > 1)
			{
				// float.Parse uses the invariant culture, matching the ToString used by
				// Handle_SOUND_EVENT.
				volume = float.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if (parameters.Length > 2)
			{
				wait = float.Parse(parameters[2], System.Globalization.CultureInfo.InvariantCulture);
			}

			if (parameters.Length > 3)
			{
				// Any value other than exactly "true" turns replace off.
				replace = parameters[3] == "true";
			}

            // The source slots are read only when all six are present. A tag that matches no
            // object stops the call without playing, while an object without an AudioSource leaves
            // pAs null.
            if (parameters.Length > 5)
            {
                ProvideSource = parameters[4] == "true";
                string g_tag = parameters[5];
                if (ProvideSource && !String.IsNullOrEmpty(g_tag))
                {
                    GameObject g = TagComponent.GetObjectByTag(g_tag);
                    if (g == null)
                    {
                        PSLog.LogError("Could not find Game Object with tag '" + g_tag + "'", true);
                        return;
                    }
                    pAs = g.GetComponent<AudioSource>();
                }
            }

			// Names missing from the current stage's sound list only produce a warning.
			if( GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList.ContainsKey(soundName) )
			{
				List<string> tData = GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList[soundName];
				SoundManager.GetInstance().PlaySoundEffect( tData[0], tData[1]+tData[2], volume, wait, false, replace, pAs);
			}
			else
			{
				PSLog.LogWarning("Sound: ["+soundName+"] Not Found in soundlist");
			}
		}
		
		/// <summary>
		/// Uses the same parameter layout and source lookup as PlaySoundEffect.
		/// </summary>
		public override void LoopSoundEffect(string[] parameters)
		{			
			var soundName = parameters[0];
			float volume = 0.5f;
			float wait = 0.0f;
			bool replace = true;
            bool ProvideSource = false;
            AudioSource pAs = null;

            if (parameters.Length > 1)
			{
				volume= float.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if (parameters.Length > 2)
			{
				wait= float.Parse(parameters[2], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if (parameters.Length > 3)
			{
				replace = parameters[3] == "true";
			}

            if (parameters.Length > 5)
            {
                ProvideSource = parameters[4] == "true";
                string g_tag = parameters[5];
                if (ProvideSource && !String.IsNullOrEmpty(g_tag))
                {
                    GameObject g = TagComponent.GetObjectByTag(g_tag);
                    if (g == null)
                    {
                        PSLog.LogError("Could not find Game Object with tag '" + g_tag + "'", true);
                        return;
                    }
                    pAs = g.GetComponent<AudioSource>();
                }
            }
			
			if( GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList.ContainsKey(soundName) )
			{
				List<string> tData = GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList[soundName];
				// Identical to PlaySoundEffect's call except that true is passed where
				// PlaySoundEffect passes false.
				SoundManager.GetInstance().PlaySoundEffect( tData[0], tData[1]+tData[2], volume, wait, true, replace, pAs);
			}
			else
			{
				PSLog.LogWarning("Sound: ["+soundName+"] Not Found in soundlist");
			}
		}
		
		/// <summary>
		/// These pass-throughs need no parameters and no sound list lookup.
		/// </summary>
		public override void PauseAllSoundEffects()
		{
			SoundManager.GetInstance().PauseAllSoundEffects();
		}
		
		public override void ResumeAllSoundEffects()
		{
			SoundManager.GetInstance().ResumeAllSoundEffects();
		}
		
		public override void StopAllSoundEffects()
		{
			SoundManager.GetInstance().StopAllSoundEffects();
		}
		
		public override void StopSoundEffect(string[] soundName)
		{
			if( GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList.ContainsKey(soundName[0]) )
			{
				List<string> tData = GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList[soundName[0]];
				// Stops by slot 2 of the entry alone, not by the concatenated value used when
				// playing.
				SoundManager.GetInstance().StopSoundEffect(tData[2]);
			}
			else
			{
				PSLog.LogWarning("Sound: ["+soundName[0]+"] Not Found in soundlist");
			}
		}
		
		public override void StopLoopingSoundEffect(string[] soundName)
		{
			if( GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList.ContainsKey(soundName[0]) )
			{
				List<string> tData = GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList[soundName[0]];
				// Looping sounds are likewise stopped by slot 2 of the entry.
				SoundManager.GetInstance().StopLoopingSoundEffect(tData[2]);
			}
			else
			{
				PSLog.LogWarning("Sound: ["+soundName[0]+"] Not Found in soundlist");
			}
		}
		
		public override void StopAllLoopingSoundEffects()
		{
			SoundManager.GetInstance().StopAllLoopingSoundEffects();
		}
		
		/// <summary>
		/// Parameters are name, volume, delay and fade-in; e.g. ["theme","0.3","0","2"] switches to
		/// theme at 0.3 with a fade-in of 2 and stores 0.3 as MusicVolume.
		/// </summary>
		public override void SwitchMusic(string[] parameters)
		{
			var soundName = parameters[0];
			float volume = 0.5f;
			float wait = 0.0f;
			float fadein = 0.0f;
			
			if (parameters.Length > 1)
			{
				volume= float.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if (parameters.Length > 2)
			{
				wait= float.Parse(parameters[2], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if (parameters.Length > 3)
			{
				fadein= float.Parse(parameters[3], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			
			if( GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList.ContainsKey(soundName) )
			{
				List<string> tData = GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList[soundName];
				SoundManager.GetInstance().SwitchMusic( tData[0], tData[1]+tData[2], volume, wait, fadein );
				// Cleared so that a later SwitchMusicLoop with the previous loop name is not
				// skipped.
				currentMusicLoopName = string.Empty;
				GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<float>("MusicVolume",volume);
			}
			else
			{
				PSLog.LogWarning("Sound: ["+soundName+"] Not Found in soundlist");
			}
		}

        public override void SwitchMusicLoop(string[] parameters)
        {
            var soundName = parameters[0];
            // A request for the loop already recorded returns at once, before any parsing or
            // lookup, so the music is not restarted.
            if (currentMusicLoopName == soundName) return;
            float volume = 0.5f;
            float wait = 0.0f;
            float fadein = 0.0f;

            if (parameters.Length > 1)
            {
                volume = float.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);
            }

            if (parameters.Length > 2)
            {
                wait = float.Parse(parameters[2], System.Globalization.CultureInfo.InvariantCulture);
            }

            if (parameters.Length > 3)
            {
                fadein = float.Parse(parameters[3], System.Globalization.CultureInfo.InvariantCulture);
            }


            if (GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList.ContainsKey(soundName))
            {
                List<string> tData = GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList[soundName];
                // The extra true argument is what distinguishes this call from SwitchMusic's.
                SoundManager.GetInstance().SwitchMusic(tData[0], tData[1] + tData[2], volume, wait, fadein,true);
                GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<float>("MusicVolume", volume);
                // Recorded only after a successful lookup, so an unknown name never blocks a later
                // request.
                currentMusicLoopName = soundName;
            }
            else
            {
                PSLog.LogWarning("Sound: [" + soundName + "] Not Found in soundlist");
            }
        }
		
		/// <summary>
		/// Delay and fade-in are the only inputs, and no sound name is passed to the sound manager
		/// here.
		/// </summary>
		public override void PlayMusic(string[] parameters)
		{
			float wait = 0.0f;
			float fadein = 0.0f;
			
			if (parameters.Length > 0)
			{
				wait= float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if (parameters.Length > 1)
			{
				fadein= float.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			SoundManager.GetInstance().PlayMusic(wait, fadein);
		}
		
		public override void PlayMusicOnce(string[] parameters)
		{
			float wait = 0.0f;
			float fadein = 0.0f;
			
			if (parameters.Length > 0)
			{
				wait= float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if (parameters.Length > 1)
			{
				fadein= float.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			SoundManager.GetInstance().PlayMusicOnce(wait, fadein);
		}
		
		public override void ClearMusicName()
		{
			SoundManager.GetInstance().ClearMusicName();
		}
		
		public override void StopMusic()
		{
            // Reset first so the next SwitchMusicLoop starts its loop even if it matches the one
            // just stopped.
            currentMusicLoopName = string.Empty;
			SoundManager.GetInstance().StopMusic();
		}
		
		public override void PauseMusic()
		{
			SoundManager.GetInstance().PauseMusic();
		}
		
		public override void ResumeMusic()
		{
			SoundManager.GetInstance().ResumeMusic();
		}
		
		public override void FadeMusic(string[] parameters)
		{
			// The target volume defaults to 0.5 and the fade-out to zero when slots are missing.
			float targetVolume = 0.5f;
			float fadeOut = 0.0f;
			
			if (parameters.Length > 0)
			{
				targetVolume= float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if (parameters.Length > 1)
			{
				fadeOut= float.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			SoundManager.GetInstance().FadeMusic(targetVolume, fadeOut);
		}
		
		public override void ToggleMusic()
		{
			SoundManager.GetInstance().ToggleMusic();
		}

        /// <summary>
        /// Sets the stereo pan on the AudioSource of a tagged object, taking the pan value from
        /// slot 0 and the tag from slot 5.
        /// </summary>
        public override void PanStereo(string[] parameters)
        {
            float panVal = 0.0f;
			string g_tag = null;
			AudioSource pAs = null;
			
			if (parameters.Length > 0)
            {
                panVal = float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
            }

            // A tag is required: fewer than six slots logs an error and returns, and an empty tag
            // or a tagged object without an AudioSource is reported by the null check below.
            if (parameters.Length > 5)
            {
                g_tag = parameters[5];
                if (!String.IsNullOrEmpty(g_tag))
                {
					GameObject g = TagComponent.GetObjectByTag(g_tag);
					if(g == null)
					{
						PSLog.LogError("Could not find Game Object with tag '"+g_tag+"'", true);
						return;
					}
					pAs = g.GetComponent<AudioSource>();
                }
            }
			else
			{
				PSLog.LogError("SoundEventHandler 'PanStereo' requires tag of a GameObject with an Audio Source component.", true);
				return;
			}
			
			if(pAs == null)
			{
				PSLog.LogError("Could not pan stereo. GameObject tagged '"+g_tag+"' has no Audio Source component.", true);
				return;
			}
            // Unity's panStereo runs from -1 (left) to 1 (right); the parsed value is assigned as
            // it is.
            pAs.panStereo = panVal;
        }
        #endregion
    }
}
