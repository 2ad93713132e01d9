using UnityEngine;

public class MainMenuAlertBanner : MonoBehaviour
{
	tk2dTextMesh m_alertCountText = null;

	void Awake()
	{
		m_alertCountText = GameObjectUtils.GetChildGameObjectByName(gameObject, "AlertCountText").GetComponent<tk2dTextMesh>();
	}
	
	public void SetVisible(bool isVisible)
	{
		// The comparison uses activeSelf, so the banner's own active flag is set even while
		// its parent is inactive.
		if(gameObject.activeSelf != isVisible)
		{
			gameObject.SetActive(isVisible);
		}
	}
	
	public void SetAlertCount(int alertCount)
	{
		m_alertCountText.SetText(alertCount.ToString());
	}
	
	public bool IsVisible()
	{
		return gameObject.activeInHierarchy;
	}
}
