/*
 * Shows an info dialog about the mega lucky machine with a button that leads there. On creation it
 * wires the button and shows or hides it depending on the current subview, then logs an info-view
 * event with the top view name. Pressing the button goes either straight to the machine or to the
 * selection menu, and opening and closing each play their own sound effect.
 */
using System.Collections;
using DorveRo.Analytics;
using DorveRo.Segmentation;
using UnityEngine;
using System.Collections.Generic;

public class MegaLuckyMachineEducationDialog : Dialog
{
    public ScalingButton goToMegaLuckyButton;
    public bool forceToMLM = false;


    protected override void Awake()
    {
        base.Awake();

        // The button is looked up by child name under BodyObject, replacing any value already
        // assigned to the public field.
        GameObject goToMegaLuckyButtonGO = GameObjectUtils.GetChildGameObjectByName(BodyObject, "NP-viewRewardsButton");
        goToMegaLuckyButton = goToMegaLuckyButtonGO.GetComponent<ScalingButton>();
        goToMegaLuckyButton.ButtonPressedEvent += OnViewMLMButtonPressed;

        // If mega lucky is the only mlm and we're already on the main MLM view, gray out the button.
        if (Util.ShouldSkipMlmMenu()
            && ViewManager.GetInstance().GetViewController().GetSubview().name == "MegaLuckyMachine(Clone)")
        {
            // Hidden when the player is already where the button leads: the machine itself when
            // the selection menu is skipped, or the MegaLuckyView subview in any case.
            goToMegaLuckyButton.gameObject.SetActive(false);
        }
        else if (ViewManager.GetInstance().GetViewController().GetSubview().name == "MegaLuckyView(Clone)")
        {
            goToMegaLuckyButton.gameObject.SetActive(false);
        }
        else
        {
            goToMegaLuckyButton.gameObject.SetActive(true);
        }

        UniversalAnalyticsManager.Instance.LogEventWithParameters(
            ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.MegaLucky_InfoView),
            new Dictionary<string, string>
            {
                {TrackingParam.ST3, ViewManager.GetInstance().GetTopViewName()}
            }
        );
    }

    protected override void Start()
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_HUD_XP_meter_click_open);
        base.Start();
    }

    private void OnViewMLMButtonPressed(BaseButton button)
    {
        // Disabled at once so that further presses cannot start a second transition.
        button.SetButtonEnabled(false);
        // forceToMLM sends the player straight to the machine even when the selection menu would
        // otherwise be shown.
        if (forceToMLM || Util.ShouldSkipMlmMenu())
        {
            //display the mega lucky machine
            EventManager.OnTransitionToMegaLuckyMachine("MegaLuckyMachine", ViewTransition.Type.MEGALUCKYMACHINE);
        }
        else
        {
            //display the MLM selection view
            ShowMLMView();
        }
    }

    private void ShowMLMView()
    {
        EventManager.OnTransitionToMenu("MegaLucky");
    }

    protected override IEnumerator coAnimateOut()
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_click_vanish_generic_V2_flourish);
        // Plays the vanish sound first, then waits for the base close animation to finish.
        yield return StartCoroutine(Base_Dialog_coAnimateOut());
    }

}
