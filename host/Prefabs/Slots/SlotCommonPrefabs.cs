// What the slot games share (see Prefab.cs): the main bundle's Popsicle (bet panel), spin button and its glow,
// the loyalty accumulator of the games' side bar; the common bundles' symbols (_games/commonsymbols) and
// the payline segment and effects (_games/commonkonami).
using System.Linq;
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class SlotPrefabs
    {
        static void RegisterCommon()
        {
            Popsicle(Prefab.Main("prefabs/popsicle/Popsicle"));
            SpinButton(Prefab.Main("Prefabs/Widgets/SpinButton"));
            Prefab.Add<ParticleSystem>(Prefab.Main("prefabs/widgets/SpinButtonIdleEffect"), "Sparkles");
            // The burst that each spin's press puts over the spin button (SlotsEffectsManager): a blank effect.
            Prefab.Main("prefabs/widgets/SpinButtonBurstEffect");
            // The effect that free spins put on the spin button (FreeSpinEffectsController): a blank effect.
            Prefab.Main("prefabs/widgets/FreeSpinButtonEffect");
            LoyaltyAccumulator();

            foreach (string symbol in new[] { "J", "Q", "K", "A", "TEN", "NINE" })
            {
                Symbol(Prefab.New("Bundles/" + SlotsConfig.BUNDLE_COMMON_SYMBOLS + "/" + symbol));
            }
            string common = "Bundles/" + SlotsConfig.BUNDLE_COMMON_GARVETRA + "/";
            GameObject line = Prefab.New(common + "Prefabs/Slots/Payline/Garvetra_Line");
            foreach (string fx in new[] { "ShortFlatLineEffect", "ShortDiagonalLineEffect", "LongDiagonalLineEffect", "LongerDiagonalLineEffect", "EvenLongerDiagonalLineEffect" })
            {
                Prefab.Child(line, fx).SetActive(false);
            }
            Sprite(line, "");
            foreach (string fx in new[] { "FX/FiveOfAKindEffect", "FX/GongEffect", "FX/GarvetraFireworksCelebration01" })
            {
                Prefab.New(common + fx);
            }
            // The coin that a gong's free-spin award flies to the gong.
            Sprite(Prefab.New(common + "Prefabs/Slots/MPF/CMDoober"), "").gameObject.AddComponent<GarvetraGongDooberFlyScript>();
        }

        /// <summary>A symbol's blank art: a sprite (and its highlight), hidden until its reel shows it.</summary>
        internal static GameObject Symbol(GameObject symbol)
        {
            Sprite(symbol, "");
            // The highlight a five-of-a-kind celebration turns on and off.
            Prefab.Child(symbol, "SymbolHighlightEffectCM").SetActive(false);
            symbol.SetActive(false);
            return symbol;
        }

        /// <summary>A Popsicle button, whose press sends the message to the target (an auto-spin button to itself).</summary>
        static PopsicleButton PopsicleButton(GameObject parent, string path, GameObject target, string message)
        {
            ScalingButton pressed = Button<ScalingButton>(parent, path);
            pressed.targetObject = target;
            pressed.messageName = message;
            GameObject go = Prefab.Child(parent, path);
            Text(go, "label");
            PopsicleButton button = go.AddComponent<PopsicleButton>();
            button.gradient = Prefab.Add<GradientController>(go, "Base/Fill");
            return button;
        }

        /// <summary>The bet panel: its slider (dragged up by its grip), bet box, bet max, pays, the auto-spin buttons, plus and minus.</summary>
        static void Popsicle(GameObject root)
        {
            // The grip, above the panel's buttons, with the slider's collider over it: a finger put on it and moved up
            // (popThreshold) opens the panel.
            Slider slider = ShellPrefabs.Slider(root, "Slider");
            slider.horizontalEnabled = false;
            BoxCollider grip = slider.transform.Find("collider").GetComponent<BoxCollider>();
            grip.transform.localPosition = new Vector3(0f, 100f, 0f);
            grip.size = new Vector3(200f, 60f, 10f);
            GameObject betting = Prefab.Child(root, "Slider/anchor/ui/Betting");
            ScalingButton betMax = Button<ScalingButton>(betting, "NP-betMaxButton");
            betMax.targetObject = root;
            betMax.messageName = "OnBetMax";
            Prefab.Add<GradientController>(betting, "NP-betMaxButton/Base/Fill");
            Text(betting, "NP-betMaxButton/offText");
            Text(betting, "NP-betMaxButton/onText");
            Text(betting, "BetBox/Text");

            ScalingButton pays = Button<ScalingButton>(root, "Slider/anchor/ui/NP-paysButton");
            pays.targetObject = root;
            pays.messageName = "OnPays";

            Popsicle popsicle = root.AddComponent<Popsicle>();
            popsicle.gripSprite = Sprite(root, "Grip");
            popsicle.gripSprite.transform.localPosition = grip.transform.localPosition;
            popsicle.popThreshold = 30f;
            popsicle.message = Text(root, "Slider/anchor/ui/Message");
            popsicle.betLineText = Text(betting, "BetBox/Amount");
            popsicle.slideSymbol = Prefab.Child(root, "SlideSymbol").transform;
            popsicle.buttons = Enumerable.Range(0, 5).Select(i => PopsicleButton(root, "Slider/anchor/ui/AutoSpin/Auto" + i, null, "OnAutoSpin")).ToArray();
            foreach (PopsicleButton button in popsicle.buttons) button.GetComponent<ScalingButton>().targetObject = button.gameObject;
            popsicle.plusBetButton = PopsicleButton(betting, "Plus", root, "OnBetLinePlus");
            popsicle.minusBetButton = PopsicleButton(betting, "Minus", root, "OnBetLineMinus");
            popsicle.activeColor = new[] { Color.green, Color.green };
            popsicle.lockedColor = new[] { Color.gray, Color.gray };
            popsicle.unlockedColor = new[] { Color.white, Color.white };
            popsicle.LockFill = new GradientController[0];
        }

        /// <summary>The spin button (a scaling button): its three texts and the fill that pulses.</summary>
        static void SpinButton(GameObject root)
        {
            root.AddComponent<BoxCollider>();
            Sprite(root, "Fill");
            SpinButton button = root.AddComponent<SpinButton>();
            button.typeText = Text(root, "typeText");
            button.spinText = Text(root, "spinText");
            button.amountText = Text(root, "amountText");
        }

        /// <summary>The side bar's loyalty meter (main bundle): roundel, bar, meter, and the coin icon that fills.</summary>
        static void LoyaltyAccumulator()
        {
            GameObject meter = Prefab.Main("Prefabs/Accumulator/LoyaltyBarAccumulator");
            meter.AddComponent<BoxCollider>();
            meter.AddComponent<ScalingButton>();
            Prefab.Child(meter, "AccumRoundel");
            foreach (string bar in new[] { "AccumBar", "AccumBar/Accum_frame_fill", "AccumBar/Accum_frame_countbar", "AccumBar/Accum_frame_shadow", "AccumBar/Accum_frame_progressframe" })
            {
                Sprite<tk2dSlicedSprite>(meter, bar);
            }
            Sprite<tk2dTiledSprite>(meter, "AccumBar/Accum_frame_progressframe/Accum_frame_progressbar");
            Text(meter, "AccumBar/Accum_desc_text");
            Prefab.Add<ParticleSystem>(meter, "AccumBar/Accum_frame_progressframe/Accum_frame_progressbar/Bubbles");
            Sprite(meter, "AccumBar/Accum_frame_progressframe/Accum_frame_progresscoin");
            Prefab.Add<ParticleSystem>(meter, "AccumBar/Accum_frame_progressframe/Accum_frame_progresscoin/Glow");
            Prefab.Add<ParticleSystem>(meter, "AccumBar/Accum_frame_progressframe/Accum_frame_progresscoin/Pulse");
            Sprite<WheelWedge>(meter, "AccumMeter/AccumMeterFill");
            meter.AddComponent<LoyaltyBarAccumulator>();

            GameObject icon = Prefab.Main("Prefabs/Accumulator/LoyaltyAccumulatorIcon");
            Sprite(icon, "");
            Sprite<tk2dTiledSprite>(icon, "Coin_filled");
            Prefab.Add<ParticleSystem>(icon, "LoyaltyFishBowl_Effect/Sparkles");
            icon.AddComponent<AccumulatorCoin>();
            Prefab.Main("Prefabs/Accumulator/MeterEffectLoyalty");
        }
    }
}
