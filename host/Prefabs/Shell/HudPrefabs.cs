// The lobby's HUD from the main bundle (see Prefab.cs): the top bar with its meters, the side menu, the hourly
// bonus and video bonus widgets, the bottom promo banner; and the tooltip and tutorial shroud they show.
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class ShellPrefabs
    {
        static void RegisterHud()
        {
            // The top bar and its meters are built first, by RegisterTopNav below.
            RegisterTopNav();

            GameObject menu = Prefab.Main("prefabs/widgets/MainMenu");
            GameObject menuUI = Prefab.Child(menu, "MenuUI");
            // Slider gives MenuUI/Slider its anchor/ui and its collider. The badge and buttons
            // below sit under Slider/anchor/ui, so they belong to the slider's moving part, while
            // the Grip sprite stays outside it.
            Slider(menuUI, "Slider");
            Prefab.Child(menuUI, "Slider/anchor/ui/AlertBadge");
            Button<ScalingButton>(menuUI, "Slider/anchor/ui/Facebook/LoginButton");
            Button<ScalingButton>(menuUI, "Slider/anchor/ui/Facebook/ProfilePicture");
            Button<ScalingButton>(menuUI, "Slider/anchor/ui/SettingsButton");
            tk2dSprite grip = Sprite(menuUI, "Grip");
            // MainMenu goes on MenuUI with the grip wired in, while HUDItem goes on the outer menu
            // root.
            menuUI.AddComponent<MainMenu>().gripSprite = grip;
            menu.AddComponent<HUDItem>();

            GameObject hourly = Prefab.Main("prefabs/widgets/HourlyBonus");
            foreach (string text in new[] { "HoursText", "MinutesText", "SecondsText" }) Text(hourly, "TimeReadout/" + text);
            GameObject chips = Prefab.Child(hourly, "ChipStack");
            // The collect button sends OnCollect to the widget's own root, which is where
            // HourlyBonusTickerController is added below.
            ScalingButton collect = Button<ScalingButton>(hourly, "CollectButton");
            collect.targetObject = hourly;
            collect.messageName = "OnCollect";
            // NotReadyButton is a plain child with no collider or button component; the ticker
            // only gets its object.
            GameObject notReady = Prefab.Child(hourly, "NotReadyButton");
            HourlyBonusTickerController ticker = hourly.AddComponent<HourlyBonusTickerController>();
            ticker.chipStack = chips;
            ticker.collectButton = collect.gameObject;
            ticker.notReadyButton = notReady;

            GameObject video = Prefab.Main("prefabs/widgets/VideoAdBonusButton");
            // The widget's root is itself the button: it gets the collider and a ScalingButton
            // that sends OnPress back to the same object, which also carries
            // VideoAdButtonController.
            video.AddComponent<BoxCollider>();
            ScalingButton watch = video.AddComponent<ScalingButton>();
            watch.targetObject = video;
            watch.messageName = "OnPress";
            video.AddComponent<VideoAdButtonController>();

            // The bottom banner: its store view (the served banner art is put there) with the store button, and
            // the promo view it hides as the art loads.
            GameObject banner = Prefab.Main("prefabs/widgets/PromoBanner");
            Button<ScalingButton>(banner, "StoreView/StoreBtn");
            Prefab.Child(banner, "PromoView");
            banner.AddComponent<PromoBanner>();

            // The tooltip comes through Prefab.New, not the main bundle. Its background is a
            // sliced sprite added without the blank SetSprite that the Sprite helper applies.
            GameObject tip = Prefab.New("Prefabs/Widgets/Tooltip");
            GameObject down = Prefab.Child(tip, "DownPointer"), up = Prefab.Child(tip, "UpPointer");
            Transform body = Prefab.Child(tip, "Body").transform;
            tk2dSlicedSprite background = Prefab.Add<tk2dSlicedSprite>(tip, "Body/Background");
            tk2dTextMesh tipText = Text(tip, "Body/Text");
            Tooltip tooltip = tip.AddComponent<Tooltip>();
            tooltip.downPointer = down;
            tooltip.upPointer = up;
            tooltip.background = background;
            tooltip.text = tipText;
            tooltip.body = body;

            // The shroud gets only its two blank sprites and no component.
            GameObject shroud = Prefab.Main("prefabs/tutorial/TutorialShroud");
            Sprite(shroud, "background");
            Sprite(shroud, "circle");
        }

        static void RegisterTopNav()
        {
            GameObject nav = Prefab.Main("prefabs/widgets/TopNav");
            // The back button is assembled by hand on BackButton/Button: a collider, a label, a
            // sprite and then a ScalingSpriteButton. That button reaches TopNavController by field
            // name through Prefab.Set.
            GameObject back = Prefab.Child(nav, "BackButton/Button");
            back.AddComponent<BoxCollider>();
            Text(back, "Text");
            Sprite(back, "Sprite");
            TopNavController topNav = nav.AddComponent<TopNavController>();
            Prefab.Set(topNav, "backButton", back.AddComponent<ScalingSpriteButton>());
            // Each Meter call returns a meter whose roll-up text, target and button are already
            // wired, and it is stored on the controller by field name.
            Prefab.Set(topNav, "chipMeter", Meter<ChipMeter>(nav, "ChipMeter"));
            Prefab.Set(topNav, "loyaltyMeter", Meter<LoyaltyMeter>(nav, "LoyaltyMeter"));
            Prefab.Set(topNav, "tokenMeter", Meter<TokenMeter>(nav, "TokenMeter"));

            GameObject xp = Prefab.Child(nav, "XPMeter");
            // The background and main fill are sliced sprites, while the right end cap is a
            // clipped sprite; all three are blanked.
            foreach (string sprite in new[] { "Bar/ProgressBarBG", "Bar/ProgressFill/MainFill" }) Prefab.Add<tk2dSlicedSprite>(xp, sprite).SetSprite("blank");
            Prefab.Add<tk2dClippedSprite>(xp, "Bar/ProgressFill/RightEndCap").SetSprite("blank");
            ProgressBarController bar = Prefab.Child(xp, "Bar").AddComponent<ProgressBarController>();
            // Meter<XPMeter> is given the same XPMeter path as xp, and the XP-specific bar, level
            // text and VIP icon are assigned afterwards.
            XPMeter xpMeter = Meter<XPMeter>(nav, "XPMeter");
            xpMeter.progressBar = bar;
            xpMeter.levelMesh = Text(xp, "Level");
            xpMeter.vipIcon = Sprite(xp, "VIPIcon");
            Prefab.Set(topNav, "xpMeter", xpMeter);
            // The meters side by side along the bar (each takes its own touches).
            string[] meters = { "XPMeter", "ChipMeter", "LoyaltyMeter", "TokenMeter" };
            // The meters are spaced 400 apart from x = -600: XPMeter sits at -600, ChipMeter at
            // -200, LoyaltyMeter at 200 and TokenMeter at 600.
            for (int i = 0; i < meters.Length; i++)
                Prefab.Child(nav, meters[i]).transform.localPosition = new Vector3(-600f + 400f * i, 0f, 0f);

            GameObject single = Prefab.Child(nav, "SinglePurchaseMeter");
            // Its Body is a full button, and the Timer text sits under that Body; the meter keeps
            // only their GameObjects.
            SinglePurchaseMeter firstPayer = single.AddComponent<SinglePurchaseMeter>();
            firstPayer.BodyObject = Button<ScalingButton>(single, "Body").gameObject;
            firstPayer.TimerTextObject = Text(single, "Body/Timer").gameObject;
            Prefab.Set(topNav, "firstPayerMeter", firstPayer);

            GameObject doubleXP = Prefab.Child(nav, "DoubleXPMeter");
            // Both the waiting and running bodies are buttons, while Amount and Idle are plain
            // children.
            GameObject waiting = Button<ScalingButton>(doubleXP, "Body/Waiting").gameObject, running = Button<ScalingButton>(doubleXP, "Body/Running").gameObject;
            GameObject timer = Text(doubleXP, "Body/Timer").gameObject, amount = Prefab.Child(doubleXP, "Body/Amount"), idle = Prefab.Child(doubleXP, "Body/Idle");
            DoubleXPMeter xpBoost = doubleXP.AddComponent<DoubleXPMeter>();
            xpBoost.WaitingBodyObject = waiting;
            xpBoost.RunningBodyObject = running;
            xpBoost.TimerTextObject = timer;
            xpBoost.AmountEffectObject = amount;
            xpBoost.DoubleXPMeterIdle = idle;
            Prefab.Set(topNav, "doubleXPMeter", xpBoost);
            // The four 2XP prefabs are registered bare.
            foreach (string part in new[] { "DoubleXPInactive", "DoubleXPActive", "TripleXPInactive", "TripleXPActive" })
                Prefab.Main("prefabs/2XP/" + part);

            // This follows the same pattern as DoubleXPMeter but has only a running body, with no
            // waiting or idle parts.
            GameObject doubleMLM = Prefab.Child(nav, "DoubleMLMMeter");
            GameObject mlmRunning = Button<ScalingButton>(doubleMLM, "Body/Running").gameObject;
            GameObject mlmTimer = Text(doubleMLM, "Body/Timer").gameObject, mlmAmount = Prefab.Child(doubleMLM, "Body/Amount");
            DoubleMLMMeter mlmBoost = doubleMLM.AddComponent<DoubleMLMMeter>();
            mlmBoost.RunningBodyObject = mlmRunning;
            mlmBoost.TimerTextObject = mlmTimer;
            mlmBoost.AmountEffectObject = mlmAmount;
            Prefab.Set(topNav, "doubleMLMMeter", mlmBoost);
        }

        /// <summary>A meter of the top bar: its roll-up text, the target its win effects fly to, its button.</summary>
        static T Meter<T>(GameObject nav, string path) where T : Meter
        {
            // Text and then Prefab.Add<RollUpTextField> are both called on the Amount path. The
            // roll-up and the BezierTarget are assigned directly, while the button goes through
            // Prefab.Set by name.
            GameObject go = Prefab.Child(nav, path);
            Text(go, "Amount");
            RollUpTextField rollUp = Prefab.Add<RollUpTextField>(go, "Amount");
            GameObject target = Prefab.Child(go, "BezierTarget");
            ScalingButton button = Button<ScalingButton>(go, "Button");
            T meter = go.AddComponent<T>();
            meter.meterRollUp = rollUp;
            meter.meterBezierTarget = target;
            Prefab.Set(meter, "meterButton", button);
            return meter;
        }
    }
}
