// The daily bonus wheel that a due bonus opens at the start (see Prefab.cs): the main bundle's view and the
// "dailybonus" bundle's parts that its PrepareView, BuildWheel and BuildGameView load and look up.
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class ShellPrefabs
    {
        /// <summary>
        /// Every daily bonus part below goes through this helper, so it registers under the daily
        /// bonus bundle's path; only Winning_Wedge_01 and AmbientWheelIdleEffect use Prefab.Main
        /// instead.
        /// </summary>
        static GameObject Bonus(string path)
        {
            return Prefab.New("Bundles/" + SlotsConfig.BUNDLE_DAILY_BONUS + "/" + path);
        }

        static void RegisterDailyBonus()
        {
            GameObject view = Prefab.Main("prefabs/subviews/DailyBonusView");
            // The wheel core sits on the view's Wheel child and is handed straight to the
            // subview's wheelCore field.
            DailyBonusCore wheel = Prefab.Add<DailyBonusCore>(view, "Wheel");
            view.AddComponent<DailyBonusSubView>().wheelCore = wheel;

            Sprite(Bonus("prefabs/Wedge"), "Wedge");
            Bonus("prefabs/text/WheelText").AddComponent<tk2dTextMesh>();
            Bonus("prefabs/Flipper").AddComponent<WheelBonusFlipper>();
            // These parts are registered bare, with nothing added to them here.
            foreach (string part in new[] { "prefabs/Chip", "prefabs/Loyalty", "prefabs/Token", "prefabs/WheelRing", "prefabs/effects/AmbientIdle", "prefabs/effects/LoyaltyWedgeIdleEffect" })
                Bonus(part);
            Prefab.Main("prefabs/wheelbonus/Winning_Wedge_01");
            Prefab.Main("prefabs/wheelbonus/AmbientWheelIdleEffect");

            // The spin button is built by hand rather than through Button, so it gets a Fill
            // sprite but no Text label child.
            GameObject spin = Bonus("prefabs/SpinButton");
            Sprite(spin, "Fill");
            spin.AddComponent<BoxCollider>();
            spin.AddComponent<SpinButton>();

            GameObject title = Bonus("prefabs/DailyBonusTitle");
            Sprite(title, "NP-alphaMask");
            Prefab.Child(title, "Body/Intro");
            Text(title, "Body/Partner/partnerText");
            foreach (string value in new[] { "cvalue", "lvalue", "tvalue" }) Text(title, "Body/Values/" + value);
            foreach (string icon in new[] { "Loyalty", "Chip", "Token" }) Prefab.Child(title, "Body/Values/" + icon);

            GameObject runDown = Bonus("prefabs/DailyBonusRunDown");
            Sprite(runDown, "NP-alphaMask");
            Text(runDown, "Body/ConsecMultiText");
            Text(runDown, "Body/DayCountText");
            // Each triple gives a group, a letter prefix and an icon; for example, {"ChipsWon",
            // "c", "WonChip"} yields Body/ChipsWon/cWonText, cConsecText and cTotalText, plus the
            // child Body/ChipsWon/WonChip.
            foreach (string[] won in new[] { new[] { "ChipsWon", "c", "WonChip" }, new[] { "LoyaltyWon", "l", "WonLoyalty" }, new[] { "TokensWon", "t", "WonToken" } })
            {
                string body = "Body/" + won[0] + "/";
                // Only the WonText objects get an extra MeshRenderer on top of their text mesh.
                Text(runDown, body + won[1] + "WonText").gameObject.AddComponent<MeshRenderer>();
                Text(runDown, body + won[1] + "ConsecText");
                Text(runDown, body + won[1] + "TotalText");
                Prefab.Child(runDown, body + won[2]);
            }
            // Button gives the OK button a collider, a ScalingButton and a Text label child.
            Button<ScalingButton>(runDown, "Body/OkayBtn");
        }
    }
}
