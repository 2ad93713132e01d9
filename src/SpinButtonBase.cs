using UnityEngine;
using System;


// This class defines and implements common structure of the buttons that users interact with in the game flow, like Spin, information. These buttons all contain:
// Type Text - the type of button being displayed, often what the button does/what the user can expect from it. Placed in a semi-consistent place on the button.
// Amount Text - the (usually) monetized amount. If that's why the button exists, shows whaat the monetary value of the button use is.
// Spin Text - if the button depleats, or earns, the user's amount, the spin text shows how much is spent or earned by hitting the button.
// There are base functions for setting these texts as well as the value of the button to begin with, plus some common sparkle effects.
public abstract class SpinButtonBase : ScalingButton {

    // Represents the look of the spin button when it's not enabled (depleated inputs or otherwise insensible to user input)
    public static Color COLOR_INACTIVE = new Color(Util.col(200), Util.col(200), Util.col(200), 1f);

    // Normal is populated with sample green.
    public static Color COLOR_NORMAL = new Color(Util.col(126), Util.col(255), Util.col(0), 1f);

    // Pulse is populated with the same sample green as normal.
    public static Color COLOR_PULSE = new Color(Util.col(126), Util.col(255), Util.col(0), 1f);

    //Free spin color
    public static Color COLOR_FREESPIN = new Color(Util.col(252), Util.col(43), Util.col(255), 1f);

    // Button text containers (exist in prefabs, populate in inherited classes)
    public tk2dTextMesh typeText;
    /// <summary>
    /// Shows the cost or result of a press. SpinButton resets its local position to (-8, 20, -2)
    /// when it is enabled or disabled with a reset.
    /// </summary>
    public tk2dTextMesh spinText;
    /// <summary>
    /// Filled by SetAmount. The long overload formats the value, and the string overload in
    /// SpinButton writes the text as given.
    /// </summary>
    public tk2dTextMesh amountText;

    // Button sparkles container (exist in prefabs, populate in inherited classes)
    public ParticleSystem sparkles;

    // Available abstract and virtual functions for button set-up

    // Sets the type of button the user is interacting with. Usually not changed, is an assigned text mesh on the object (maybe indicating button size, like: "BET 1" under the max bet button)
    public abstract void SetTypeText(string text);

    // Sets the text result of hitting the button. Most buttons are not used for this, buttons like Spin indicate the cost to the user and change when instructed to cash change. So to see changes SetSpinText must be called, often after button is hit.
    public abstract void SetSpinText(string text);

    // Sets how much the button is worth to the user, usually shown as monetary amount. Values are set before button interraction. If the user changes what their interraction will change in terms of amount, then count initially sets with this function.
    public abstract void SetAmount(long amount);

    // Sets the button to accept input or not, in conjunction with a COLOR that shows inter-game sense of disabled or enabled. 
    public abstract void SetButtonEnabledWithColor(bool isEnabled, Color color);

    // Sets the color of the button.
    public abstract void SetColor(Color target);
}
