/*
 * Turns the object so its up axis points along its movement each frame it moves; when still, the
 * last orientation stays.
 */
using UnityEngine;

public class EffectsOrientObject : MonoBehaviour
{
	private Vector3 currentPos;
	private Vector3 previousPos;

	void Start()
	{
		currentPos = transform.position;
		previousPos = currentPos;
	}

	// Update is called once per frame
	void Update()
	{
		currentPos = transform.position;
		
		if (currentPos != previousPos)
        {
			// Only the direction matters; setting up rotates the transform.
			transform.up = (currentPos - previousPos);
            previousPos = transform.position;
        }
	}
}
