/*
 * Tests PlayerProgressManager's local credits, loyalty, experience and token balances: deltas,
 * overwrites and token spending. The constructor creates the Managers parent, gets the manager
 * through GetInstance and seeds the balances at 1000, 50, 700 and 10.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Shell
{
    /// <summary>The player's balances as PlayerProgressManager keeps them between server answers.</summary>
    public class PlayerProgressManagerTests
    {
        private readonly PlayerProgressManager progress;

        public PlayerProgressManagerTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName())).FullName;
            new GameObject("Managers");
            progress = PlayerProgressManager.GetInstance();
            progress.SetBalances(1000, 50, 700, 10);
        }

        [Fact]
        public void Deltas_add_up_no_balance_drops_below_zero_a_negative_set_keeps_the_old_one_and_each_change_is_announced()
        {
            int announced = 0;
            // The handler is subscribed after the constructor's SetBalances, so only the two
            // changes below are counted.
            progress.OnBalanceUpdate += () => announced++;

            // 1000+250 gives 1250; 50-80 would be -30 and is held at 0; 700+0 stays 700; 10-3
            // gives 7.
            progress.UpdateBalances(250, -80, 0, -3);
            Assert.Equal(new decimal[] { 1250, 0, 700, 7 }, new[] { progress.creditsBalance, progress.loyaltyBalance, progress.experienceBalance, progress.tokenBalance });

            // A value of -1 keeps the old balance, so only loyalty changes, to 20.
            progress.SetBalances(-1, 20, -1, -1);
            Assert.Equal(new decimal[] { 1250, 20, 700, 7 }, new[] { progress.creditsBalance, progress.loyaltyBalance, progress.experienceBalance, progress.tokenBalance });
            Assert.Equal(2, announced);
        }

        [Fact]
        public void Tickets_are_spent_only_when_there_are_enough()
        {
            Assert.True(progress.SpendTokens(10));
            Assert.Equal(0, progress.tokenBalance);
            // After all 10 are spent, one more fails and the balance stays at 0 rather than going
            // negative.
            Assert.False(progress.SpendTokens(1));
            Assert.Equal(0, progress.tokenBalance);
        }
    }
}
