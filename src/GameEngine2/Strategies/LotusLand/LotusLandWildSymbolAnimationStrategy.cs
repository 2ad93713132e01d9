using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using static GameEngine2.GameEvents;
using UnityEngine;

namespace GameEngine2.Strategies.LotusLand
{
    /// <summary>
    /// An alternate SubObjectActivatorStrategy that performs all of the standard behaviors but also sets special texture properties on the wild "ColorBook" portion of the symbol
    /// to match the outcome of the current wild symbol.  NOTE that this class is currently specific to the LotuLand game, but could be generalized for reuse by a variety of games
    /// if required.
    /// </summary>
	internal class LotusLandWildSymbolAnimationStrategy : SubObjectActivatorStrategy
	{
        /// <summary>
        /// The height of the wild symbol, in pixels.
        /// </summary>
        private const float SYMBOL_HEIGHT = 330.0f;
        /// <summary>
        /// The width of the wild symbol, in pixels.
        /// </summary>
        private const float SYMBOL_WIDTH = 330.0f;
        /// <summary>
        /// The right hand position in pixels of the light mark on the reel 0 walls.
        /// </summary>
        private const float BASE_WILD_LIGHT_POS_X = 250.0f;
        /// <summary>
        /// The bottom position in pixels of the light mark on the reel 0 first row walls.
        /// </summary>
        private const float BASE_WILD_LIGHT_POS_Y = 1250.0f;
        /// <summary>
        /// The wild "colorbook" texture with a multiplier of 2x.
        /// </summary>
        private Texture wildMultiplier2xTexture;
        /// <summary>
        /// The wild "colorbook" texture with a multiplier of 3x.
        /// </summary>
        private Texture wildMultiplier3xTexture;
        /// <summary>
        /// The wild "colorbook" texture with a multiplier of 4x.
        /// </summary>
        private Texture wildMultiplier4xTexture;
        /// <summary>
        /// The wild "colorbook" texture with a multiplier of 5x.
        /// </summary>
        private Texture wildMultiplier5xTexture;
        /// <summary>
        /// The wild "middle" texture with a multiplier of 1x.
        /// </summary>
        private Texture wild1xColorTexture;
        /// <summary>
        /// The wild "middle" texture with a multiplier of 2x.
        /// </summary>
        private Texture wild2xColorTexture;
        /// <summary>
        /// The wild "middle" texture with a multiplier of 3x.
        /// </summary>
        private Texture wild3xColorTexture;
        /// <summary>
        /// The wild "middle" texture with a multiplier of 4x.
        /// </summary>
        private Texture wild4xColorTexture;
        /// <summary>
        /// The wild "middle" texture with a multiplier of 5x.
        /// </summary>
        private Texture wild5xColorTexture;
        /// <summary>
        /// Whether the loading of the wild textures has been started.
        /// </summary>
        private bool wildTexturesInitialized = false;
        /// <summary>
        /// The object of type IGetSymbolSpinOutcome that will provide the spin outcome of the wild symbol on a given reel and row.
        /// </summary>
        protected IGetSymbolSpinOutcome symbolSpinOutcomeProvider;

        /// <summary>
        /// The outcome of the wild on the current reel and row.
        /// </summary>
        string symbolSpinOutcomeName = string.Empty;

        /// <summary>
        /// Overriden for the LotusLand Wild strategy to determine whether to load the wild textures.
        /// </summary>
        /// <param name="slotSymbol">slotSymbol the SlotSymbol implementation associated with the symbol animation or behavior</param>
		public override void Init(ASlotSymbolStrategy slotSymbol)
		{
            // The flag is set before the coroutine starts, so calling Init again on this instance
            // never starts a second load. The flag means the load was started, not that it
            // finished.
            if (!wildTexturesInitialized)
            {
                wildTexturesInitialized = true;
                // StartCoroutine only queues the load, so Init returns before any texture is
                // assigned.
                StartCoroutine(LoadWildTextures());
            }

            // An empty list is created here if none was set. ShowHighlight still reads
            // SymbolNames[0], which throws if the list is empty.
            if (SymbolNames == null)
            {
                SymbolNames = new List<string>();
            }
		}

