/*
 * Fills a progressive-winner display: SetupWinner writes the formatted prize into the PrizeAmount
 * child, then either asks the Facebook manager for the winner's user and shows a loading name
 * until SetFacebookUserInfo replaces it, or shows the default picture and a guest name. The empty
 * Awake, Start and Update are overridable hooks.
 */
using UnityEngine;
using DorveRo.MyVegas.Mobile.Meta.Social.Controllers;
using DorveRo.Social;

public class ProgressiveWinner : MonoBehaviour{
	
	#region Private
		
	protected ProfilePicController winnerPortrait;

  #endregion

  #region Public

  // Unique identifier associated with the progressive winner.
  public long? WinnerFBId;

	#endregion	

	#region Initialization

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}
	
	#endregion

		
  #region Setup Methods

  public virtual void SetupWinner(long? FBId, long amount)
  {
    winnerPortrait = GameObjectUtils.GetChildGameObjectByName(gameObject, "ProfilePicture").GetComponent<ProfilePicController>();
    tk2dTextMesh text = GameObjectUtils.GetChildGameObjectByName(gameObject, "PrizeAmount").GetComponent<tk2dTextMesh>();
    tk2dTextMeshUtils.SetText(text, Util.formatNumber(amount));

    WinnerFBId = FBId;
    // A null id means no Facebook lookup is made.
    if (FBId != null)
    {
      winnerPortrait.SetFacebookFriendInfo(FBId.ToString());
      SetName("Loading...");

      // Load the facebook user.
      DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.
       GetFacebookUser(WinnerFBId ?? 0, SetFacebookUserInfo);
    }
    else
    {
      winnerPortrait.ShowDefaultUserImage();
      SetName("Guest");
    }
  }

  public virtual void SetName(string name)
  {
    tk2dTextMesh text = GameObjectUtils.GetChildGameObjectByName(gameObject, "Name").GetComponent<tk2dTextMesh>();
    tk2dTextMeshUtils.SetText(text, name);
  }

  public virtual void SetFacebookUserInfo(IFacebookUser user)
  {
    // Unity's overloaded equality makes a destroyed component compare equal to null, so a late
    // callback skips the update.
    if (this != null)
    {
      SetName(Util.FirstNameLastInitial(user.Name, 15));
    }
  }

 #endregion
}
