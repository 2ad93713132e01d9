/*
 * Copies the optional total win into ProcessedTotalWin and adds it to the shared TotalPayout value
 * in the game's writable model.
 */
namespace GameEngine2.ModelStrategies
{
    public class GarvetraTotalWinModelStrategy : AModelStrategy
    {

        public GarvetraTotalWinModelStrategy() { }

        public long? TotalWin { get; set; }
        public long ProcessedTotalWin { get; private set; }

        override public void processData()
        {
            // The value is reset first so a missing TotalWin adds nothing rather than the previous win.
            ProcessedTotalWin = 0;
            if (TotalWin.HasValue)
            {
                ProcessedTotalWin = TotalWin.Value;
            }
            // TotalPayout reads as 0 when absent, and each call adds the win again, so two calls
            // with a win of 50 raise it by 100.
            long tempTotalPayout = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0);
            tempTotalPayout = tempTotalPayout + ProcessedTotalWin;

            GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<long>("TotalPayout", tempTotalPayout);



        }
    }

}
