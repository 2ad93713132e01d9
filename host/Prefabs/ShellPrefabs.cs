// The shell prefabs of the player build, as plain object trees (see Prefab.cs): the start's views and
// transitions, the alerts and dialogs of the account jobs, the lobby's Home view and its widgets
// (Shell/*.cs), with the few parts that many of them share.
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class ShellPrefabs
    {
        public static void Register()
        {
            RegisterStart();
            RegisterDialogs();
            RegisterDailyBonus();
            RegisterHome();
            RegisterHud();
        }

        /// <summary>A blank tk2dSprite at the path (a sprite set, as the art would give it a definition).</summary>
        internal static tk2dSprite Sprite(GameObject parent, string path)
        {
            tk2dSprite sprite = Prefab.Add<tk2dSprite>(parent, path);
            sprite.SetSprite("blank");
            return sprite;
        }

        internal static tk2dTextMesh Text(GameObject parent, string path)
        {
            return Prefab.Add<tk2dTextMesh>(parent, path);
        }

        /// <summary>A button at the path: its collider, the button component and its label (child Text).</summary>
        internal static T Button<T>(GameObject parent, string path) where T : BaseButton
        {
            GameObject button = Prefab.Child(parent, path);
            button.AddComponent<BoxCollider>();
            Text(button, "Text");
            return button.AddComponent<T>();
        }
    }
}
