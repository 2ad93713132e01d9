// The slot prefabs of the player build, as plain object trees (see Prefab.cs).
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static class SlotPrefabs
    {
        public static void Register()
        {
        }
    }
}
