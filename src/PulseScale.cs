/*
 * Pulses the object's x and y scale from the scale it had on Awake to targetPulseScale and back,
 * leaving z unchanged. Update advances pulseTime by deltaTime times pulseSpeed. Once pulseTime
 * passes 2 the scale is restored, and the pulse either ends or, when runContinuously is set,
 * starts over.
 */
using UnityEngine;

public class PulseScale : MonoBehaviour
{
    public float targetPulseScale = 1.2f;
    public float pulseSpeed = 0.5f;
    public bool pulseOnAwake;
    public bool runContinuously;

    Vector3 pulseStartScale;
    bool isPulsing;
    float pulseTime;

    // Use this for initialization
    void Awake ()
    {
        // The base scale is captured once; the end of each cycle and StopPulse return to it.
        pulseStartScale = transform.localScale;

        if (pulseOnAwake)
        {
            Pulse();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (isPulsing)
        {
            if (pulseTime > 2)
            {
                transform.localScale = new Vector3(pulseStartScale.x, pulseStartScale.y, pulseStartScale.z);

                if (runContinuously == false)
                {
                    isPulsing = false;
                }
                else
                {
                    pulseTime = 0;
                }

                return;
            }

            // PingPong rises from 0 to 1 over the first unit and falls back over the second; with
            // pulseSpeed 0.5 a cycle lasts 4 seconds, and pulseTime 1.5 gives p 0.5.
            float p = Mathf.PingPong(pulseTime, 1);
            // targetPulseScale is an absolute scale for both axes, not a multiple of the start
            // scale.
            transform.localScale = new Vector3(Mathf.Lerp(pulseStartScale.x, targetPulseScale, p),
                                               Mathf.Lerp(pulseStartScale.y, targetPulseScale, p),
                                               pulseStartScale.z);

            pulseTime += Time.deltaTime * pulseSpeed;
        }
    }

    public void Pulse()
    {
        isPulsing = true;
        pulseTime = 0;
    }

    public void SetContinuous(bool state)
    {
        runContinuously = state;
    }

    public void StopPulse(bool destroy = true)
    {
        transform.localScale = pulseStartScale;

        if (destroy)
        {
            // Removes only this component, after the scale is restored.
            Destroy(this);
        }
        else
        {
            runContinuously = false;
            isPulsing = false;
            pulseTime = 0;
        }
    }
}
