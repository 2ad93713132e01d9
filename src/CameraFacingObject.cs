/*
 * Each LateUpdate turns the object to share the main camera's forward and up axes, so it stays
 * parallel to the view; the camera is fetched once in Start.
 */
using UnityEngine;

#pragma warning disable

public class CameraFacingObject : MonoBehaviour
{
    private void Start()
    {
        cam = CameraManager.GetInstance().GetMainCamera();
    }

    private void LateUpdate()
    {
        if (cam != null)
        {
            transform.LookAt(transform.position + cam.transform.rotation * Vector3.forward, cam.transform.rotation * Vector3.up);
        }
    }

    private Camera cam;
}
