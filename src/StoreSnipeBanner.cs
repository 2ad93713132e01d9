using UnityEngine;

/// <summary>
/// Corner banner label. Needs a child named Text.
/// </summary>
public class StoreSnipeBanner : MonoBehaviour
{
	private tk2dTextMesh m_bannerText;

	private void Awake()
	{
		GameObject childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "Text");
		m_bannerText = childGameObjectByName.GetComponent<tk2dTextMesh>();
	}

	public void SetBannerText(string text)
	{
		tk2dTextMeshUtils.SetText(m_bannerText, text);
	}
}
