using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
#if USE_GE2
using GameEngine2;
#endif
/// <summary>
/// 	Reel controller that places a bingo ball sub symbol on a random free reel spot and, at the end of a spin,
/// 	flies it into the bingo ball accumulator.
/// </summary>
public class BingoReelController : IReelController
{
	private bool reelActive;
	#region IReelController
	public bool ReelControllerActive
	{
		get{ return reelActive && true;}
		set{ reelActive = value;}
	}

	//Should this IReelController tell it's controller to show a fake bingoBall on the reels?
	private bool bingoBallSymbolShouldBeShown;
	public bool BingoBallSymbolShouldBeShown
	{
		get
		{
			return bingoBallSymbolShouldBeShown;
		}
		set
		{
			if(ReelControllerActive){
				bingoBallSymbolShouldBeShown = value;
			}else{
				bingoBallSymbolShouldBeShown = false;
			}
		}
	}

	private int selectedReelIndex = int.MinValue;
	private int selectedReel = int.MinValue;
	public bool IsReelControllerActiveForGame()
	{
		return ReelControllerActive;
	}
	#endregion

	private BingoController controller;
	private GameObject subSymbol;

	public BingoReelController(BingoController ctrl)
	{
		controller = ctrl;
	}
	
	private BingoBallSubSymbol CreateBingoBallSubSymbol(GameObject parent)
	{
		GameObject newSymbol = (GameObject)GameObject.Instantiate(controller.AssetConfig.BingoBallSubSymbol);
		newSymbol.transform.SetParent(parent.transform);
		if(controller.GameEngine2ModeActive)
		{
			newSymbol.transform.localPosition = new Vector3(0, 0, -11);
		}
		else
		{
			newSymbol.transform.localPosition = new Vector3(0, 0, -1);
		}
		BingoBallSubSymbol newBingoBall = newSymbol.GetComponent<BingoBallSubSymbol>();
		newBingoBall.SetupUpBingoBall();
		return newBingoBall;
	}

	private bool ShouldShowAFakeBingoBallOnReel()
	{
		float randomNumber = UnityEngine.Random.Range(0.0f, 1.0f);
		if(ReelControllerActive && randomNumber <= controller.AssetConfig.FakeBingoBallSymbolChance){
			return true;
		}
		return false;
	}

	public GameObject CreateSubSymbol (GameObject parent, float width, float height)
	{
		return CreateBingoBallSubSymbol(parent).gameObject;
		
	}

	
	public List<List<IReelController>> AssignControllerToReelSpots(List<List<IReelController>> reelSpots)
	{
		if(!ReelControllerActive || !BingoBallSymbolShouldBeShown)
		{
			return reelSpots;
		}


		bool foundAnEmptySpot = false;
		int trapInt = 0;
		int randomReel = UnityEngine.Random.Range(0, reelSpots.Count);
		int randomIndex = UnityEngine.Random.Range(0, reelSpots[randomReel].Count);
		while(!foundAnEmptySpot && trapInt < 100)
		{
			randomReel = UnityEngine.Random.Range(0, reelSpots.Count);
			randomIndex = UnityEngine.Random.Range(0, reelSpots[randomReel].Count);
			if(reelSpots[randomReel][randomIndex] == null)
			{
				foundAnEmptySpot = true;
				reelSpots[randomReel][randomIndex] = this;
				BingoBallSymbolShouldBeShown = false;
				selectedReel = randomReel;
				selectedReelIndex = randomIndex;
			}
			trapInt ++;
		}
		Debug.Log("random reel = " + randomReel + " randomIndex = " + randomIndex);
		return reelSpots;
		
		
	}
	#region Game Stuff

	public bool ShouldShowSymbolAtIndex(int reelIndex, int symbolIndex)
	{
		return reelIndex == selectedReel && symbolIndex == selectedReelIndex;
	}

	public bool ShouldShowFakeSymbol()
	{
		if(ShouldShowAFakeBingoBallOnReel() && !controller.IsSlotInFreeGameMode())
		{
			return true;
		}
		return false;
	}

	public void ShowSubSymbolAtIndex(GameObject sub, int reelIndex, int symbolIndex, float yOffset)
	{
		sub.SetActive(true);
		sub.transform.localPosition = new Vector3(sub.transform.localPosition.x, yOffset, sub.transform.localPosition.z);
		if(selectedReel == reelIndex && selectedReelIndex == symbolIndex)
		{
			subSymbol = sub;
		}
	}

	public void HideSubSymbol(GameObject subSymbol)
	{
		subSymbol.SetActive(false);
	}

	public void ResetForSpin()
	{
		bingoBallSymbolShouldBeShown = false;
		selectedReelIndex = int.MinValue;
		selectedReel = int.MinValue;
	}
	
