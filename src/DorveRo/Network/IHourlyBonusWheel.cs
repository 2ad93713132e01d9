/*
 * An hourly bonus wheel model: the wheel, its spin result, and whether that result is a previous
 * one.
 */
namespace DorveRo.Network
{
	public interface IHourlyBonusWheel : IModelWithCommon
	{
		Wheel bonusWheel { get; }
		
		IBonusWheelResult bonusWheelResult { get; }
		
		bool IsPreviousResult { get; }
		
		void applyCommon();
	}
}
