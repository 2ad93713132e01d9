/*
 * Spins the object about Vector3.back at rotationSpeedPerSecond degrees per second. Normally
 * Update drives it with Time.deltaTime; with AlwaysRotateEvenWhenPaused set, a coroutine started
 * once drives it with TimeManager delta time instead.
 */
using UnityEngine;
using System.Collections;

public class Rotate : MonoBehaviour
{
    public float rotationSpeedPerSecond = 15;
    public bool AlwaysRotateEvenWhenPaused = false;
    private bool coRoutineStarted = false;
    // Update is called once per frame
    void Update()
    {
        if (!AlwaysRotateEvenWhenPaused)
            ForceUpdate(Time.deltaTime);
        else
        {
            if (!coRoutineStarted)
            {
                // Set before starting so later frames do not start a second coroutine.
                coRoutineStarted = true;
                StartCoroutine(coUpdate());
            }
        }
    }

    public void ForceUpdate(float deltaTime)
    {
        transform.Rotate(Vector3.back, deltaTime * rotationSpeedPerSecond);
    }

    private IEnumerator coUpdate()
    {
        while (true)
        {
            ForceUpdate(TimeManager.GetInstance().DeltaTime);
            yield return null;
        }
    }
}
