// The machine prefabs of the player build, as plain object trees (see Prefab.cs).
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static class MachinePrefabs
    {
        public static void Register()
        {
        }
    }
}
