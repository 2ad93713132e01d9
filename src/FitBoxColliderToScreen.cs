/*
 * Sizes the BoxCollider once in Awake to the width and height returned by
 * CameraUtils.GetScaledResolution, then re-centres it every frame on the middle of the main
 * camera's view, so it stays over the screen as the object or camera moves.
 */
using UnityEngine;

public class FitBoxColliderToScreen : MonoBehaviour {

    public bool fitX = true;
    public bool fitY = true;

    void Awake() 
    {
        if(GetComponent<Collider>() as BoxCollider != null) 
        {
            Vector2 screenBounds = CameraUtils.GetScaledResolution();
            
            (GetComponent<Collider>() as BoxCollider).size = new Vector3(fitX ? screenBounds.x : transform.localScale.x, fitY ? screenBounds.y : transform.localScale.y, (GetComponent<Collider>() as BoxCollider).size.z);
        } 
        else 
        {
            Debug.LogWarning("You have a FitBoxColliderToScreen component attached to an object WITHOUT a box collider.");
        }
    }

    void Update() 
    {
        if(GetComponent<Collider>() as BoxCollider != null) 
        {
            // Viewport point (0.5, 0.5) is the screen centre, and a z of 1 puts it one unit in
            // front of the camera before it is converted into this object's local space.
            Vector3 newCenterPoint = Camera.main.ViewportToWorldPoint(new Vector3(0.5f,0.5f,1));
            Vector3 boxColliderCenter = transform.InverseTransformPoint(newCenterPoint);
            // Only x and y follow the camera, and the collider keeps its existing z centre.
            boxColliderCenter = new Vector3(boxColliderCenter.x, boxColliderCenter.y, (GetComponent<Collider>() as BoxCollider).center.z);
            (GetComponent<Collider>() as BoxCollider).center = boxColliderCenter;
        } 
    }

}
