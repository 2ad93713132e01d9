using UnityEngine;
using System.Collections;

//Used throughout spin process to handle bonus events, win summary tallies, reel-in/out started, etc.
public abstract class SpinCompleteHandler : MonoBehaviour
{
    /// <summary>
    /// SPIN is the base game and FREESPIN the free spin bonus.
    /// </summary>
    public enum SpinState { SPIN, FREESPIN }
    /// <summary>
    /// Read by the spin controller to skip paylines and keep the view locked when a bonus game
    /// follows the spin.
    /// </summary>
    public bool willEnterBonusGame;
    public bool blockingBonusInProgress;
    public SpinState CurrentSpinState;
    protected SlotsSubView SubView;

    public abstract void Initialize(SlotsSubView subview);
    public abstract void Activate();
    public abstract void ExitCurrentState();
    public abstract void TransitionToState(SpinState newState);
    public abstract void TransitionToSecondScreenBonusGame();
    public abstract IEnumerator HandleBonusEvents(ISpinResult spinResult);
}