        /// <summary>
        /// A Coroutine method that loads all of the wild textures.
        /// </summary>
        IEnumerator LoadWildTextures()
        {
            // Each asset is requested in turn, because every yield waits for the previous request
            // before the next one starts. Every callback writes to its own field, so the order of
            // the loads does not matter to the result.
            string bundleName = "_games/lotusland";
            yield return AssetBundleManager.GetAssetFromBundle<Texture>(bundleName, "Prefabs/Slots/Reels/WildSymbol/JewelFX/Materials/Textures/LL_gem2x.png", (texture) =>
            {
                this.wildMultiplier2xTexture = texture;
            }, false, false, false, true);

            yield return AssetBundleManager.GetAssetFromBundle<Texture>(bundleName, "Prefabs/Slots/Reels/WildSymbol/JewelFX/Materials/Textures/LL_gem3x.png", (texture) =>
            {
                this.wildMultiplier3xTexture = texture;
            }, false, false, false, true);

            yield return AssetBundleManager.GetAssetFromBundle<Texture>(bundleName, "Prefabs/Slots/Reels/WildSymbol/JewelFX/Materials/Textures/LL_gem4x.png", (texture) =>
            {
                this.wildMultiplier4xTexture = texture;
            }, false, false, false, true);

            yield return AssetBundleManager.GetAssetFromBundle<Texture>(bundleName, "Prefabs/Slots/Reels/WildSymbol/JewelFX/Materials/Textures/LL_gem5x.png", (texture) =>
            {
                this.wildMultiplier5xTexture = texture;
            }, false, false, false, true);

            yield return AssetBundleManager.GetAssetFromBundle<Texture>(bundleName, "Prefabs/Slots/Reels/WildSymbol/JewelFX/Materials/Textures/3D_WinJew01_en_001.jpg", (texture) =>
            {
                this.wild1xColorTexture = texture;
            }, false, false, false, true);

            yield return AssetBundleManager.GetAssetFromBundle<Texture>(bundleName, "Prefabs/Slots/Reels/WildSymbol/JewelFX/Materials/Textures/3D_WinJew01_en_002.jpg", (texture) =>
            {
                this.wild2xColorTexture = texture;
            }, false, false, false, true);

            yield return AssetBundleManager.GetAssetFromBundle<Texture>(bundleName, "Prefabs/Slots/Reels/WildSymbol/JewelFX/Materials/Textures/3D_WinJew01_en_003.jpg", (texture) =>
            {
                this.wild3xColorTexture = texture;
            }, false, false, false, true);

            yield return AssetBundleManager.GetAssetFromBundle<Texture>(bundleName, "Prefabs/Slots/Reels/WildSymbol/JewelFX/Materials/Textures/3D_WinJew01_en_004.jpg", (texture) =>
            {
                this.wild4xColorTexture = texture;
            }, false, false, false, true);

            yield return AssetBundleManager.GetAssetFromBundle<Texture>(bundleName, "Prefabs/Slots/Reels/WildSymbol/JewelFX/Materials/Textures/3D_WinJew01_en_005.jpg", (texture) =>
            {
                this.wild5xColorTexture = texture;
            }, false, false, false, true);
        }

