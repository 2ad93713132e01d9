using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Bingo behavior controller - has properties of what the bingo game should do.  basic things like
/// how many balls are needed to be in the hopper to play, if the player can lose, the promo setting,
/// and a credit to ticket ratio for the prize displays.
/// </summary>
public class BingoConfig : ScriptableObject 
{
	public bool BingoActive;
	public bool UseFakeBingoServer;

	public GameObject BingoPromoDialog;
	public GameObject BingoGameCardDecoration;

	public string FakeServerEndDate = "06/08/16 16:20:00";
	public List<int> BingoTestCard = new List<int>();
	public List<int> BallListToTest = new List<int>();
	/// <summary>
	/// Setting this to 75 means a play needs every ball, unless CanReleaseHopper's empty-pool rule
	/// releases the hopper first.
	/// </summary>
	[Range(2, 75)]
	//balls to have in hopper, 2 is the bare minimum
	public int BallsToCollectBeforePlaying = 40;
	//promo
	public int MinBetLevel = 3;
	/// <summary>
	/// This starts below zero and increases by the step per bet level. The per-level rule is
	/// applied where these values are read.
	/// </summary>
	public float StartingBallDropPercentage = -.05f;
	//promo
	public float BetLevelDropIncreaseStep = .15f;
	/// <summary>
	/// When true, a spin that fills the hopper stops auto-spin and waits for the ball to reach the
	/// accumulator.
	/// </summary>
	public bool PlayersCanLose = true;
	public string PromoSetting = "single";
	//promo
	public decimal BetContributionPercentage = .33m;

	//still promo, stores ticket to credit ratio
	public decimal CreditToTicketRatio = 10000;
	public int DefaultCardPrize = 10;
	public int BingoObjective = 1;
	public List<string> ActiveGameIDs = new List<string>();
}
