using System;

namespace GameEngine2
{
    /// <summary>
    /// Resolves the types named in a game's definition (strategies, model strategies, network strategies).
    /// </summary>
    public interface IReflectionHandler
    {
        Type GetType(string name);
    }
}
