/*
 * Highlights a symbol by switching between two named child objects of its current symbol object.
 * ShowHighlight turns the highlight child on and the idle child off, and HideHighlight reverses
 * that. It can also enable a camera object and play a named sound through the game manager's event
 * system. A per-instance flag makes sure the sound is started once and stopped once. A symbol
 * qualifies if its current name is in SymbolNames, if the list's first entry is AllSymbolsName, or
 * if the name equals SymbolName. IgnoreHideHighlight, which can be set from string parameters,
 * turns hiding into a no-op.
 */
using static GameEngine2.GameEvents;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
    internal class SubObjectActivatorStrategy : ASlotSymbolSubStrategy
    {
        /// <summary>
        /// Set after the play event is dispatched and cleared after the stop event. Because it
        /// belongs to the instance, highlighting a second symbol before the hide does not start the
        /// sound again.
        /// </summary>
        protected bool playingHighlightSound = false;

        protected GameObject cameraObject;

        protected bool ignoreHideHighlight = false;

        protected string idleObjectName = "idle";
        public string IdleObjectName { get { return idleObjectName; } set { idleObjectName = value; } }

        protected string highlightObjectName = "highlight";
        public string HighlightObjectName { get { return highlightObjectName; } set { highlightObjectName = value; } }

        protected float highlightDuration = 1f;
        public float HighlightDuration { get { return highlightDuration; } set { highlightDuration = value; } }

        public GameObject CameraObject { get { return cameraObject; } set { cameraObject = value; } }

        protected string symbolName = string.Empty;
        public string SymbolName { get { return symbolName; } set { symbolName = value; } }

        protected string highlightSoundName = string.Empty;
        public string HighlightSoundName { get { return highlightSoundName; } set { highlightSoundName = value; } }

        public bool IgnoreHideHighlight { get { return ignoreHideHighlight; } set { ignoreHideHighlight = value; } }

        public SubObjectActivatorStrategy()
        {

        }

        public override void Init(ASlotSymbolStrategy slotSymbol)
        {
            // Starts the camera hidden so it appears only while a qualifying highlight is active.
            if (CameraObject != null)
            {
                CameraObject.SetActive(false);
            }

            // Gives the Contains and Count checks in the highlight methods a list to work on.
            if (SymbolNames == null)
            {
                SymbolNames = new List<string>();
            }
        }

        public override IEnumerator ShowHighlight(ASlotSymbolStrategy slotSymbol)
        {
            GameObject symbol = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName];

            if (SymbolNames.Contains(slotSymbol.CurrentSymbolName) ||
                (SymbolNames.Count > 0 && SymbolNames[0] == AllSymbolsName) || 
                SymbolName == slotSymbol.CurrentSymbolName)
            {
                if (symbol.activeInHierarchy)
                {
                    Transform highlightTransform = symbol.transform.Find(HighlightObjectName);
                    GameObject highlightObject = null;
                    if (highlightTransform != null)
                    {
                        highlightObject = highlightTransform.gameObject;
                    }

                    Transform idleTransform = symbol.transform.Find(IdleObjectName);
                    GameObject idleObject = null;
                    if (idleTransform != null)
                    {
                        idleObject = idleTransform.gameObject;
                    }

                    // Nothing changes unless both children exist. A symbol missing either one
                    // keeps its current look and triggers no camera or sound.
                    if (highlightObject != null && idleObject != null)
                    {
                        highlightObject.SetActive(true);
                        idleObject.SetActive(false);

                        if (CameraObject != null)
                        {
                            CameraObject.SetActive(true);
                        }

                        if (HighlightSoundName != string.Empty && playingHighlightSound == false)
                        {
                            SoundEventData eventData = new SoundEventData();
                            eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                            eventData.SoundName = HighlightSoundName;
                            GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, eventData);
                            playingHighlightSound = true;
                        }
                    }
                }
            }

            // Waits HighlightDuration seconds even when the symbol did not qualify, so a caller
            // chaining on this coroutine sees the same delay for every symbol.
            yield return new WaitForSeconds(HighlightDuration);
        }

        public override IEnumerator HideHighlight(ASlotSymbolStrategy slotSymbol)
        {
            // When set, the highlight children, the camera and the sound are all left as
            // ShowHighlight put them.
            if (IgnoreHideHighlight)
                yield break;

            GameObject symbol = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName];
            
            if (SymbolNames.Contains(slotSymbol.CurrentSymbolName) ||
                (SymbolNames.Count > 0 && SymbolNames[0] == AllSymbolsName) || 
                SymbolName == slotSymbol.CurrentSymbolName)
            {
                if (symbol.activeInHierarchy)
                {
                    Transform highlightTransform = symbol.transform.Find(HighlightObjectName);
                    GameObject highlightObject = null;
                    if (highlightTransform != null)
                    {
                        highlightObject = highlightTransform.gameObject;
                    }

                    Transform idleTransform = symbol.transform.Find(IdleObjectName);
                    GameObject idleObject = null;
                    if (idleTransform != null)
                    {
                        idleObject = idleTransform.gameObject;
                    }

                    // Unlike ShowHighlight, each child is restored on its own, so a symbol with
                    // only one of the two still gets that one reset.
                    if (highlightObject != null)
                    {
                        highlightObject.SetActive(false);
                    }

                    if (idleObject != null)
                    {
                        idleObject.SetActive(true);
                    }

                    if (CameraObject != null)
                    {
                        CameraObject.SetActive(false);
                    }
                }
            }
        
            // Runs outside the symbol checks, so hiding any symbol stops a sound that was started
            // while highlighting another one.
            if (HighlightSoundName != string.Empty && playingHighlightSound == true)
            {
                SoundEventData eventData = new SoundEventData();
                eventData.Handler = SoundEventData.SoundEventHandler.StopSoundEffect;
                eventData.SoundName = HighlightSoundName;
                GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, eventData);
                playingHighlightSound = false;
            }

            yield return null;
        }

        public void SetIgnoreHideHighlight(string[] parameters)
        {
            if (parameters.Length > 0)
            {
                // Exact, case-sensitive match. "true" enables ignoring, while anything else, such
                // as "True" or "1", disables it. An empty array leaves the flag unchanged.
                ignoreHideHighlight = parameters[0] == "true";    
            }
        }
    }
}
