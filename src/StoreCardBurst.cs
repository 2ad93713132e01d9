/*
 * Writes two lines of store burst text into the "TopLineText" and "BottomLineText" child meshes.
 * Both are looked up once in Awake, so SetBurstText needs Awake to have run first.
 */
using UnityEngine;

public class StoreCardBurst : MonoBehaviour
{
	private tk2dTextMesh m_topLineText;

	private tk2dTextMesh m_bottomLineText;

	private void Awake()
	{
		GameObject childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "TopLineText");
		m_topLineText = childGameObjectByName.GetComponent<tk2dTextMesh>();
		childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "BottomLineText");
		m_bottomLineText = childGameObjectByName.GetComponent<tk2dTextMesh>();
	}

	public void SetBurstText(string topLine, string bottomLine)
	{
		tk2dTextMeshUtils.SetText(m_topLineText, topLine);
		tk2dTextMeshUtils.SetText(m_bottomLineText, bottomLine);
	}
}
