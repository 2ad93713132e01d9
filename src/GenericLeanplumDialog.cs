using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A dialog filled from a Leanplum in-app message: title, message and OK text come from the
/// message, and its image, given as a file path or as base64 image data, replaces the background.
/// </summary>
public class GenericLeanplumDialog : Dialog
{
	public void SetBackgroundDataOrPath(string dataOrPath)
	{
		if (string.IsNullOrEmpty(dataOrPath) || BodyObject == null)
		{
			return;
		}

		GameObject background = GameObjectUtils.GetChildGameObjectByName(BodyObject, "NP-background");
		SpriteRenderer backgroundImage = background != null ? background.GetComponent<SpriteRenderer>() : null;
		if (backgroundImage == null)
		{
			return;
		}

		byte[] imageData = File.Exists(dataOrPath) ? File.ReadAllBytes(dataOrPath) : Convert.FromBase64String(dataOrPath);
		Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		tex.LoadImage(imageData);
		backgroundImage.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 0.5f);
	}
}
