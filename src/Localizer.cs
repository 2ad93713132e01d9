/*
 * Puts localized text onto a TextMesh or tk2dTextMesh and makes it fit a maximum width.
 * SetLocalizedText substitutes parameters and sets the text, then calls ResizeMesh to shrink the
 * scale. If even the configured minimum scale is too wide and wrapping is requested, WrapText
 * breaks the string into lines and ResizeMesh runs again. The final string is then copied to every
 * mesh of the same kind in the object's hierarchy.
 */
using System.Collections.Generic;

using UnityEngine;

public static class Localizer 
{
	/// <summary>
	/// Returns true when the text fits lineWidth, either already or after the scale is stepped
	/// down. Returns false, with the original scale restored, when even minScale is too wide.
	/// </summary>
	private static bool ResizeMesh(TextMesh textMesh, tk2dTextMesh tkTextMesh, string input, float lineWidth, float minScale)
	{
		float originalScale = 0, bounds = 0;
		
		if (textMesh != null)
		{
			originalScale = textMesh.transform.localScale.x;
			bounds = textMesh.GetComponent<Renderer>().bounds.size.x;
		}
		else
		{
			originalScale = tkTextMesh.scale.x;
			bounds = tkTextMesh.GetEstimatedMeshBoundsForString(tkTextMesh.text).size.x;
		}

		float scaleValue = originalScale;
		if (bounds <= lineWidth) return true;

		if(textMesh != null) 
		{
			textMesh.transform.localScale = new Vector3(minScale, minScale, 1);
			bounds = textMesh.GetComponent<Renderer>().bounds.size.x;
		}
		else
		{
			tkTextMesh.scale = new Vector3(minScale, minScale, 1);
			bounds = tkTextMesh.GetEstimatedMeshBoundsForString (tkTextMesh.text).size.x;
		}

		// Probing minScale first shows whether shrinking alone can ever fit before the stepwise
		// search starts.
		if (bounds > lineWidth) 
		{
			if(textMesh != null)
				textMesh.transform.localScale = new Vector3(originalScale, originalScale, 1);
			else 
				tkTextMesh.scale = new Vector3(originalScale, originalScale, 1);

			return false;
		}

		if(textMesh != null)
		{
			textMesh.transform.localScale = new Vector3(originalScale, originalScale, 1);
			bounds = textMesh.GetComponent<Renderer>().bounds.size.x;
		}
		else
		{
			tkTextMesh.scale = new Vector3(originalScale, originalScale, 1);
			bounds = tkTextMesh.GetEstimatedMeshBoundsForString (tkTextMesh.text).size.x;
		}

		// Steps down from the original scale, by 0.1 for TextMesh or 0.05 for tk2d, until the text
		// fits. For example, a TextMesh at 1.0 tries 0.9, then 0.8, and stops at the first scale
		// that fits.
		while (bounds > lineWidth) 
		{
			if(textMesh != null)
			{
				scaleValue = Mathf.Max (scaleValue - 0.1f, 0);
				textMesh.transform.localScale = new Vector3(scaleValue, scaleValue, 1);
				bounds = textMesh.GetComponent<Renderer>().bounds.size.x;
			}
			else
			{
				scaleValue = Mathf.Max (scaleValue - 0.05f, 0);
				tkTextMesh.scale = new Vector3(scaleValue, scaleValue, 1);
				bounds = tkTextMesh.GetEstimatedMeshBoundsForString (tkTextMesh.text).size.x;
			}

		}

		if (textMesh != null && CountNewLines (input) > 0)
		{
			//fix position after resize to make sure it's anchored from the top 
			//(remove the offset linearly from the number of pixels the scale changed x the length of the line)
			Vector3 oldPosition = textMesh.transform.localPosition;
			// Example: originalScale 1.0 shrunk to 0.8 lowers y by (1.0 - 0.8) * 1.0 = 0.2.
			oldPosition.y -= (originalScale - scaleValue) * originalScale; 
			textMesh.transform.localPosition = oldPosition;
		}

		return true;
	}
	
	/// <summary>
	/// Counts only '\n' characters; a lone '\r' is not counted as a line break.
	/// </summary>
	private static int CountNewLines (string input) 
	{
		int count = 0;
		for (int i = 0; i < input.Length; i++) {
			char c = input [i];
			if (c == '\n') {
				count++;
			}
		}
		return count;
	}

