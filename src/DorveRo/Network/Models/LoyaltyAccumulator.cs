/*
 * Loyalty progress for two meters, banana and fishbowl, each with a fill percent, a full amount
 * and a rolled-over flag, plus the loyalty awarded.
 */
namespace DorveRo.Network.Models
{
    public class LoyaltyAccumulator
    {
        public decimal BananaFillPercent { get; set; }

        public decimal BananaLoyaltyFull { get; set; }

        public bool BananaRolledOver { set; get; }

        public decimal FishbowlFillPercent { get; set; }

        public decimal FishbowlLoyaltyFull { get; set; }

        public bool FishbowlRolledOver { set; get; }

        public int LoyaltyAwarded { get; set; }
    }
}
