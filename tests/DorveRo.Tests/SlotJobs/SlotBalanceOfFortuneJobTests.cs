using System;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>The Balance of Fortune bonus of ChinaMystery: entered from the game, the credit prize collected in the balance view.</summary>
    public class SlotBalanceOfFortuneJobTests : IDisposable
    {
        readonly SlotsLobby lobby = new SlotsLobby("slot-bof");

        public void Dispose()
        {
            lobby.Dispose();
        }

        GameProgress Progress
        {
            get { return lobby.Player.Game("chinamystery"); }
        }

        /// <summary>The balance bonus view's prefab: its two buttons, the scene parts and camera its choreography plays, the win dialogue.</summary>
        static ChinaMysteryBalanceSubView BalanceView()
        {
            GameObject root = new GameObject("ChinamysteryBalance");
            root.SetActive(false);
            ChinaMysteryBalanceSubView view = root.AddComponent<ChinaMysteryBalanceSubView>();
            view.scene = SlotGame.Child(root, "Scene");
            foreach (string path in new[]
            {
                "Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/BalanceBigLensFlareCreditPrize",
                "Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame",
                "Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize",
                "Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowRed",
            })
                SlotGame.Child(view.scene, path);
            view.collectButton = SlotGame.Child(root, "Collect");
            view.freeSpinsButton = SlotGame.Child(root, "FreeSpins");
            foreach (GameObject button in new[] { view.collectButton, view.freeSpinsButton })
            {
                button.AddComponent<ScalingButton>();
                SlotGame.Child(button, "PanelGlowIdle");
                SlotGame.Child(button, "PanelGlowSelected");
            }
            view.bonusCamera = SlotGame.Child(root, "BonusCamera").AddComponent<Camera>();
            view.bonusCamera.gameObject.AddComponent<Animation>();
            view.WinDialogue = SlotGame.Child(root, "WinDialogue");
            SlotGame.Child(view.WinDialogue, "WinAmount").AddComponent<tk2dTextMesh>();
            GameObject orbs = SlotGame.Child(root, "Orbs");
            SlotGame.Child(orbs, "optimized_scene_mesh/orbs").AddComponent<MeshRenderer>();
            typeof(ChinaMysteryBalanceSubView).GetField("orbs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, orbs);
            typeof(ChinaMysteryBalanceSubView).GetField("bofAnimator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, root.AddComponent<Animator>());
            root.SetActive(true);
            return view;
        }

        [Fact]
        public void The_balance_bonus_is_entered_from_the_game_and_its_credit_prize_paid_into_the_balance()
        {
            // The server offers the bonus, as at the end of a free-spin batch that won something.
            Progress.BonusOffered = true;
            Progress.BonusMinChips = 1000;
            Progress.BonusMaxChips = 4000;
            SlotGame game = new SlotGame(lobby, "ChinaMystery", typeof(ChinaMysterySlotsSubView), 30, 0);

            string bonusGame = null;
            EventManager.TransitionToBonusGameHandler toBonus = (name, state, type) => bonusGame = name;
            EventManager.TransitionToBonusGame += toBonus;
            try
            {
                game.View.PlayBonusGame(null);
                Assert.True(lobby.RunUntil(() => bonusGame != null), "the game never went to its bonus");
            }
            finally
            {
                EventManager.TransitionToBonusGame -= toBonus;
            }
            Assert.Equal("Chinamystery_BalanceOfFortunes", bonusGame);
            Assert.True(Progress.InBonusScreen);

            // The balance view's credit prize button: the prize drawn (CreateBalanceOfFortune), then cashed out.
            long credits = lobby.Player.Credits;
            string backTo = null;
            EventManager.TransitionToGameHandler back = (name, state, type, pop) => backTo = name;
            EventManager.TransitionToGame += back;
            try
            {
                BalanceView().CollectPrize();
                Assert.True(lobby.RunUntil(() => backTo != null), "the bonus never went back to the game");
            }
            finally
            {
                EventManager.TransitionToGame -= back;
            }
            Assert.Equal("Chinamystery_Slots", backTo);
            Assert.InRange(lobby.Player.Credits - credits, 1000, 4000);
            Assert.False(Progress.BonusActive || Progress.BonusOffered);
            Assert.Equal(lobby.Player.Credits, PlayerProgressManager.GetInstance().creditsBalance);
        }
    }
}
