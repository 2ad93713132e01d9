using UnityEngine;

public class SpringToRotation : SpringTo
{
    protected override Vector3 GetCurrentValue()
    {
        return transform.localRotation.eulerAngles;
    }

    protected override void SetCurrentValue(Vector3 v)
    {
        // Rotates by v per second each frame instead of setting v, so this is not the inverse of
        // GetCurrentValue.
        transform.Rotate(v*Time.deltaTime);
    }
}
