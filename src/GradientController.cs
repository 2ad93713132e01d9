/*
 * Colours a mesh's vertices with a two-colour gradient along one axis, scaled over the mesh's own
 * x or y extent. SetGradient does the colouring and records the colours it applied in
 * currentStartColor and currentEndColor, which Awake seeds from the inspector colours.
 * SwitchToGradient and SwitchToDefaultGradient stop any previous transition, then start a
 * coroutine that lerps from the recorded colours to new targets. It also runs in edit mode, where
 * it recolours the shared mesh.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class GradientController : MonoBehaviour
{
    public enum Direction
    {
        TopToBottom,
        BottomToTop,
        LeftToRight,
        RightToLeft
    }

    /// <summary>
    /// The running transition, kept so the next switch can stop it before starting its own.
    /// </summary>
    IEnumerator GradientIE;
    public Direction direction;
    public Color startColor;
    public Color endColor;
    [HideInInspector]
    public Color currentStartColor;
    [HideInInspector]
    public Color currentEndColor;
    public bool setOnAwake = true;

    /// <summary>
    /// Lerps from the colours last applied to the targets; the first step runs a frame after the
    /// call, and with time 0 the targets are applied at once.
    /// </summary>
    IEnumerator SwitchToGradientCoroutine(Color targetStartColor, Color targetEndColor, float time)
    {
        // Copies the start point once, since each SetGradient step overwrites currentStartColor
        // and currentEndColor.
        Color startColor = currentStartColor;
        Color endColor = currentEndColor;

        float timeAccum = 0;

        // Every fraction the loop applies is under 1, so the targets are applied after it.
        while (timeAccum < time)
        {
            yield return null;

            // Example: time 2 and timeAccum 0.5 give a fraction of 0.25, a quarter of the way to
            // the targets.
            SetGradient(direction, Color.Lerp(startColor, targetStartColor, timeAccum/time), Color.Lerp(endColor, targetEndColor, timeAccum/time));

            timeAccum += Time.deltaTime;
        }

        SetGradient(direction, targetStartColor, targetEndColor);
    }

    void Awake()
    {
        currentStartColor = startColor;
        currentEndColor = endColor;

        if (setOnAwake)
        {
            // overrideDefault is false, so the inspector colours stay the defaults.
            SetGradient(direction, startColor, endColor, false);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    [ContextMenu ("RefreshGradient")]
    public void RefreshGradient()
    {
        SetGradient(direction, startColor, endColor, false);
    }

    public void SetGradient(Direction gradientDirection, Color _startColor, Color _endColor, bool overrideDefault = false)
    {
        Mesh mesh;
        //check to see if we are in the editor
        if (Application.isPlaying)
        {
            // In play mode .mesh gives this object its own copy, so other objects sharing the
            // asset keep their colours; outside play mode the shared mesh is edited in place.
            mesh = (GetComponent<MeshFilter>() != null) ? GetComponent<MeshFilter>().mesh : null;
        }
        else
        {
            mesh = (GetComponent<MeshFilter>() != null) ? GetComponent<MeshFilter>().sharedMesh : null;
        }

        // Without a MeshFilter or mesh nothing is coloured, and the recorded current colours stay
        // as they were.
        if (mesh == null || mesh.vertices == null)
        {
            return;
        }

        var verts = mesh.vertices;
        var colors = new Color[verts.Length];

        float left = verts[0].x;
        float right = verts[0].x;
        float bottom = verts[0].y;
        float top = verts[0].y;

        // With overrideDefault the new colours replace the defaults, so later RefreshGradient and
        // SwitchToDefaultGradient calls use them.
        if (overrideDefault)
        {
            startColor = _startColor;
            endColor = _endColor;
        }

        // Finds the bounding box of the vertices in mesh-local space; the fractions below run from
        // 0 at its left or bottom edge to 1 at its right or top edge.
        for (int i = 1; i < verts.Length; i++)
        {
            left = Mathf.Min(verts[i].x, left);
            right = Mathf.Max(verts[i].x, right);
            bottom = Mathf.Min(verts[i].y, bottom);
            top = Mathf.Max(verts[i].y, top);
        }

        float width = right-left;
        float height = top-bottom;

        switch (gradientDirection)
        {
            case Direction.TopToBottom:
                for (int i = 0; i < verts.Length; i++)
                {
                    // Example: with bottom -1 and top 1, a vertex at y 0 gets fraction 0.5,
                    // midway; bottom vertices get _endColor and top vertices get _startColor.
                    colors[i] = Color.Lerp(_endColor, _startColor, Mathf.Abs(verts[i].y-bottom)/height);
                }
                break;
            case Direction.BottomToTop:
                for (int i = 0; i < verts.Length; i++)
                {
                    colors[i] = Color.Lerp(_startColor, _endColor, Mathf.Abs(verts[i].y-bottom)/height);
                }
                break;
            case Direction.LeftToRight:
                for (int i = 0; i < verts.Length; i++)
                {
                    colors[i] = Color.Lerp(_startColor, _endColor, Mathf.Abs(verts[i].x-left)/width);
                }
                break;
            case Direction.RightToLeft:
                for (int i = 0; i < verts.Length; i++)
                {
                    // Mirrors LeftToRight: the left edge gets _endColor and the right edge gets
                    // _startColor.
                    colors[i] = Color.Lerp(_endColor, _startColor, Mathf.Abs(verts[i].x-left)/width);
                }
                break;
        }

        mesh.colors = colors;

        // These become the starting colours of the next transition.
        currentStartColor = _startColor;
        currentEndColor = _endColor;
    }

    public void SwitchToGradient(Color targetStartColor, Color targetEndColor, float time)
    {
        // Stops the previous transition so two coroutines don't write the mesh in turn.
        StopCoroutine(GradientIE);
        GradientIE = SwitchToGradientCoroutine(targetStartColor, targetEndColor, time);
        StartCoroutine(GradientIE);
    }

    public void SwitchToDefaultGradient(float time)
    {
        StopCoroutine(GradientIE);
        // Heads back to the default colours, startColor and endColor.
        GradientIE = SwitchToGradientCoroutine(startColor, endColor, time);
        StartCoroutine(GradientIE);
    }
}
