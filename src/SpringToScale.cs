/*
 * Springs the local scale. When the target is zero it also stops as soon as any axis goes
 * negative, and StopSpring then sets the scale to zero.
 */
using UnityEngine;

public class SpringToScale : SpringTo
{
    protected override bool ShouldStopSpring()
    {
        if (targetValue == Vector3.zero)
        {
            if (transform.localScale.x < 0.0f || transform.localScale.y < 0.0f || transform.localScale.z < 0.0f)
            {
                return true;
            }
        }

        return false;
    }

    protected override Vector3 GetCurrentValue()
    {
        return transform.localScale;
    }

    protected override void SetCurrentValue(Vector3 v)
    {
        transform.localScale = v;
    }
}
