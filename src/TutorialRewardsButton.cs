/*
 * Button callback that raises the menu transition event with "Rewards".
 */
using UnityEngine;

public class TutorialRewardsButton : MonoBehaviour
{
    #region Callbacks

    public void RewardsButtonPressed()
    {
        EventManager.OnTransitionToMenu("Rewards");
    }

    #endregion Callbacks
}
