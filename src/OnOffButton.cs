/*
 * Shows a two-state toggle in which the bool state picks both a top-to-bottom gradient on the
 * linked GradientController and the text in stateText. SetOnOffState and ToggleOnOffState change
 * state and then refresh the gradient and the text together. Writing state directly refreshes
 * neither.
 */
using UnityEngine;

public class OnOffButton : MonoBehaviour {

    public GradientController gradient;
    public tk2dTextMesh stateText;
    public bool state = true;

    private string onString = "ON";
    private string offString = "OFF";
    /// <summary>
    /// Index 0 is the gradient's top color and index 1 its bottom, because UpdateGradient passes
    /// them to SetGradient in that order.
    /// </summary>
    private Color[] onColor = new Color[]{
        new Color(Util.col(0.0f),   Util.col(194.0f),    Util.col(240.0f)),  
        new Color(Util.col(0.0f),   Util.col(99),        Util.col(204.0f))
    };

    private Color[] offColor = new Color[]{
        Color.gray,
        Color.gray
    };
	
	/// <summary>
	/// Only stores the strings; the shown text changes on the next UpdateStateText, SetOnOffState
	/// or ToggleOnOffState call.
	/// </summary>
	public void SetOnOffStrings(string onStr, string offStr, bool localized = false)
	{
		if (localized)
		{
			onString = onStr;
			offString = offStr;
		}
		else
		{
			onString = onStr;
			offString = offStr;
		}
	}
	
	public void SetOnOffState(bool st)
	{
		state = st;
		UpdateGradient();
		UpdateStateText();
	}
	
    public void ToggleOnOffState()
    {
        state = !state;
        UpdateGradient();
        UpdateStateText();
    }

    public void UpdateGradient()
    {
        if (state)
        {
            SetGradient(onColor[0], onColor[1]);
        }
        else
        {
            SetGradient(offColor[0], offColor[1]);
        }
    }

    public void UpdateStateText()
    {
        if (state)
        {
            tk2dTextMeshUtils.SetText(stateText, onString);
        }
        else
        {
            tk2dTextMeshUtils.SetText(stateText, offString);
        }
    }

    public void SetGradient(Color start, Color end)
    {
        gradient.SetGradient(GradientController.Direction.TopToBottom, start, end, true);
    }

}
