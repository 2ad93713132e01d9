using UnityEngine;

/// <summary>
/// Utility methods for tk2dTextMesh.
/// </summary>
public static class tk2dTextMeshUtils
{
	/// <summary>
	/// Sets the text and rebuilds the mesh at once. A missing mesh is skipped; a null text clears
	/// the mesh; maxChars grows to the length of the text, so a longer string is never cut short.
	/// </summary>
	public static void SetText(this tk2dTextMesh textMesh, string text)
	{
		if (textMesh == null)
		{
			return;
		}
		if (text == null)
		{
			text = string.Empty;
		}
		if (textMesh.maxChars < text.Length)
		{
			textMesh.maxChars = text.Length;
		}
		textMesh.text = text;
		textMesh.Commit();
	}

	/// <summary>
	/// Width that the text would take up on the given mesh, scale included: measured on the
	/// tk2dTextMesh when there is one, else on the TextMesh's renderer (whose text is restored).
	/// </summary>
	public static float GetTextWidth(TextMesh textMesh, tk2dTextMesh tkTextMesh, string text)
	{
		if (tkTextMesh != null)
		{
			return tkTextMesh.GetEstimatedMeshBoundsForString(text).size.x;
		}

		string oldText = textMesh.text;
		textMesh.text = text;
		float width = textMesh.GetComponent<Renderer>().bounds.size.x;
		textMesh.text = oldText;
		return width;
	}
}
