// Stand-in for 2D Toolkit (tk2d): tk2dCameraAnchor, keeps a GameObject at a point of a camera's view; a
// plain holder of the anchor settings.
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
    [SerializeField] private tk2dBaseSprite.Anchor anchorPoint = tk2dBaseSprite.Anchor.UpperLeft;
    [SerializeField] private Vector2 anchorOffsetPixels = Vector2.zero;
    [SerializeField] private Camera anchorCamera;
    public tk2dCamera tk2dCamera;

    public tk2dBaseSprite.Anchor AnchorPoint
    {
        get { return anchorPoint; }
        set { anchorPoint = value; }
    }

    public Vector2 AnchorOffsetPixels
    {
        get { return anchorOffsetPixels; }
        set { anchorOffsetPixels = value; }
    }

    public Camera AnchorCamera
    {
        get { return anchorCamera; }
        set { anchorCamera = value; }
    }
}
