// Stand-in for 2D Toolkit (tk2d): tk2dFontData, a bitmap font; only its line height (world units) is read.
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
    public float lineHeight = 1f;
}
