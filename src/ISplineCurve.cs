using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spline curve that exposes its points as a list of Vector3.
/// </summary>
public interface ISplineCurve
{
	List<Vector3> GetSplinePointList();
}
