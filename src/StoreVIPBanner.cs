using UnityEngine;

/// <summary>
/// VIP banner label. Needs a child named Text.
/// </summary>
public class StoreVIPBanner : MonoBehaviour
{
	private tk2dTextMesh m_vipBannerText;

	private void Awake()
	{
		GameObject childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "Text");
		m_vipBannerText = childGameObjectByName.GetComponent<tk2dTextMesh>();
	}

	public void SetVipBannerText(string text)
	{
		tk2dTextMeshUtils.SetText(m_vipBannerText, text);
	}
}
