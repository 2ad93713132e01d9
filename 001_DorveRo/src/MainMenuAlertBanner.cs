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
		// The comparison uses activeInHierarchy, so a banner hidden by an inactive parent still
		// gets SetActive(true) called on itself.
		if(gameObject.activeInHierarchy != isVisible)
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
