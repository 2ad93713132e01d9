/*
 * Stretches a sliced frame to a new vertical scale, moving its plaque in proportion and shifting
 * the frame by the opposite amount.
 */
using UnityEngine;

public class VIPFrame : MonoBehaviour {
    public GameObject plaque;
    public tk2dSlicedSprite highlight;

    private float plaqueOffset;
    private tk2dSlicedSprite sprite;
    private float defaultScale;
	// Use this for initialization
	void Awake () {
        sprite = GetComponent<tk2dSlicedSprite>();
        plaqueOffset = plaque.transform.localPosition.y;
        defaultScale = sprite.scale.y;
	}

	// height off the top of the screen of the frame
	public void SetSize(float height)
	{
		float previousPlaqueY = plaque.transform.localPosition.y;
		// The plaque offset scales with height over the scale seen in Awake, so an Awake plaque y
		// of 50 at scale 2 becomes 100 at height 4.
		plaque.transform.localPosition = new Vector3(plaque.transform.localPosition.x, plaqueOffset * (height / defaultScale), plaque.transform.localPosition.z);
		transform.localPosition += new Vector3(0, previousPlaqueY - plaque.transform.localPosition.y, 0);
        sprite.scale = new Vector3(sprite.scale.x, height, sprite.scale.z);

        highlight.scale = sprite.scale;
	}
}
