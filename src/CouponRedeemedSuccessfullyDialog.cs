/*
 * Reward dialog after a coupon is redeemed, in one of two modes. SetNumberChips shows a chip stack
 * and count, and SetNumberLoyalty shows a loyalty icon and points. Each setter binds its child
 * objects itself, so it works even before Start. Once the dialog has animated in, a chip reward
 * gets a starburst and rising-chip effect. Animating out shrinks the body, then either flies the
 * chips off or sends loyalty particles to the loyalty meter, fades the alpha mask and finishes
 * with the base animation. The manager's dialog-effect flag stays true from Start until OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CouponRedeemedSuccessfullyDialog : Dialog
{
    /// <summary>
    /// These are found by child name under BodyObject in SetupLinks, not assigned in the inspector.
    /// </summary>
    private tk2dTextMesh ChipsText;
    private tk2dTextMesh LoyaltyText;

    private GameObject ChipStack;
    private GameObject LoyaltyIcon;
    private ChipPurchaseEffectControllerScript effect;

    private GameObject chipEffectRoot;
    /// <summary>
    /// At most one is set non-zero by the setters. coAnimateOut checks chips first, so a dialog
    /// with both would play only the chip path.
    /// </summary>
    private int numChips = 0;
    private int loyaltyPoints = 0;

    protected override void Start()
    {
        base.Start();
        // Binding runs again here, even if a setter already did it.
        SetupLinks();
        // Cleared again in OnDestroy.
        DialogManager.GetInstance().IsDialogEffectActive = true;
    }

    protected void SetupLinks()
    {
        ChipsText = GameObjectUtils.GetChildGameObjectByName(BodyObject, "ChipText").GetComponent<tk2dTextMesh>();
        this.LoyaltyText = GameObjectUtils.GetChildGameObjectByName(BodyObject, "LoyaltyText").GetComponent<tk2dTextMesh>();
        this.ChipStack = GameObjectUtils.GetChildGameObjectByName(BodyObject, "ChipStack");
        this.LoyaltyIcon = GameObjectUtils.GetChildGameObjectByName(BodyObject, "LoyaltyStack");
    }

    public override void OnAnimateInComplete()
    {
        CreateChipEffect();
        base.OnAnimateInComplete();
    }

    /// <summary>
    /// Builds the chip effect, which the close flies to the meter. Runs once the dialog has
    /// animated in, or as it animates out when OK came before that.
    /// </summary>
    private void CreateChipEffect()
    {
        // Loyalty-only or zero rewards get no effect, so effect stays null.
        if (numChips > 0)
        {
            chipEffectRoot = new GameObject("ChipEffect");
            chipEffectRoot.transform.position = new Vector3(ChipStack.transform.position.x, ChipStack.transform.position.y, -3.0f);
            // ChipStack is reparented under the effect root and moved to local z -1, in front of
            // the starburst and stars attached to the same root.
            ChipStack.transform.parent = chipEffectRoot.transform;
            ChipStack.transform.localPosition = new Vector3(ChipStack.transform.localPosition.x, ChipStack.transform.localPosition.y, -1.0f);

            // add starburst and shining star effect
            EffectsManager.GetInstance().CreateAndAttachEffects("Prefabs/Widgets/StarBurst", chipEffectRoot, new Vector3(0, 0, 0));

            EffectsManager.GetInstance().CreateAndAttachEffects("Prefabs/Widgets/ShiningStar", chipEffectRoot, new Vector3(120, 140, -15));
            EffectsManager.GetInstance().CreateAndAttachEffects("Prefabs/Widgets/ShiningStar", chipEffectRoot, new Vector3(-140, 10, -15));
            EffectsManager.GetInstance().CreateAndAttachEffects("Prefabs/Widgets/ShiningStar", chipEffectRoot, new Vector3(80, -110, -15));

            // add rising black chips
            EffectsManager.GetInstance().CreateAndAttachEffects("Prefabs/Widgets/ChipPurchaseEffect", chipEffectRoot, new Vector3(0.0f, 0.0f, -7.0f));

            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.Garvetra_spinningChips, 0.5f, 0f, true);

            // The controller is given ChipStack so FlyChipsOff can move it away.
            effect = chipEffectRoot.AddComponent<ChipPurchaseEffectControllerScript>();
            effect.ChipStack = ChipStack;

            // Move chip effects to other layer than dialog to set camera culling masks correctly.
            CameraUtils.SetLayerRecursively(chipEffectRoot, 13);
        }
    }

    protected override IEnumerator coAnimateOut()
    {
        TimeManager.GetInstance().PauseGameTime(false);
        // A null effect means OK came before the animate-in finished, or there are no chips. The
        // build is retried here, and it still does nothing without chips.
        if (effect == null)
            CreateChipEffect();
        if (bodyTransform != null)
        {
            // The body scales to zero with a BackIn ease, and the coroutine waits for it to
            // finish.
            GoTween tween = bodyTransform.scaleTo(ConfigManager.Config.DIALOG_SCALE_INTERVAL, Vector3.zero);
            tween.easeType = GoEaseType.BackIn;
            yield return StartCoroutine(tween.waitForCompletion());
        }

        if (numChips > 0)
        {
            // fly the chips
            if (effect != null)
            {
                // The fly-off is awaited, so the alpha fade starts only after the chips have gone.
                yield return StartCoroutine(effect.FlyChipsOff(true));
            }
        }
        else if (loyaltyPoints > 0)
        {
            // remove attached star burst
            if (null != chipEffectRoot) GameObject.Destroy(chipEffectRoot);

            // move loyalty particles to dialog
            if (null != LoyaltyIcon)
            {
                // The claim from AddClaim goes to the particles, which start at the icon's world
                // position.
                EffectsManager.GetInstance().CreateLoyaltyChipsWithClaim(LoyaltyIcon.transform.position,
                                                                        LoyaltyMeter.instance.AddClaim(loyaltyPoints));
            }
        }

        // fade out the alpha mask on main dialogs
        if (alphaMaskSprite != null)
        {
            // Fades over twice the scale interval.
            yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(alphaMaskSprite, 0.0f, ConfigManager.Config.DIALOG_SCALE_INTERVAL * 2.0f));
        }

        //! Finish off the full dialog animation
        if (this.gameObject != null)
            StartCoroutine(base.coAnimateOut());
    }

    public void SetNumberChips(decimal numChips)
    {
        SetupLinks();
        // The explicit decimal-to-int cast drops the fraction, so 1500.9 becomes 1500. A value
        // beyond int's range throws OverflowException.
        this.numChips = (int)numChips;
        LoyaltyText.gameObject.SetActive(false);
        LoyaltyIcon.gameObject.SetActive(false);
        this.ChipStack.gameObject.SetActive(true);
        ChipsText.gameObject.SetActive(true);

        // For 1500 chips, the text is the formatted number, a space, the upper-cased currency name
        // and "!".
        tk2dTextMeshUtils.SetText(ChipsText, Util.formatNumber(this.numChips) + " " + ConfigManager.Config.CURRENCY_NAME.ToUpper() + "!");
    }

    public void SetNumberLoyalty(decimal lp)
    {
        SetupLinks();
        // Truncates like SetNumberChips and shows the points with " Loyalty!".
        this.loyaltyPoints = (int)lp;
        ChipsText.gameObject.SetActive(false);
        this.ChipStack.gameObject.SetActive(false);
        this.LoyaltyIcon.gameObject.SetActive(true);
        this.LoyaltyText.gameObject.SetActive(true);
        tk2dTextMeshUtils.SetText(LoyaltyText, Util.formatNumber(this.loyaltyPoints) + " Loyalty!");
    }

    public override void OnOk()
    {
        // The sound plays first, then base OK handling, then the close without the flag.
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.Garvetra_fanningDoober, 0.5f);
        base.OnOk();
        OnClose(false);
    }

    public override bool OnAndroidBackButtonPressed()
    {
        return true;
    }

    protected override void OnDestroy()
    {
        // Clears the flag set in Start.
        DialogManager.GetInstance().IsDialogEffectActive = false;
        base.OnDestroy();
    }
}
