/*
 * Highlights a qualifying symbol by running a BounceScript on its current symbol object with the
 * configured layer, scale, offset and duration. It plays the highlight sound once per instance.
 * Symbols that the overlay controller's SymbolEnabled grid marks as covered are not bounced.
 * HideHighlight only stops the sound, and Init and the overlay methods do nothing.
 */
using static GameEngine2.GameEvents;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameEngine2.Strategies
{
    internal class SymbolBounce : ASlotSymbolSubStrategy
    {
        /// <summary>
        /// Shared by every symbol this instance serves. The first bounced symbol starts the sound,
        /// and later ones do not until HideHighlight clears the flag.
        /// </summary>
        protected bool playingHighlightSound = false;

        protected float bounceLayer = 0f;
        public float BounceLayer { get { return bounceLayer; } set { bounceLayer = value; } }

        protected Vector3 bounceOffset = Vector3.zero;
        public Vector3 BounceOffset { get { return bounceOffset; } set { bounceOffset = value; } }

        protected float bounceScale = 1.5f;
        public float BounceScale { get { return bounceScale; } set { bounceScale = value; } }

        protected float bounceDuration = 5f;
        public float BounceDuration { get { return bounceDuration; } set { bounceDuration = value; } }

        /// <summary>
        /// Optional. When it is null, IsUnderOverlay reports false and every qualifying symbol
        /// bounces.
        /// </summary>
        public AOverlayControllerStrategy OverlayController { get; set; }

        protected List<string> symbolNames = new List<string>();
        public override List<string> SymbolNames
        {
            get { return symbolNames; }
            set { symbolNames = value; }
        }

        protected string highlightSoundName = string.Empty;
        public string HighlightSoundName { get { return highlightSoundName; } set { highlightSoundName = value; } }

        public SymbolBounce()
        {

        }

        public override void Init(ASlotSymbolStrategy slotSymbol)
        {
        }

        public override IEnumerator ShowSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }

        public override IEnumerator HideSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }

        public override IEnumerator ShowHighlight(ASlotSymbolStrategy slotSymbol)
        {
            GameObject symbol = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName];
            if (SymbolNames.Contains(slotSymbol.CurrentSymbolName) || SymbolNames[0] == AllSymbolsName)
            {
                // The object must be active in the hierarchy; inactive symbols are skipped and
                // play no sound.
                if (symbol.activeInHierarchy == true && IsUnderOverlay(slotSymbol) == false)
                {
                    // Reuses a BounceScript already on the object and adds one only the first
                    // time, so repeated highlights do not stack components.
                    BounceScript bounce = symbol.GetComponent<BounceScript>();
                    if (bounce == null)
                    {
                        bounce = symbol.AddComponent<BounceScript>();
                    }
                    // The float layer is truncated to an int here, so 2.7 becomes layer 2.
                    bounce.Bounce((int)BounceLayer, BounceScale, BounceOffset, BounceDuration);

                    if (HighlightSoundName != string.Empty && playingHighlightSound == false)
                    {
                        SoundEventData eventData = new SoundEventData();
                        eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                        eventData.SoundName = HighlightSoundName;
                        GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, eventData);
                        playingHighlightSound = true;
                    }
                }
            }
            yield return null;
        }

        protected bool IsUnderOverlay(ASlotSymbolStrategy slotSymbol)
        {
            if (OverlayController != null)
            {
                // Indexed by reel first, then row. True means the cell is under an overlay, which
                // suppresses the bounce.
                return OverlayController.SymbolEnabled[slotSymbol.ReelIndex][slotSymbol.RowIndex];
            }
            return false;
        }

        public override IEnumerator HideHighlight(ASlotSymbolStrategy slotSymbol)
        {
            // Stops the sound no matter which symbol is being hidden, which lets the next
            // ShowHighlight start it again.
            if (HighlightSoundName != string.Empty && playingHighlightSound == true)
            {
                SoundEventData eventData = new SoundEventData();
                eventData.Handler = SoundEventData.SoundEventHandler.StopSoundEffect;
                eventData.SoundName = HighlightSoundName;
                GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, eventData);
                playingHighlightSound = false;
            }
            yield return null;
        }
    }
}
