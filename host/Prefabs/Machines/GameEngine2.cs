// The GameEngine2 prefabs: the view every GE2 game opens in (main prefabs/GameEngine2/SubView, a GenericView) and
// GoldenLanterns' art that its definition's base-game stage loads (Bundles/definitions/goldenlanterns.json): the
// spin button and the bet-max button that its strategies find by their tags, and its win celebration's effects.
using GameEngine2;
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class MachinePrefabs
    {
        static void RegisterGameEngine2()
        {
            Prefab.Main("prefabs/GameEngine2/SubView").AddComponent<GenericView>();

            GameObject art = InBundle("_games/goldenlanterns", "prefabs/GoldenLanterns");
            GameObject spin = Prefab.Child(art, "SpinButton");
            foreach (string text in new[] { "typeText", "spinText", "amount" })
                SlotPrefabs.Text(spin, text);
            SlotPrefabs.Sprite(spin, "Fill");
            spin.AddComponent<BoxCollider>();
            Tag(spin, "SpinButton");

            GameObject betMax = Prefab.Child(art, "BetMaxButton");
            Prefab.Add<GradientController>(betMax, "Base/Fill");
            SlotPrefabs.Text(betMax, "offText");
            SlotPrefabs.Text(betMax, "onText");
            betMax.AddComponent<BoxCollider>();
            Tag(betMax, "BetMaxButton");

            // Its win celebration (WinCelebrationStrategy), each tier an explosion and the win's text, whose child
            // ChipWinAmount shows the amount (the medium tier's are the Mega Lucky Machines'); the huge and epic
            // tiers' chip waterfall (its emitter's rate set) and collider, the epic tier's fireworks and pulsing amount.
            foreach (string tier in new[] { "Small", "Huge", "Epic" })
            {
                Prefab.Main("prefabs/widgets/ChipExplosion" + tier);
                tk2dTextMesh amount = SlotPrefabs.Text(Prefab.Main("prefabs/widgets/ChipWin" + tier), "ChipWinAmount");
                if (tier == "Epic")
                    amount.gameObject.AddComponent<PulseScale>();
            }
            Prefab.Add<ParticleEmitter>(Prefab.Main("prefabs/widgets/ChipWinWaterfall"), "Chips");
            Prefab.Main("prefabs/widgets/Doober_Collider");
            Prefab.Main("prefabs/widgets/ChipWinEpicFireWorks");
        }

        /// <summary>The tag a strategy of the definition finds the object by (its "Tags").</summary>
        static void Tag(GameObject go, string tag)
        {
            go.AddComponent<TagComponent>().Tag = tag;
        }
    }
}
