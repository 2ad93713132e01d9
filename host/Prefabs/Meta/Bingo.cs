// The bingo event's dialogs and the art they play with (see Prefab.cs), which the _games/bingo bundle's asset
// config links: the progress dialog (the card's 25 spaces, the hopper with its play button, the prize, the
// win and loss panels, the "get more balls" prompt), the help dialog it opens, the ball that flies from the
// hopper's tube to the card, and the daub, miss, anticipation and win effects.
using System.Collections.Generic;
using UnityEngine;
using static DorveRo.Host.Prefabs.ShellPrefabs;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        internal static void RegisterBingo(BingoAssetConfig config)
        {
            GameObject root = config.BingoProgressDialog = PlayerLoop.NewPrefab("BingoProgressDialog");
            Button(root, "Body/NP-closeButton");
            BingoProgressDialog dialog = root.AddComponent<BingoProgressDialog>();

            dialog.BingoCard = Prefab.Add<BingoCardView>(root, "Body/Card");
            for (int space = 0; space < 25; space++)
                dialog.BingoCard.NumberLayout.Add(Text(root, "Body/Card/Space" + space + "/Number"));

            BingoHopperView hopper = dialog.HopperView = Prefab.Add<BingoHopperView>(root, "Body/Hopper");
            hopper.PlayButton = Button(root, "Body/Hopper/PlayButton");
            hopper.PlayButtonText = hopper.PlayButton.transform.Find("Text").GetComponent<tk2dTextMesh>();
            hopper.PlayButtonSprite = Sprite(root, "Body/Hopper/PlayButton/Base");
            hopper.PlayButtonEffect = Prefab.Child(root, "Body/Hopper/PlayButton/Effect");
            for (int spot = 0; spot < 5; spot++)
            {
                BingoBallView ball = Ball(Prefab.Child(root, "Body/Hopper/Ball" + spot));
                ball.gameObject.SetActive(false);
                hopper.BallSpots.Add(ball);
            }
            hopper.ExitPoint = Prefab.Child(root, "Body/Hopper/Exit");
            hopper.HornEffect = Prefab.Add<Animator>(root, "Body/Hopper/Horn");

            dialog.MessageText = Text(root, "Body/Info/Message");
            dialog.TicketPrize = Prefab.Child(root, "Body/Info/TicketPrize");
            dialog.PrizeString = Text(root, "Body/Info/TicketPrize/Prize");
            dialog.Ticket = Sprite(root, "Body/Info/TicketPrize/TicketSymbol");
            dialog.Timer = Text(root, "Body/Info/Timer");
            dialog.HelpButton = Button(root, "Body/HelpButton");
            dialog.CheatButton = Button(root, "Body/CheatButton");

            dialog.EndGame = Prefab.Child(root, "Body/EndGame");
            dialog.EndGameAlpha = Sprite(root, "Body/EndGame/Alpha");
            dialog.CollectButton = Button(root, "Body/EndGame/CollectButton");
            dialog.WinnerText = Prefab.Child(root, "Body/EndGame/Winner/Text");
            dialog.WinnerText.SetActive(false);
            dialog.Loser = Prefab.Child(root, "Body/EndGame/Loser");
            dialog.Loser.SetActive(false);
            dialog.LoserRetryText = Text(root, "Body/EndGame/Loser/RetryText");
            dialog.LoserTicketsAddedText = Text(root, "Body/EndGame/Loser/TicketsAddedText");
            dialog.RetryButton = Button(root, "Body/EndGame/Loser/RetryButton");
            dialog.GetMoreBallsDialog = Prefab.Child(root, "Body/GetMoreBalls");
            dialog.GetMoreBallsText = Text(root, "Body/GetMoreBalls/Body/Text");
            dialog.GetMoreBallsDialog.SetActive(false);

            // The help dialog, which the progress dialog instantiates below itself and opens over its card.
            GameObject help = config.BingoHelpDialog = PlayerLoop.NewPrefab("BingoHelpDialog");
            Button(help, "Body/closeButton");
            Slider slider = Slider(help, "Body/Slider");
            BingoHelpDialog helpDialog = help.AddComponent<BingoHelpDialog>();
            helpDialog.slider = slider;
            // Its pages: how balls are won, then how many the play takes.
            helpDialog.cards.Add(Prefab.Child(help, "Body/Slider/anchor/ui/Page0"));
            helpDialog.cards.Add(Prefab.Child(help, "Body/Slider/anchor/ui/Page1"));
            helpDialog.RoundelNumber = Text(help, "Body/Slider/anchor/ui/Page1/Roundel");
            helpDialog.DynamicPlacementText = Text(help, "Body/Slider/anchor/ui/Page1/Placement");
            helpDialog.MaskGameObject = Prefab.Child(help, "Mask");
            Sprite(help, "NP-alphaMask");
            Prefab.Set(helpDialog, "shouldCreateLeftRightButtons", false);

            // The ball played from the hopper: its tube animation ends before it flies to the card.
            GameObject tubeBall = config.DialogBingoBall = PlayerLoop.NewPrefab("DialogBingoBall");
            BingoBallView flying = Ball(tubeBall);
            flying.TubeAnimator = tubeBall.AddComponent<Animator>();
            tubeBall.AddComponent<BingoTubeClip>();
            config.BingoBall_B = config.BingoBall_I = config.BingoBall_N = config.BingoBall_G = config.BingoBall_O = new Material((Shader)null);

            config.BingoDaub = PlayerLoop.NewPrefab("BingoDaub");
            Sprite(config.BingoDaub, "Daub");
            config.BingoDaubEffect = PlayerLoop.NewPrefab("BingoDaubEffect");
            config.BingoMissEffect = PlayerLoop.NewPrefab("BingoMissEffect");
            config.RowAnticipationEffect = PlayerLoop.NewPrefab("RowAnticipationEffect");
            config.CellAnticipationEffect = PlayerLoop.NewPrefab("CellAnticipationEffect");
            config.BingoWinSpotEffect = PlayerLoop.NewPrefab("BingoWinSpotEffect");
            config.BingoWinEffects = PlayerLoop.NewPrefab("BingoWinEffects").AddComponent<BingoWinEffectsViewController>();
            config.BingoWinEffects.FireWorks = new List<GameObject>();
            // A daub and a horn sound are drawn from these at random (blank clips).
            config.SFX_Daub.Add(new AudioClip());
            config.SFX_Horn.Add(new AudioClip());
        }

        /// <summary>A bingo ball: its view with the renderer whose material shows its letter's colour.</summary>
        static BingoBallView Ball(GameObject parent)
        {
            BingoBallView ball = parent.AddComponent<BingoBallView>();
            ball.meshRend = Prefab.Add<MeshRenderer>(parent, "Ball");
            ball.meshRend.sharedMaterial = new Material((Shader)null);
            ball.BallAnim = ball.meshRend.gameObject;
            return ball;
        }
    }

    /// <summary>
    /// The tube clip of the dialog's ball (its Animator's state, a second long at speed 1, on unscaled time as the
    /// dialog plays while game time is paused), whose end event calls the ball's SetTubeAnimationFinished as the
    /// clip's saved event does: the engine stand-in's Animator plays no clips.
    /// </summary>
    public sealed class BingoTubeClip : MonoBehaviour
    {
        float played;

        void Update()
        {
            Animator animator = GetComponent<Animator>();
            if (!animator.enabled) return;
            played += Time.unscaledDeltaTime * animator.speed;
            if (played >= 1f) gameObject.SendMessage("SetTubeAnimationFinished");
        }
    }
}
