/*
 * Looks up two text meshes by child name in Awake, then fills them with a redemption code and an
 * expiration date plus its remaining day count.
 */
using System;
using UnityEngine;

public class RewardPurchaseConfirmedContent : MonoBehaviour 
{
	#region Init
	private tk2dTextMesh redemptionCodeText;
	private tk2dTextMesh expirationDateText;

	protected virtual void Awake() 
	{
		redemptionCodeText = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "CodeText").GetComponent<tk2dTextMesh>();
		expirationDateText = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "ExpirationText").GetComponent<tk2dTextMesh>();
	}
#endregion

	#region Public API
	public void SetRedemptionCode(string text)
	{
		tk2dTextMeshUtils.SetText(redemptionCodeText, text);
	}

	public void SetExpiration(DateTime date)
	{
		// Format the expiration date followed by the number of days remaining.
		int daysUntilExpiration = (int)(date - DateTime.Today).TotalDays;
		string formatDate = date.ToString("MMMMM dd, yyyy");
		
		// Days are the date minus midnight today, cut toward zero by the cast: an expiry two days
		// ahead at 18:00 gives 2.75, shown as 2.
		formatDate += "\n(" + daysUntilExpiration + " days from now)";
			
		tk2dTextMeshUtils.SetText(expirationDateText, formatDate);
	}
#endregion
}
