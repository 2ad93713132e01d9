using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Picks one of several ball looks at random and plays its effects when the reel stops.
/// </summary>
public class BingoBallSubSymbol : MonoBehaviour
{
    public List<GameObject> BallOptions = new List<GameObject>();
    public GameObject ReelStopEffect;
    public GameObject ChosenBall;

    /// <summary>
    /// Precondition: BallOptions must not be empty, or indexing throws. Only the chosen option is
    /// activated; the others keep whatever state they had.
    /// </summary>
    public void SetupUpBingoBall()
    {
        int idx = Random.Range(0, BallOptions.Count);
        ChosenBall = BallOptions[idx];
        // turn it on
        ChosenBall.SetActive(true);
    }

    /// <summary>
    /// SetupUpBingoBall must run first, or ChosenBall may be null or a default.
    /// </summary>
    public void LaunchSubSymbolEffects()
    {
        // turn the animation mechanics on for the ball
        Animator anim = ChosenBall.GetComponent<Animator>();
        
        anim.enabled = true;

        // now lets unpack the main effect we want to give 
        ReelStopEffect.SetActive(true);
    }
}
