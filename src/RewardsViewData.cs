/*
 * Pairs a card's game object with the reward property data it shows; both are set only in the
 * constructor.
 */
using UnityEngine;
using DorveRo.ZalvaRia.Mobile.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models;

public class RewardsViewData 
{
	public GameObject go { get; private set;}

	public RewardPropertyData config { get; private set;}

	public RewardsViewData(GameObject gameObj, RewardPropertyData partner)
	{
		go = gameObj;
		config = partner;
	}
}
