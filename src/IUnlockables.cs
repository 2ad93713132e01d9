/// <summary>
/// Answers whether any unlock happens at a given level.
/// </summary>
public interface IUnlockables
{
	bool IsAnyUnlockAtLevel(int level);
}
