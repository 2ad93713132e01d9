/*
 * Shows a VIP level: Awake caches this object's sprite and a child LevelText mesh; SetLevel writes
 * the number and SetColor tints by level.
 */
using UnityEngine;

public class VIPIcon : MonoBehaviour
{
	private tk2dSprite m_vipIconSprite;

	private tk2dTextMesh m_levelText;

	private void Awake()
	{
		m_vipIconSprite = base.gameObject.GetComponent<tk2dSprite>();
		GameObject childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "LevelText");
		// The child is optional, so m_levelText may stay null when SetLevel runs.
		if (childGameObjectByName != null)
		{
			m_levelText = childGameObjectByName.GetComponent<tk2dTextMesh>();
		}
	}

	public void SetLevel(int level)
	{
		tk2dTextMeshUtils.SetText(m_levelText, level.ToString());
	}

	public void SetColor(int level)
	{
		((tk2dBaseSprite)m_vipIconSprite).color = VIPColors.GetColorForLevel(level);
	}
}
