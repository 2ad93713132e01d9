// The level-up dialog a level-up event shows (GlobalEventManager.ShowLevelUpDialog): the level icon, the reached and
// unlocked texts, the chip, loyalty and token awards, and its OK (collect) button; and the effect of the shroud that
// a level's unlocked bet shows after it.
using UnityEngine;
using static DorveRo.Host.Prefabs.ShellPrefabs;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        static void RegisterLevelUp()
        {
            GameObject dialog = Prefab.Main("prefabs/Dialogs/LevelUpDialog");
            Prefab.Add<VIPIcon>(dialog, "Body/VIPIcon");
            Prefab.Child(dialog, "Body/VIPIcon/LevelUpEffect");
            Prefab.Child(dialog, "Body/InnerContentArea/YouveReachedLevelText");
            Prefab.Child(dialog, "Body/InnerContentArea/YouveUnlockedText");
            LevelUpDialog levelUp = Dialog<LevelUpDialog>(dialog,
                new[] { "VIPIcon/LevelText", "InnerContentArea/ChipAward/ChipAmountText", "InnerContentArea/LoyaltyAward/LoyaltyAmountText", "InnerContentArea/TokenAward/TokenAmountText" },
                new[] { "NP-okButton" });
            Prefab.Set(levelUp, "tokenAwardObject", Prefab.Child(dialog, "Body/InnerContentArea/TokenAward"));
            Prefab.Set(levelUp, "tokenAwardText", Prefab.Child(dialog, "Body/InnerContentArea/TokenAward/TokenAmountText").GetComponent<tk2dTextMesh>());
            // The effect on the bet max button that the tutorial's shroud shows when a level unlocks a bet.
            Prefab.Main("prefabs/tutorial/TutorialBetMaxEffect");
        }
    }
}
