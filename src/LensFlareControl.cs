using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LensFlareControl : MonoBehaviour
{	
	public bool       enableSizeScaling;               //Enable Flare size scaling
	public bool       enableLengthScaling;             //Enable Flare length scaling
	public bool       enableFading;                    //Enable Flare fading
	[Range(0.0f, 1.0f)]
	public float      fadeAmount;
	public bool       enableRandomColors;              //If checked adds random colors to Flare
	
	public float size = 1.0f;
	public float xLength = 1.0f;
	public float yLength = 1.0f;
	public float zLength = 1.0f;

	private GameObject                    objectToBeScaled;
	
	/// <summary>
	/// Parallel lists indexed by child order; they are filled again in every Initialize.
	/// </summary>
	private List<GameObject>              children                = new List<GameObject>();
	private List<Vector3>                 initialChildSize        = new List<Vector3>();
	private List<Vector3>                 initialChildLocation    = new List<Vector3>();
	private List<Material>                initialChildMaterial    = new List<Material>();
	private int         numberOfChildren;

	private bool        ready;

	private float       sizeCache               =   1.0f;
	private float       xLengthCache            =   1.0f;
	private float       yLengthCache            =   1.0f;
	private float       zLengthCache            =   1.0f;

	/// <summary>
	/// The inspector values are cached here and restored on disable, so changes made while enabled
	/// do not persist.
	/// </summary>
	void OnEnable()
	{
		objectToBeScaled = gameObject; //Take the current object as the object to be scalebale

		numberOfChildren = objectToBeScaled.transform.childCount; //Check the amount of children inside the object

		//Cache Original Values
		sizeCache = size;
		xLengthCache = xLength;
		yLengthCache = yLength;
		zLengthCache = zLength;
		StartCoroutine(Initialize());
	}

	void OnDisable()
	{
		objectToBeScaled = null;
		numberOfChildren = 0;
		size = sizeCache;
		xLength = xLengthCache;
		yLength = yLengthCache;
		zLength = zLengthCache;
	}

	void Update()
	{
		//Going through all the toggles and checking the status of the values we should update
		if (ready == true && objectToBeScaled != null)
		{

			//SIZE UPDATE
			if (enableSizeScaling)
			{
				for (int i = 0 ; i < numberOfChildren ; i++)
				{
					float childXScale = (initialChildSize[i].x * size); //Math is (initialSize * user set size)
					float childYScale = (initialChildSize[i].y * size); //Math is (initialSize * user set size)
					float childZScale = (initialChildSize[i].z * size); //Math is (initialSize * user set size)
					children[i].transform.localScale = new Vector3(childXScale, childYScale, childZScale);
				}
			}
			
			//LENGTH UPDATE
			if (enableLengthScaling)
			{
				for (int i = 0; i < numberOfChildren; i++)
				{
					float childXLocation = (initialChildLocation[i].x * xLength); //Math is (initialLength * user set X length)
					float childYLocation = (initialChildLocation[i].y * yLength); //Math is (initialLength * user set Y length)
					float childZLocation = (initialChildLocation[i].z * zLength); //Math is (initialLength * user set Z length)
					children[i].transform.localPosition = new Vector3(childXLocation, childYLocation, childZLocation);
				}
			}
			
			
			//FADE CONTROL
			//Controls the FADING PARAMETERS TRANSPARENCY IN THIS CASE ========
			if (enableFading)
			{	
				for (int i = 0; i < numberOfChildren; i++)
				{
					//Reading the RGB values so they are kept when applying the new alpha.
					float rCurrent = initialChildMaterial[i].GetColor("_TintColor").r;
					float gCurrent = initialChildMaterial[i].GetColor("_TintColor").g;
					float bCurrent = initialChildMaterial[i].GetColor("_TintColor").b;
					//Unfortunately the ghost flare effect has to be handled differently
					if (i == 0 || i == 1)
					{
						//Ghost flares use double the fade amount
						children[i].GetComponent<Renderer>().material.SetColor("_TintColor", new Color(rCurrent, gCurrent, bCurrent, fadeAmount*2));
					}
					else
					{
						children[i].GetComponent<Renderer>().material.SetColor("_TintColor", new Color(rCurrent, gCurrent, bCurrent, fadeAmount));
					}
				}
			}
		}
	}

	IEnumerator Initialize()
	{
		// Only children is cleared; the other lists keep growing, so indexes below read the first
		// enable's values.
		children.Clear();
		//Store the children, size, location and materials
		for (int i=0; i<numberOfChildren; i++)
		{
			children.Add(objectToBeScaled.transform.GetChild(i).gameObject);
			initialChildLocation.Add(children[i].transform.localPosition);
			initialChildSize.Add(children[i].transform.localScale);
			// Every child needs a Renderer; material creates a per-renderer copy.
			initialChildMaterial.Add(children[i].GetComponent<Renderer>().material);
			if (enableRandomColors == true && i != 0 && i != 1)
			{		//Unfortunately the ghost flare effect has to be supressed from color changes
				// The integer Range excludes the maximum, so it returns 1, 2 or 3.
				int randMainColor = Random.Range(1, 4);
				float randColorR = Random.Range(0.5f, 1.0f);
				float randColorG = Random.Range(0.5f, 1.0f);
				float randColorB = Random.Range(0.5f, 1.0f);
				//Making sure alpha remains zero so the effect doesn't flicker on and off
				initialChildMaterial[i].SetColor("_TintColor", new Color(randColorR, randColorG, randColorB, 0.0f));
				//Randomize the remaining two colors AND the alpha values are left untouched
				initialChildMaterial[i].SetColor("_TintColor", new Color(randColorR, 1.0f, randColorB, 0.0f));
				initialChildMaterial[i].SetColor("_TintColor", new Color(randColorR, randColorG, 1.0f, 0.0f));
				switch (randMainColor)
				{
				case 1: // make red dominant
					// Only the last SetColor counts: one channel is forced to 1, the others stay
					// in 0.5 to 1, and alpha stays 0.
					initialChildMaterial[i].SetColor("_TintColor", new Color(1.0f, randColorG, randColorB, 0.0f));
					break;
				case 2: // make green dominant
					initialChildMaterial[i].SetColor("_TintColor", new Color(randColorR, 1.0f, randColorB, 0.0f));
					break;
				case 3: // make blue dominant
					initialChildMaterial[i].SetColor("_TintColor", new Color(randColorR, randColorG, 1.0f, 0.0f));
					break;
				}
			}
		}
		ready = true;
		yield return null;
	}
}
