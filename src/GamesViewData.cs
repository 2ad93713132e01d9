/*
 * Pairs a card's GameObject with its game card data.
 */
using UnityEngine;

public class GamesViewData
{
	public GamesViewData(GameObject gameObj, GameCardData cnfig) 
	{
		go = gameObj;
		config = cnfig;
	}
	
	public GameObject go { get; private set; }
	public GameCardData config { get; private set; }
}
