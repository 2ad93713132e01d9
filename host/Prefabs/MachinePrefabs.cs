// The machine prefabs of the player build, as plain object trees (see Prefab.cs): the Mega Lucky Machines
// (Machines/MegaLucky.cs), the GameEngine2 game's view and art (Machines/GameEngine2.cs), the slot games' paytables
// (Machines/Paytable.cs) and Balance of Fortune bonus (Machines/BalanceOfFortune.cs).
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class MachinePrefabs
    {
        public static void Register()
        {
            RegisterMegaLucky();
            RegisterGameEngine2();
            RegisterPaytable();
            RegisterBalanceOfFortune();
        }

        /// <summary>A prefab of a game's bundle (served from Resources as Bundles/&lt;bundle&gt;/path).</summary>
        static GameObject InBundle(string bundle, string path)
        {
            return Prefab.New("Bundles/" + bundle + "/" + path);
        }
    }
}
