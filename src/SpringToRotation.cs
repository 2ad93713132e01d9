using UnityEngine;

public class SpringToRotation : SpringTo
{
    protected override Vector3 GetCurrentValue()
    {
        // eulerAngles wrap at 0/360, so each angle is read within half a turn of the target; a
        // spring that overshoots 0 then does not see a jump of a full turn.
        Vector3 e = transform.localRotation.eulerAngles;
        return targetValue + new Vector3(Mathf.DeltaAngle(targetValue.x, e.x), Mathf.DeltaAngle(targetValue.y, e.y), Mathf.DeltaAngle(targetValue.z, e.z));
    }

    protected override void SetCurrentValue(Vector3 v)
    {
        // Sets the local rotation to v, so this is the inverse of
        // GetCurrentValue.
        transform.localRotation = Quaternion.Euler(v);
    }
}
