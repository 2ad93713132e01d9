// The slot prefabs of the player build, as plain object trees (see Prefab.cs): what the slot games share
// (Slots/SlotCommonPrefabs.cs) and each game's view, art and reel data (Slots/SlotGamePrefabs.cs).
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class SlotPrefabs
    {
        public static void Register()
        {
            RegisterCommon();
            RegisterGames();
            RegisterBingo();
            RegisterGamesView();
            RegisterProgressive();
        }

        /// <summary>A blank tk2d sprite of the type at the path (a sprite set, as the art gives it a definition).</summary>
        internal static T Sprite<T>(GameObject parent, string path) where T : tk2dBaseSprite
        {
            T sprite = (path.Length == 0 ? parent : Prefab.Child(parent, path)).AddComponent<T>();
            sprite.SetSprite("blank");
            return sprite;
        }

        internal static tk2dSprite Sprite(GameObject parent, string path)
        {
            return Sprite<tk2dSprite>(parent, path);
        }

        internal static tk2dTextMesh Text(GameObject parent, string path)
        {
            return Prefab.Add<tk2dTextMesh>(parent, path);
        }

        /// <summary>A button at the path: its collider and the button component.</summary>
        internal static T Button<T>(GameObject parent, string path) where T : BaseButton
        {
            GameObject button = Prefab.Child(parent, path);
            button.AddComponent<BoxCollider>();
            return button.AddComponent<T>();
        }

        /// <summary>Empty children (effect holders, anchors) at the paths below the parent.</summary>
        internal static void Children(GameObject parent, params string[] paths)
        {
            foreach (string path in paths) Prefab.Child(parent, path);
        }
    }
}
