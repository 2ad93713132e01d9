using System;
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
        /// The machine opened from the lobby as the top bar's ticket meter and the machines' menu open it; its view (built by
        /// its PrepareView from the machine's bundle) once its opening has freed the crank.
        /// </summary>
        T Open<T>(string machine) where T : SubViewController
        {
            SubViewController loaded = null;
            EventManager.SubViewLoadedHandler seen = v => loaded = v;
            EventManager.SubViewLoaded += seen;
            EventManager.OnTransitionToMegaLuckyMachine(machine, ViewTransition.Type.MEGALUCKYMACHINE);
            Assert.True(game.RunUntil(() => loaded is T && ((SpinButton)typeof(T).GetField("spinButton").GetValue(loaded)).IsEnabled), machine + " never opened");
            EventManager.SubViewLoaded -= seen;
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

            Home.Press((SpinButton)typeof(T).GetField("spinButton").GetValue(view));   // the crank's pull
            Assert.True(game.RunUntil(spinning));
            Assert.True(game.RunUntil(() => !spinning()));
            Assert.True(((GameObject)typeof(T).GetField("Celebration01").GetValue(view)).activeSelf || ((GameObject)typeof(T).GetField("Celebration02").GetValue(view)).activeSelf);
            Assert.Equal(game.Player.Premium, PlayerProgressManager.GetInstance().tokenBalance);
            Assert.True(game.Player.Premium >= premium - cost);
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
