namespace GameEngine2.Strategies
{
  using System.Collections;
  using UnityEngine;

  /// <summary>
  /// Network adapter.
  /// </summary>
  public class NetworkAdapter : ANetworkAdapter
  {
    /// <summary>
    /// The free spin endpoint.
    /// </summary>
    protected string freeSpinEndpoint = "spin";

    /// <summary>
    /// Initializes a new instance of the <see cref="GameEngine2.Strategies.NetworkAdapter"/> class.
    /// </summary>
    public NetworkAdapter()
    {
    }

    /// <summary>
    /// Gets or sets the free spin endpoint.
    /// </summary>
    /// <value>The free spin endpoint.</value>
    public string FreeSpinEndpoint
    {
      get
      {
        return this.freeSpinEndpoint;
      }

      set
      {
        this.freeSpinEndpoint = value;
      }
    }

    /// <summary>
    /// invoke the process of sending an autospin request - WARNING, this will send a network request if the game is redeemable
    /// </summary>
    public override IEnumerator Spin()
    {
      // Waits for the request to finish; after a failure it pauses 5 seconds so a caller looping
      // spins does not retry at once.
      yield return this.StartCoroutine(NetworkController.GetInstance().processRequest("SpinNetworkStrategy", "SendSpinRequest"));
      if (NetworkController.GetInstance().lastEventDidFail == true)
      {
        yield return new WaitForSeconds(5.0f);
      }

      yield return null;
    }

    /// <summary>
    /// Send out a free spin request
    /// </summary>
    public override IEnumerator FreeSpin()
    {
      // The endpoint defaults to "spin" and is passed as the only string parameter of the free
      // spin request.
      yield return this.StartCoroutine(NetworkController.GetInstance().processRequest("SpinNetworkStrategy", "SendFreeSpinRequest", new string[] { this.freeSpinEndpoint }));
      if (NetworkController.GetInstance().lastEventDidFail == true)
      {
        yield return new WaitForSeconds(5.0f);
      }

      yield return null;
    }
  }
}
