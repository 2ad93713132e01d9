// The meta prefabs of the player build, as plain object trees (see Prefab.cs).
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static class MetaPrefabs
    {
        public static void Register()
        {
        }
    }
}
