// Stand-in for 2D Toolkit (tk2d): tk2dCameraAnchor, keeps a GameObject at a point of a camera's view: where its
// camera is set (AnchorCamera, or the camera of its tk2dCamera), it puts itself each frame at its anchor point of
// that camera's screen, moved by its offset in pixels (its own z kept); without a camera it stays where it is.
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

    void Start()
    {
        Update();
    }

    void Update()
    {
        Camera camera = anchorCamera != null ? anchorCamera : tk2dCamera != null ? tk2dCamera.GetComponent<Camera>() : null;
        if (camera == null) return;
        // The anchor points run lower to upper, left to right within a row: column and row halves of the screen.
        Rect screen = camera.pixelRect;
        int point = (int)anchorPoint;
        Vector3 world = camera.ScreenToWorldPoint(new Vector3(screen.x + screen.width * (point % 3) / 2f + anchorOffsetPixels.x,
            screen.y + screen.height * (point / 3) / 2f + anchorOffsetPixels.y, 0f));
        transform.position = new Vector3(world.x, world.y, transform.position.z);
    }
}
