// The progressive jackpot's prefabs (see Prefab.cs), which the progressive games (LionFestivalProgressive,
// RichesDaikokuProgressive) load beside their views: the main bundle's jackpot banner that the game's view
// anchors at its top (ProgressivePlatform/ProgressiveContainerNew) and the jackpot symbol that shows on a reel
// (ProgressivePlatform/ProgressiveSubsymbol); and each game's progressive data (_menus/_progressive/<game>), whose
// jackpot level (_menus/_progressive/_progressivelevels/<level>) gives the banner its plate, end caps and gem.
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Meta.Progressive;
using DorveRo.MyVegas.Mobile.Slots.Meta.Progressive;
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class SlotPrefabs
    {
        static void RegisterProgressive()
        {
            const string platform = "prefabs/Dialogs/Meta/ProgressivePlatform/";

            // The banner: the jackpot's text, its body (the level's plate, end caps and gem go below it), the level
            // lock, the winner's line and the effects that the qualifying state turns on.
            GameObject banner = Prefab.Main(platform + "ProgressiveContainerNew");
            Component container = banner.AddComponent(typeof(ProgressiveContainerController).Assembly.GetType("DorveRo.ZalvaRia.Mobile.Slots.Meta.Progressive.SlotsProgressiveContainerController"));
            Prefab.Set(container, "textObject", Text(banner, "Text"));
            tk2dSlicedSprite body = Sprite<tk2dSlicedSprite>(banner, "Body");
            body.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            Children(body.gameObject, "WinLevel", "EndL", "EndR", "GemContainer");
            Prefab.Set(container, "BodySprite", body);
            Prefab.Set(container, "staticSprites", new List<tk2dBaseSprite>());
            Prefab.Set(container, "levelLock", Prefab.Child(banner, "LevelLock"));
            Prefab.Set(container, "levelLockText", Text(banner, "LevelLock/Text"));
            Prefab.Set(container, "WinnerDataElement", Prefab.Child(banner, "WinnerData"));
            Prefab.Set(container, "ContainerActiveEffect", PlayerLoop.NewPrefab("ContainerActiveEffect"));
            Prefab.Set(container, "SpinButtonEffect", PlayerLoop.NewPrefab("SpinButtonEffect"));
            // The glows that it lays on the bet increase button, whose particles it turns on and off.
            foreach (string glow in new[] { "betIdleEffect", "betActiveEffect" })
            {
                GameObject effect = PlayerLoop.NewPrefab(glow);
                Prefab.Add<ParticleSystem>(effect, "Particles");
                Prefab.Set(container, glow, effect);
            }
            // The game's view shows it as a top item of its side bar.
            banner.AddComponent<HUDItem>();

            // The jackpot symbol: its frame (inner and top sliced sprites), four corner gems, the effects above and
            // below, the jackpot's text and the letters that spell it.
            GameObject symbol = Prefab.Main(platform + "ProgressiveSubsymbol");
            SlotsProgressiveSubsymbol sub = symbol.AddComponent<SlotsProgressiveSubsymbol>();
            sub.innerSprite = Sprite<tk2dSlicedSprite>(symbol, "Inner");
            sub.topSprite = Sprite<tk2dSlicedSprite>(symbol, "Top");
            sub.TopLeftGem = Sprite(symbol, "TopLeftGem").gameObject;
            sub.TopRightGem = Sprite(symbol, "TopRightGem").gameObject;
            sub.BottomLeftGem = Sprite(symbol, "BottomLeftGem").gameObject;
            sub.BottomRightGem = Sprite(symbol, "BottomRightGem").gameObject;
            sub.cornerGems = new[] { sub.TopLeftGem, sub.TopRightGem, sub.BottomLeftGem, sub.BottomRightGem };
            sub.TopEffect = Prefab.Child(symbol, "TopEffect");
            sub.BottomEffect = Prefab.Child(symbol, "BottomEffect");
            sub.progressiveText = Text(symbol, "Text");
            sub.JackpotLetters = Prefab.Child(symbol, "JackpotLetters");

            // A game's progressive data names its jackpot level; the level's art is blank.
            ProgressiveLevelData level = ScriptableObject.CreateInstance<ProgressiveLevelData>();
            level.LevelPlate = Sprite(PlayerLoop.NewPrefab("LevelPlate"), "").gameObject;
            level.EndCap = Sprite<tk2dSlicedSprite>(PlayerLoop.NewPrefab("EndCap"), "").gameObject;
            level.Gem = Sprite(PlayerLoop.NewPrefab("Gem"), "").gameObject;
            PlayerLoop.AddResource("Bundles/_menus/_progressive/_progressivelevels/grand/progressiveleveldata", level);
            foreach (string game in new[] { "LionFestivalProgressive", "RichesDaikokuProgressive" })
            {
                ProgressiveGameData data = ScriptableObject.CreateInstance<ProgressiveGameData>();
                data.JackpotLevelString = "grand";
                PlayerLoop.AddResource("Bundles/_menus/_progressive/" + game.ToLowerInvariant() + "/progressivegamedata", data);
            }
        }
    }
}
