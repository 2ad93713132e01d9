/*
 * Pairs a GameObject with its MegaLuckyCardConfig; both are set once in the constructor and only
 * read afterwards.
 */
using UnityEngine;
using DorveRo.Analytics;
using DorveRo.Social;
using DorveRo.LiteConfig;

public class MegaLuckyViewData
{
	public MegaLuckyViewData(GameObject gameObj, MegaLuckyCardConfig cnfig)
	{
		go = gameObj;
		config = cnfig;
	}

	public GameObject go
	{
		get;
		private set;
	}

	public MegaLuckyCardConfig config
	{
		get;
		private set;
	}
}