	public IEnumerator ProcessEndOfGE2Spin()
	{
		if(ReelControllerActive && subSymbol != null)
		{
			subSymbol.SetActive(true);
			GameObject flyableSubSymbolGO = (GameObject)GameObject.Instantiate(subSymbol);
			subSymbol.SetActive(false);
			flyableSubSymbolGO.transform.SetParent(controller.Accumulator.transform);
			flyableSubSymbolGO.transform.position = subSymbol.transform.position;
			flyableSubSymbolGO.transform.localScale = Vector3.one;
			subSymbol = null;
			BingoBallSubSymbol ballFlyingToAccum = flyableSubSymbolGO.GetComponent<BingoBallSubSymbol>();


            if (controller.Config.PlayersCanLose)
            {
                if (controller.Hopper.CanReleaseHopper())
                {
                    if(GameEngine2.GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("AutoSpinsRemaining", 0) > 0)
                    {
                        GameEngine2.GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<int>("AutoSpinsRemaining", 0);
                    }
                    if (controller.Accumulator != null)
                        yield return controller.Accumulator.StartCoroutine(coProcessEndOfSpin(ballFlyingToAccum));
                }
                else if (controller.Accumulator != null)
                    controller.Accumulator.StartCoroutine(coProcessEndOfSpin(ballFlyingToAccum));
            }
            else if (controller.Accumulator != null)
                controller.Accumulator.StartCoroutine(coProcessEndOfSpin(ballFlyingToAccum));
            
        }
	}

    //we need to spin and wait until the sub symbol flies into the accumulator
    public IEnumerator ProcessEndOfSpin(SlotsSpinController spinCtrl)
    {
		if(ReelControllerActive && subSymbol != null){
			GameObject flyableSubSymbolGO = (GameObject)GameObject.Instantiate(subSymbol);
			subSymbol.SetActive(false);
			flyableSubSymbolGO.transform.SetParent(controller.Accumulator.transform);
			flyableSubSymbolGO.transform.position = subSymbol.transform.position;
			flyableSubSymbolGO.transform.localScale = Vector3.one;
			subSymbol = null;
			BingoBallSubSymbol ballFlyingToAccum = flyableSubSymbolGO.GetComponent<BingoBallSubSymbol>();

            if (controller.Config.PlayersCanLose)
            {
                if (controller.Hopper.CanReleaseHopper())
                {
                    spinCtrl.StopAutoSpin(false);
                    if (controller.Accumulator != null)
                        yield return controller.Accumulator.StartCoroutine(coProcessEndOfSpin(ballFlyingToAccum));
                }
                else if (controller.Accumulator != null)
                    controller.Accumulator.StartCoroutine(coProcessEndOfSpin(ballFlyingToAccum));
            }
            else if (controller.Accumulator != null)
                controller.Accumulator.StartCoroutine(coProcessEndOfSpin(ballFlyingToAccum));
		}
    }

    

    private IEnumerator coProcessEndOfSpin(BingoBallSubSymbol ballFlyingToAccum)
    {
        CameraUtils.SetLayerRecursively(ballFlyingToAccum.gameObject, 15);
        ballFlyingToAccum.LaunchSubSymbolEffects();

        //set the ball on top of the accumulator, then scale it up and raise it up
        GoTween scaleUp = ballFlyingToAccum.ChosenBall.transform.scaleTo(controller.AssetConfig.SubSymbolScaleUpTime, controller.AssetConfig.SubSymbolScaleUpAmount, false);
        scaleUp.easeType = GoEaseType.CircOut;

        GoTween moveUp = ballFlyingToAccum.transform.positionTo(controller.AssetConfig.SubSymbolScaleUpTime, new Vector3(ballFlyingToAccum.transform.position.x, ballFlyingToAccum.transform.position.y + controller.AssetConfig.SubSymbolRiseAmount), false);
        moveUp.easeType = GoEaseType.CircOut;
        if (controller.Accumulator == null)
            yield break;

        SoundManager.GetInstance().PlaySoundEffect(controller.AssetConfig.SFX_Collect, 0.85f, false, 0);


        yield return controller.Accumulator.StartCoroutine(moveUp.waitForCompletion());
        if (controller.Accumulator == null)
            yield break;

        GoTween scaledown = ballFlyingToAccum.transform.scaleTo(controller.AssetConfig.SubSymbolFlyTime, controller.AssetConfig.SubSymbolFinalScaleAmount, false);
        scaledown.easeType = GoEaseType.ExpoIn;
        GoTween moveTween = ballFlyingToAccum.transform.positionTo(controller.AssetConfig.SubSymbolFlyTime, controller.Accumulator.transform.position, false);
        moveTween.easeType = GoEaseType.ExpoIn;
        yield return controller.Accumulator.StartCoroutine(moveTween.waitForCompletion());



        ballFlyingToAccum.transform.localScale = Vector3.one;
        ballFlyingToAccum.transform.localPosition = Vector3.zero;
        ballFlyingToAccum.gameObject.SetActive(false);

		GameObject.Destroy(ballFlyingToAccum.gameObject);

		if(controller.Accumulator == null)
			yield break;

		if(controller.Accumulator != null)
			yield return controller.Accumulator.Accumulate();
    }
	
	#endregion
}
