/*
 * Cheat panel widgets that each show one value and change it through a delegate passed to
 * SetupButtons. A press calls the delegate with a step, or with the toggled value, and displays
 * whatever it returns. The delegate therefore owns the real value and decides the result. Start
 * hooks the buttons, and SetupButtons must run before any press.
 */
using UnityEngine;
using System;

public class BingoCheatDecimalIncrementButtons : MonoBehaviour
{
    public tk2dTextMesh Value;
    public ScalingButton PlusButton;
    public ScalingButton MinusButton;
    /// <summary>
    /// Only a copy for display; it is replaced by each delegate result.
    /// </summary>
    decimal currentValue;
    public decimal IncrementAmount = 1;

    public Func<decimal, decimal> TextUpdateCheatDelegate;

    public void SetupButtons(Func<decimal, decimal> del, decimal startValue)
    {
        currentValue = startValue;
        TextUpdateCheatDelegate = del;
        // Whole steps show no decimals and smaller steps show two. With a step of 0.25, a value of
        // 3.5 displays as 3.50; with a step of 1 it displays as 4.
        string format = "F2";
        if(IncrementAmount >= 1)
        {
            format = "F0";
        }
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString(format));
    }

    void Start()
    {
        PlusButton.ButtonPressedEvent += PlusButtonPressed;
        MinusButton.ButtonPressedEvent += MinusButtonPressed;
    }

    private void PlusButtonPressed(BaseButton btn)
    {
        string format = "F2";
        if(IncrementAmount >= 1)
        {
            format = "F0";
        }
        // The absolute step is used, so plus sends the step's magnitude and minus its negation,
        // whatever sign IncrementAmount has.
        currentValue = TextUpdateCheatDelegate(System.Math.Abs(IncrementAmount));
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString(format));
    }

    private void MinusButtonPressed(BaseButton btn)
    {
        string format = "F2";
        if(IncrementAmount >= 1)
        {
            format = "F0";
        }
        currentValue = TextUpdateCheatDelegate(-1 * System.Math.Abs(IncrementAmount));
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString(format));
    }
}

public class BingoCheatFloatIncrementButtons : MonoBehaviour
{
    public tk2dTextMesh Value;
    public ScalingButton PlusButton;
    public ScalingButton MinusButton;
    float currentValue;
    public float IncrementAmount = 1;

    public Func<float, float> TextUpdateCheatDelegate;

    public void SetupButtons(Func<float, float> del, float startValue)
    {
        currentValue = startValue;
        TextUpdateCheatDelegate = del;
        // Uses the same format rule as the decimal widget, applied to a float.
        string format = "F2";
        if(IncrementAmount >= 1)
        {
            format = "F0";
        }
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString(format));

    }

    void Start()
    {
        PlusButton.ButtonPressedEvent += PlusButtonPressed;
        MinusButton.ButtonPressedEvent += MinusButtonPressed;
    }

    private void PlusButtonPressed(BaseButton btn)
    {
        string format = "F2";
        if(IncrementAmount >= 1)
        {
            format = "F0";
        }
        currentValue = TextUpdateCheatDelegate(Mathf.Abs(IncrementAmount));
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString(format));
    }

    private void MinusButtonPressed(BaseButton btn)
    {
        string format = "F2";
        if(IncrementAmount >= 1)
        {
            format = "F0";
        }
        // Mathf.Abs makes minus send the negated magnitude even when IncrementAmount is negative.
        currentValue = TextUpdateCheatDelegate(-1.0f * Mathf.Abs(IncrementAmount));
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString(format));
    }
}

public class BingoCheatIntIncrementButtons : MonoBehaviour
{
    public tk2dTextMesh Value;
    public ScalingButton PlusButton;
    public ScalingButton MinusButton;
    int currentValue;
    public int IncrementAmount = 1;

    public Func<int, int> TextUpdateCheatDelegate;

    public void SetupButtons(Func<int, int> del, int startValue)
    {
        currentValue = startValue;
        TextUpdateCheatDelegate = del;
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString());

    }

    void Start()
    {
        PlusButton.ButtonPressedEvent += PlusButtonPressed;
        MinusButton.ButtonPressedEvent += MinusButtonPressed;
    }

    private void PlusButtonPressed(BaseButton btn)
    {
        // Unlike the decimal and float widgets, the step is passed as set, so a negative
        // IncrementAmount swaps the directions of the two buttons.
        currentValue = TextUpdateCheatDelegate(IncrementAmount);
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString());
    }

    private void MinusButtonPressed(BaseButton btn)
    {
        currentValue = TextUpdateCheatDelegate(-1 * IncrementAmount);
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString());
    }
}
public class BingoCheatSpecialtyIntControlButtons : MonoBehaviour
{
    public tk2dTextMesh Value;
    public ScalingButton Button1;
    public ScalingButton Button2;
    int currentValue;
    /// <summary>
    /// The step sent by Button1. Button2 sends nothing and shows whatever the parameterless
    /// delegate returns.
    /// </summary>
    public int IncrementAmount1 = 1;

    public Func<int, int> TextUpdateCheatDelegate;
    public Func<int> TextUpdateCheatDelegate2;

    public void SetupButtons(Func<int, int> del, Func<int> del2, int startValue)
    {
        currentValue = startValue;
        TextUpdateCheatDelegate = del;
        TextUpdateCheatDelegate2 = del2;
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString());

    }

    void Start()
    {
        Button1.ButtonPressedEvent += Button1Pressed;
        Button2.ButtonPressedEvent += Button2Pressed;
    }

    private void Button1Pressed(BaseButton btn)
    {
        currentValue = TextUpdateCheatDelegate(IncrementAmount1);
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString());
    }

    private void Button2Pressed(BaseButton btn)
    {
        // The shown value comes from the second delegate alone, whatever currentValue held before.
        currentValue = TextUpdateCheatDelegate2();
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString());
    }
}
public class BingoCheatToggleButton : MonoBehaviour
{
    public tk2dTextMesh Value;
    public ScalingButton ToggleButton;
    bool currentValue;

    public Func<bool, bool> TextUpdateCheatDelegate;

    public void SetupButtons(Func<bool, bool> del, bool startValue)
    {
        currentValue = startValue;
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString());
        TextUpdateCheatDelegate = del;
    }

    void Start()
    {
        ToggleButton.ButtonPressedEvent += ToggleButtonPressed;
    }

    private void ToggleButtonPressed(BaseButton btn)
    {
        // The delegate receives the opposite of the shown value and may return either value; the
        // text shows True or False.
        currentValue = TextUpdateCheatDelegate(!currentValue);
        tk2dTextMeshUtils.SetText(Value, currentValue.ToString());
    }
}
