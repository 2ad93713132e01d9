/*
 * Springs the transform's local position, reading and writing it directly each frame.
 */
using UnityEngine;

public class SpringToPosition : SpringTo
{
    protected override Vector3 GetCurrentValue()
    {
        return transform.localPosition;
    }

    protected override void SetCurrentValue(Vector3 value)
    {
        transform.localPosition = value;
    }
}
