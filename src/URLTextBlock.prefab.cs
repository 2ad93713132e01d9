/*
 * TextBlock wraps a GameObject so layout code can read its rendered height, read and set its local
 * Y as integers, and fill a named child tk2dTextMesh. URLTextBlock adds the first HyperLinkText
 * found among the children and sets its label text and link target.
 */
using UnityEngine;

public class TextBlock
{
	protected GameObject gameObject;

	public TextBlock(GameObject gameObject)
	{
		this.gameObject = gameObject;
	}

	public int Height()
	{
		// The bounds height is truncated toward zero, so 47.9 becomes 47.
		return (int)GameObjectUtils.GetGameObjectBounds(this.gameObject, null).size.y;
	}

	public void SetY(int value)
	{
		Vector3 localPosition = this.gameObject.transform.localPosition;
		this.gameObject.transform.localPosition = new Vector3(localPosition.x, value, localPosition.z);
	}

	public int GetY()
	{
		return (int)this.gameObject.transform.localPosition.y;
	}

	public void Set(string textMeshName, string text)
	{
		tk2dTextMesh component = GameObjectUtils.GetChildGameObjectByName(this.gameObject, textMeshName).GetComponent<tk2dTextMesh>();
		// A null text becomes an empty string, which clears the child's previous text instead of
		// leaving it in place.
		if (text != null)
		{
			tk2dTextMeshUtils.SetText(component, text);
		}
		else
		{
			tk2dTextMeshUtils.SetText(component, string.Empty);
		}
	}
}

public class URLTextBlock : TextBlock
{
	public HyperLinkText hyperLinkObj;

	public URLTextBlock(GameObject go) : base(go)
	{
		this.hyperLinkObj = go.GetComponentInChildren<HyperLinkText>();
	}

	public void SetURL(string label, string url)
	{
		// If no HyperLinkText was found at construction, both the label and the link are left
		// unchanged.
		if (this.hyperLinkObj == null)
		{
			return;
		}
		tk2dTextMesh component = GameObjectUtils.GetChildGameObjectByName(this.hyperLinkObj.gameObject, "text").GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(component, label);
		this.hyperLinkObj.SetLink(url);
	}
}
