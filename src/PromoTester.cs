/*
 * Holds three bundle ids that PromoManager's TestOveride applies as bundle overrides.
 */
using UnityEngine;
using DorveRo.Network;

public class PromoTester : MonoBehaviour {

	public string BlockerBundleId;
	public string BottomBannerBundleId;
	public string StoreBundleId;

	void Start () {
	
	}
}
