// Stand-in for 2D Toolkit (tk2d): tk2dCamera and its resolution overrides, plain holders. The camera works
// in pixels of its native resolution; its screen extents keep the native height and follow the screen's
// aspect, with the origin at the lower left.
using UnityEngine;

public class tk2dCameraResolutionOverride
{
    public enum MatchByType
    {
        Resolution,
        AspectRatio,
        Wildcard,
    }

    public enum AutoScaleMode
    {
        None,
        FitWidth,
        FitHeight,
        FitVisible,
        StretchToFit,
        ClosestMultipleOfTwo,
        PixelPerfect,
        Fill,
    }

    public string name;
    public MatchByType matchBy = MatchByType.Resolution;
    public AutoScaleMode autoScaleMode = AutoScaleMode.None;
}

public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 960;
    public int nativeResolutionHeight = 640;
    public tk2dCameraResolutionOverride[] resolutionOverride = new tk2dCameraResolutionOverride[0];

    private Matrix4x4 projectionOverride = Matrix4x4.identity;

    /// <summary>An extra projection applied after the camera's own (kept; nothing is drawn).</summary>
    public Matrix4x4 ProjectionOverride
    {
        get { return projectionOverride; }
        set { projectionOverride = value; }
    }

    /// <summary>The screen's resolution in pixels.</summary>
    public Vector2 TargetResolution
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    /// <summary>The visible area in camera units.</summary>
    public Rect ScreenExtents
    {
        get
        {
            Vector2 target = TargetResolution;
            float h = nativeResolutionHeight;
            float w = target.y > 0 ? h * target.x / target.y : nativeResolutionWidth;
            return new Rect(0, 0, w, h);
        }
    }

    /// <summary>Recomputes the projection from the settings (nothing to recompute in the stand-in).</summary>
    public void UpdateCameraMatrix()
    {
    }
}
