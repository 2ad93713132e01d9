/*
 * Copies the spin's symbol layout and valid payline wagers into the writable model under fixed
 * keys. WinCelebrationThresholds stays on the strategy; processData does not store it.
 */
using System;
using System.Collections.Generic;


namespace GameEngine2.ModelStrategies
{
    public class SpinMetaDataModelStrategy : AModelStrategy
    {
        public SpinMetaDataModelStrategy() {}

        public IList<string> SymbolsAtIndexPosition { get; set; }

        public CelebrationThreshHolds WinCelebrationThresholds { get; set; }

        public long[] ValidPaylineWagers { get; set; }



        public override void processData(){

            // Values are stored as given, so null properties become null model entries.
            GE2GameManager.GetInstance().GameModel.writableModel.SetElement("SymbolsAtIndexPosition", SymbolsAtIndexPosition);
            GE2GameManager.GetInstance().GameModel.writableModel.SetElement("ValidPaylineWagers", ValidPaylineWagers);


        }
    }

    public class CelebrationThreshHolds
    {
        public Entry[] Entries;
    }


    /// <summary>
    /// One threshold entry of CelebrationThreshHolds, pairing a Level name with a Max value.
    /// </summary>
    public class Entry
    {
        public String Level;
        public long Max;
    }
}
