/// <summary>
/// A state of a game's models (slots state, bonus state), looked up by name through
/// IGameModelsMetaData.GetState; callers cast it to the game's own state class.
/// </summary>
public interface IGameModelsState
{
}