	// recreation of textmesh MaximumWidthWrap so we don't have to use the one on textmesh and wrap with our meshes
	// divide the string into its words by the spaces, continuously append words to the current line until the line is
	// the maximum width allowed
	private static string WrapText(TextMesh textMesh, tk2dTextMesh tkTextMesh, string input, float lineWidth)
	{
		var strings = input.Trim().Split(' ');
		var outString = string.Empty;
		string currentLine = null;
		foreach(string s in strings)
		{
			string tryStr = (currentLine == null)? s : currentLine + " " + s;
			if (tk2dTextMeshUtils.GetTextWidth(textMesh, tkTextMesh, tryStr) > lineWidth)
			{
				// If the first word is already too wide, currentLine is null here and a bare line
				// break is emitted, which the final Trim removes. With room for two words, "aa bb
				// cc" becomes "aa bb\ncc".
				outString = outString + currentLine + "\n";
				currentLine = s;
			}
			else
			{
				currentLine = tryStr;
			}
		}
		
		outString += currentLine;
		
		return outString.Trim();
	}

	public static void SetLocalizedText(GameObject textObject, string localizedStr, 
	                                    Dictionary<string, string> localizationParams = null, float maxWidth = -1, bool shouldWrapText = false)
	{
		// Keys are replaced in dictionary enumeration order, so a value that contains a later key
		// is replaced as well.
		if (localizationParams != null)
		{
			foreach(var pair in localizationParams)
			{
				localizedStr = localizedStr.Replace(pair.Key, pair.Value);
			}
		}
		
		TextMesh textMesh = null;
		tk2dTextMesh tkTextMesh = null;
		
		// A TextMesh wins when the object has both kinds. With neither kind, only the parameter
		// substitution happens.
		if ((textMesh = textObject.GetComponent<TextMesh> ()) != null) 
		{		
			textMesh.text = localizedStr;
		} 
		else if ((tkTextMesh = textObject.GetComponent<tk2dTextMesh>()) != null) 
		{
			tk2dTextMeshUtils.SetText(tkTextMesh, localizedStr);
		}
		
		if (textMesh != null || tkTextMesh != null) {
			// Stays true when maxWidth is not positive, so in that case no resizing or wrapping
			// takes place.
			bool shouldSkipWrapping = true;

			if (maxWidth > 0) {
				if (textMesh != null) {
					shouldSkipWrapping = ResizeMesh (textMesh, null, localizedStr, maxWidth, ConfigManager.Config.LOCALIZATION_TEXTMESH_MIN_SCALE);
				} else {
					shouldSkipWrapping = ResizeMesh (null, tkTextMesh, localizedStr, maxWidth, ConfigManager.Config.LOCALIZATION_TK2D_TEXTMESH_MIN_SCALE);
				}
			}
	
			if (!shouldSkipWrapping && shouldWrapText) 
			{
				localizedStr = WrapText (textMesh, tkTextMesh, localizedStr, maxWidth);
				if (textMesh != null) {
					textMesh.text = localizedStr;
					shouldSkipWrapping = ResizeMesh (textMesh, null, localizedStr, maxWidth, ConfigManager.Config.LOCALIZATION_TEXTMESH_MIN_SCALE);
				} else if (tkTextMesh != null) {
					tk2dTextMeshUtils.SetText (tkTextMesh, localizedStr);
					shouldSkipWrapping = ResizeMesh (null, tkTextMesh, localizedStr, maxWidth, ConfigManager.Config.LOCALIZATION_TK2D_TEXTMESH_MIN_SCALE);
				}

				// If the wrapped text still does not fit, the scale is forced to the configured
				// minimum and the text is left wider than maxWidth.
				if (!shouldSkipWrapping) {
					if (textMesh != null) {
						textMesh.transform.localScale = new Vector3 (ConfigManager.Config.LOCALIZATION_TEXTMESH_MIN_SCALE, ConfigManager.Config.LOCALIZATION_TEXTMESH_MIN_SCALE, 1);
					} else {
						tkTextMesh.scale = new Vector3 (ConfigManager.Config.LOCALIZATION_TK2D_TEXTMESH_MIN_SCALE, ConfigManager.Config.LOCALIZATION_TK2D_TEXTMESH_MIN_SCALE, 1);
					}
				}
			} 
			
			if (textMesh != null) {
				// GetComponentsInChildren includes the object itself, so its own mesh is set again
				// along with any child meshes.
				TextMesh[] textMeshes = textObject.GetComponentsInChildren<TextMesh> ();
				foreach (TextMesh mesh in textMeshes) {
					mesh.text = localizedStr;
				}
			}
			else if (tkTextMesh != null) {
				tk2dTextMesh[] tkMeshes = textObject.GetComponentsInChildren<tk2dTextMesh> ();
				foreach (tk2dTextMesh mesh in tkMeshes) {
					tk2dTextMeshUtils.SetText (mesh, localizedStr);
				}
			}
		}
	}
	
}
