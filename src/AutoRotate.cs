/*
 * Turns its object every frame by the three per-axis speeds, in degrees per second, using unscaled
 * time so the game's time scale does not change it.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public float RotateSpeedX;
    public float RotateSpeedY;
    public float RotateSpeedZ;
    public bool Enabled = true;

    private void Update()
    {
        if (Enabled == false)
            return;

        float delta = Time.unscaledDeltaTime;

        Vector3 rotationVector = new Vector3(RotateSpeedX, RotateSpeedY, RotateSpeedZ) * delta;

        transform.Rotate(rotationVector);
    }
}
