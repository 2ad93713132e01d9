/*
 * Serializable text setting with visibility, position, string and color. The default constructor
 * creates every part and the copy constructor rebuilds each one, so edits to a copy's parts do not
 * reach the source.
 */
using UnityEngine;
using System;

[Serializable]
public class OptionalText : CustomUIBase
{
    public CustomUI Visibility;
    public CustomUIPosition Position;
    public CustomUIText Text;
    public CustomUIColor TextColor;

    public OptionalText()
    {
        Visibility = new CustomUI();
        Position = new CustomUIPosition();
        Text = new CustomUIText();
        TextColor = new CustomUIColor();
    }

    public OptionalText(OptionalText text)
    {
        Visibility = new CustomUI(text.Visibility);
        Position = new CustomUIPosition(text.Position);
        Text = new CustomUIText(text.Text);
        TextColor = new CustomUIColor(text.TextColor);
    }
}
