// Stand-in for 2D Toolkit (tk2d): tk2dTextMesh, a text label. It keeps what is set on it (text, colours,
// scale, font, anchor, wrapping and spacing settings); Commit/ForceBuild have no mesh to rebuild. Text size
// is estimated from the font's line height (a glyph is taken as half a line wide).
using System;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] private string _text = "";
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private Color _color2 = Color.white;
    [SerializeField] private bool _useGradient;
    [SerializeField] private Vector3 _scale = Vector3.one;
    [SerializeField] private tk2dFontData _font;
    [SerializeField] private TextAnchor _anchor = TextAnchor.LowerLeft;
    [SerializeField] private int _maxChars = 16;
    [SerializeField] private int _wordWrapWidth;
    [SerializeField] private bool _formatting;
    [SerializeField] private bool _inlineStyling;
    [SerializeField] private bool _kerning;
    [SerializeField] private float _lineSpacing;
    [SerializeField] private int _sortingOrder;
    public float spacing;

    private bool dirty;

    public string text
    {
        get { return _text; }
        set { _text = value ?? ""; dirty = true; }
    }

    public Color color { get { return _color; } set { _color = value; dirty = true; } }
    public Color color2 { get { return _color2; } set { _color2 = value; dirty = true; } }
    public bool useGradient { get { return _useGradient; } set { _useGradient = value; dirty = true; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; dirty = true; } }
    public tk2dFontData font { get { return _font; } set { _font = value; dirty = true; } }
    public TextAnchor anchor { get { return _anchor; } set { _anchor = value; dirty = true; } }
    public int maxChars { get { return _maxChars; } set { _maxChars = value; dirty = true; } }
    public int wordWrapWidth { get { return _wordWrapWidth; } set { _wordWrapWidth = value; dirty = true; } }
    public bool formatting { get { return _formatting; } set { _formatting = value; dirty = true; } }
    public bool inlineStyling { get { return _inlineStyling; } set { _inlineStyling = value; dirty = true; } }
    public bool kerning { get { return _kerning; } set { _kerning = value; dirty = true; } }
    public float LineSpacing { get { return _lineSpacing; } set { _lineSpacing = value; dirty = true; } }
    public int SortingOrder { get { return _sortingOrder; } set { _sortingOrder = value; } }

    /// <summary>Applies the settings (tk2d rebuilds the mesh here; there is none in the stand-in).</summary>
    public void Commit()
    {
        dirty = false;
    }

    public void ForceBuild()
    {
        dirty = false;
    }

    /// <summary>Takes the text and every display setting of source (this game's tk2d copy has it).</summary>
    public void Clone(tk2dTextMesh source)
    {
        if (source == null)
            return;
        _text = source._text;
        _color = source._color;
        _color2 = source._color2;
        _useGradient = source._useGradient;
        _scale = source._scale;
        _font = source._font;
        _anchor = source._anchor;
        _maxChars = source._maxChars;
        _wordWrapWidth = source._wordWrapWidth;
        _formatting = source._formatting;
        _inlineStyling = source._inlineStyling;
        _kerning = source._kerning;
        _lineSpacing = source._lineSpacing;
        _sortingOrder = source._sortingOrder;
        spacing = source.spacing;
        dirty = true;
    }

    /// <summary>Estimated local bounds of str drawn with the current font, scale and anchor.</summary>
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        float lineHeight = _font != null && _font.lineHeight > 0 ? _font.lineHeight : 1f;
        float glyph = lineHeight * 0.5f;
        string[] lines = (str ?? "").Split('\n');
        int longest = 0;
        foreach (string line in lines)
            longest = Math.Max(longest, line.Length);
        float w = longest * (glyph + spacing);
        float h = lines.Length * lineHeight + (lines.Length - 1) * _lineSpacing;
        w *= Mathf.Abs(_scale.x);
        h *= Mathf.Abs(_scale.y);

        float x = 0, y = 0;
        switch (_anchor)
        {
            case TextAnchor.UpperLeft: x = 0; y = -h; break;
            case TextAnchor.UpperCenter: x = -w / 2; y = -h; break;
            case TextAnchor.UpperRight: x = -w; y = -h; break;
            case TextAnchor.MiddleLeft: x = 0; y = -h / 2; break;
            case TextAnchor.MiddleCenter: x = -w / 2; y = -h / 2; break;
            case TextAnchor.MiddleRight: x = -w; y = -h / 2; break;
            case TextAnchor.LowerLeft: x = 0; y = 0; break;
            case TextAnchor.LowerCenter: x = -w / 2; y = 0; break;
            case TextAnchor.LowerRight: x = -w; y = 0; break;
        }
        return new Bounds(new Vector3(x + w / 2, y + h / 2, 0), new Vector3(w, h, 0));
    }
}
