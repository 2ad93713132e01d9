using UnityEngine;

public class DissolveOnSceneLoad : MonoBehaviour {

	private float sliceAmount;
	public float dissolveSpeed = 0.1f;

	private bool dissolve;


	// Use this for initialization
	void Start () 
	{
		dissolve = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(dissolve)
		{
			sliceAmount-= Time.deltaTime*dissolveSpeed;
			// Sin(0.9) is about 0.78, so the power starts at 0.65 and drops about 0.078 per second
			// at the default speed.
			transform.GetComponent<Renderer>().material.SetFloat("_DissolvePower",(0.65f+(Mathf.Sin (0.9f)) * sliceAmount));
		}
	}
}
