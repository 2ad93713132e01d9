/// <summary>
/// Looks up reel strips by name, loads strips of a ReelStripType, and prints them.
/// </summary>
public interface IReelStripContainer
{
	ReelStrip GetStripByName(string stripname);

	void LoadReelStripType(ReelStripType type);

	void Print();
}
