/*
 * Destroys its game object whenever this component is disabled.
 */
using UnityEngine;

public class DestroyOnDisable : MonoBehaviour
{
	void OnDisable()
	{
		Destroy(gameObject);
	}
}
