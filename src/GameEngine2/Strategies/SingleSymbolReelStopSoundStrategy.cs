/*
 * Defines the landing-strategy contract and an implementation for it. When a reel lands, the
 * implementation checks that every listed name matches at least one visible symbol. If so, it
 * builds an effect prefab under the reel, moves it to the reel's center and plays an optional
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public abstract class AReelLandingStrategy : AViewStrategy
    {
        virtual public List<string> SymbolNames { get; set; }
        public abstract void OnLand(ASlotReelStrategy slotReel);
        public abstract void Reset();
    }

    public class LandingEffectStrategy : AReelLandingStrategy
    {
        protected List<string> symbolNames = new List<string>();
        protected string soundEffect = string.Empty;
        protected string effectPathName = string.Empty;
        protected string bundleName = "_games/commonkonami";


        public LandingEffectStrategy()
        {
        }

        public string SoundEffect
        {
            get { return soundEffect; }
            set { soundEffect = value; }
        }

        override public List<string> SymbolNames
        {
            get { return symbolNames; }
            set { symbolNames = value; }
        }

        public string EffectPathName
        {
            get { return effectPathName; }
            set { effectPathName = value; }
        }

        public string BundleName
        {
            get { return bundleName; }
            set { bundleName = value; }
        }

        public override void OnLand(ASlotReelStrategy slotReel)
        {
            int symbolsFound = 0;

            // Substring match. The break counts each name at most once, so with names "Wild" and
            // "Bonus" both showing, the count is 2. An empty name list gives 0 == 0, so the effect
            // is built.
            for (int i = 0; i < symbolNames.Count; i++)
            {
                foreach (ASlotSymbolStrategy symbolStrategy in slotReel.VisibleSymbols())
                {
                    if (symbolStrategy.CurrentSymbolName.Contains(symbolNames[i]))
                    {
                        symbolsFound++;
                        break;
                    }
                }
            }
            if (symbolsFound == symbolNames.Count)
            {
                GameObject Effect = null;

                // The effect's world position and the sound are set inside the callback, only
                // after the prefab is returned.
                GameEngine2.GameObjectUtilities.BuildGameObject(bundleName, EffectPathName, (returnValue) =>
                {
                    Effect = returnValue;
                    Effect.transform.position = slotReel.CenterPosition;
                    PlaySoundEffect(soundEffect);
                }, slotReel.gameObject, Vector3.zero, GameEngine2.GameObjectUtilities.LAYER.COMMON);

            }
        }

        /// <summary>
        /// Keeps no per-spin state, so there is nothing to reset.
        /// </summary>
        public override void Reset()
        {

        }

        protected void PlaySoundEffect(string soundName)
        {
            // An empty sound name dispatches nothing.
            if (soundName != string.Empty)
            {
                SoundEventData eventData = new SoundEventData();
                eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                eventData.SoundName = soundName;
                GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, eventData);
            }
        }
    }
}
