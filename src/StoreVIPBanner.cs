/*
 * Writes VIP banner text into the child mesh named "Text", which is found once in Awake.
 */
using UnityEngine;

public class StoreVIPBanner : MonoBehaviour
{
	private tk2dTextMesh m_vipBannerText;

	private void Awake()
	{
		m_vipBannerText = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "Text").GetComponent<tk2dTextMesh>();
	}

	public void SetVipBannerText(string text)
	{
		tk2dTextMeshUtils.SetText(m_vipBannerText, text);
	}
}
