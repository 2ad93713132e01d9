// Stand-in for GoKit (tweening library): splines. AbstractGoSplineSolver is the base the game's own
// GoSplineCatmullRomSolver/GoSplineCubicBezierSolver (src/GoSplineSolvers.cs) derive from;
// buildPath() measures the curve so getPointOnPath(t) moves at constant speed. GoSpline picks a solver from
// the node count: 2 nodes or useStraightLines = straight lines, 3 = quadratic Bezier, 4 = cubic Bezier,
// more = Catmull-Rom (first and last node are control points). The two solvers that live in the game's
// assembly are found by name at run time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class AbstractGoSplineSolver
{
    protected List<Vector3> _nodes;
    protected float _pathLength;
    protected int totalSubdivisionsPerNodeForLookup = 5;

    // cumulative length at each sample and the curve parameter there
    private List<float> _lookupLengths;
    private List<float> _lookupTimes;

    /// <summary>Measures the curve by sampling it, for constant-speed movement along it.</summary>
    public virtual void buildPath()
    {
        int samples = Math.Max(1, _nodes.Count * totalSubdivisionsPerNodeForLookup);
        _lookupLengths = new List<float>(samples + 1);
        _lookupTimes = new List<float>(samples + 1);
        _pathLength = 0f;
        Vector3 last = getPoint(0f);
        _lookupLengths.Add(0f);
        _lookupTimes.Add(0f);
        for (int i = 1; i <= samples; i++)
        {
            float t = (float)i / samples;
            Vector3 p = getPoint(t);
            _pathLength += Vector3.Distance(last, p);
            _lookupLengths.Add(_pathLength);
            _lookupTimes.Add(t);
            last = p;
        }
    }

    public abstract void closePath();

    /// <summary>The point at curve parameter t (0..1), not evenly spaced along the curve.</summary>
    public abstract Vector3 getPoint(float t);

    /// <summary>The point at fraction t (0..1) of the path's length.</summary>
    public virtual Vector3 getPointOnPath(float t)
    {
        if (_lookupLengths == null)
            buildPath();
        if (_pathLength <= 0f)
            return getPoint(Math.Max(0f, Math.Min(1f, t)));
        float target = t * _pathLength;
        // an ease that overshoots stops at the path's ends (solvers need 0 <= t <= 1)
        if (t <= 0f)
            return getPoint(0f);
        if (t >= 1f)
            return getPoint(1f);
        int hi = _lookupLengths.BinarySearch(target);
        if (hi >= 0)
            return getPoint(_lookupTimes[hi]);
        hi = ~hi;
        int lo = hi - 1;
        float span = _lookupLengths[hi] - _lookupLengths[lo];
        float f = span > 0 ? (target - _lookupLengths[lo]) / span : 0f;
        return getPoint(_lookupTimes[lo] + (_lookupTimes[hi] - _lookupTimes[lo]) * f);
    }

    public abstract void drawGizmos();
}

/// <summary>Straight segments between the nodes.</summary>
public class GoSplineStraightLineSolver : AbstractGoSplineSolver
{
    public GoSplineStraightLineSolver(List<Vector3> nodes)
    {
        _nodes = nodes;
    }

    public override void closePath()
    {
        if (_nodes.Count > 1 && _nodes[0] != _nodes[_nodes.Count - 1])
            _nodes.Add(_nodes[0]);
    }

    public override Vector3 getPoint(float t)
    {
        if (_nodes.Count == 1)
            return _nodes[0];
        int segments = _nodes.Count - 1;
        float scaled = t * segments;
        int i = Math.Max(0, Math.Min((int)Math.Floor(scaled), segments - 1));
        float u = scaled - i;
        Vector3 a = _nodes[i], b = _nodes[i + 1];
        return a + (b - a) * u;
    }

    public override void drawGizmos()
    {
        for (int i = 1; i < _nodes.Count; i++)
            Gizmos.DrawLine(_nodes[i - 1], _nodes[i]);
    }
}

/// <summary>Quadratic Bezier: nodes are start, control point, end.</summary>
public class GoSplineQuadraticBezierSolver : AbstractGoSplineSolver
{
    public GoSplineQuadraticBezierSolver(List<Vector3> nodes)
    {
        _nodes = nodes;
    }

    public override void closePath()
    {
    }

    public override Vector3 getPoint(float t)
    {
        float u = 1f - t;
        return u * u * _nodes[0] + 2f * u * t * _nodes[1] + t * t * _nodes[2];
    }

    public override void drawGizmos()
    {
        Gizmos.DrawLine(_nodes[0], _nodes[1]);
        Gizmos.DrawLine(_nodes[1], _nodes[2]);
    }
}

public class GoSpline
{
    private readonly AbstractGoSplineSolver _solver;
    private bool _isBuilt;

    public GoSpline(List<Vector3> nodes, bool useStraightLines = false)
    {
        if (nodes == null || nodes.Count < 2)
            throw new ArgumentException("GoSpline needs at least two nodes", "nodes");
        if (useStraightLines || nodes.Count == 2)
            _solver = new GoSplineStraightLineSolver(nodes);
        else if (nodes.Count == 3)
            _solver = new GoSplineQuadraticBezierSolver(nodes);
        else if (nodes.Count == 4)
            _solver = GameSolver("GoSplineCubicBezierSolver", nodes);
        else
            _solver = GameSolver("GoSplineCatmullRomSolver", nodes);
    }

    /// <summary>Measures the path; needed once before getPointOnPath (done on first use otherwise).</summary>
    public void buildPath()
    {
        if (_isBuilt)
            return;
        _solver.buildPath();
        _isBuilt = true;
    }

    public Vector3 getPointOnPath(float t)
    {
        buildPath();
        return _solver.getPointOnPath(t);
    }

    private static readonly Dictionary<string, ConstructorInfo> solverCtors = new Dictionary<string, ConstructorInfo>();

    /// <summary>Makes one of the GoKit solvers that the game's assembly carries, by class name.</summary>
    private static AbstractGoSplineSolver GameSolver(string typeName, List<Vector3> nodes)
    {
        ConstructorInfo ctor;
        lock (solverCtors)
        {
            if (!solverCtors.TryGetValue(typeName, out ctor))
            {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = asm.GetType(typeName, false);
                    if (t != null && typeof(AbstractGoSplineSolver).IsAssignableFrom(t))
                    {
                        ctor = t.GetConstructor(new[] { typeof(List<Vector3>) });
                        if (ctor != null)
                            break;
                    }
                }
                if (ctor != null)
                    solverCtors[typeName] = ctor;
            }
        }
        if (ctor == null)
            throw new InvalidOperationException("GoSpline: no " + typeName + " class is loaded (it lives in the game's GoSplineSolvers.cs)");
        return (AbstractGoSplineSolver)ctor.Invoke(new object[] { nodes });
    }
}
