/*
 * Adds tk2d sprite swapping to ScalingButton. The enabled sprite is shown on release and the
 * disabled sprite when the button is disabled, each set before the base class runs its scale and
 * colour handling.
 */
using UnityEngine;


public class ScalingSpriteButton : ScalingButton
{
    #region Public Properties

    public tk2dSprite buttonSprite { get; protected set; }
    public string enabledSpriteName;
    public string disabledSpriteName;
    #endregion

    #region Protected Functions
    protected override void Awake()
    {
        base.Awake();

        // Expects a tk2dSprite on this object or a child. When no enabled name is set, the sprite
        // shown at load becomes the enabled sprite, so ButtonUp can restore it after a disabled
        // swap.
        buttonSprite = gameObject.GetComponentInChildren<tk2dSprite>();
        string hackCaptureSpriteName = buttonSprite.GetCurrentSpriteDef().name;

        if (true == string.IsNullOrEmpty(enabledSpriteName))
        {
            enabledSpriteName = hackCaptureSpriteName;
        }
        else
        {
            if (hackCaptureSpriteName != enabledSpriteName)
            {
                buttonSprite.SetSprite(enabledSpriteName);
            }
        }
    }

    protected override void ButtonUp(bool isPlayingSound = true, bool isFiringEvent = true)
    {
        if (false == string.IsNullOrEmpty(enabledSpriteName))
        {
            buttonSprite.SetSprite(enabledSpriteName);
        }

        base.ButtonUp(isPlayingSound, isFiringEvent);
    }

    protected override void ButtonDisabled()
    {
        if (false == string.IsNullOrEmpty(disabledSpriteName))
        {
            buttonSprite.SetSprite(disabledSpriteName);
        }

        base.ButtonDisabled();
    }

    #endregion
}
