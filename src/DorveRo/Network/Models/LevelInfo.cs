/*
 * Per-level data: credit, loyalty and premium awards, an experience range from ExperienceBegin to
 * ExperienceEnd, the level number, and the VIP tier with its color string.
 */
namespace DorveRo.Network.Models
{
    public class LevelInfo
    {
        public decimal CreditsAwardedForCompletion { get; set; }

        public decimal CreditsAwardedForVideoBonus { get; set; }

        public decimal LoyaltyAwardedForCompletion { get; set; }

        public decimal PremiumAwardedForCompletion { get; set; }

        public decimal ExperienceBegin { get; set; }

        public decimal ExperienceEnd { get; set; }

        public int Level { get; set; }

        public int VipTier { get; set; }

        public string VipColor { get; set; }
    }
}
