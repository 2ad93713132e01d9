/*
 * Plays sounds when one target symbol is highlighted. ShowHighlight plays AnimateSound1 when the
 * symbol's current name equals TargetSymbol. HideHighlight stops AnimateSound1 and plays
 * AnimateSound2 for the same match. Sound names are resolved through the current stage's
 * SoundList, and the overlay hooks do nothing but yield a frame. Each highlight call also stores
 * the passed symbol in SlotSymbol, replacing the one from Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public class SymbolSoundSubStrategy : ASlotSymbolSubStrategy
    {
        public ASlotSymbolStrategy SlotSymbol { get; set; }
        public string TargetSymbol { get; set; }       
        public string AnimateSound1 { get; set; }
        public string AnimateSound2 { get; set; }
        

        public void PlaySoundEffect(string soundName)
        {
            // Volume and pan are fixed for every sound played here.
            float Volume = 0.5f;
            float pan = 0f;
            bool loop = true;

            // An unknown sound name logs a warning instead of throwing.
            if (GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList.ContainsKey(soundName))
            {
                // The SoundList entry must hold at least three strings. Element 0 is passed first
                // and elements 1 and 2 are joined for the second argument; StopSoundEffect uses
                // element 2 alone.
                List<string> sound = GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList[soundName];
                SoundManager.GetInstance().PlaySoundEffect(sound[0], sound[1] + sound[2], Volume, pan, false, loop);
            }
            else
                PSLog.LogWarning("Sound: [" + soundName + "] Not Found in soundlist");
        }

        public void StopSoundEffect(string soundName)
        {
            if (GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList.ContainsKey(soundName))
            {
                List<string> sound = GE2GameManager.GetInstance().getCurrentStage().MetaData.SoundList[soundName];
                SoundManager.GetInstance().StopSoundEffect(sound[2]);
            }
            else
                PSLog.LogWarning("Sound: [" + soundName + "] Not Found in soundlist");

        }

        #region AViewStrategy implementation

        public override void Init(ASlotSymbolStrategy slotSymbolStrategy)
        {
            this.SlotSymbol = slotSymbolStrategy;

        }

        /// <summary>
        /// Overlays need no sound, so both overlay hooks only yield one frame.
        /// </summary>
        public override System.Collections.IEnumerator ShowSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }
        public override System.Collections.IEnumerator HideSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {           
            yield return null;
        }        
        public override System.Collections.IEnumerator ShowHighlight(ASlotSymbolStrategy slotSymbol)
        {
            this.SlotSymbol = slotSymbol;

            // All three conditions are needed: a target is set, the names match exactly, and a
            // first sound exists.
            if (!string.IsNullOrEmpty(this.TargetSymbol) && this.SlotSymbol.CurrentSymbolName == this.TargetSymbol && !string.IsNullOrEmpty(this.AnimateSound1))
            {                
                this.PlaySoundEffect(this.AnimateSound1);
            }

            yield return null;
        }
        public override System.Collections.IEnumerator HideHighlight(ASlotSymbolStrategy slotSymbol)
        {
            this.SlotSymbol = slotSymbol;

            // This acts only when AnimateSound2 is set. Without it, AnimateSound1 is left in
            // whatever state ShowHighlight put it.
            if (!string.IsNullOrEmpty(this.TargetSymbol) && this.SlotSymbol.CurrentSymbolName == this.TargetSymbol && !string.IsNullOrEmpty(this.AnimateSound2))
            {
                if (!string.IsNullOrEmpty(this.AnimateSound1))
                    this.StopSoundEffect(this.AnimateSound1);
                this.PlaySoundEffect(this.AnimateSound2);
            }

            yield return null;
        } 

        #endregion
    }
}
