/*
 * Sets the "_TintColor" of every Renderer on this object and all its descendants to white with one
 * alpha, fully opaque for BringIn and fully clear for FadeOutForSeconds, at once rather than over
 * time.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour
{	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void BringIn()
	{
		applyAlphaRecursively(1);		
	}
	
	public void FadeOutForSeconds()
	{
		applyAlphaRecursively(0);			
	}

	private void applyAlphaRecursively(float alpha)
	{
		applyAlphaRecursively(this.transform, alpha);
	}
	
	private void applyAlphaRecursively(Transform trans, float alpha)
	{
		if (trans.gameObject.GetComponent<Renderer>() != null)
		{
			trans.gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1, 1, 1, alpha));			
		}
		
		int numChildren = trans.childCount;
		for (int i = 0; i < numChildren; i++)
		{
			applyAlphaRecursively(trans.GetChild(i), alpha);
		}				
	}	
}
