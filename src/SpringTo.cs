/*
 * Animates a Vector3 with a damped spring; subclasses decide what the vector is through
 * GetCurrentValue and SetCurrentValue. Every Spring, ToggleOn and ToggleOff overload funnels into
 * the five-argument Spring. That overload stores the target, start velocity, stiffness, drag and
 * callback, then StartSpring replaces any running coroutine. Each frame the coroutine moves the
 * value by the velocity, then pulls the velocity toward the target and damps it. It ends on
 * timeout, when velocity changes settle, or when ShouldStopSpring says so; StopSpring then snaps
 * to the target, zeroes velocity, and calls OnSpringStop before the callback.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class SpringTo : MonoBehaviour
{
    private const float MAX_SPRING_TIME = 10.0f;
    private const float VELOCITY_ACCUM_THRESHOLD = 0.0005f;
    private const int VELOCITY_ACCUM_FRAMES = 10;

    private bool isSpringing;
    private Coroutine springCoroutine;
    private Action completionCallback;
    private Vector3 toggleOnValue;
    private Vector3 toggleOffValue;
    
    public Vector3 initValue = Vector3.zero;
    public Vector3 targetValue = Vector3.zero;
    public Vector3 velocity = Vector3.zero;
    public float springK = 60.0f;
    public float drag = 8.0f;
    /// <summary>
    /// A value of -1 turns the time limit off.
    /// </summary>
    public float maxSpringTime = MAX_SPRING_TIME;
    /// <summary>
    /// Compared against the sum of velocity-change magnitudes over the last velocityFrames frames.
    /// </summary>
    public float minVelocityThreshold = VELOCITY_ACCUM_THRESHOLD;
    public int velocityFrames = VELOCITY_ACCUM_FRAMES;
    public bool initOnAwake;
    public bool springOnAwake;

    private void StartSpring()
    {
        // Stops any earlier spring so only one runs at a time.
        if (springCoroutine != null)
        {
            StopCoroutine(springCoroutine);
        }
        springCoroutine = StartCoroutine(SpringCoroutine());

        // StartCoroutine runs the first step at once, so that step happens before OnSpringStart.
        OnSpringStart();
    }

    private void StopSpring()
    {
        isSpringing = false;
        velocity = Vector3.zero;
        // Snaps exactly onto the target, removing any small leftover offset, including on timeout.
        SetCurrentValue(targetValue);

        OnSpringStop();

        if (completionCallback != null)
        {
            // The callback runs last, after the value is on target.
            completionCallback();
        }
    }

    IEnumerator SpringCoroutine()
    {
        float timeAccum = 0.0f;
        int frameCount = 0;
        // Ring buffer of the last velocityFrames change magnitudes, sized when the spring starts.
        float[] velocityDeltas = new float[velocityFrames];

        for (int i = 0; i < velocityDeltas.Length; i++)
        {
            velocityDeltas[i] = 0;
        }

        isSpringing = true;

        while (isSpringing)
        {
            float deltaTime = Time.deltaTime;
            timeAccum += deltaTime;

            Vector3 current = GetCurrentValue();

            // Update current
            current += velocity * deltaTime;
            // The value moves by last frame's velocity before the velocity is recomputed from the
            // new position.
            SetCurrentValue(current);

            // Update velocity
            Vector3 lastVelocity = velocity;
            // The pull toward the target grows with distance: distance 1, springK 60 and deltaTime
            // 1/60 add 1 to the velocity.
            velocity += (targetValue - current) * springK * deltaTime;
            // Drag 8 at 60 frames per second keeps about 87% of the velocity each frame.
            velocity *= 1.0f - drag * deltaTime;

            Vector3 velocityDelta = velocity - lastVelocity;

            // frameCount modulo the length overwrites the oldest entry.
            velocityDeltas[frameCount % velocityDeltas.Length] = velocityDelta.magnitude;

            float velocityAccum = 0;

            for (int i = 0; i < velocityDeltas.Length; i++)
            {
                velocityAccum += velocityDeltas[i];
            }

            // End of spring or timeout
            if ((maxSpringTime != -1 && timeAccum > maxSpringTime) || (frameCount >= velocityDeltas.Length && velocityAccum < minVelocityThreshold) || ShouldStopSpring())
            {
                // The settle test waits until the buffer has filled once, so its initial zeros
                // can't end the spring on its first frames. StopSpring clears isSpringing, so the
                // loop exits without yielding again.
                StopSpring();
            }
            else
            {
                yield return null;
            }

            frameCount++;
        }
    }

    protected virtual void OnSpringStart() { }
    protected virtual void OnSpringStop() { }

    protected virtual bool ShouldStopSpring()
    {
        return false;
    }

    protected abstract Vector3 GetCurrentValue();
    protected abstract void SetCurrentValue(Vector3 v);

    public void SetToggleValues(Vector3 onValue, Vector3 offValue)
    {
        toggleOnValue = onValue;
        toggleOffValue = offValue;
    }

    public void Spring(Vector3 target, Vector3 startVelocity, float springK, float drag, Action completionCallback = null)
    {
        targetValue = target;
        velocity = startVelocity;
        // The given stiffness and drag are stored in the public fields, so later overloads that
        // omit them reuse these values.
        this.springK = springK;
        this.drag = drag;
        this.completionCallback = completionCallback;

        StartSpring();
    }

    public void Spring(Action completionCallback = null)
    {
        // Springs to the current targetValue from rest.
        Spring(targetValue, Vector3.zero, springK, drag, completionCallback);
    }

    public void Spring(Vector3 target, Action completionCallback = null)
    {
        Spring(target, Vector3.zero, springK, drag, completionCallback);
    }

    public void Spring(Vector3 target, Vector3 startVelocity, Action completionCallback = null)
    {
        Spring(target, startVelocity, springK, drag, completionCallback);
    }

    public void Spring(Vector3 target, Vector3 startVelocity, float springK, Action completionCallback = null)
    {
        Spring(target, startVelocity, springK, drag, completionCallback);
    }


    public void ToggleOn(Action completionCallback = null)
    {
        Spring(toggleOnValue, Vector3.zero, springK, drag, completionCallback);
    }

    public void ToggleOn(Vector3 startVelocity, Action completionCallback = null)
    {
        Spring(toggleOnValue, startVelocity, springK, drag, completionCallback);
    }

    public void ToggleOn(Vector3 startVelocity, float springK, Action completionCallback = null)
    {
        Spring(toggleOnValue, startVelocity, springK, drag, completionCallback);
    }

    public void ToggleOn(Vector3 startVelocity, float springK, float drag, Action completionCallback = null)
    {
        Spring(toggleOnValue, startVelocity, springK, drag, completionCallback);
    }


    public void ToggleOff(Action completionCallback = null)
    {
        // Keeps the current velocity, while the parameterless ToggleOn starts from rest.
        Spring(toggleOffValue, velocity, springK, drag, completionCallback);
    }

    public void ToggleOff(Vector3 startVelocity, Action completionCallback = null)
    {
        Spring(toggleOffValue, startVelocity, springK, drag, completionCallback);
    }

    public void ToggleOff(Vector3 startVelocity, float springK, Action completionCallback = null)
    {
        Spring(toggleOffValue, startVelocity, springK, drag, completionCallback);
    }

    public void ToggleOff(Vector3 startVelocity, float springK, float drag, Action completionCallback = null)
    {
        Spring(toggleOffValue, startVelocity, springK, drag, completionCallback);
    }

    protected virtual void Awake()
    {
        
    }

    protected virtual void Start()
    {
        // initOnAwake and springOnAwake are handled in Start, not in Awake.
        if (initOnAwake)
        {
            SetCurrentValue(initValue);
        }

        if (springOnAwake)
        {
            // Springs using the stored targetValue, velocity and callback.
            StartSpring();
        }
    }
}
