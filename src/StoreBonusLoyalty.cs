using UnityEngine;

/// <summary>
/// Shows the "+N" bonus loyalty amount on a store card.
/// </summary>
public class StoreBonusLoyalty : MonoBehaviour
{
	private tk2dTextMesh m_bonusLoyaltyAmountText;

	/// <summary>
	/// Needs a child named LoyaltyValueText, otherwise this throws.
	/// </summary>
	private void Awake()
	{
		GameObject childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "LoyaltyValueText");
		m_bonusLoyaltyAmountText = childGameObjectByName.GetComponent<tk2dTextMesh>();
	}

	public void SetBonusLoyaltyAmount(int bonusAmount)
	{
		tk2dTextMeshUtils.SetText(m_bonusLoyaltyAmountText, "+" + bonusAmount);
	}
}
