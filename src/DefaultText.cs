/*
 * Serializable text and color pair; the copy constructor builds new CustomUIText and CustomUIColor
 * parts from the source's.
 */
using UnityEngine;
using System;

[Serializable]
public class DefaultText : CustomUIBase
{
    public CustomUIText Text;
    public CustomUIColor TextColor;

    public DefaultText()
    {
        Text = new CustomUIText();
        TextColor = new CustomUIColor();
    }

    public DefaultText(DefaultText text)
    {
        Text = new CustomUIText(text.Text);
        TextColor = new CustomUIColor(text.TextColor);
    }
}
