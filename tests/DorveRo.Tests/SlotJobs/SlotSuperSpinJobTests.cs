using System;
using GameServer;
using UnityEngine;
using Xunit;
using BullMysteryState = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels.State;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>BullMystery's bonus choice taken as super spins, which the game then plays through Slots_SuperFreeSpin.</summary>
    public class SlotSuperSpinJobTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        GameProgress Progress
        {
            get { return lobby.Player.Game("bullmystery"); }
        }

        /// <summary>The balance bonus view (BullMysteryBalanceSubView's prefab): its buttons and the scene parts its choreography lights.</summary>
        static BullMysteryBalanceSubView BalanceView()
        {
            GameObject root = new GameObject("BullMysteryBalance");
            root.SetActive(false);
            BullMysteryBalanceSubView view = root.AddComponent<BullMysteryBalanceSubView>();
            view.scene = SlotGame.Child(root, "Scene");
            foreach (string path in new[]
            {
                "Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/BalanceBigLensFlareCreditPrize",
                "Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame",
                "Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize",
                "Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowRed",
            })
                SlotGame.Child(view.scene, path);
            view.superSpinButton = SlotGame.Child(root, "SuperSpins");
            view.freeSpinsButton = SlotGame.Child(root, "FreeSpins");
            foreach (GameObject button in new[] { view.superSpinButton, view.freeSpinsButton })
            {
                button.AddComponent<ScalingButton>();
                SlotGame.Child(button, "PanelGlowIdle");
                SlotGame.Child(button, "PanelGlowSelected");
            }
            GameObject orbs = SlotGame.Child(root, "Orbs");
            SlotGame.Child(orbs, "optimized_scene_mesh/orbs").AddComponent<MeshRenderer>();
            typeof(BullMysteryBalanceSubView).GetField("orbs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(view, orbs);
            typeof(BullMysteryBalanceSubView).GetField("bofAnimator", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(view, root.AddComponent<Animator>());
            root.SetActive(true);
            return view;
        }

        [Fact]
        public void Super_spins_chosen_in_the_balance_bonus_are_played_through_the_free_spin_controller_at_no_cost()
        {
            // The server offers the choice, as at the end of a free-spin batch that won something.
            Progress.BonusOffered = true;
            object launchedState = null;
            EventManager.TransitionToGameHandler back = (name, state, type, pop) => launchedState = state;
            EventManager.TransitionToGame += back;
            try
            {
                BalanceView().CollectPrize();   // the super spins button
                Assert.True(lobby.RunUntil(() => launchedState != null), "the bonus never went back to the game");
            }
            finally
            {
                EventManager.TransitionToGame -= back;
            }
            Assert.Equal(5, Progress.SuperSpinsRemaining);
            var slots = (BullMysteryState)((IGameModelsMetaData)launchedState).GetState("SlotsState");
            Assert.Equal(5, slots.SuperFreeSpinState[0].NumRemainingSuperSpins);

            // Back in the game, the view's state makes the free-spin controller current; its opening plays the super spins.
            SlotGame game = new SlotGame(lobby, "BullMystery", typeof(BullMysterySlotSubView), 30, 0);
            Assert.IsType<BullMysteryFreeSpinController>(game.View.CurrentSpinController);
            // What the view's BuildGameView loads from its bundle: the multiplier and balance button HUD items, the super-spin background.
            var bull = (BullMysterySlotSubView)game.View;
            bull.balanceOfFortuneMultiplier = SlotGame.Child(bull.gameObject, "Multiplier");
            bull.balanceOfFortuneMultiplier.AddComponent<FreeSpinHUDItem>();
            bull.balanceOfFortuneButton = SlotGame.Child(bull.gameObject, "BalanceButton");
            bull.balanceOfFortuneButton.AddComponent<HUDItem>();
            SlotGame.Child(bull.mpf, "SuperFreeSpins");
            long experience = lobby.Player.Experience;
            game.View.StartCoroutine(game.View.CurrentSpinController.PlayOpeningAnimation());
            Assert.True(lobby.RunUntil(() => Progress.SuperSpinsRemaining < 5), "no super spin was played");
            Assert.Equal(experience, lobby.Player.Experience);
        }
    }
}
