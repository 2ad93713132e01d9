/*
 * Counts a win figure up on the win window. Start records the start time and the number text's
 * original scale, fills in the titles and draws the first value. Update then redraws about every
 * 0.05 seconds. Each redraw shows 20 percent of TotalWin plus a share of the other 80 percent in
 * proportion to elapsed time, and grows the text from its original scale toward 1.7 times it.
 * After 3 seconds it shows TotalWin at full scale.
 */
using UnityEngine;

///////
//  WinCelebrationWindowController should be placed on main game objet of the win window
///////
public class WinCelebrationWindowController : MonoBehaviour 
{
	public long TotalWin = 1000000000;

	private float timeSinceLastAdd;
	private float totalAddingTime = 3.0f ;
	private float deltaTimeBetweenAdding = 0.05f ;
	private float scaleFactor = 1.7f ;
	private float startTime ;
	private Vector3 originalScale ;
	private int startNumberPercentage = 20 ;

	public string NPTitle ;
	public string Title ;
	public string Unit = "" ;

	public tk2dTextMesh NPTitleText ;
	public tk2dTextMesh TitleText ;
	public tk2dTextMesh NumberText ;
	public tk2dTextMesh ShadowNumberText ;
	public GameObject NumberTextObj ;

	// Use this for initialization
	void Start () 
	{
		if ( NumberTextObj != null )
			NumberTextObj.GetComponent<Renderer>().material.color = Color.cyan ;

		startTime = Time.time;
		// Each scale is computed again from this captured value, so repeated redraws do not
		// compound the growth.
		originalScale = NumberText.scale ;

		updateNumber();
		try{
			if (TitleText != null)
				tk2dTextMeshUtils.SetText(TitleText, Title);
			GameObject npTitleObject = GameObjectUtils.GetChildGameObjectByName(gameObject, "NP-titleText");
			NPTitleText = npTitleObject == null ? null : npTitleObject.GetComponent<tk2dTextMesh>(); 
			if (NPTitleText != null)
				tk2dTextMeshUtils.SetText(NPTitleText, NPTitle);
		}
		catch{
			Debug.Log( "Error in line 52 of WinCelebrationWindowController, check above for terribleness" );
		}
	}

	void Update () 
	{
		timeSinceLastAdd += Time.deltaTime;

		if (timeSinceLastAdd > deltaTimeBetweenAdding)
		{
			updateNumber ();
		}
	}

	void updateNumber ()
	{
		long currentTotalWinForDisplay;
		float currentScale = 1.0f ;

		if (Time.time - startTime > totalAddingTime)
		{
			currentTotalWinForDisplay = TotalWin;
			currentScale = scaleFactor;
		} 
		else 
		{
			// For TotalWin 1,000,000,000 at 1.5 s this gives 200,000,000 + 0.5 × 800,000,000 =
			// 600,000,000, and the scale is 1 + 0.5 × 0.7 = 1.35.
			currentTotalWinForDisplay = (long)((startNumberPercentage * 0.01f * TotalWin) + 
					((Time.time -startTime)/totalAddingTime)* TotalWin * 0.01f*(100 - startNumberPercentage));
			currentScale += ((Time.time - startTime)/totalAddingTime) * (scaleFactor - 1.0f);
		}
		string formattedTotalWinString = Util.formatNumber (currentTotalWinForDisplay);
		if ( formattedTotalWinString.Length > 4 )
		{
			string firstPart = formattedTotalWinString.Substring(0,3);
			string secondPart = formattedTotalWinString.Substring (3, formattedTotalWinString.Length - 3);
			formattedTotalWinString = firstPart + secondPart;
		}
		try{
			string count = string.Empty;
			// A zero win leaves only the space and Unit on screen.
			if (TotalWin == 0)
				count = string.Empty;
			else
				count = formattedTotalWinString;
			NumberText.scale = originalScale * currentScale;
			if ( ShadowNumberText != null )
				ShadowNumberText.scale = originalScale * currentScale;

			tk2dTextMeshUtils.SetText (NumberText, count + " " + Unit);

		}
		catch{
		}
	
		// Resetting here restarts the interval that Update measures, whether the redraw came from
		// Start or Update.
		timeSinceLastAdd = 0;
	}
}
