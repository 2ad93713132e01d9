/*
 * Provides slots-specific small effects. The private coroutine loads an anticipation prefab chosen
 * by the win flag and the game, shows it at z 430 under the subview and destroys it 2.5 seconds
 * later.
 */
using UnityEngine;
using System.Collections;

public class SlotsSmallEffectsController : SmallEffectsController
{
	private IEnumerator coCreateAnticipationRoutine(bool win, string gameName, Vector3 pos) {
		// gameName must be non-null, because ToLower is called on it.
		bool orange = gameName.ToLower() == "excalibur";
		GameObject anticipation = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/reels/Anticipation" + (win ? "Win" : "Lose") + "Effect " + (orange ? "Orange" : "White"),
			prefab => 
			{
				anticipation = GameObject.Instantiate(prefab) as GameObject;
				anticipation.transform.parent = ScreenUtils.GetSubview();
				anticipation.transform.position = new Vector3(pos.x, pos.y, 430);
			});
		yield return new WaitForSeconds(2.5f);
		GameObject.Destroy(anticipation);
	}

	public void CreateNynyAmbient()
	{

	}
	
	public void CreateMirageAmbient()
	{

	}

}
