/*
 * Copies the first element of PendingPicks, then the first element of PendingPicksForRecover, into
 * the writable model's "PendingPicks" element when processData runs. When both arrays hold values,
 * the recover value is written second and so is the one kept.
 */
using System.Xml.Serialization;

using GameEngine2;

namespace GameEngine2.ModelStrategies
{
    public class LampDestinyPendingPicksModelStrategy : AModelStrategy
	{
		public LampDestinyPendingPicksModelStrategy()
		{
        }

		public int[] PendingPicks { get; set; }

		public int[] PendingPicksForRecover { get; set; }

        public override void processData()
        {
			if(PendingPicks != null && PendingPicks.Length > 0)
			{
				GE2GameManager.GetInstance().GameModel.writableModel.SetElement("PendingPicks", PendingPicks[0]);
			}
			
			if(PendingPicksForRecover != null && PendingPicksForRecover.Length > 0)
			{
				GE2GameManager.GetInstance().GameModel.writableModel.SetElement("PendingPicks", PendingPicksForRecover[0]);
			}
        }
    }
}
