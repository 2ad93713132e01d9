using UnityEngine;

/// <summary>
/// Has no behaviour yet; its empty Start and Update run without effect.
/// </summary>
public class AdventureQuestNodeConfig : MonoBehaviour {

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {	
	}
}
