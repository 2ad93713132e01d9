using UnityEngine;

public class AddNativeBridge : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Logs a warning when the component wakes, showing it is present in the scene.
		PSLog.LogWarning("AddNativeBridge");
	}    
}
