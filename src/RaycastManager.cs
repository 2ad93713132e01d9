/*
 * A singleton that casts screen-point rays against colliders, with ray length taken from a stack
 * of limits. Reset empties the stack and pushes a default limit. PopRayLimit never removes the
 * bottom entry, so Peek always finds a value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaycastManager : Manager
{
	private static RaycastManager instance = null;

    private Stack<float> rayLimits = new Stack<float>();

    public static RaycastManager GetInstance()
    {
		if (instance == null)
		{
            // The first call gets the instance through the base class and then resets it, so the
            // stack starts with the default limit.
            GetInstance<RaycastManager>(ref instance);
		    instance.Reset();
		}
		return instance;
    }

    public void Reset()
    {
        rayLimits.Clear();
        // A huge number that our ray-y-ray-ray cannot glide past (though it's unlikely we'll need to interact with pass DEFAULT_RAY_LIMIT)
        const float DEFAULT_RAY_LIMIT = 500.0f;
        this.PushRayLimit(DEFAULT_RAY_LIMIT);
    }

    public void PushRayLimit(float maxRayLength)
    {
        // Each limit is stored minus the main camera's z position; with the camera at z=-10,
        // pushing 500 stores 510.
        rayLimits.Push(maxRayLength - CameraManager.GetInstance().GetMainCamera().transform.position.z);
    }

    public void PopRayLimit()
    {
        if (rayLimits.Count > 1)
        {
            rayLimits.Pop();
        }
    }

    /// <summary>
    /// When blockedByUI is set, any physics hit on the active camera's ray returns false first.
    /// Otherwise the collider is tested through castCamera with a fixed length of 30000.
    /// </summary>
    public bool Raycast3D(Collider collider, Vector3 inputPos, Camera castCamera, bool blockedByUI = true)
    {
        RaycastHit hit;
        if (blockedByUI && Raycast(inputPos, out hit))
        {
            return false;
        }
        return collider.Raycast(castCamera.ScreenPointToRay(new Vector2(inputPos.x, inputPos.y)), out hit, 30000.0f);
    }
    
    public bool Raycast(Collider collider, Vector2 inputPos, out RaycastHit hit)
    {
        Camera activeCamera = CameraManager.GetInstance().ActiveCamera();
        return collider.Raycast(activeCamera.ScreenPointToRay(inputPos), out hit, rayLimits.Peek());
    }

    public bool Raycast(Collider collider, Vector2 inputPos, Camera castCamera, out RaycastHit hit)
    {
        return collider.Raycast(castCamera.ScreenPointToRay(inputPos), out hit, rayLimits.Peek());
    }

    public bool Raycast(Vector2 inputPos, out RaycastHit hit)
    {
        Camera activeCamera = CameraManager.GetInstance().ActiveCamera();
        // This overload has no length limit and tests all colliders, not only one.
        return Physics.Raycast(activeCamera.ScreenPointToRay(inputPos), out hit);
    }
}
