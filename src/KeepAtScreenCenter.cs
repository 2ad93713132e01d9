/*
 * Each frame, after Update, moves the object to ScreenUtils.ScreenCenterPosition, then optionally
 * sets its local z to ZDepth.
 */
using UnityEngine;

public class KeepAtScreenCenter : MonoBehaviour
{
    public bool SpecifyLocalZDepth;
    public float ZDepth;

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void LateUpdate () 
    {
        transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y, ScreenUtils.ScreenCenterPosition.z);

        if (SpecifyLocalZDepth)
        {
            // Runs after the world position is set, so x and y stay at the centre while depth is
            // relative to the parent.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, ZDepth);
        }
    }
}
