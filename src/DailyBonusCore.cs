using UnityEngine;

public class DailyBonusCore : WheelBonusCore
{
	private GameObject wedgePrefab;
	private GameObject wheelTextPrefab;

	/// <summary>
	/// Ten slots, matching the ten colours below; a wedge index of 10 or more throws here and in
	/// the colour lookup.
	/// </summary>
	private GameObject[] wedges = new GameObject[10];


	private void Awake()
	{
		wheelStartOffsetAngle = 0;
		// Parks the wheel far off screen until it is moved into view.
		transform.localPosition = new Vector3(0,50000f,0);

	}

	/// <summary>
	/// This function is called to successfully set the color indexes during the wheel
	/// </summary>
	public override void setWedgeIndexColors()
	{
        // Ten entries indexed by wedge number, so the colour sequence repeats twice around the
        // wheel in two shades.
        wedgeIndexColors = new Color[]{
            Util.col( 40,  88, 235), //Blue
            Util.col(253,  73, 235), //Pink
            Util.col(242,  59,  59), //Red
            Util.col(253, 176,  24), //Yellow
            Util.col( 82, 182,  21), //Green
            Util.col(  6,  62, 233), //Blue
            Util.col(206,   2, 182), //Pink
            Util.col(233,  48,  48), //Red
            Util.col(230, 152,   6), //Yellow
            Util.col( 74, 200,  31)  //Green
        };
	}

	/// <summary>
	/// Used for the glint that we show during the popup
	/// </summary>
	public override Vector3 getGlintOffset()
	{
		// Pushes the glint far off screen.
		return new Vector3(0,-1000000f,0);
	}



	/// <summary>
	/// Returns the wedge prefab, loading it from the bundle if it is not
	/// stored in this class yet
	/// </summary>
	public override System.Collections.IEnumerator GetWedgePrefab(
			int 							index,
			AssetBundleManager.AssetLoadedCallback<GameObject> 	callback)
	{
		// Yields one frame even when the prefab is cached, so the callback never runs
		// synchronously.
		yield return null;
		if(wedgePrefab != null)
		{
			callback(wedgePrefab);
		}
		else
		{
			Coroutine<GameObject> coGetView = AssetBundleManager.GetAssetFromBundle<GameObject>(
			SlotsConfig.BUNDLE_DAILY_BONUS,
			"prefabs/Wedge");
			yield return coGetView.coroutine;

			wedgePrefab = coGetView.Value;
			callback(wedgePrefab);
		}
	}

	public override void updateWedgeColor(int i)
	{
		// Only valid after ApplyTreatmentToWedgeAtIndex has stored the wedge at this index.
		wedges[i].GetComponentInChildren<tk2dBaseSprite>().color = wedgeIndexColors[i];
	}

	/// <summary>
	/// This function is called on the wheel itself after the wedge is created; it
	/// colors the wedge and adds the text showing its number
	/// </summary>
	public override System.Collections.IEnumerator ApplyTreatmentToWedgeAtIndex(GameObject wedgeGO, int index)
	{
		wedges[index] = wedgeGO;
		tk2dBaseSprite wedgeSprite = wedgeGO.GetComponentInChildren<tk2dBaseSprite>();
		wedgeSprite.color = wedgeIndexColors[index];

		// The text prefab is loaded once and reused for later wedges.
		if(!wheelTextPrefab)
		{
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS,
			"prefabs/text/WheelText",
			(prefab) => wheelTextPrefab = prefab);
		}

		//Instantiates wheel wedge number
		GameObject textGo = Instantiate(wheelTextPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		textGo.transform.parent		= wedgeGO.transform;
		textGo.transform.localPosition = new Vector3(0, 350.0f, -10.0f);
		// Counter-rotates the label by its wedge's share of the circle; with 10 sections, index 3
		// gives 36 * 3 = 108 degrees.
		float rot = ((360.0f) / (wheelSections)) * index;
		textGo.transform.eulerAngles = new Vector3(0.0f, 0.0f, -rot);
		tk2dTextMesh mesh = textGo.GetComponent<tk2dTextMesh>();
		mesh.SetText(index.ToString());

		// Stored so labels can be looked up by wedge index later.
		wheelTexts[index] = mesh;
	}

	// Sets the color of the text on the wedge at the given index
	public override void SetColorToTextAtIndex(int index, Color color)
	{
		// Finds the label by its instantiated clone name, so renaming the WheelText prefab
		// silently stops recolouring.
		Transform textLabel = this.GetWedge(index).transform.FindChild("WheelText(Clone)");
		if (textLabel != null)
		{
			tk2dTextMesh textMesh = textLabel.gameObject.GetComponent<tk2dTextMesh>();
			if (textMesh != null)
			{
				textMesh.color = color;
			}
		}
	}


	/// <summary>
	/// Builds the flipper from the daily bonus bundle and attaches it to this wheel
	/// </summary>
	public override System.Collections.IEnumerator BuildDecor()
	{
		//Loading flipper asset from the bundle
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS,
			"prefabs/Flipper",
			(prefab) =>
		{
			GameObject flipper = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			flipper.transform.parent = transform.parent;
			// Parented to the wheel's parent, so it does not spin with the wheel; it stays hidden
			// until activated.
			flipper.transform.localPosition = new Vector3(1020f, -335f, -342f);
			flipper.GetComponent<WheelBonusFlipper>().setTargetWheel(this);
			flipper.SetActive(false);
		});
	}
}
