/*
 * Shows a bonus loyalty amount in the "LoyaltyValueText" child, prefixed with a plus: 50 is shown
 * as "+50".
 */
using UnityEngine;

public class StoreBonusLoyalty : MonoBehaviour
{
	private tk2dTextMesh m_bonusLoyaltyAmountText;

	private void Awake()
	{
		m_bonusLoyaltyAmountText = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "LoyaltyValueText").GetComponent<tk2dTextMesh>();
	}

	public void SetBonusLoyaltyAmount(int bonusAmount)
	{
		tk2dTextMeshUtils.SetText(m_bonusLoyaltyAmountText, "+" + bonusAmount);
	}
}
