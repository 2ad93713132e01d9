// The Balance of Fortune bonus: each game's balance view (<Game>_BalanceOfFortunes, in the game's bundle, with its
// <Game>BalanceSubView), and the scene and buttons its PrepareView loads from the BalanceOfFortunes bundle
// (BullMystery's: the super balance and its super-spin buttons).
using System;
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class MachinePrefabs
    {
        static void RegisterBalanceOfFortune()
        {
            BalanceView("AdornedPeacock", typeof(AdornedPeacockBalanceSubView));
            BalanceView("BullMystery", typeof(BullMysteryBalanceSubView));
            BalanceView("ChinaMystery", typeof(ChinaMysteryBalanceSubView));
            BalanceView("ChinaShores", typeof(ChinaShoresBalanceSubView));
            BalanceView("LionFestival", typeof(LionFestivalBalanceSubView));
            BalanceView("LionFestivalProgressive", typeof(LionFestivalProgressiveBalanceSubView));
            BalanceView("MayanChief", typeof(MayanChiefBalanceSubView));
            BalanceView("SparklingNightlife", typeof(SparklingNightlifeBalanceSubView));

            const string bundle = "_games/balanceoffortunes";
            BalanceScene(InBundle(bundle, "Bonus/Balance"));
            BalanceScene(InBundle(bundle, "Bonus/SuperBalance"));
            SlotPrefabs.Text(BalanceButton(InBundle(bundle, "Bonus/FreeSpinsButton"), "PlayFreeSpins"), "FSAvailable");
            GameObject collect = BalanceButton(InBundle(bundle, "Bonus/CollectButton"), "CollectPrize");
            SlotPrefabs.Text(collect, "Min");
            SlotPrefabs.Text(collect, "Max");
            // BullMystery's super spins take the credit side's place (its CollectPrize).
            GameObject superSpins = BalanceButton(InBundle(bundle, "Bonus/SuperSpinButton1"), "CollectPrize");
            SlotPrefabs.Text(superSpins, "SuperFreeGames");
            SlotPrefabs.Text(superSpins, "FreeSpins");
            SlotPrefabs.Text(BalanceButton(InBundle(bundle, "Bonus/SuperSpinButton2"), "CollectPrize"), "SuperFreeGames");
        }

        /// <summary>The game's balance view, at the subview path its bonus name (Game_BalanceOfFortunes) gives.</summary>
        static void BalanceView(string game, Type view)
        {
            InBundle("_games/" + game.ToLowerInvariant(), "prefabs/subviews/" + game + "BalanceOfFortunes").AddComponent(view);
        }

        /// <summary>The scale: its camera, win dialogue, the arms' glows and flares, the orbs with their glows and mesh.</summary>
        static void BalanceScene(GameObject scene)
        {
            GameObject camera = Prefab.Child(scene, "BonusCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<Animation>();
            SlotPrefabs.Text(scene, "WinDialogue/WinAmount");
            GameObject arms = Prefab.Child(scene, "Models/scale_doublesided_chains/Ground/Body/Arm_ALL");
            foreach (string glow in new[] { "Arm_L/Plate_L/TextL/BalanceBigLensFlareFreeGame", "Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame",
                "Arm_R/Plate_R/TextR/BalanceBigLensFlareCreditPrize", "Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize" })
                Prefab.Child(arms, glow);
            Prefab.Add<Animator>(scene, "Models/scale_doublesided_chains");
            GameObject orbs = Prefab.Child(scene, "Models/orbs_no_animation");
            Prefab.Child(orbs, "Ground/Base/Base_End/OrbsGlowRed").SetActive(false);
            Prefab.Child(orbs, "Ground/Base/Base_End/OrbsGlowBlue").SetActive(false);
            Prefab.Add<MeshRenderer>(orbs, "optimized_scene_mesh/orbs").sharedMaterial = new Material((Shader)null);
        }

        /// <summary>A choice's button: its collider, the button with the balance view's handler it calls, the idle and selected glows.</summary>
        static GameObject BalanceButton(GameObject button, string handler)
        {
            button.AddComponent<BoxCollider>();
            button.AddComponent<ScalingButton>().messageName = handler;
            Prefab.Child(button, "PanelGlowIdle").SetActive(false);
            Prefab.Child(button, "PanelGlowSelected").SetActive(false);
            return button;
        }
    }
}
