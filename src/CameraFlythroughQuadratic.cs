/*
 * Flies this object along a chain of quadratic Bézier segments, one small step per frame, while
 * the required SmoothLookAt component aims at the end node of each segment. Initialize has to run
 * before InitiateFlythrough, because the coroutine walks FlythroughPoints, which Initialize builds
 * from the spline's nodes and control points. Each model copies its three positions and builds its
 * solver the first time it is asked for it.
 */
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(SmoothLookAt))]
public class CameraFlythroughQuadratic : MonoBehaviour
{
    [SerializeField]
    public FlythroughModelQuadratic[] FlythroughPoints;

    /// <summary>
    /// Ratio added each frame. Stepping from 0 while below 1 takes about 72 frames per segment,
    /// since 71 × 0.014 = 0.994.
    /// </summary>
    public const float FLY_SPEED = 0.014f;

    public void Initialize(SplineCurveQuadratic path)
    {
        List<GoSplineQuadraticBezierSolver> solvers = path.GetSolverList();


        FlythroughPoints = new FlythroughModelQuadratic[path.nodes.Count - 1];
        for (int i = 0; i < solvers.Count; i++)
        {
            FlythroughModelQuadratic newTransform = new FlythroughModelQuadratic(path.nodes[i], path.controlPoints[i], path.nodes[i + 1]);
            FlythroughPoints[i] = newTransform;
        }
    }

    public void InitiateFlythrough(SplineCurveQuadratic path)
    {
        StartCoroutine(BezierAnimation());
    }

    System.Collections.IEnumerator BezierAnimation()
    {
        for (int i = 0; i < FlythroughPoints.Length; i++)
        {
            GetComponent<SmoothLookAt>().target = FlythroughPoints[i].LookAtTarget.transform;
            for (float ratio = 0; ratio < 1f; ratio += FlythroughPoints[i].FlySpeed)
            {
                gameObject.transform.position = FlythroughPoints[i].GetSolver().getPoint(ratio);
                yield return null;
            }
            // The stepped ratio stops just short of 1, so the position is snapped to the segment's
            // end before the next segment starts.
            gameObject.transform.position = FlythroughPoints[i].GetSolver().getPoint(1);
        }
    }
}

[System.Serializable]
public class FlythroughModelQuadratic
{
    public Vector3 StartPoint;
    public Vector3 EndPoint;
    public Vector3 ControlPoint;
    public GameObject LookAtTarget;
    public GoEaseType EasingType;
    public float FlySpeed = CameraFlythroughQuadratic.FLY_SPEED;

    private GoSplineQuadraticBezierSolver Solver;

    public FlythroughModelQuadratic(GameObject start, GameObject control, GameObject end)
    {
        StartPoint = start.transform.position;
        ControlPoint = control.transform.position;
        EndPoint = end.transform.position;
        LookAtTarget = end;
    }

    public GoSplineQuadraticBezierSolver GetSolver()
    {
        // The solver is built once from the stored positions, so editing them after the first call
        // leaves the cached solver unchanged.
        if (Solver == null)
        {
            Solver = new GoSplineQuadraticBezierSolver(new List<Vector3>() { StartPoint, ControlPoint, EndPoint });
        }
        return Solver;
    }
}
