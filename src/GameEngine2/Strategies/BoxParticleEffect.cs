/*
 * Adds a box-shaped particle prefab over a slot symbol while it is highlighted. ShowHighlight
 * checks the symbol against SymbolNames (or the "All" wildcard) and builds the prefab from
 * BundleName/PathName under the symbol's object. The build utility hands the new object to
 * InitEffectObject, which renames it to EffectName, optionally swaps the particle material and
 * sizes the BoxParticles component. HideHighlight finds the child by that same name and destroys
 * it, so EffectName links the two halves.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
    class BoxParticleEffect : ASlotSymbolSubStrategy
    {
        protected ASlotSymbolStrategy slotSymbol;
        protected float boxWidth;
        protected float boxHeight;
        /// <summary>
        /// Must stay distinct among the symbol object's children, because HideHighlight finds the
        /// effect by this name.
        /// </summary>
        protected string effectName = "BoxParticleEffect";
        protected string bundleName = "main";
        protected string pathName = "Prefabs/Reels/Box_Sparkle_Normal";
        protected string materialPathName = string.Empty;
        /// <summary>
        /// Local offset for the built prefab; InitEffectObject also adds it to the symbol's world
        /// position for BoxParticles.
        /// </summary>
        protected Vector3 offset = new Vector3(0f, 0f, -102f);
        /// <summary>
        /// Starts as an empty list, so the base AddToSymbolNames can fill it; with no entries,
        /// ShowHighlight never builds an effect.
        /// </summary>
        protected List<string> symbolNames = new List<string>();

        public override void Init(ASlotSymbolStrategy slotSymbol)
        {

        }

        protected IEnumerator CreateEffect(ASlotSymbolStrategy slotSymbol)
        {
            // Stored so InitEffectObject, which receives only the built object, can read the
            // symbol's position.
            this.slotSymbol = slotSymbol;

            yield return GameObjectUtilities.BuildGameObject( BundleName, PathName, InitEffectObject, slotSymbol.SlotSymbolObject, Offset, GameObjectUtilities.LAYER.Effects);
           
        }

        protected void InitEffectObject(GameObject effectObject)
        {
            if (effectObject != null)
            {
                effectObject.name = EffectName;

                // An empty path keeps the prefab's own material. Otherwise the material loaded
                // from Resources replaces the renderer material on the particle system of the
                // "Boxes" child.
                if (MaterialPathName != string.Empty) 
                {
                    Transform transform = effectObject.transform.Find("Boxes");
                    if (transform != null)
                    {
                        ParticleSystem particles = transform.GetComponent<ParticleSystem>();
                        particles.GetComponent<Renderer>().material = Resources.Load(MaterialPathName) as Material;
                    }
                }

                BoxParticles boxes = effectObject.GetComponent<BoxParticles>();
                if (boxes != null) 
                {
                    // World position is the symbol position plus the offset; for example, a symbol
                    // at (2, 1, 0) with the default offset gives (2, 1, -102).
                    boxes.Position = slotSymbol.SlotSymbolObject.transform.position + offset;
                    boxes.boxWidth = BoxWidth;
                    boxes.boxHeight = BoxHeight;
                }

                effectObject.layer = 15;
            }
        }

        public string EffectName
        {
            get
            {
                return effectName;
            }

            set
            {
                effectName = value;
            }
        }

        public string BundleName
        {
            get
            {
                return bundleName;
            }

            set
            {
                bundleName = value;
            }
        }

        public string PathName
        {
            get
            {
                return pathName;
            }

            set
            {
                pathName = value;
            }
        }

        public string MaterialPathName
        {
            get
            {
                return materialPathName;
            }

            set
            {
                materialPathName = value;
            }
        }

        public Vector3 Offset
        {
            get
            {
                return offset;
            }

            set
            {
                offset = value;
            }
        }

        public float BoxWidth
        {
            get
            {
                return boxWidth;
            }

            set
            {
                boxWidth = value;
            }
        }

        public float BoxHeight
        {
            get
            {
                return boxHeight;
            }

            set
            {
                boxHeight = value;
            }
        }

        public override List<string> SymbolNames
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
            // Builds the effect if the current symbol is listed, or if the list's first entry is
            // AllSymbolsName, in which case every symbol qualifies.
            if (SymbolNames.Contains(slotSymbol.CurrentSymbolName) || (SymbolNames.Count > 0 && SymbolNames[0] == AllSymbolsName))
            {
                // Waits for the prefab build to finish before this coroutine ends.
                yield return StartCoroutine(CreateEffect(slotSymbol));
            }
            yield return null;
        }

        public override IEnumerator HideHighlight(ASlotSymbolStrategy slotSymbol)
        {
            GameObject effectObject = null;
            // Only the first child named EffectName is destroyed; if there is none, nothing
            // happens.
            Transform effectTransform = slotSymbol.SlotSymbolObject.transform.FindChild(EffectName);
            if( effectTransform != null)
            {
                effectObject = effectTransform.gameObject;
            }
            if (effectObject != null)
            {
                GameObject.Destroy(effectObject);
                effectObject = null;
            }

            yield return null;
        }
    }
}
