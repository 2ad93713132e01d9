/*
 * Writes banner text into the child mesh named "Text", which is found once in Awake.
 */
using UnityEngine;

public class StoreSnipeBanner : MonoBehaviour
{
	private tk2dTextMesh m_bannerText;

	private void Awake()
	{
		m_bannerText = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "Text").GetComponent<tk2dTextMesh>();
	}

	public void SetBannerText(string text)
	{
		tk2dTextMeshUtils.SetText(m_bannerText, text);
	}
}
