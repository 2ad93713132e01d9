/// <summary>
/// Exposes one static LoyaltyMeter reference that any code can reach without an instance.
/// </summary>
public class MeterContainers {
	public static LoyaltyMeter loyaltyMeter;
}
