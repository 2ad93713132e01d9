/*
 * Declares the abstract sound-manager adapter and the SoundEventData payload that strategies send
 * on SOUND_EVENT to request sound actions. Every SoundEventHandler value has an abstract method of
 * the same name on the adapter. Most of those methods take a string[] of arguments, and the rest
 * take none.
 */
using UnityEngine;

using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies {
    /// <summary>
    /// A concrete adapter must implement every member below, because each one is abstract.
    /// </summary>
    public abstract class ASoundManagerAdapterStrategy : AViewStrategy {
        /// <summary>
        /// Init takes no arguments, unlike most members.
        /// </summary>
        public abstract void Init();

        public abstract void PlaySoundEffect(string[] parameters);
        public abstract void LoopSoundEffect(string[] parameters);

        public abstract void PauseAllSoundEffects();
        public abstract void ResumeAllSoundEffects();
        public abstract void StopAllSoundEffects();

        /// <summary>
        /// The parameter is named soundName but is a string[], the same shape as the other argument
        /// lists.
        /// </summary>
        public abstract void StopSoundEffect(string[] soundName);
        public abstract void StopLoopingSoundEffect(string[] soundName);

        public abstract void StopAllLoopingSoundEffects();

        public abstract void SwitchMusic(string[] parameters);
        public abstract void SwitchMusicLoop(string[] parameters);

        public abstract void PlayMusic(string[] parameters);
        public abstract void PlayMusicOnce(string[] parameters);
        public abstract void ClearMusicName();
        public abstract void StopMusic();
        public abstract void PauseMusic();
        public abstract void ResumeMusic();
        public abstract void FadeMusic(string[] parameters);

        public abstract void ToggleMusic();

        public abstract void PanStereo(string[] parameters);
    }

    /// <summary>
    /// Sound event payload sent on SOUND_EVENT. Handler picks the action and the other
    /// fields act as arguments, not all of them used by each handler.
    /// </summary>
    public class SoundEventData {
        /// <summary>
        /// The names match the adapter's abstract methods one for one, from PlaySoundEffect to
        /// PanStereo.
        /// </summary>
        public enum SoundEventHandler {
            PlaySoundEffect,
            LoopSoundEffect,
            PauseAllSoundEffects,
            ResumeAllSoundEffects,
            StopAllSoundEffects,
            StopSoundEffect,
            StopLoopingSoundEffect,
            StopAllLoopingSoundEffects,
            SwitchMusic,
            SwitchMusicLoop,
            PlayMusic,
            PlayMusicOnce,
            ClearMusicName,
            StopMusic,
            PauseMusic,
            ResumeMusic,
            FadeMusic,
            ToggleMusic,
            PanStereo,
        }

        public SoundEventData.SoundEventHandler Handler;
        /// <summary>
        /// A new payload starts at half volume unless the sender sets Volume.
        /// </summary>
        public float Volume = 0.5f;
        public float AfterDelay = 0.0f;
        public float FadeInDuration = 0.0f;
        public float FadeOutDuration = 0.0f;
        public float PanValue = 0.0f;

        /// <summary>
        /// The default is empty, so a handler that needs a name gets an empty one unless the sender
        /// fills it in.
        /// </summary>
        public string SoundName = string.Empty;
        public bool Replace = true;

        public bool ProvideSource = false;
        public string ProvidedSourceTag = string.Empty;

        /// <summary>
        /// Handler is left at its default, which is the first enum value, PlaySoundEffect.
        /// </summary>
        public SoundEventData() {
        }

        /// <summary>
        /// Sets only Handler and SoundName; every other field keeps its default.
        /// </summary>
        public SoundEventData(SoundEventData.SoundEventHandler handler, string soundName) {
            this.Handler = handler;
            this.SoundName = soundName;
        }
    }
}
