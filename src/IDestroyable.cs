/// <summary>
/// Lets callers ask whether an object has already been destroyed.
/// </summary>
public interface IDestroyable
{
	bool IsDestroyed();
}
