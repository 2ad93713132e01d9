/*
 * Places this object once, at Start, beside the text of its parent's tk2dTextMesh, so later text
 * changes do not move it.
 */
using UnityEngine;

public class ImageAttachedToText : MonoBehaviour 
{
	public float xOffset = 0.0f;
	public bool onRight = true;

	void Start ()
	{
		GameObject txtObject = transform.parent.gameObject;
		tk2dTextMesh textMesh = txtObject.GetComponent<tk2dTextMesh>();
		float width = GetTextWidth(textMesh);
		// Example: text 200 wide with xOffset 10 gives x 110, or -110 when onRight is false; y is
		// kept and z is reset to 0.
		this.transform.localPosition = new Vector3((width / 2.0f + xOffset) * ((onRight == true) ? 1 : -1), this.transform.localPosition.y, 0.0f);
	}

	void Update () 
	{
	}
	
	private float GetTextWidth(tk2dTextMesh text)
	{
		Bounds textBounds = text.GetEstimatedMeshBoundsForString(text.text);
		
		return textBounds.max.x - textBounds.min.x;
	}
}
