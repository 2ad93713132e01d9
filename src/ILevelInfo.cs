/// <summary>
/// Per-level data: credit, loyalty and premium awards for completion, credits for the video bonus,
/// the experience span of the level, and VIP tier and color.
/// </summary>
public interface ILevelInfo
{
	decimal CreditsAwardedForCompletion { get; }

	decimal LoyaltyAwardedForCompletion { get; }

	decimal PremiumAwardedForCompletion { get; }

	decimal CreditsAwardedForVideoBonus { get; }

	decimal ExperienceBegin { get; }

	decimal ExperienceEnd { get; }

	int Level { get; }

	int VipTier { get; }

	string VipColor { get; }
}
