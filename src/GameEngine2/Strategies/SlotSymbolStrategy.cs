/*
 * Drives one reel position that can show any of a set of symbol graphics. Init builds
 * SymbolDictionary after copying in an optional template, finding, scaling and deactivating a
 * child object for each name in SymbolNames and AdditionalSymbolNames, then initialises every
 * sub-strategy and animation event with this instance. DisplaySymbol hides the previous graphic
 * and overlays, activates the new one, announces it with SYMBOL_DISPLAYED and starts the overlays.
 * ShowHighlight, HideHighlight and CleanUp fan out to sub-strategies as coroutines. Sub-strategies
 * whose GameObject name is on the configuration's ignore list are skipped for overlays, highlights
 * and remapping, but still receive Init, hide and cleanup calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Diagnostics;

namespace GameEngine2.Strategies
{
    public class SlotSymbolStrategy : ASlotSymbolStrategy
    {
        protected AViewStrategy parentStrategy;
        protected SlotSymbolConfiguration configurationData;
        protected GameObject slotSymbolObject;
        /// <summary>
        /// Read as a pair: entry 0 is a symbol name and entry 1 is the child shown in its place.
        /// </summary>
        protected List<string> symbolImageSwap = new List<string>();

        /// <summary>
        /// The zero vector means no override; any other value becomes the local scale of each found
        /// symbol child that is not in SpecificScalingIgnoreList.
        /// </summary>
        protected Vector3 specificScaling = new Vector3();
        protected List<string> specificScalingIgnoreList = new List<string>();

        /// <summary>
        /// Index into SymbolNames before remapping; -1 when nothing is shown or the shown name is
        /// not in that list.
        /// </summary>
        protected int currentSymbolIndex = -1;
        protected List<ASlotSymbolSubStrategy> subStrategies = new List<ASlotSymbolSubStrategy>();
        protected string currentSymbolName = string.Empty;
        protected Dictionary<string, GameObject> symbolDictionary = new Dictionary<string, GameObject>();
        /// <summary>
        /// -1 marks a symbol with no reel position; DisplaySymbol sends the reel pulse only when
        /// both indices are set.
        /// </summary>
        protected int reelIndex = -1;
        protected int rowIndex = -1;
        protected IList<string> symbolNames = new List<string>();
        protected List<string> additionalSymbolNames = new List<string>();
        protected bool useSymbolParentLayer;

        public Vector3 SpecificScaling
        {
            get
            {
                return specificScaling;
            }

            set
            {
                specificScaling = value;
            }
        }

        public List<string> SpecificScalingIgnoreList
        {
            get
            {
                return specificScalingIgnoreList;
            }

            set
            {
                specificScalingIgnoreList = value;
            }
        }

        public List<string> SymbolImageSwap
        {
            get
            {
                return symbolImageSwap;
            }

            set
            {
                symbolImageSwap = value;
            }
        }

        public override void Init(AViewStrategy parent)
        {
            // When the spin metadata model provides symbols by index, that list replaces
            // SymbolNames, so symbol indices follow the model's ordering.
            var modelStrategy = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GameEngine2.ModelStrategies.SpinMetaDataModelStrategy>(string.Empty, string.Empty);
            if (modelStrategy != null)
            {
                if (modelStrategy.SymbolsAtIndexPosition != null)
                {
                    this.SymbolNames = modelStrategy.SymbolsAtIndexPosition;
                }
            }

            parentStrategy = parent;

            // Additional names from the configuration are appended to any already set, not
            // substituted.
            if (ConfigurationData && ConfigurationData.AdditionalSymbolNames != null)
            {
                if (AdditionalSymbolNames != null)
                {
                    AdditionalSymbolNames.AddRange(ConfigurationData.AdditionalSymbolNames);
                }
            }

            // The template's children become direct children of the symbol object, so the loop
            // below can find them by name.
            if (ConfigurationData.SlotSymbolTemplate)
            {
                GameObject template = ConfigurationData.SlotSymbolTemplate;

                GameObject templateInstance = GameObject.Instantiate(template) as GameObject;
                templateInstance.transform.parent = slotSymbolObject.transform;
                templateInstance.transform.localPosition = Vector3.zero;
                templateInstance.transform.localRotation = Quaternion.identity;

                // Children are collected first and reparented afterwards, because moving a child
                // while enumerating its parent's transform would change the set being enumerated.
                List<Transform> childrenTransformList = new List<Transform>();

                foreach (Transform childTransform in templateInstance.transform)
                {
                    if (UseSymbolParentLayer)
                    {
                        childTransform.gameObject.layer = slotSymbolObject.layer;
                        // GetComponentsInChildren includes the child itself and all its
                        // descendants, so the whole subtree takes the symbol object's layer.
                        foreach (Transform descendantTransform in childTransform.gameObject.GetComponentsInChildren<Transform>())
                        {
                            descendantTransform.gameObject.layer = slotSymbolObject.layer;
                        }
                    }
                    childrenTransformList.Add(childTransform);
                }

                childrenTransformList.ForEach(delegate(Transform t)
                {
                    t.transform.parent = slotSymbolObject.transform;
                });

                childrenTransformList.ForEach(delegate(Transform t)
                {
                    t.transform.localRotation = Quaternion.identity;
                });


                // Only the emptied template root is destroyed; its former children now live under
                // the symbol object.
                GameObject.Destroy(templateInstance);

            }

            int i = 0;

            string symbolName = string.Empty;

            for (i = 0; i < SymbolNames.Count; ++i)
            {
                symbolName = SymbolNames[i];
                Transform child = slotSymbolObject.transform.Find(symbolName);

                // With the swap pair set, the symbol named by the first entry is backed by the
                // object named by the second, but stays keyed by its own name.
                if (SymbolImageSwap.Count > 0 && symbolName == symbolImageSwap[0])
                {
                    child = slotSymbolObject.transform.Find(symbolImageSwap[1]);
                }
                string[] transformSymbolName = GameEngine2.GE2GameManager.GetInstance().getCurrentStage().MetaData.TransformSymbolName;

                // Names listed in the stage's TransformSymbolName are allowed to lack a child, so
                // they are not logged.
                if (child == null)
                {
                    if (transformSymbolName.Contains(symbolName) == false)
                    {
                        PSLog.LogError(this, "SlotSymbolStrategy.Init: Symbol " + symbolName + " Not Found!");
                    }
                }
                else
                {
                    var skip = false;

                    // An unset SpecificScaling (all zero) leaves every child's scale alone; a
                    // value such as (1.2, 1.2, 1) rescales each found child except those on the
                    // ignore list.
                    if (specificScaling == new Vector3())
                    {
                        skip = true;
                    }

                    foreach (var item in specificScalingIgnoreList)
                    {
                        if (item == symbolName)
                        {
                            skip = true;
                        }
                    }

                    if (!skip)
                    {
                        child.localScale = specificScaling;
                    }

                    // Every symbol starts hidden and DisplaySymbol activates one at a time. Add
                    // throws on a repeated name here, whereas the additional-names loop below logs
                    // it instead.
                    child.gameObject.SetActive(false);
                    SymbolDictionary.Add(symbolName, child.gameObject);
                }
            }

            if (AdditionalSymbolNames != null)
            {
                for (i = 0; i < AdditionalSymbolNames.Count; ++i)
                {
                    symbolName = AdditionalSymbolNames[i];
                    Transform child = slotSymbolObject.transform.Find(symbolName);

                    if (child == null)
                    {
                        PSLog.LogError(this, "SlotSymbolStrategy.Init: Symbol " + symbolName + " Not Found!");
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                        // An additional name already registered from SymbolNames is logged, and
                        // the first mapping is kept.
                        if (!symbolDictionary.ContainsKey(symbolName))
                        {
                            SymbolDictionary.Add(symbolName, child.gameObject);
                        }
                        else
                        {
                            PSLog.LogError(this, "SlotSymbolStrategy.Init: Symbol " + symbolName + " Already in Dictionary, remove from list!");
                        }
                    }
                }
            }

            // Common sub-strategies are appended after any set on this symbol, so they are called
            // and remap after those.
            if (ConfigurationData && ConfigurationData.CommonSubStrategies != null)
            {
                SubStrategies.AddRange(ConfigurationData.CommonSubStrategies);
            }

            // Runs after SymbolDictionary is complete, so sub-strategies can look up symbol
            // objects during their own Init.
            foreach (var subStrategy in SubStrategies)
            {
                subStrategy.Init(this);
            }

            // The true argument includes inactive children, so events on the hidden symbol objects
            // are initialised too.
            var events = SlotSymbolObject.GetComponentsInChildren<GE2AnimateEvent>(true);
            foreach (var evt in events)
            {
                evt.Init();
                evt.SetSpinData(this);
            }
        }

        /// <summary>
        /// Unknown names are logged rather than thrown, so DisplaySymbol with a missing graphic
        /// still completes.
        /// </summary>
        protected void SetSymbolVisibility(string name, bool visible)
        {
            if (SymbolDictionary.ContainsKey(name))
            {
                SymbolDictionary[name].SetActive(visible);
            }
            else
            {
                PSLog.LogError(this, "SlotSymbolStrategy.SetSymbolVisibility: Symbol [" + name + "] Not found in SymbolDictionary!");
            }
        }

        /// <summary>
        /// Compares the sub-strategy's GameObject name with each entry of
        /// ConfigurationData.IgnoredSubStrategyNames; the first match ends the search.
        /// </summary>
        protected bool IsIgnoredSubStrategy(ASlotSymbolSubStrategy subStrategy)
        {
            bool ignore = false;

            foreach (var ignoredName in ConfigurationData.IgnoredSubStrategyNames)
            {
                string subStratName = subStrategy.gameObject.name;

                if (subStratName == ignoredName)
                {
                    ignore = true;
                    break;
                }
            }

            return ignore;
        }

        public override SlotSymbolConfiguration ConfigurationData
        {
            get
            {
                return configurationData;
            }

            set
            {
                configurationData = value;
            }
        }

        public override List<ASlotSymbolSubStrategy> SubStrategies
        {
            get
            {
                return subStrategies;
            }

            set
            {
                subStrategies = value;
            }
        }

        public override GameObject SlotSymbolObject
        {
            get
            {
                return slotSymbolObject;
            }

            set
            {
                slotSymbolObject = value;
            }
        }

        public override string CurrentSymbolName
        {
            get
            {
                return currentSymbolName;
            }

            set
            {
                currentSymbolName = value;
            }
        }

        /// <summary>
        /// Reads and writes the symbol object's transform directly, so SlotSymbolObject must be set
        /// before use.
        /// </summary>
        public override Vector3 LocalPosition
        {
            get
            {
                return slotSymbolObject.transform.localPosition;
            }

            set
            {
                slotSymbolObject.transform.localPosition = value;
            }
        }

        public override Dictionary<string, GameObject> SymbolDictionary
        {
            get
            {
                return symbolDictionary;
            }

            set
            {
                symbolDictionary = value;
            }
        }

        public override int ReelIndex
        {
            get
            {
                return reelIndex;
            }

            set
            {
                reelIndex = value;
            }
        }

        public override int RowIndex
        {
            get
            {
                return rowIndex;
            }

            set
            {
                rowIndex = value;
            }
        }

        public override AViewStrategy GetParentStrategy
        {
            get
            {
                return parentStrategy;
            }
        }

        public override System.Collections.Generic.IList<string> SymbolNames
        {
            get
            {
                return symbolNames;
            }

            set
            {
                symbolNames = value;
            }
        }

        public override List<string> AdditionalSymbolNames
        {
            get
            {
                return additionalSymbolNames;
            }

            set
            {
                additionalSymbolNames = value;
            }
        }

        public bool UseSymbolParentLayer
        {
            get
            {
                return useSymbolParentLayer;
            }

            set
            {
                useSymbolParentLayer = value;
            }
        }

        /// <summary>
        /// Hides the graphic and every overlay, ignored sub-strategies included, then resets the
        /// name to empty and the index to -1.
        /// </summary>
        public override void Clear()
        {
            if (CurrentSymbolName != string.Empty)
            {
                SetSymbolVisibility(CurrentSymbolName, false);
            }

            foreach (var subStrategy in SubStrategies)
            {
                StartCoroutine(subStrategy.HideSymbolOverlay(this));
            }

            CurrentSymbolName = string.Empty;
            currentSymbolIndex = -1;
        }

        /// <summary>
        /// The old graphic and all overlays are hidden before the new name is set, because
        /// sub-strategies read CurrentSymbolName and SymbolDictionary from this instance.
        /// </summary>
        public override void DisplaySymbol(int symbolIndex, int reelIndex = -1, int rowIndex = -1, bool showOverlays = true)
        {
            ReelIndex = reelIndex;
            RowIndex = rowIndex;

            if (reelIndex != -1 && rowIndex != -1)
            {
                GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.ArtEvent.ApplyReelPulse, new List<int>() { reelIndex, rowIndex });
            }

            if (CurrentSymbolName != string.Empty)
            {
                SetSymbolVisibility(CurrentSymbolName, false);
            }

            foreach (var subStrategy in SubStrategies)
            {
                StartCoroutine(subStrategy.HideSymbolOverlay(this));
            }

            // An out-of-range index yields an empty name, leaving the slot blank while the event
            // and overlays still run; with 10 names, for example, index 10 or -1 clears the slot.
            string symbolName = GetSymbolName(symbolIndex);
            if (symbolName != string.Empty)
            {
                currentSymbolIndex = symbolIndex;  // the index of the symbol before remapping the symbolname.  Useful for debugging
                CurrentSymbolName = symbolName;
                SetSymbolVisibility(CurrentSymbolName, true);
            }

            // Dispatched whether or not a symbol was shown, and carries this instance.
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.ArtEvent.SYMBOL_DISPLAYED, this);

            if (showOverlays)
            {
                foreach (var subStrategy in SubStrategies)
                {
                    if (IsIgnoredSubStrategy(subStrategy) == false)
                    {
                        StartCoroutine(subStrategy.ShowSymbolOverlay(this));
                    }
                }
            }
        }

        public override void DisplaySymbol(string symbolName, int reelIndex = -1, int rowIndex = -1, bool showOverlays = true)
        {
            ReelIndex = reelIndex;
            RowIndex = rowIndex;

            if (reelIndex != -1 && rowIndex != -1)
            {
                GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.ArtEvent.ApplyReelPulse, new List<int>() { reelIndex, rowIndex });
            }

            if (!string.IsNullOrEmpty(CurrentSymbolName))
            {
                SetSymbolVisibility(CurrentSymbolName, false);
            }

            foreach (var subStrategy in SubStrategies)
            {
                StartCoroutine(subStrategy.HideSymbolOverlay(this));
            }

            // The string form skips RemapSymbolName, so the name must already be a dictionary key.
            if (symbolName != string.Empty)
            {
                // IndexOf gives -1 for a name not in SymbolNames, such as one that appears only in
                // AdditionalSymbolNames.
                currentSymbolIndex = SymbolNames.IndexOf(symbolName);     // the index of the symbol before remapping the symbolname.  Useful for debugging
                CurrentSymbolName = symbolName;
                SetSymbolVisibility(CurrentSymbolName, true);
            }

            GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.ArtEvent.SYMBOL_DISPLAYED, this);

            if (showOverlays)
            {
                foreach (var subStrategy in SubStrategies)
                {
                    if (IsIgnoredSubStrategy(subStrategy) == false)
                    {
                        StartCoroutine(subStrategy.ShowSymbolOverlay(this));
                    }
                }
            }
        }

        /// <summary>
        /// Each non-ignored sub-strategy remaps the previous result in list order; if the first
        /// maps A to B and the second maps B to C, the result is C.
        /// </summary>
        public override string GetSymbolName(int symbolIndex)
        {
            string symbolName = string.Empty;

            if (SymbolNames.Count > symbolIndex && symbolIndex > -1)
            {
                symbolName = SymbolNames[symbolIndex];

                foreach (var subStrategy in SubStrategies)
                {
                    if (IsIgnoredSubStrategy(subStrategy) == false)
                    {
                        symbolName = subStrategy.RemapSymbolName(symbolName);
                    }
                }
            }

            return symbolName;
        }

        /// <summary>
        /// A non-empty State, such as the one set by AnimateLoopingSymbolSubStrategy, suppresses
        /// every sub-strategy's highlight until CleanUp clears it.
        /// </summary>
        public override void ShowHighlight()
        {
            foreach (var subStrategy in SubStrategies)
            {
                if (IsIgnoredSubStrategy(subStrategy) == false)
                {
                    if (string.IsNullOrEmpty(State))
                    {
                        StartCoroutine(subStrategy.ShowHighlight(this));
                    }
                }
            }
        }

        /// <summary>
        /// Unlike ShowHighlight, checks neither the ignore list nor State.
        /// </summary>
        public override void HideHighlight()
        {
            foreach (var subStrategy in SubStrategies)
            {
                StartCoroutine(subStrategy.HideHighlight(this));
            }
        }

        /// <summary>
        /// Every sub-strategy gets CleanUp, ignored ones included.
        /// </summary>
        public override void CleanUp()
        {
            foreach (var subStrategy in SubStrategies)
            {
                StartCoroutine(subStrategy.CleanUp(this));
            }
        }

        /// <summary>
        /// Parameters are strings parsed with invariant culture: duration (default 0), start alpha
        /// (default 0) and end alpha (default 1). For example, ["0.5", "1", "0"] fades the current
        /// graphic out over half a second.
        /// </summary>
        public override IEnumerator Fade(string[] parameters)
        {
            float duration = 0;
            if (parameters.Length > 0)
            {
                duration = float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
            }

            float startingAlpha = 0f;
            if (parameters.Length > 1)
            {
                startingAlpha = float.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);
            }

            float endingAlpha = 1f;
            if (parameters.Length > 2)
            {
                endingAlpha = float.Parse(parameters[2], System.Globalization.CultureInfo.InvariantCulture);
            }

            // A missing current graphic only traces a warning; the coroutine then ends without
            // fading.
            GameObject symbolObject = null;
            if (SymbolDictionary.ContainsKey(CurrentSymbolName))
            {
                symbolObject = SymbolDictionary[CurrentSymbolName];
            }
            else
            {
                Trace.TraceWarning("SlotSymbolStrategy: Fade - SymbolDictionary does not contain key " + CurrentSymbolName);
            }
            if (symbolObject != null)
            {
                GameObjectUtilities.SetAlpha(symbolObject, startingAlpha);
                StartCoroutine(GameObjectUtilities.Fade(symbolObject, duration, startingAlpha, endingAlpha));
                // The fade runs in its own coroutine; this wait makes the caller resume once the
                // duration has passed.
                yield return new WaitForSeconds(duration);
                // A fade to zero leaves the graphic deactivated with its alpha restored to 1, so
                // the next DisplaySymbol shows it fully opaque.
                if (endingAlpha == 0)
                {
                    GameObjectUtilities.SetAlpha(symbolObject, 1f);
                    symbolObject.SetActive(false);
                }
            }
        }
    }
}
