/*
 * Loads the loyalty accumulator for a game sidebar as a coroutine. It waits for the bar prefab,
 * then for the icon and meter-effect prefabs, adds the bar to the sidebar and configures it. It
 * then sets the bar to layer 16 and passes the new object to the callback.
 */
using UnityEngine;
using System.Collections;
using System;

public class AccumulatorFactory : MonoBehaviour {

	public static IEnumerator CreateLoyaltyAccumulator( GameSidebarController sidebar, Action<GameObject> accumCallback, bool addToSidebar = true )
	{	
		GameObject loyaltyAccumulatorPrefab = null;
		GameObject accumulatorIconPrefab = null;
		GameObject meterEffectPrefab = null;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>( ConfigManager.Config.GetBundleForGameAccumulators(), "Prefabs/Accumulator/LoyaltyBarAccumulator", (prefab) => {
			loyaltyAccumulatorPrefab = prefab;
		} );
		yield return AssetBundleManager.GetAssetsFromBundle<GameObject>( ConfigManager.Config.GetBundleForGameAccumulators(), new System.Collections.Generic.List<string> {
			"Prefabs/Accumulator/LoyaltyAccumulatorIcon", 
			"Prefabs/Accumulator/MeterEffectLoyalty" },
			(prefabs) => {
				// The order of the request list sets these indices: index 0 is the icon prefab and
				// index 1 is the meter effect.
				accumulatorIconPrefab = prefabs[0];
				meterEffectPrefab = prefabs[1];
			} );

		//Accumulator Creation
		GameObject sideItem = sidebar.AddSideItem(loyaltyAccumulatorPrefab, "LoyaltyAccumulator");
		LoyaltyBarAccumulator loyaltAccumulator = sideItem.GetComponent<LoyaltyBarAccumulator>();
		// Initialization and styling run only when the icon prefab loaded. Without it, the bar is
		// still added, moved to layer 16 and returned unconfigured.
		if( accumulatorIconPrefab != null )
		{
			loyaltAccumulator.Initialize( accumulatorIconPrefab, meterEffectPrefab );
			loyaltAccumulator.SetDescriptionText( "Loyalty" );
			loyaltAccumulator.SetColor( new Color( 1.0f, (234.0f/255.0f), 0 ) );
		}

		Util.SetLayerRecursively( sideItem, 16 );

		accumCallback(sideItem);
	}

}
