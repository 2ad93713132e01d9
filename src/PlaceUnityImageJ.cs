/*
 * On Start, loads the J prefab from the common symbols bundle and adds a SpriteRenderer to this
 * object that shows the prefab's sprite.
 */
using UnityEngine;
using System.Collections;

public class PlaceUnityImageJ : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
		
		StartCoroutine(LoadImage());
	}
	
	
	private IEnumerator LoadImage()
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, "J", delegate(GameObject prefab) {
        	gameObject.AddComponent<SpriteRenderer>().sprite = prefab.GetComponent<SpriteRenderer>().sprite;
   		});
	}
	
}
