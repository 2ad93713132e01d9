/*
 * Compile-time payline counts; consuming code embeds these values when it compiles.
 */
namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
    public class Constants
    {
        public const int NUM_PAY_LINES = 30;
        public const int NUM_PAY_LINES_FOUR_ROWS = 40;
    }
}
