namespace GameEngine2.Strategies
{
  using System.Collections.Generic;

  /// <summary>
  /// A cheat adapter strategy.
  /// </summary>
  public abstract class ACheatAdapterStrategy : AViewStrategy
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GameEngine2.Strategies.ACheatAdapterStrategy"/> class.
    /// </summary>
    protected ACheatAdapterStrategy() : base()
    {
    }

    /// <summary>
    /// Gets or sets the cheat definitions.
    /// </summary>
    /// <value>The cheat definitions.</value>
    public virtual List<string> CheatDefinitions
    {
      // No backing logic here; subclasses override with their own storage.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the cheat definitions dictionary.
    /// </summary>
    /// <value>The cheat definitions dictionary.</value>
    public virtual Dictionary<string, string> CheatDefinitionsDictionary
    {
      get;
      set;
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public abstract System.Collections.IEnumerator Init();
  }
}
