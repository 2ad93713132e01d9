namespace GameEngine2.Strategies
{
  using System.Collections.Generic;

  /// <summary>
  /// Cheat adapter strategy.
  /// </summary>
  public class CheatAdapterStrategy : ACheatAdapterStrategy
  {
    /// <summary>
    /// The free spin cheat index.
    /// </summary>
    protected int freeSpinCheatIndex;

    /// <summary>
    /// The accumulated cheat.
    /// </summary>
    protected string accumulatedCheat = string.Empty;

    /// <summary>
    /// The slots symbols available.
    /// </summary>
    protected List<string> slotsSymbolsAvailable;

    /// <summary>
    /// The use symbols per reel counts.
    /// </summary>
    protected bool useSymbolsPerReelCounts;

    /// <summary>
    /// The cheat definitions.
    /// </summary>
    protected List<string> cheatDefinitions = new List<string>();

    /// <summary>
    /// The cheat definitions dictionary.
    /// </summary>
    protected Dictionary<string, string> cheatDefinitionsDictionary = new Dictionary<string, string>();

    /// <summary>
    /// The reel set strategy.
    /// </summary>
    protected AReelSetStrategy reelSetStrategy;

    /// <summary>
    /// Initializes a new instance of the <see cref="GameEngine2.Strategies.CheatAdapterStrategy"/> class.
    /// </summary>
    public CheatAdapterStrategy()
    {
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public override System.Collections.IEnumerator Init()
    {
      // Nothing to prepare; yields once so callers can run it as a coroutine.
      yield return null;
    }

    /// <summary>
    /// Cheats the button handler.
    /// </summary>
    /// <param name="button">Button.</param>
    protected void CheatButtonHandler(BaseButton button)
    {
    }

    /// <summary>
    /// Sends the string request.
    /// </summary>
    /// <param name="cheatString">Cheat string.</param>
    protected virtual void SendStringRequest(string cheatString)
    {
    }

    /// <summary>
    /// Accumulates the string request.
    /// </summary>
    /// <param name="cheatString">Cheat string.</param>
    protected virtual void AccumulateStringRequest(string cheatString)
    {
    }

    /// <summary>
    /// Sends the accumulated string request.
    /// </summary>
    protected virtual void SendAccumulatedStringRequest()
    {
    }

    /// <summary>
    /// Handles the send cheat.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    protected void Handle_SEND_CHEAT(System.Object eventData)
    {
      // Only string payloads are forwarded; anything else is logged as an error and ignored.
      if (eventData is string)
      {
        string cheatString = eventData as string;
        // The type check above already rules out null, so this test always passes.
        if (cheatString != null)
        {
          this.SendStringRequest(cheatString);
        }
      }
      else
      {
        PSLog.LogError("Event SEND_CHEAT Requires eventData in the form of a Dictionary<GameObject, eBarTypes>", true, false);
      }
    }

    /// <summary>
    /// Gets or sets the slots symbols available.
    /// </summary>
    /// <value>The slots symbols available.</value>
    public List<string> SlotsSymbolsAvailable
    {
      get
      {
        return this.slotsSymbolsAvailable;
      }

      set
      {
        this.slotsSymbolsAvailable = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this is <see cref="GameEngine2.Strategies.CheatAdapterStrategy"/> use symbols per reel counts.
    /// </summary>
    /// <value><c>true</c> if use symbols per reel counts; otherwise, <c>false</c>.</value>
    public bool UseSymbolsPerReelCounts
    {
      get
      {
        return this.useSymbolsPerReelCounts;
      }

      set
      {
        this.useSymbolsPerReelCounts = value;
      }
    }

    /// <summary>
    /// Gets or sets the cheat definitions.
    /// </summary>
    /// <value>The cheat definitions.</value>
    public override List<string> CheatDefinitions
    {
      // Returns the live list, so callers editing it change this strategy's definitions directly.
      get
      {
        return this.cheatDefinitions;
      }

      set
      {
        this.cheatDefinitions = value;
      }
    }

    /// <summary>
    /// Gets or sets the cheat definitions dictionary.
    /// </summary>
    /// <value>The cheat definitions dictionary.</value>
    public override Dictionary<string, string> CheatDefinitionsDictionary
    {
      // Returns the live dictionary rather than a copy.
      get
      {
        return this.cheatDefinitionsDictionary;
      }

      set
      {
        this.cheatDefinitionsDictionary = value;
      }
    }

    /// <summary>
    /// Gets or sets the reel set strategy.
    /// </summary>
    /// <value>The reel set strategy.</value>
    public AReelSetStrategy ReelSetStrategy
    {
      get
      {
        return this.reelSetStrategy;
      }

      set
      {
        this.reelSetStrategy = value;
      }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public void OnDestroy()
    {
    }

    /// <summary>
    /// Gets the exclusive symbols.
    /// </summary>
    /// <returns>The exclusive symbols.</returns>
    /// <param name="form">Form.</param>
    protected string GetExclusiveSymbols(string form)
    {
      // Always returns an empty string whatever form is passed.
      return string.Empty;
    }
  }
}
