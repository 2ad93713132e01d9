// The chip and XP effects that carry a lobby award to the top bar's meters: the hourly bonus's chip explosion (its
// chips swirl to the chip meter), the chip of the coupon dialog's chip stack and its hit at the meter, the video
// bonus's celebration (coins and window), the XP award's icons (Xp_Return, its explosion, text and hits); and the
// tutorial's card effect and the XP meter's level-up effect.
using UnityEngine;
using static DorveRo.Host.Prefabs.ShellPrefabs;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        static void RegisterAwards()
        {
            // Shown for the hourly bonus's chip text (about 1.6 s): its chips leave at once and reach the meter in 1.39 s.
            GameObject explosion = Prefab.Main("prefabs/widgets/HourlyBonusChipExplosion");
            explosion.AddComponent<ParticleEmitter>();
            explosion.AddComponent<DooberFlyAnimationScript>().TimeWaitOnStart = 0f;

            // The chips a ChipStack drops (a dialog's Body/ChipStack) and that fly off it to the meter.
            Prefab.New("Prefabs/Widgets/Chip").AddComponent<tk2dSprite>().SetSprite("blank");
            Prefab.Main("prefabs/widgets/Doober_Hit_Single");

            Prefab.Main("prefabs/widgets/Win_Celebration_Normal");
            GameObject window = Prefab.Main("prefabs/widgets/BonusCelebrationWindow");
            Text(window, "NP-titleText");
            WinCelebrationWindowController celebration = window.AddComponent<WinCelebrationWindowController>();
            celebration.TitleText = Text(window, "TitleText");
            celebration.NumberText = Text(window, "NumberText");

            GameObject xp = Prefab.Main("prefabs/widgets/Xp_Return");
            xp.AddComponent<ParticleEmitter>();
            xp.AddComponent<XpIconsFly>();
            foreach (string effect in new[] { "ExpExplosion", "ExpDooberHit", "ExpMeterEffect" })
                Prefab.Main("prefabs/widgets/" + effect);
            // Its text, ChipWinMedium, is the slot chip win's (Machines/MegaLucky.cs).

            Prefab.Main("prefabs/tutorial/TutorialCardEffect");
            Prefab.Main("prefabs/widgets/Level_Up_Effect");
        }
    }
}
