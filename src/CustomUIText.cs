/*
 * Serializable text setting, empty by default; the copy constructor takes the same string.
 */
using UnityEngine;
using System;

[Serializable]
public class CustomUIText : CustomUIBase
{
    public string Text = string.Empty;

    public CustomUIText()
    {
        Text = string.Empty;
    }

    public CustomUIText(CustomUIText text)
    {
        Text = text.Text;
    }
}
