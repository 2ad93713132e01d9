using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using DorveRo.Host;
using UnityEngine;
using Xunit;
using SlotsState = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>
    /// A plain game (MayanChief) with its reels built by its own BuildSlotReels from its art: the art's bundles
    /// are held under Resources (the client manifest names them "resource" bundles), with the symbol prefab made
    /// in code as the art holds it, one child per symbol. A spin stops the reels at the server's stops, shows
    /// the win's payline and celebrates the win.
    /// </summary>
    public class SlotReelJobTests : IDisposable
    {
        const string SymbolPrefab = "prefabs/Slots/Reels/SlotSymbol";
        readonly Game lobby = new Game(scene: () =>
        {
            string manifest = File.ReadAllText(Path.Combine(Program.ResourcesFolder, "Bundles", "AssetManifest-Android.json"));
            string art = string.Concat(new[] { "_games/mayanchief", SlotsConfig.BUNDLE_COMMON_SYMBOLS, SlotsConfig.BUNDLE_COMMON_GARVETRA }.Select(b => "\"" + b + "\":{\"type\":\"resource\"},"));
            PlayerLoop.AddResource("Bundles/AssetManifest-Android", new TextAsset(manifest.Replace("\"bundles\":{", "\"bundles\":{" + art)));
        });

        public void Dispose()
        {
            lobby.Dispose();
        }

        [Fact]
        public void The_reels_stop_at_the_servers_stops_and_the_wins_payline_and_celebration_are_shown()
        {
            PlayerLoop.AddResource("Prefabs/Views/NinePointAnchor", Anchors());
            SlotGame game = new SlotGame(lobby, "MayanChief", typeof(MayanChiefSlotsSubView), 30, 0, BuildReels);
            var view = (MayanChiefSlotsSubView)game.View;
            Assert.Equal(5, view.SlotReels.Count(reel => reel != null));

            // The server's draws, seeded: a spin with a line win (and no free-spin trigger).
            lobby.Server.State.Random = new System.Random(20261213);
            // What the win celebration shows the win in and pays it into: the background art's win dialogue, the HUD's chip meter.
            GameObject dialogue = SlotGame.Child(view.mpf, "WinDialogue");
            tk2dTextMesh amount = SlotGame.Child(dialogue, "WinAmount").AddComponent<tk2dTextMesh>();
            dialogue.SetActive(false);
            MetaJobs.MegaLuckyJobTests.HudChipMeter();
            game.SpinController.SpinButtonPressed();
            Assert.True(lobby.RunUntil(() => view.mostRecentResult != null), "no spin answer");
            ISpinResult result = view.mostRecentResult;
            Assert.True(lobby.RunUntil(() => !game.SpinController.IsSpinning()), "the reels never stopped");
            Assert.True(result.TotalPayout > 0, "no winning spin");

            // Each reel shows the answer's symbols, top row first.
            for (int reel = 0; reel < 5; reel++)
            {
                SlotReel slotReel = view.SlotReels[reel];
                int[] shown = Enumerable.Range(0, 3).Select(row => slotReel.getSymbolByLocation(row).GetComponent<SlotSymbolController>().currentSymbolIndex).ToArray();
                Assert.Equal(result.ReelsBySymbolIndex[reel], shown);
            }
            // The win's payline is drawn: a segment of the common line art between each two reels.
            int line = (int)result.PLW[0];
            Assert.True(lobby.RunUntil(() => view.GetComponents<MayanChiefPayLine>().Any(p => p.payLineId == line)), "the payline was not built");
            Transform reels = view.viewAnchors.middleCenter.transform;
            Assert.True(lobby.RunUntil(() => Enumerable.Range(0, reels.childCount).Count(i => reels.GetChild(i).name.StartsWith("Line") && reels.GetChild(i).gameObject.activeSelf) == 4),
                "the payline was not shown");

            // The game's celebration of the win's level shows the win, pays it in and ends; the game can spin again.
            Assert.True(lobby.RunUntil(() => dialogue.activeSelf && amount.text == Util.formatNumber(result.TotalPayout)), "the win was not celebrated");
            Assert.True(lobby.RunUntil(() => !view.celebrationsPlaying && !dialogue.activeSelf), "the celebration never ended");
            Assert.True(game.SpinController.IsReadyToSpin());
            Assert.Equal(lobby.Player.Credits, PlayerProgressManager.GetInstance().creditsBalance);
        }

        /// <summary>The view's own BuildSlotReels (as BuildGameView calls it) from the art of the game's bundle.</summary>
        static void BuildReels(SlotGame game)
        {
            SlotsSubView view = game.View;
            SlotsState state = (SlotsState)view.metaData.GetState("SlotsState");
            string[] common = (string[])SlotGame.Field(view, "CommonSymbols").GetValue(view);
            foreach (string name in common)
            {
                PlayerLoop.AddResource("Bundles/" + SlotsConfig.BUNDLE_COMMON_SYMBOLS + "/" + name, Symbol(PlayerLoop.NewPrefab(name)));
            }
            // The game's symbol: a child for each of its own symbols (the common ones join from their bundle), of which
            // the DOOR can show any symbol behind it.
            GameObject prefab = PlayerLoop.NewPrefab("SlotSymbol");
            foreach (string name in state.SymbolsAtIndexPosition.Except(common))
            {
                Symbol(SlotGame.Child(prefab, name));
            }
            GameObject door = SlotGame.Child(prefab, "DOOR");
            foreach (string name in state.SymbolsAtIndexPosition)
            {
                Symbol(SlotGame.Child(door, name));
            }
            door.AddComponent<MayanChiefSlotSymbolController>();
            prefab.AddComponent<MayanChiefSlotSymbolController>();
            PlayerLoop.AddResource("Bundles/" + ConfigManager.Config.GetBundleForGame(view.GameID) + "/" + SymbolPrefab, prefab);
            PlayerLoop.AddResource("Bundles/" + SlotsConfig.BUNDLE_COMMON_GARVETRA + "/Prefabs/Slots/Payline/Garvetra_Line", PaylineSegment());

            // What PrepareView and BuildMPF set before, and BuildGameView after, the reels: the spacing, the gong's count.
            SlotGame.Set(view, "reelSpacing", 310f);
            SlotGame.Set(view, "slotReels", new SlotReel[view.GetNumberReels()]);
            bool built = false;
            view.StartCoroutine(Then((IEnumerator)Method(view, "BuildSlotReels").Invoke(view, new object[] { view.GetNumberReels(), -613f, -60f, state, SymbolPrefab, null, -657f, null }), () => built = true));
            Assert.True(PlayerLoop.RunUntil(() => built, 100), "the reels were not built");
            SlotGame.Set(view, "payLineToUse", typeof(MayanChiefPayLine));
            ((MayanChiefSlotsSubView)view).gong = new GameObject("Gong");
            SlotGame.Child(((MayanChiefSlotsSubView)view).gong, "SpinsAwarded");
        }

        /// <summary>The payline segment of the common art: a sprite with one effect per row change.</summary>
        static GameObject PaylineSegment()
        {
            GameObject prefab = PlayerLoop.NewPrefab("Line");
            foreach (string fx in new[] { "ShortFlatLineEffect", "ShortDiagonalLineEffect", "LongDiagonalLineEffect", "LongerDiagonalLineEffect", "EvenLongerDiagonalLineEffect" })
            {
                SlotGame.Child(prefab, fx).SetActive(false);
            }
            prefab.AddComponent<tk2dSprite>();
            return prefab;
        }

        static GameObject Symbol(GameObject symbol)
        {
            symbol.AddComponent<tk2dSprite>();
            symbol.SetActive(false);
            return symbol;
        }

        /// <summary>The view anchors prefab (Resources Prefabs/Views/NinePointAnchor): an anchor per place.</summary>
        static GameObject Anchors()
        {
            GameObject prefab = PlayerLoop.NewPrefab("NinePointAnchor");
            tk2dCameraAnchor middle = SlotGame.Child(prefab, "MiddleCenter").AddComponent<tk2dCameraAnchor>();
            tk2dCameraAnchor lower = SlotGame.Child(prefab, "LowerCenter").AddComponent<tk2dCameraAnchor>();
            NinePointAnchor anchors = prefab.AddComponent<NinePointAnchor>();
            anchors.middleCenter = middle;
            anchors.lowerCenter = lower;
            return prefab;
        }

        static IEnumerator Then(IEnumerator routine, Action done)
        {
            yield return routine;
            done();
        }

        static MethodInfo Method(object target, string name)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
        }
    }
}
