/*
 * Init copies a tk2d text mesh's font name, text, anchor, spacing, colour, scale, styling flags
 * and wrap width into plain public fields on this component.
 */
using UnityEngine;

public class tk2dTextMeshPlaceholder : MonoBehaviour
{
	public string FontName;
	public string text;
	public TextAnchor anchor;
	public bool kerning;
	public float spacing;
	public float lineSpacing;
	public Color color;
	public Vector3 scale;
	public bool inlineStyling;
	public bool formatting;
	public int wordWrapWidth;

	public void Init(tk2dTextMesh tm)
	{
		// Only the font's name is stored, not the font itself.
		FontName = tm.font.name;
		text = tm.text;
		anchor = tm.anchor;
		kerning = tm.kerning;
		spacing = tm.spacing;
		lineSpacing = tm.LineSpacing;
		color = tm.color;
		scale = tm.scale;
		inlineStyling = tm.inlineStyling;
		formatting = tm.formatting;
		wordWrapWidth = tm.wordWrapWidth;
	}
}
