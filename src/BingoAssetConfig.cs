using System.Collections.Generic;
using UnityEngine;
#if USE_GE2
using GameEngine2;
#endif

/// <summary>
/// Simple scriptable object container to house things like prefabs for:
/// - bingo balls (in accumulator, and in game over dialog)
/// - daubs for each color (ones that stay on, and ones that fly once)
/// - hopper effect
/// - top UI (progress and earnings, win/loss messages, sub win)
/// 
/// Because we have to create these with each engine skin it just makes 
/// sense to store them this way, instead of having to attach another
/// set of asset prefabs when creating new ones.  Now we just need config.
/// </summary>
public class BingoAssetConfig : ScriptableObject 
{
    //prefab refs
    public GameObject BingoProgressDialog;
    public GameObject BingoAccumulator;
    public GameObject BingoHelpDialog;

    //game over ball prefab
    public GameObject DialogBingoBall;
    public GameObject BingoBallSubSymbol;

    //daub prefab that fly to 
    public GameObject BingoDaub;
    public GameObject BingoDaubEffect;
    public GameObject BingoMissEffect;

    //Anticipation Effects
    public BingoWinEffectsViewController BingoWinEffects;
    public GameObject RowAnticipationEffect;
    public GameObject CellAnticipationEffect;

    //win spot effect per slot
    public GameObject BingoWinSpotEffect;

    //Effect that appears in the accumulator when a ball hits
    public GameObject AccumulatorHitEffect;

    //2 types of sticky daubs for each letter, static cover on the bg layer of the cards, and flying sticky daub
    public Material BingoBall_B;
    public Material BingoBall_I;
    public Material BingoBall_N;
    public Material BingoBall_G;
    public Material BingoBall_O;


    //audio props

    //basic sounds
    public AudioClip SFX_Anticipation;
    public AudioClip SFX_BGLoop;
    public AudioClip SFX_Collect;
    public AudioClip SFX_BingoLose;
    public AudioClip SFX_NoDaub;
    public AudioClip SFX_NonQualifyBet;
    public AudioClip SFX_QualifyingBet;
    public AudioClip SFX_Ready;


    //should I call sub win you win?
    public AudioClip SFX_SubSymbol;

    //quick report no bingo sound
    public AudioClip SFX_BallInTube;

    //win
    public AudioClip SFX_BingoWin;
    public AudioClip SFX_BoardClear;

    //if I need something for dialogs get me
    public AudioClip SFX_OpenDialog;

    //ballcount popup
    public AudioClip SFX_GetMoreBallsDialogDisappear;
    public AudioClip SFX_GetMoreBallsDialogAppear;
    public AudioClip SFX_PlayButtonPushed;

    public List<AudioClip> SFX_Daub = new List<AudioClip>();
    public List<AudioClip> SFX_Horn = new List<AudioClip>();

    /// <summary>
    /// The animation hopper ball spawn variance time.  This is % additional time added that is
    /// randomly picked.  So a ball time could be up to 
    /// AHBSVT * ABTTABS or ballsprite.withcaminsize/ballflying speed for example.
    /// </summary>
    public float AnimationHopperBallSpawnVarianceTime = .3f;
    /// <summary>
    /// The total time of the base hopper to board anim (seconds).
    /// </summary>
    public float AnimationBaseHornToBoardTime = .7f;
    /// <summary>
    /// The anticipation time of the horn to board animation. (seconds)
    /// </summary>
    public float AnimationAnticipationHornToBoardTime = 1f;
    /// <summary>
    /// The time of the hopper to board anim with a daub.
    /// </summary>
    public float AnimationBingoFoundHornToBoardTime = 1.4f;
    /// <summary>
    /// The speed that the hopper balls animate.
    /// </summary>
    public float AnimationBallFromHopperSpeed = 1600f;
    /// <summary>
    /// These represent the proportional height when the ball begins to enter the daub arc movement.  Since the ball flys in a 
    /// LOB at a constant speed, Y is the altitude the ball reaches before the arc can have a new center point.
    /// </summary>
    public float BallArcCenterPointLowerRange = 300f;
    /// <summary>
    /// These represent the proportional height when the ball begins to enter the daub arc movement.  Since the ball flys in a 
    /// LOB at a constant speed, Y is the altitude the ball reaches before the arc can have a new center point.
	/// </summary>
	public float BallArcCenterPointUpperRange = 600f;
	public float BallMissLowerRange = 250f;
	public float BallMissUpperRange = 450f;
	public float BallMissXLowerRange = -200f;
	public float BallMissXUpperRange = 100f;
    /// <summary>
    /// The scaling amounts of the ball for going to it's daub spot.  from min scale -> max scale the ball will gradually scale UP.
    /// </summary>
    public float AnimationBallToSpotMaxScale = 2.2f;
    /// <summary>
    /// The scaling amounts of the ball for going to it's daub spot.  from min scale -> max scale the ball will gradually scale UP.
    /// </summary>
    public float AnimationBallToSpotMinScale = 1;
    /// <summary>
    /// These are the bounding random times that ball rotates by when flying to it's daub spot.
    /// </summary>
    public float AnimationBallRotationLowerRange = 400;
    /// <summary>
    /// These are the bounding random times that ball rotates by when flying to it's daub spot.
    /// </summary>
    public float AnimationBallRotationUpperRange = 600;

    /// <summary>
    ///  How long to hold the daubs pattern on screen before showing the next game button.
    /// </summary>
    public float HoldWinLossMessageTime = 2;
    /// <summary>
    /// The speed that the daub pattern, win/loss messages and next game button entrance anims are played at. (secs)
    /// </summary>
    public float WinLossUIAnimationSpeed = .35f;

    public float SubSymbolRiseAmount = 150;
    public float SubSymbolScaleUpAmount = 2;
    public float SubSymbolFinalScaleAmount = .25f;
    public float SubSymbolFlyTime = .5f;
    public float SubSymbolScaleUpTime = .25f;

    public float FakeBingoBallSymbolChance = .1f;

    public float TimeToHoldNeedMoreMsg = 2;
    public float TimeBetweenNeedMoreMsg = 3;

}
