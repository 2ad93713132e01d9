using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    /// <summary>
    /// The Mega Lucky Machines 1, 2 and 3 from the lobby's start, each view built by its own PrepareView from the
    /// program's prefabs of its bundle (_games/megaluckymachine{,2,3}): its cost from the server, its crank's pull.
    /// </summary>
    public class MegaLuckyJobTests : IDisposable
    {
        readonly Game game = new Game();

        public MegaLuckyJobTests()
        {
            game.ToHome();
        }

        public void Dispose()
        {
            game.Dispose();
        }

        /// <summary>
        /// The machine opened from the lobby as the player opens it: the Home view's BONUS card, then the machine's card
        /// in the Mega Lucky menu (the lite config's cards); its view (built by its PrepareView from the machine's bundle)
        /// once its opening has freed the crank.
        /// </summary>
        T Open<T>(string machine) where T : SubViewController
        {
            Home.Press(Home.Screen.GetComponentsInChildren<HomeCardV2>().Single(c => c.transform.Find("Title").GetComponent<tk2dTextMesh>().text == "BONUS").GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => Home.Screen is MegaLuckyMenuView && !ViewManager.GetInstance().GetViewController().isTransitioning), "the Mega Lucky menu did not open");
            MegaLuckyGameCard card = null;
            Assert.True(game.RunUntil(() => (card = Home.Screen.GetComponentsInChildren<MegaLuckyGameCard>().FirstOrDefault(c => c.GetGameName() == machine)) != null
                && card.prepared && card.GetComponent<ScalingButton>().IsAcceptingInput && card.GetComponent<BoxCollider>().enabled), "no card of " + machine);
            Home.Press(card.GetComponent<ScalingButton>());
            Assert.True(game.RunUntil(() => Home.Screen is T && typeof(T).GetField("spinButton").GetValue(Home.Screen) is SpinButton crank && crank.IsEnabled), machine + " never opened");
            SubViewController loaded = Home.Screen;
            // A first visit's help, which holds the game's time while it shows, closed.
            MegaLuckyHelpDialog help = null;
            Assert.True(game.RunUntil(() => (help = UnityEngine.Object.FindObjectOfType<MegaLuckyHelpDialog>()) != null
                && help.closeButton.activeInHierarchy && help.closeButton.GetComponent<BaseButton>().IsAcceptingInput), "no first visit's help");
            Home.Press(help.closeButton.GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<MegaLuckyHelpDialog>() == null));
            return (T)loaded;
        }

        void Pull<T, TSpin>(string machine, int cost) where T : SubViewController where TSpin : MonoBehaviour
        {
            T view = Open<T>(machine);
            Assert.Equal(cost, (int)typeof(T).GetMethod("GetSpinCost").Invoke(view, null));
            var spin = view.GetComponent<TSpin>();
            Func<bool> spinning = () => (bool)typeof(TSpin).GetMethod("IsSpinning").Invoke(spin, null);
            long premium = game.Player.Premium;

            long credits = game.Player.Credits;
            game.Server.State.Random = new System.Random(1);   // draws a chip award
            var button = (SpinButton)typeof(T).GetField("spinButton").GetValue(view);
            StoreJobTests.Tap(game, button);   // the crank's pull, by a finger
            Assert.True(game.RunUntil(spinning));
            Assert.True(game.RunUntil(() => !spinning()));
            Assert.True(((GameObject)typeof(T).GetField("Celebration01").GetValue(view)).activeSelf || ((GameObject)typeof(T).GetField("Celebration02").GetValue(view)).activeSelf);
            Assert.Equal(game.Player.Premium, PlayerProgressManager.GetInstance().tokenBalance);
            Assert.True(game.Player.Premium >= premium - cost);
            // Each reel's symbol shows one of its six prizes.
            Assert.All(view.GetComponentsInChildren<MegaLuckySlotSymbolController>(), s => Assert.Single(
                new[] { "CHIPS", "CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK" }, n => s.transform.Find(n).gameObject.activeSelf));
            Assert.True(game.Player.Credits > credits);
            // The chip award (the server's draw seeded for one) flies to the top bar, and the crank takes the next pull.
            Assert.True(game.RunUntil(() => ChipMeter.instance.meterRollUp.displayedValue == game.Player.Credits), "the chips never reached the top bar");
            Assert.True(game.RunUntil(() => button.IsEnabled), "the crank was not given back");
            Assert.False(GlobalEventManager.GetInstance().PopUpEventsSupressed(), "the pull left popups held back");

            // An XP award (the server's draw seeded for one): the reels show XP, its icons (Xp_Return) fly to the top bar's
            // XP meter, which then shows the server's experience; nothing thrown on the way.
            var thrown = new Thrown();
            long experience = game.Player.Experience;
            game.Server.State.Random = new System.Random(3);   // draws an XP award
            StoreJobTests.Tap(game, button);   // the crank's pull, by a finger
            Assert.True(game.RunUntil(spinning));
            Assert.True(game.RunUntil(() => !spinning()));
            Assert.True(game.Player.Experience > experience);
            Assert.All(view.GetComponentsInChildren<MegaLuckySlotReel>(), reel => Assert.Contains(reel.GetComponentsInChildren<MegaLuckySlotSymbolController>(),
                s => s.transform.Find("XP").gameObject.activeSelf || s.transform.Find("XPSTACK").gameObject.activeSelf));
            XpIconsFly icons = null;
            Assert.True(game.RunUntil(() => (icons = UnityEngine.Object.FindObjectOfType<XpIconsFly>()) != null), "no XP award effect");
            Assert.True(game.RunUntil(() => icons == null), "the XP award effect never ended");
            thrown.Dispose();
            Assert.Equal(game.Player.Experience, (long)PlayerProgressManager.GetInstance().experienceBalance);
            long begin = GameServer.Player.ExperienceBegin(game.Player.Level), end = GameServer.Player.ExperienceBegin(game.Player.Level + 1);
            Assert.True(game.RunUntil(() => XPMeter.instance.meterRollUp.displayedValue == 100 * (game.Player.Experience - begin) / (end - begin)), "the XP meter does not show the server's experience");
            Assert.Empty(thrown);
        }

        [Fact]
        public void Machine_1_gets_its_cost_and_a_pull_shows_the_servers_prize()
        {
            Pull<MegaLuckySlotSubView, MegaLuckySlotSpinController>("MegaLuckyMachine", 1);
        }

        [Fact]
        public void Machine_2_gets_its_cost_and_a_pull_shows_the_servers_prize()
        {
            Pull<MegaLuckySlot2SubView, MegaLuckySlot2SpinController>("MegaLuckyMachine2", 2);
        }

        [Fact]
        public void Machine_3_gets_its_cost_and_a_pull_shows_the_servers_prize()
        {
            Pull<MegaLuckySlot3SubView, MegaLuckySlot3SpinController>("MegaLuckyMachine3", 3);
        }

        [Fact]
        public void A_pull_the_server_refuses_gives_the_crank_back()
        {
            MegaLuckySlot2SubView view = Open<MegaLuckySlot2SubView>("MegaLuckyMachine2");
            game.Server.FailNext("megaluckymachine2/spin", 403);
            StoreJobTests.Tap(game, view.spinButton);
            Assert.True(game.RunUntil(() => view.spinButton.IsEnabled && !view.GetComponent<MegaLuckySlot2SpinController>().IsSpinning()), "the crank was not given back");
        }

        [Fact]
        public void Without_tickets_a_pull_sends_no_spin_and_opens_the_help_dialog()
        {
            MegaLuckySlotSubView view = Open<MegaLuckySlotSubView>("MegaLuckyMachine");
            game.Player.Premium = 0;
            PlayerProgressManager.GetInstance().SetTokenBalance(0);

            Home.Press(view.spinButton);
            Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<MegaLuckyHelpDialog>() != null), "no help dialog");
            Assert.False(view.GetComponent<MegaLuckySlotSpinController>().IsSpinning());
            Assert.Equal(0, game.Player.Premium);
        }
    }
}
