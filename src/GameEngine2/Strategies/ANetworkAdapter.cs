namespace GameEngine2.Strategies
{
  using System.Collections;

  /// <summary>
  /// A network adapter.
  /// </summary>
  public abstract class ANetworkAdapter : AViewStrategy
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GameEngine2.Strategies.ANetworkAdapter"/> class.
    /// </summary>
    protected ANetworkAdapter()
    {
    }

    /// <summary>
    /// invoke the process of sending an autospin request - WARNING, this will send a network request if the game is redeemable
    /// </summary>
    public abstract IEnumerator Spin();

    /// <summary>
    /// Send out a free spin request
    /// </summary>
    public abstract IEnumerator FreeSpin();
  }
}
