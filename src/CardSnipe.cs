/*
 * Wraps a card's snipe: Awake finds the "Fill" sprite and the "Text" mesh among the children,
 * which SetFillColor and SetText then change.
 */
using UnityEngine;

public class CardSnipe : MonoBehaviour
{
	private tk2dSprite fill;

	private tk2dTextMesh textMesh;

	private void Awake()
	{
		Transform transform = base.transform.Find("Fill");
		fill = transform.GetComponent<tk2dSprite>();
		transform = base.transform.Find("Text");
		textMesh = transform.GetComponent<tk2dTextMesh>();
	}

	public void SetFillColor(Color color)
	{
		fill.color = color;
	}

	public void SetText(string text)
	{
		tk2dTextMeshUtils.SetText(textMesh, text);
	}
}
