using DorveRo.MyVegas.Mobile.Meta.Social.Controllers;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    /// <summary>Gifting after a purchase: the start hands the server's purchase-gifting flag to the gift controller.</summary>
    public class GiftingJobTests : System.IDisposable
    {
        readonly Game game;

        public GiftingJobTests()
        {
            ClientGiftController.GiftingEnabled = false;
            game = new Game();
        }

        public void Dispose()
        {
            game.Dispose();
        }

        [Fact]
        public void The_start_turns_on_gifting_after_a_purchase_as_the_server_says()
        {
            Assert.True(SlotsMetaControllers.GetInstance().GiftController != null);
            Assert.True(ClientGiftController.GiftingEnabled);
        }
    }
}
