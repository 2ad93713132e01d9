/*
 * Instantiates the menu transition prefab named by the first backgrounds entry as a child at the
 * local origin.
 */
using UnityEngine;

public class BackgroundV2 : MonoBehaviour {

	public string[] backgrounds;

	void Awake()
	{
		int i = 0;
	
		GameObject g = Instantiate(Resources.Load("Prefabs/Transitions/Menu/" + backgrounds[i]) as GameObject) as GameObject;
		g.transform.parent = transform;
		g.transform.localPosition = Vector3.zero;
	}
}
