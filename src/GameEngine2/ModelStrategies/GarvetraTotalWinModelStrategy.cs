namespace GameEngine2.ModelStrategies
{
    public class GarvetraTotalWinModelStrategy : AModelStrategy
    {

        public GarvetraTotalWinModelStrategy() { }

        public long? TotalWin { get; set; }
        public long ProcessedTotalWin { get; private set; }

        override public void processData()
        {
            if (TotalWin.HasValue)
            {
                // When TotalWin is absent, the value from the previous call is kept.
                ProcessedTotalWin = TotalWin.Value;
            }
            // Each call adds to the stored TotalPayout, so calling again adds the win again.
            long tempTotalPayout = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0);
            tempTotalPayout = tempTotalPayout + ProcessedTotalWin;

            GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<long>("TotalPayout", tempTotalPayout);



        }
    }

}