        /// <summary>
        /// Utility method to set up the Wild textures.
        /// </summary>
        /// <param name="symbolObject">the GameObject representing the symbol</param>
        /// <param name="reelIndex">the index of the reel holding the symbol</param>
        /// <param name="yValue">the row of the symbol on its reel</param>
        void SetUpWildTextures(GameObject symbolObject, int reelIndex, int yValue)
        {
            // This searches for the fixed child name "highlight", not HighlightObjectName. It also
            // expects "3D_WinJewel01_en_01" and "quad_Multiplier" under it. If any of these is
            // missing, Find returns null and the calls below throw.
            Transform highlightTransform = symbolObject.transform.Find("highlight");
            Transform wildTransform = highlightTransform.Find("3D_WinJewel01_en_01");
            Transform multiplierTransform = highlightTransform.Find("quad_Multiplier");
            // Only the outcome names JEWEL2 through JEWEL5 choose a multiplier texture. Any other
            // value, including the plain symbol name set in ShowHighlight when no provider is
            // present, takes the 1x path and hides the multiplier badge.
            switch (symbolSpinOutcomeName)
            {
                case "JEWEL2":
                    // The textures are assigned by a coroutine that may still be running. Until
                    // each load callback fires, the texture passed here is null.
                    wildTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wild2xColorTexture);
                    multiplierTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildMultiplier2xTexture);
                    multiplierTransform.gameObject.SetActive(true);
                    break;
                case "JEWEL3":
                    wildTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wild3xColorTexture);
                    multiplierTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildMultiplier3xTexture);
                    multiplierTransform.gameObject.SetActive(true);
                    break;
                case "JEWEL4":
                    wildTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wild4xColorTexture);
                    multiplierTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildMultiplier4xTexture);
                    multiplierTransform.gameObject.SetActive(true);
                    break;
                case "JEWEL5":
                    wildTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wild5xColorTexture);
                    multiplierTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildMultiplier5xTexture);
                    multiplierTransform.gameObject.SetActive(true);
                    break;
                default:
                    wildTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wild1xColorTexture);
                    multiplierTransform.gameObject.SetActive(false);
                    break;
            }

            Vector4 vector = new Vector4();

            // Light position example: with reel 2, x is 250 + 2 * 330 = 910. With row 1, y is 1250
            // - 1 * 330 = 920. Each reel step moves the light right by one symbol width. Each row
            // step moves it down by one symbol height, which lowers y.
            vector.x = BASE_WILD_LIGHT_POS_X + reelIndex * SYMBOL_WIDTH;
            vector.y = BASE_WILD_LIGHT_POS_Y - yValue * SYMBOL_HEIGHT;
            wildTransform.gameObject.GetComponent<Renderer>().material.SetVector ("_LightPos", vector);
        }


        /// <summary>
        /// Gets or sets the symbol spin outcome provider.
        /// </summary>
        /// <value>The symbol spin outcome provider.</value>
        public IGetSymbolSpinOutcome SymbolSpinOutcomeProvider
        {
            get
            {
                return symbolSpinOutcomeProvider;
            }
            set
            {
                symbolSpinOutcomeProvider = value;
            }
        }

        /// <summary>
        /// Shows the animations associated with triggering a highlight animation for the symbol, such as bouncing, glowing, or spinning
        /// </summary>
        /// <param name="slotSymbol">slotSymbol the SlotSymbol implementation associated with the highlight animation behavior</param>
        /// <returns>a Coroutine IEnumerator, which is the Unity convention for standard coroutines</returns>
        public override IEnumerator ShowHighlight (ASlotSymbolStrategy slotSymbol)
        {
            // The indexer throws if CurrentSymbolName has no entry in SymbolDictionary.
            GameObject symbol = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName];
            // Only the first entry of SymbolNames gets the wild treatment. For any other current
            // symbol, nothing is activated, and the coroutine just waits out HighlightDuration.
            if (SymbolNames[0] == slotSymbol.CurrentSymbolName)
            {
               // The symbol name is the fallback outcome when no provider is set. It is not a
               // JEWEL name, so SetUpWildTextures will show the 1x look.
               symbolSpinOutcomeName = SymbolNames[0];
                if (SymbolSpinOutcomeProvider != null)
                {
                    symbolSpinOutcomeName = this.SymbolSpinOutcomeProvider.GetSymbolSpinOutcome(SymbolNames[0], slotSymbol.ReelIndex, slotSymbol.RowIndex);
                }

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

                // Textures and activation change only when both the highlight and idle children
                // exist. Otherwise the symbol stays as it is, and only the wait below runs.
                if (highlightObject != null && idleObject != null)
                {
                    // Textures are set before the highlight object is activated, so it appears
                    // already showing the outcome for its reel and row.
                    SetUpWildTextures(symbol, slotSymbol.ReelIndex, slotSymbol.RowIndex);
                    highlightObject.SetActive(true);
                    idleObject.SetActive(false);

                    // playingHighlightSound is set here and is never cleared in this class, so on
                    // this instance the sound is dispatched at most once. A HighlightSoundName
                    // equal to string.Empty turns the sound off.
                    if (HighlightSoundName != string.Empty && !playingHighlightSound)
                    {
                        SoundEventData eventData = new SoundEventData();

                        eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;

                        eventData.SoundName = HighlightSoundName;

                        GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, eventData);

                        playingHighlightSound = true;
                    }
                }
            }

            // The wait runs on every path, so callers always see the coroutine last
            // HighlightDuration seconds.
            yield return new WaitForSeconds (HighlightDuration);
        }
	}
}
