/// <summary>
/// Loyalty progress: banana and fishbowl fill percents, rollover flags, and loyalty awarded.
/// </summary>
public interface ILoyaltyAccumulator
{
	decimal BananaFillPercent { get; }

	decimal BananaLoyaltyFull { get; }

	bool BananaRolledOver { get; }

	decimal FishbowlFillPercent { get; }

	bool FishbowlRolledOver { get; }

	int LoyaltyAwarded { get; }
}
