// The prefabs the start opens before the lobby shows: the menu background, the view controller, the menu and
// game transitions and the nine-point anchors that every view lays itself out on (see Prefab.cs); the texts'
// settings asset (Languages/LocalizationSettings).
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class ShellPrefabs
    {
        static void RegisterStart()
        {
            Prefab.New("Prefabs/Transitions/Menu/BackgroundV2");
            Prefab.New("Prefabs/Views/ViewController").AddComponent<ViewController>();

            GameObject menu = Prefab.New("Prefabs/Transitions/Menu/MenuTransition");
            tk2dSprite brilliant = Sprite(menu, "BrilliantLogo"), faded = Sprite(menu, "FadedLogo"), shadow = Sprite(menu, "LogoShadow");
            GameObject loading = Prefab.Child(menu, "LoadingText");
            Text(loading, "Text");
            MenuTransition menuTransition = menu.AddComponent<MenuTransition>();
            menuTransition.brilliantLogo = brilliant;
            menuTransition.fadedLogo = faded;
            menuTransition.logoShadow = shadow;
            menuTransition.loadingText = loading;

            GameObject game = Prefab.New("Prefabs/Transitions/Game/GameTransition");
            tk2dTextMesh gameLoading = Text(game, "LoadingText");
            GameObject clouds = Prefab.Child(game, "Clouds");
            GameObject left1 = Prefab.Child(clouds, "LeftLayer1"), left2 = Prefab.Child(clouds, "LeftLayer2");
            GameObject right1 = Prefab.Child(clouds, "RightLayer1"), right2 = Prefab.Child(clouds, "RightLayer2");
            GameTransition gameTransition = game.AddComponent<GameTransition>();
            gameTransition.loadingText = gameLoading.gameObject;
            gameTransition.cloudContainer = clouds;
            gameTransition.leftCloudLayer1 = left1;
            gameTransition.leftCloudLayer2 = left2;
            gameTransition.rightCloudLayer1 = right1;
            gameTransition.rightCloudLayer2 = right2;

            GameObject anchors = Prefab.New("Prefabs/Views/NinePointAnchor");
            NinePointAnchor nine = anchors.AddComponent<NinePointAnchor>();
            nine.upperLeft = Prefab.Add<tk2dCameraAnchor>(anchors, "UpperLeft");
            nine.upperCenter = Prefab.Add<tk2dCameraAnchor>(anchors, "UpperCenter");
            nine.upperRight = Prefab.Add<tk2dCameraAnchor>(anchors, "UpperRight");
            nine.middleLeft = Prefab.Add<tk2dCameraAnchor>(anchors, "MiddleLeft");
            nine.middleCenter = Prefab.Add<tk2dCameraAnchor>(anchors, "MiddleCenter");
            nine.middleRight = Prefab.Add<tk2dCameraAnchor>(anchors, "MiddleRight");
            nine.lowerLeft = Prefab.Add<tk2dCameraAnchor>(anchors, "LowerLeft");
            nine.lowerCenter = Prefab.Add<tk2dCameraAnchor>(anchors, "LowerCenter");
            // The lower centre (a game's Popsicle, the daily bonus wheel's spin button, the bottom banner) keeps to the
            // main camera's lower centre (its AutoAnchor gives it the camera), whatever the view's offset; the other
            // anchors, with no camera, stay at the view's origin.
            nine.lowerCenter.AnchorPoint = tk2dBaseSprite.Anchor.LowerCenter;
            nine.lowerCenter.gameObject.AddComponent<AutoAnchor>();
            nine.lowerRight = Prefab.Add<tk2dCameraAnchor>(anchors, "LowerRight");

            // The texts' settings: English, one sheet (Resources/Languages/EN_Sheet1.xml).
            LocalizationSettings languages = ScriptableObject.CreateInstance<LocalizationSettings>();
            languages.sheetTitles = new[] { "Sheet1" };
            PlayerLoop.AddResource("Languages/LocalizationSettings", languages);
        }
    }
}
