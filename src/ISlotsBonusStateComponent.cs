/// <summary>
/// Slots model component that also reports whether its bonus has triggered.
/// </summary>
public interface ISlotsBonusStateComponent : ISlotsModelComponent
{
	bool HasTriggered();
}
