using System;
using System.Collections.Generic;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>
    /// The Balance of Fortune bonus of each game that has it: entered from the game (its spin-complete handler's
    /// second-screen bonus, the view's PlayBonusGame), then a choice taken in the game's own balance view.
    /// </summary>
    public class SlotBalanceOfFortuneJobTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        // The game card's id, its view, its balance view, the bonus game it goes to, and the balance view's button
        // pressed: the credit prize; BullMystery's other side is its super spins (SlotSuperSpinJobTests), so its
        // free spins here.
        public static IEnumerable<object[]> Games()
        {
            yield return new object[] { "AdornedPeacock", typeof(AdornedPeacockSlotSubView), typeof(AdornedPeacockBalanceSubView), "AdornedPeacock_BalanceOfFortunes", "CollectPrize" };
            yield return new object[] { "BullMystery", typeof(BullMysterySlotSubView), typeof(BullMysteryBalanceSubView), "Bullmystery_BalanceOfFortunes", "PlayFreeSpins" };
            yield return new object[] { "ChinaMystery", typeof(ChinaMysterySlotsSubView), typeof(ChinaMysteryBalanceSubView), "Chinamystery_BalanceOfFortunes", "CollectPrize" };
            yield return new object[] { "ChinaShores", typeof(ChinaShoresSlotSubView), typeof(ChinaShoresBalanceSubView), "ChinaShores_BalanceOfFortunes", "CollectPrize" };
            yield return new object[] { "LionFestival", typeof(LionFestivalSlotsSubView), typeof(LionFestivalBalanceSubView), "LionFestival_BalanceOfFortunes", "CollectPrize" };
            yield return new object[] { "LionFestivalProgressive", typeof(LionFestivalProgressiveSlotsSubView), typeof(LionFestivalProgressiveBalanceSubView), "LionFestivalProgressive_BalanceOfFortunes", "CollectPrize" };
            yield return new object[] { "MayanChief", typeof(MayanChiefSlotsSubView), typeof(MayanChiefBalanceSubView), "MayanChief_BalanceOfFortunes", "CollectPrize" };
            yield return new object[] { "SparklingNightlife", typeof(SparklingNightlifeSlotSubView), typeof(SparklingNightlifeBalanceSubView), "SparklingNightlife_BalanceOfFortunes", "CollectPrize" };
        }

        /// <summary>
        /// The balance view's prefabs (Bonus/Balance and its two buttons, which its PrepareView anchors): the scene with
        /// the camera, win dialogue, scale and orbs its choreographies play, and the buttons with their glows.
        /// </summary>
        static SubViewController BalanceView(Type type)
        {
            GameObject root = new GameObject(type.Name);
            root.SetActive(false);
            SubViewController view = (SubViewController)root.AddComponent(type);
            GameObject scene = SlotGame.Child(root, "Balance");
            foreach (string path in new[]
            {
                "Arm_R/Plate_R/TextR/BalanceBigLensFlareCreditPrize", "Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize",
                "Arm_L/Plate_L/TextL/BalanceBigLensFlareFreeGame", "Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame",
            })
                SlotGame.Child(scene, "Models/scale_doublesided_chains/Ground/Body/Arm_ALL/" + path);
            GameObject orbs = SlotGame.Child(scene, "Models/orbs_no_animation");
            SlotGame.Child(orbs, "Ground/Base/Base_End/OrbsGlowRed");
            SlotGame.Child(orbs, "Ground/Base/Base_End/OrbsGlowBlue");
            SlotGame.Child(orbs, "optimized_scene_mesh/orbs").AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            GameObject camera = SlotGame.Child(scene, "BonusCamera");
            camera.AddComponent<Animation>();
            GameObject winDialogue = SlotGame.Child(scene, "WinDialogue");
            SlotGame.Child(winDialogue, "WinAmount").AddComponent<tk2dTextMesh>();
            SlotGame.Set(view, "scene", scene);
            SlotGame.Set(view, "orbs", orbs);
            SlotGame.Set(view, "bofAnimator", SlotGame.Child(scene, "Models/scale_doublesided_chains").AddComponent<Animator>());
            SlotGame.Set(view, "bonusCamera", camera.AddComponent<Camera>());
            SlotGame.Set(view, "WinDialogue", winDialogue);
            // The credit side's button: CollectButton, or BullMystery's SuperSpinButton.
            foreach (string button in new[] { "freeSpinsButton", type == typeof(BullMysteryBalanceSubView) ? "superSpinButton" : "collectButton" })
            {
                GameObject go = SlotGame.Child(root, button);
                go.AddComponent<ScalingButton>();
                SlotGame.Child(go, "PanelGlowIdle");
                SlotGame.Child(go, "PanelGlowSelected");
                SlotGame.Set(view, button, go);
            }
            root.SetActive(true);
            return view;
        }

        [Theory]
        [MemberData(nameof(Games))]
        public void The_balance_bonus_is_entered_from_the_game_and_its_choice_taken_in_the_games_balance_view(string cardGameId, Type viewType, Type balanceType, string bonusGame, string button)
        {
            // The server offers the bonus, as at the end of a free-spin batch that won something (BullMystery's choice
            // comes with the batch's free spins in the game's state).
            GameProgress progress = lobby.Player.Game(cardGameId.ToLowerInvariant());
            progress.BonusOffered = true;
            progress.BonusMinChips = 1000;
            progress.BonusMaxChips = 4000;
            if (button == "PlayFreeSpins") progress.FreeSpinsRemaining = progress.FreeSpinsTotal = 1;
            SlotGame game = new SlotGame(lobby, cardGameId, viewType, 30, 0);
            // The wager of the spin that ended in the bonus, as the game's spin controller keeps it when it spins.
            GameManager.GetInstance().SetLastWageredAmount(game.View.GetSpinCost());

            // What the game's spin controller does once a spin's bonus choreography is done: its spin-complete handler
            // takes the game to its second-screen bonus.
            string enteredBonus = null;
            EventManager.TransitionToBonusGameHandler toBonus = (name, state, type) => enteredBonus = name;
            EventManager.TransitionToBonusGame += toBonus;
            try
            {
                game.View.SpinCompleteHandler.TransitionToSecondScreenBonusGame();
                Assert.True(lobby.RunUntil(() => enteredBonus != null), "the game never went to its bonus");
            }
            finally
            {
                EventManager.TransitionToBonusGame -= toBonus;
            }
            Assert.Equal(bonusGame, enteredBonus);
            Assert.True(progress.InBonusScreen);

            // The balance view's button: the credit prize drawn (CreateBalanceOfFortune) and cashed out, or the free spins taken.
            long credits = lobby.Player.Credits;
            SubViewController view = BalanceView(balanceType);
            string backTo = null;
            EventManager.TransitionToGameHandler back = (name, state, type, pop) => backTo = name;
            EventManager.TransitionToGame += back;
            try
            {
                view.SendMessage(button);
                Assert.True(lobby.RunUntil(() => backTo != null), "the bonus never went back to the game");
            }
            finally
            {
                EventManager.TransitionToGame -= back;
            }
            Assert.Equal(cardGameId + "_Slots", backTo, ignoreCase: true);
            Assert.False(progress.BonusActive || progress.BonusOffered);
            if (button == "CollectPrize")
            {
                Assert.InRange(lobby.Player.Credits - credits, 1000, 4000);
                // The orbs took the credit side's red.
                Assert.Equal(Color.red, ((GameObject)balanceType.GetField("orbs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).transform.Find("optimized_scene_mesh/orbs").GetComponent<Renderer>().material.color);
                Assert.Equal(lobby.Player.Credits, PlayerProgressManager.GetInstance().creditsBalance);
            }
            else
            {
                Assert.Equal(10, progress.FreeSpinsRemaining);
            }
        }
    }
}
