/*
 * Builds and draws an editable Catmull-Rom spline. Generate creates spheres under this object: a
 * start node, an end node and a row of control points along +X. OnDrawGizmos rebuilds a solver
 * from their current positions on each draw and traces the curve as a magenta polyline.
 * GetSplinePointList and GetControlPointsList return the same positions, in the same order.
 * Because the component runs in edit mode, gizmo drawing relies on Generate having filled
 * StartNode, EndNode and controlPoints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class SplineCurveCatmullRom : MonoBehaviour, ISplineCurve
{
    public GameObject Target;
    private int numSubdivisions = 50;

    public int ControlPointCount;


    private GameObject groupController;
    public GameObject StartNode;
    public GameObject EndNode;
    public List<GameObject> controlPoints;

    private GoSplineCatmullRomSolver Solver;

    public float TestCameraCurveRange;
    public Camera testCam;

    public GameObject TestCameraTarget;

    private Color[] colors = new Color[] { Color.red, Color.black, Color.blue, Color.cyan, Color.grey, Color.green, Color.magenta, Color.white, Color.yellow };

    /// <summary>
    /// Generate the specified numNodes.
    /// </summary>
    /// <param name="numNodes">Number nodes.</param>
    public void Generate(int numNodes, int controlPtCount)
    {
        ControlPointCount = controlPtCount;

        groupController = this.gameObject;
        controlPoints = new List<GameObject>();

        StartNode = createAndPositionSphere("Start", Color.white, scale: 0.4f);

        // The end node sits at x = 1.5 per control point, so 4 control points put it at x = 6.
        EndNode = createAndPositionSphere("End", Color.blue, scale: 0.4f, offset: new Vector3(controlPtCount * 1.5f, 0f, 0f));

        for (int i = 0; i < controlPtCount; i++)
        {
            // Control point i goes to x = (i + 1) × 1.5 − 0.75. With 4 of them they land at 0.75,
            // 2.25, 3.75 and 5.25, evenly spread between the start at 0 and the end at 6.
            GameObject controlPoint = createAndPositionSphere(
                "ControlPoint_" + i,
                Color.Lerp(Color.white, Color.blue, 0.5f),
                offset: new Vector3((i + 1) * 1.5f - 0.75f, 0f, 0f));
            controlPoints.Add(controlPoint);
            // The start node is parented to the first control point and the end node to the last,
            // so dragging those control points carries the endpoints with them. With one control
            // point both hang from it; with zero, neither is reparented.
            if (i == 0)
            {
                StartNode.transform.parent = controlPoint.transform;
            }
            if (i == (controlPtCount - 1))
            {
                EndNode.transform.parent = controlPoint.transform;
            }

        }
    }

    public List<Vector3> GetSplinePointList()
    {
        List<Vector3> pointList = new List<Vector3>();

        pointList.Add(StartNode.transform.position);
        // The order is start, control points, end, which matches the order OnDrawGizmos feeds to
        // the solver.
        pointList.AddRange(controlPoints.ConvertAll(new Converter<GameObject, Vector3>(x => x.transform.position)));
        pointList.Add(EndNode.transform.position);
        return pointList;
    }

    public List<Vector3> GetControlPointsList()
    {
        List<Vector3> pointList = new List<Vector3>();
        pointList.AddRange(controlPoints.ConvertAll(new Converter<GameObject, Vector3>(x => x.transform.position)));
        return pointList;
    }

    private Color getNewColor(Color oldColor)
    {
        Color newColor = colors[UnityEngine.Random.Range(0, colors.Length)];
        if (newColor == oldColor)
        {
            return getNewColor(oldColor);
        }
        return newColor;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        List<Vector3> tempVectors = new List<Vector3>();
        tempVectors.Add(StartNode.transform.position);
        // Uses ControlPointCount rather than controlPoints.Count, so the two must agree, as
        // Generate leaves them.
        for (int i = 0; i < ControlPointCount; i++)
        {
            tempVectors.Add(controlPoints[i].transform.position);
        }
        tempVectors.Add(EndNode.transform.position);

        // The solver is rebuilt on every gizmo pass from the spheres' current positions, so moved
        // spheres show at once. The 50 subdivisions give 51 samples joined by 50 lines; for
        // example, j = 25 samples ratio 0.5.
        Solver = new GoSplineCatmullRomSolver(tempVectors);
        Solver.buildPath();
        Vector3[] vectors = new Vector3[numSubdivisions + 1];

        for (int j = 0; j <= numSubdivisions; ++j)
        {
            float ratio = (float)j / (float)numSubdivisions;
            vectors[j] = Solver.getPoint(ratio);

            if (j > 0)
            {
                Gizmos.DrawLine(vectors[j - 1], vectors[j]);
            }
        }
        Solver.drawGizmos();
    }

    void Update()
    {
    }

    private GameObject createAndPositionSphere(string name, Color color, float scale = 1f, Vector3 offset = new Vector3())
    {
        GameObject gameObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        gameObject.name = name;
        gameObject.transform.parent = groupController.transform;

        // Offset is applied to the world origin, not to this object's position, because
        // transform.position is a world-space value.
        gameObject.transform.position = new Vector3(0, 0, 0) + offset;
        gameObject.GetComponent<Renderer>().material.color = color;
        gameObject.transform.localScale = new Vector3(scale, scale, scale);

        return gameObject;
    }
}
