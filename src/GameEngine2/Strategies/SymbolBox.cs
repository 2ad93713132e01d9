/*
 * Draws a box around a qualifying symbol by cloning a prefab loaded from an asset bundle. The
 * prefab is loaded lazily on the first ShowHighlight or HideHighlight and kept inactive as a
 * template in baseBoxObject. It is cloned once per slot symbol as a child named BoxName, placed at
 * Offset. Show and hide look the clone up by name, create it first if the symbol has none, and
 * then toggle it. Only showing checks the symbol's name against SymbolNames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameEngine2.Strategies
{
    internal class SymbolBox : ASlotSymbolSubStrategy
    {
        protected GameObject baseBoxObject;
        
        protected string boxName = "SymbolBox";
        public string BoxName { get { return boxName; } set { boxName = value; } }

        protected Vector3 offset = new Vector3(0f, 0f, -100f);
        public Vector3 Offset { get { return offset; } set { offset = value; } }

        /// <summary>
        /// isBoxLoaded becomes true after the first successful clone and is shared by all symbols.
        /// isBoxLoading marks that the template load has started, so the load is requested only
        /// once.
        /// </summary>
        protected bool isBoxLoaded = false;
        protected bool isBoxLoading = false;

        protected List<string> symbolNames = new List<string>();
        public override List<string> SymbolNames
        {
            get { return symbolNames; }
            set { symbolNames = value; }
        }

        protected string paylineBoxBundle = "main";
        public string PaylineBoxBundle
        {
            get { return paylineBoxBundle; }
            set { paylineBoxBundle = value; }
        }

        protected string paylineBoxAsset = "prefabs/GameEngine2/PaylineBoxGeneric";
        public string PaylineBoxAsset
        {
            get { return paylineBoxAsset; }
            set { paylineBoxAsset = value; }
        }

        protected Color paylineBoxColor;
        public Color PaylineBoxColor
        {
            get { return paylineBoxColor; }
            set { paylineBoxColor = value; }
        }


        public SymbolBox()
        {

        }

        public override void Init(ASlotSymbolStrategy slotSymbol)
        {
          
        }

        protected IEnumerator initilizeInternal(ASlotSymbolStrategy slotSymbol)
        {
            GameObject boxObject = null;
            // A call that arrives while the load is still in progress skips it and finds no
            // template. It makes no clone and leaves isBoxLoaded unchanged.
            if (baseBoxObject == null && !isBoxLoading)
            {
                isBoxLoading = true;
                // Waits for the bundle build to finish; the callback stores the result only when
                // it is non-null.
                yield return GameObjectUtilities.BuildGameObject(PaylineBoxBundle, paylineBoxAsset, (returnValue) =>
                    {
                        if (returnValue != null)
                        {
                            baseBoxObject = returnValue;
                        }
                    }, null, default(Vector3), GameObjectUtilities.LAYER.INVISIBLE);
            }
            if (baseBoxObject != null)
            {
                // The template is briefly activated so the clone is created from an active object.
                // Both are then deactivated, which leaves the box hidden until ShowHighlight
                // enables it.
                baseBoxObject.SetActive(true);
                boxObject = (GameObject)UnityEngine.GameObject.Instantiate(baseBoxObject);
                if (boxObject == null)
                {
                    isBoxLoaded = false;
                    yield break;
                }
                isBoxLoaded = true;
                // Parenting the clone to the slot symbol object is what lets later
                // FindChild(BoxName) calls find it.
                boxObject.transform.parent = slotSymbol.SlotSymbolObject.transform;
                boxObject.transform.localPosition = offset;
                boxObject.name = BoxName;
                baseBoxObject.SetActive(false);
                boxObject.SetActive(false);

            }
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
            // Only the first caller loads the template; if loading fails, it logs a warning and
            // shows nothing.
            if (isBoxLoaded == false)
            {

                yield return StartCoroutine(initilizeInternal(slotSymbol));

                if (!isBoxLoaded)
                {
                    PSLog.LogWarning("SymbolBox.cs - Box Prefab could not be loaded in time to display");
                    yield break;
                }
            }

            GameObject boxObject = null;
            Transform boxTransform = slotSymbol.SlotSymbolObject.transform.FindChild(BoxName);

            if (boxTransform != null)
            {
                boxObject = boxTransform.gameObject;
            }
            else
            {
                // Reached when the box is loaded but this symbol has no clone yet, because
                // isBoxLoaded covers all symbols rather than each one.
                yield return StartCoroutine(initilizeInternal(slotSymbol));
                boxTransform = slotSymbol.SlotSymbolObject.transform.FindChild(BoxName);
                
                if (boxTransform == null)
                {
                    PSLog.LogWarning("SymbolBox.cs - Box Prefab could not be loaded in time to display");
                    yield break;
                }


                boxObject = boxTransform.gameObject;
            }
            if (boxObject != null)
            {
                    // The name check happens only on show; hiding deactivates the box for any
                    // symbol.
                    if (SymbolNames.Contains(slotSymbol.CurrentSymbolName) || SymbolNames[0] == AllSymbolsName)
                    {
                        boxObject.SetActive(true);
                    }                
            }
            yield return null;
        }

        public override IEnumerator HideHighlight(ASlotSymbolStrategy slotSymbol)
        {
            if (isBoxLoaded == false)
            {

                yield return StartCoroutine(initilizeInternal(slotSymbol));

                if (!isBoxLoaded)
                {
                    PSLog.LogWarning("SymbolBox.cs - Box Prefab could not be loaded in time to display");
                    yield break;
                }
            }

            GameObject boxObject = null;
            Transform boxTransform = slotSymbol.SlotSymbolObject.transform.FindChild(BoxName);
           
            if (boxTransform != null)
            {
                boxObject = boxTransform.gameObject;
            } else {
                // Even hiding creates a clone for a symbol that has none, so afterwards the box
                // exists but stays hidden.
                yield return StartCoroutine(initilizeInternal(slotSymbol));
                boxTransform = slotSymbol.SlotSymbolObject.transform.FindChild(BoxName);

                if (boxTransform == null)
                {
                    PSLog.LogWarning("SymbolBox.cs - Box Prefab could not be loaded in time to display");
                    yield break;
                }
                
				boxObject = boxTransform.gameObject;
            }

            if (boxObject != null)
            {
                boxObject.SetActive(false);
            }
            yield return null;
        }
    }
}
