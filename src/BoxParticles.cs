/*
 * Moves the object around a boxWidth by boxHeight rectangle centred on Position, one edge every
 * timeBetweenPoints seconds, and turns off its ParticleEmitter after one lap so the particles
 * trace the outline. Start builds the corners clockwise from top left and makes the first
 * controllerUpdate call, which positions the object before passing on to the base class.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable

public class BoxParticles : EffectsControllerScriptBase
{
    private void Start()
    {
        startTime = Time.time;
        loopTime = timeBetweenPoints * 4f;
        emitTime = timeBetweenPoints * 4f;
        controlPoints = new List<Vector3>();
        controlPoints.Add(Position - Vector3.right * boxWidth * 0.5f + Vector3.up * boxHeight * 0.5f);
        controlPoints.Add(Position + Vector3.right * boxWidth * 0.5f + Vector3.up * boxHeight * 0.5f);
        controlPoints.Add(Position + Vector3.right * boxWidth * 0.5f - Vector3.up * boxHeight * 0.5f);
        controlPoints.Add(Position - Vector3.right * boxWidth * 0.5f - Vector3.up * boxHeight * 0.5f);
        controllerUpdate();
    }

    protected override void controllerUpdate()
    {
        if ((Time.time - startTime > emitTime) && GetComponent<ParticleEmitter>() != null)
        {
            GetComponent<ParticleEmitter>().emit = false;
        }
        if (controlPoints.Count > 0)
        {
            // Phase within the lap comes from global time, not startTime; e.g. Time.time 3.0 with
            // a 1.2 s lap gives 3.0 - 2 × 1.2 = 0.6.
            float timeIntoLoop = Time.time - (int)(Time.time / loopTime) * loopTime;
            for (int i = 0; i < controlPoints.Count; i++)
            {
                float timeOfPoint = (i + 1) * timeBetweenPoints;
                int j = (i + 1) % controlPoints.Count;
                // Edges already passed snap to their end corner and the first unfinished edge is
                // interpolated. At 0.45 s, edge 0 (ends 0.3) is passed and edge 1 (ends 0.6) gives
                // Lerp(corner 2, corner 1, 0.5), halfway along.
                if (timeIntoLoop > timeOfPoint)
                {
                    transform.position = controlPoints[j];
                    continue;
                }
                else
                {
                    transform.position = Vector3.Lerp(controlPoints[j], controlPoints[i], (timeOfPoint - timeIntoLoop)/ timeBetweenPoints);
                    break;
                }
            }
        }
        base.controllerUpdate();
    }

    public Vector3 Position;
    public float boxWidth = 320f;
    public float boxHeight = 340f;
    float timeBetweenPoints = 0.3f;
    float loopTime;
    float emitTime;
    List<Vector3> controlPoints;
}
