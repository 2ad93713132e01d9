using System.Reflection;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    /// <summary>
    /// Mega Lucky Machines 1 and 2 from the lobby's start. The machine's art (MPF, reels, crank) comes from its asset
    /// bundle, which only a Unity build holds: the view is given the parts its prefab would (a crank with its
    /// children, the celebrations, no reels), and the test drives its own handlers. The win effects fly to the
    /// lobby's meters, which only the lobby's prefab holds.
    /// </summary>
    public class MegaLuckyJobTests : System.IDisposable
    {
        readonly Game game = new Game();

        public MegaLuckyJobTests()
        {
            EffectsManager.GetInstance<SlotsEffectsManager>();   // as the scene has it
            // A prize that levels the player up (level 2 shows no dialog) pays its chips into the HUD's chip meter.
            HudChipMeter();
        }

        /// <summary>The HUD's chip meter, as its prefab holds it.</summary>
        internal static void HudChipMeter()
        {
            var meter = new GameObject("ChipMeter");
            meter.SetActive(false);
            HudMeter(meter, typeof(ChipMeter));
            meter.SetActive(true);
        }

        /// <summary>A meter of the HUD's top bar: its roll-up text, the target its win effects fly to, its button.</summary>
        internal static Meter HudMeter(GameObject go, System.Type kind)
        {
            var meter = (Meter)go.AddComponent(kind);
            meter.meterRollUp = go.AddComponent<RollUpTextField>();
            meter.meterBezierTarget = SlotJobs.SlotGame.Child(go, "BezierTarget");
            typeof(Meter).GetField("meterButton", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(meter, go.AddComponent<ScalingButton>());
            return meter;
        }

        public void Dispose()
        {
            game.Dispose();
        }

        static GameObject Crank()
        {
            var crank = new GameObject("Crank");
            crank.SetActive(false);
            var arm = new GameObject("Crank");
            arm.transform.parent = crank.transform;
            foreach (string child in new[] { "PawGlow", "Rays" })
            {
                var part = new GameObject(child);
                part.transform.parent = arm.transform;
                part.AddComponent<ParticleSystem>();
            }
            var ticket = new GameObject("OneTicketPlease");
            ticket.transform.parent = crank.transform;
            var text = new GameObject("Text");
            text.transform.parent = ticket.transform;
            text.AddComponent<tk2dTextMesh>();
            return crank;
        }

        static T View<T, TSpin>(out TSpin spin) where T : SubViewController where TSpin : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            T view = go.AddComponent<T>();
            GameObject crank = Crank();
            crank.transform.parent = go.transform;
            SpinButton button = crank.AddComponent<MegaLuckySlotCrank>();
            typeof(T).GetField("spinButton").SetValue(view, button);
            typeof(T).GetField("Celebration01").SetValue(view, new GameObject("Celebration01"));
            typeof(T).GetField("Celebration02").SetValue(view, new GameObject("Celebration02"));
            typeof(T).GetField("SymbolsHighlight").SetValue(view, go.AddComponent<Animator>());
            typeof(T).GetField("coroutainer").SetValue(view, go.AddComponent<FxCoroutainer>());
            FieldInfo reels = typeof(T).GetField("slotReels");
            reels.SetValue(view, System.Array.CreateInstance(reels.FieldType.GetElementType(), 0));
            // As PrepareView / BuildGameView join them.
            spin = go.AddComponent<TSpin>();
            typeof(T).GetField("SpinController", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, spin);
            typeof(TSpin).GetMethod("Initialize").Invoke(spin, new object[] { view });
            crank.SetActive(true);
            go.SetActive(true);
            ((GameObject)typeof(T).GetField("Celebration01").GetValue(view)).SetActive(false);
            ((GameObject)typeof(T).GetField("Celebration02").GetValue(view)).SetActive(false);
            return view;
        }

        [Fact]
        public void Machine_1_gets_its_cost_and_a_spin_shows_the_servers_prize()
        {
            MegaLuckySlotSpinController spin;
            MegaLuckySlotSubView view = View<MegaLuckySlotSubView, MegaLuckySlotSpinController>(out spin);
            bool state = false;
            DotNetMobileServer.GetInstance().MegaLuckyMachine_GetState(s => { view.UpdateTicketRequirement(s); state = true; }, () => { });
            Assert.True(game.RunUntil(() => state));
            Assert.Equal(1, view.GetSpinCost());

            long premium = game.Player.Premium;
            view.gameObject.SendMessage("SpinButtonPressed");   // the crank's message
            Assert.True(game.RunUntil(() => spin.IsSpinning()));
            Assert.True(game.RunUntil(() => !spin.IsSpinning()));
            Assert.True(view.Celebration01.activeSelf || view.Celebration02.activeSelf);
            Assert.Equal(game.Player.Premium, PlayerProgressManager.GetInstance().tokenBalance);
            Assert.True(game.Player.Premium >= premium - 1);
        }
    
        [Fact]
        public void Machine_2_gets_its_cost_and_a_spin_shows_the_servers_prize()
        {
            MegaLuckySlot2SpinController spin;
            MegaLuckySlot2SubView view = View<MegaLuckySlot2SubView, MegaLuckySlot2SpinController>(out spin);
            bool state = false;
            DotNetMobileServer.GetInstance().MegaLuckyMachine2_GetState(s => { view.UpdateTicketRequirement(s); state = true; }, () => { });
            Assert.True(game.RunUntil(() => state));
            Assert.Equal(2, view.GetSpinCost());

            long premium = game.Player.Premium;
            view.gameObject.SendMessage("SpinButtonPressed");
            Assert.True(game.RunUntil(() => spin.IsSpinning()));
            Assert.True(game.RunUntil(() => !spin.IsSpinning()));
            Assert.True(view.Celebration01.activeSelf || view.Celebration02.activeSelf);
            Assert.Equal(game.Player.Premium, PlayerProgressManager.GetInstance().tokenBalance);
            Assert.True(game.Player.Premium >= premium - 2);
        }
    
        [Fact]
        public void Machine_3_gets_its_cost_and_a_spin_shows_the_servers_prize()
        {
            MegaLuckySlot3SpinController spin;
            MegaLuckySlot3SubView view = View<MegaLuckySlot3SubView, MegaLuckySlot3SpinController>(out spin);
            bool state = false;
            DotNetMobileServer.GetInstance().MegaLuckyMachine3_GetState(s => { view.UpdateTicketRequirement(s); state = true; }, () => { });
            Assert.True(game.RunUntil(() => state));
            Assert.Equal(3, view.GetSpinCost());

            long premium = game.Player.Premium;
            view.gameObject.SendMessage("SpinButtonPressed");
            Assert.True(game.RunUntil(() => spin.IsSpinning()));
            Assert.True(game.RunUntil(() => !spin.IsSpinning()));
            Assert.True(view.Celebration01.activeSelf || view.Celebration02.activeSelf);
            Assert.Equal(game.Player.Premium, PlayerProgressManager.GetInstance().tokenBalance);
            Assert.True(game.Player.Premium >= premium - 3);
        }
    
        [Fact]
        public void Without_tickets_a_crank_pull_sends_no_spin_and_frees_the_crank()
        {
            MegaLuckySlotSpinController spin;
            MegaLuckySlotSubView view = View<MegaLuckySlotSubView, MegaLuckySlotSpinController>(out spin);
            game.Player.Premium = 0;
            PlayerProgressManager.GetInstance().SetTokenBalance(0);

            view.gameObject.SendMessage("SpinButtonPressed");
            PlayerLoop.RunFrames(120);
            Assert.False(spin.IsSpinning());
            Assert.True(view.spinButton.IsEnabled);
            Assert.Equal(0, game.Player.Premium);
            Assert.Equal(0, PlayerProgressManager.GetInstance().tokenBalance);
        }
    }
}
