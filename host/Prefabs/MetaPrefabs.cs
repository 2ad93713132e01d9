// The meta prefabs of the player build, as plain object trees (see Prefab.cs): bonus, coupon, rewards, store,
// cross-promo, gifting, bingo and adventure screens (host/Prefabs/Meta/).
using UnityEngine;
using static DorveRo.Host.Prefabs.ShellPrefabs;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        public static void Register()
        {
            RegisterCoupons();
            RegisterRewards();
            RegisterRewardsViews();
            RegisterStore();
            RegisterCrossPromo();
            RegisterGifting();
            RegisterAdventure();
            RegisterLevelUp();
            RegisterAwards();
            RegisterPromos();
        }

        /// <summary>A dialog prefab: its component on the root, looked up after the parts its Awake finds below Body.</summary>
        static T Dialog<T>(GameObject prefab, string[] texts, string[] buttons) where T : Dialog
        {
            foreach (string text in texts) Text(prefab, "Body/" + text);
            foreach (string button in buttons) Button(prefab, "Body/" + button);
            return prefab.AddComponent<T>();
        }

        /// <summary>A widget (text field, checkbox, link) with the collider it is touched through.</summary>
        static T Widget<T>(GameObject parent, string path) where T : Component
        {
            Prefab.Add<BoxCollider>(parent, path);
            return Prefab.Add<T>(parent, path);
        }

        static ScalingButton Button(GameObject parent, string path)
        {
            return Button<ScalingButton>(parent, path);
        }

        /// <summary>A text field with its text (its Awake reads the child "text").</summary>
        static InputTextfield Field(GameObject parent, string path)
        {
            Text(parent, path + "/text");
            return Widget<InputTextfield>(parent, path);
        }
    }
}
