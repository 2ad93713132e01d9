using System.Linq;
using System.Collections.Generic;
using System.Collections;


/// <summary>
/// Bingo ball hopper.  Stores the current set of balls in the hopper, also blocks access
/// to them until conditions are met.  By default the hopper has 75 - (card sets * 25) balls 
/// in it, so it will be essentially endless until the cards presented are full of daubs,
/// from pools 1 -> 255 and NOT matching the played cards daubs.
/// </summary>
public class BingoBallHopper
{
	public BingoController Controller;

	//the big hopper, contains 75 balls
	private int BingoBallCount = 75;
	//Holds queue of balls
	private Queue<int> BallQueue = new Queue<int>();

	public BingoBallHopper(BingoController ctrl)
	{
		Controller = ctrl;
	}

	/// <summary>
	/// Constructor - Used to send a set of balls to the hopper for testing (aka the test cards)
	/// </summary>
	/// <param name="ctrl">Ctrl.</param>
	/// <param name="ballList">Ball list.</param>
	public BingoBallHopper(BingoController ctrl, IEnumerable<int> ballList)
	{
		Controller = ctrl;
		BallQueue.Clear();
		BingoBallCount = 75;

		foreach(int ball in ballList)
		{
			AddBall(ball);
		}
	}


	public int GetNumberOfBallDropsNeededToPlay ()
	{
		// Balls still to collect before play is allowed; never negative, so a full hopper reports
		// 0.
		int numberBallsNeedToPlay = GetBallThresholdNeededToPlay() - GetHopperCount();
		if (numberBallsNeedToPlay <= 0)
			return 0;

		return numberBallsNeedToPlay;
	}

	/// <summary>
	/// Caps the configured threshold at what can still arrive. With a threshold of 40, 5 queued and
	/// 20 left undrawn, the cap gives 25.
	/// </summary>
	public int GetBallThresholdNeededToPlay ()
	{
		int BallsNeedToPlay = Controller.Config.BallsToCollectBeforePlaying;
		if ((BallsNeedToPlay - (GetHopperCount () + BingoBallCount)) > 0)
		{
			BallsNeedToPlay = GetHopperCount () + BingoBallCount;
		}
		return BallsNeedToPlay;
	} 

	//Turns out this is pretty nice in the engine, regardless the hopper depletes daubs will always take place.
	public void AddBall(int ball)
	{
        BallQueue.Enqueue(ball);
		BingoBallCount --;
	}

	public void ResetHopper()
	{
		BingoBallCount = 75;
		BallQueue.Clear();
	}

	//The player may play once enough balls are collected, or once every remaining ball is in the hopper.
	public bool CanReleaseHopper ()
	{
		// The second clause lets a partly filled hopper play once nothing is left to draw. An
		// empty hopper never releases.
		return (GetHopperCount() >= Controller.Config.BallsToCollectBeforePlaying || (GetHopperCount() > 0 && BingoBallCount == 0));
    }

	public int GetHopperCount()
	{
		return BallQueue.Count;
	}

	/// <summary>
	/// Removes the next numberOfBalls from the hopper and returns them if the hopper can be released,
	/// capped at the number of balls in the hopper.  Returns null if the hopper can't be released yet.
	/// </summary>
	/// <returns>The next x balls.</returns>
	/// <param name="numberOfBalls">Number of balls.</param>
	public List<int> GetNextXBalls(int numberOfBalls)
	{
		if (!CanReleaseHopper())
			return null;

		List<int> dataList = new List<int>();
		// Asking for more balls than are queued returns every queued ball rather than failing.
		if (numberOfBalls > GetHopperCount())
			numberOfBalls = GetHopperCount();

		for(int i = 0; i < numberOfBalls; i ++){
			dataList.Add(BallQueue.Dequeue());
		}
		return dataList;
	}

    public int[] PeekNextXBalls(int numberOfBalls)
    {
        // The argument is ignored and the whole queue is returned in dequeue order, without
        // removing anything.
        return BallQueue.ToArray();
    }
}
