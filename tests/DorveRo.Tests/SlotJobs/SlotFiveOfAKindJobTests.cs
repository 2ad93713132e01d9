using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>A slot game's five of a kind, played by a new player of the game's level against the stand-in backend.</summary>
    public class SlotFiveOfAKindJobTests
    {
        /// <summary>
        /// A game opened from the games view, whose first spin (the server's draws seeded) is a five of a kind of one of
        /// its majors (DragonPhoenix: a MARK or wild on every reel; FlyingFortune 178: FAN, a win of 200 line bets, over
        /// 5 times its 30 lines' wager): its celebration (effect, then the highlight on the symbols) runs to its end with
        /// nothing thrown, and the top bar's back button then takes the player back to the games view. A five of a kind
        /// under 5 times the wager (FlyingFortune 250: CHARACTER, 100 line bets) is not celebrated, and the win's show
        /// ends all the same. SparklingNightlife, a game of level 2 (its card opens at that level), is played by a
        /// level 2 player (210: DICE, 200 line bets; the multiple's gate into Garvetra's celebration).
        /// </summary>
        [Theory]
        [InlineData("DragonPhoenix", 186)]
        [InlineData("ChinaMystery", 226)]
        [InlineData("RichesWithDaikoku", 194)]
        [InlineData("FlyingFortune", 178)]
        [InlineData("FlyingFortune", 250, false)]
        [InlineData("SparklingNightlife", 210, true, 2)]
        public void A_five_of_a_kind_is_celebrated_to_its_end_and_the_top_bars_back_button_then_leaves_for_the_games_view(string cardGameId, int seed, bool celebrated = true, int level = 1)
        {
            using Game lobby = new Game(before: server => server.State.NewPlayerExperience = GameServer.Player.ExperienceBegin(level));
            using Thrown thrown = new Thrown();
            SlotGame game = SlotGame.Open(lobby, cardGameId, null, true);
            lobby.Server.State.Random = new System.Random(seed);
            bool shown = false, won = false;

            MetaJobs.StoreJobTests.Tap(lobby, game.View.spinButton);
            // The win's show to its end: the reels' effects (a five of a kind's: its effect, then the highlight on the
            // symbols) and the win's own celebration (its amount).
            Assert.True(lobby.RunUntil(() =>
            {
                shown |= GameObject.Find("FiveOfAKindEffect(Clone)") != null;
                won |= FxManager.Instance.FXGroupIsRunning("WinCelebrations");
                return won && !FxManager.Instance.FXGroupIsRunning("WinCelebrations") && !FxManager.Instance.FXGroupIsRunning("ReelsFX") && game.SpinEnded;
            }), "the win's show never ended");
            Assert.True(shown == celebrated, celebrated ? "no five-of-a-kind celebration" : "a five of a kind under 5 times the wager was celebrated");
            // Uncelebrated, the seed's spin is still a five of a kind (its line's mask: all five reels).
            if (!celebrated) Assert.Equal(31, game.View.mostRecentResult.PLW[2]);
            Assert.Empty(thrown);

            MetaJobs.StoreJobTests.Tap(lobby, TopNavController.instance.transform.Find("BackButton/Button").GetComponent<BaseButton>());
            Assert.True(lobby.RunUntil(() => Home.Screen is GamesView && !ViewManager.GetInstance().GetViewController().isTransitioning), "the back button left the player in the game");
        }
    }
}
