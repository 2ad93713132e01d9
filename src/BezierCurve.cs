using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// Points on Bezier curves of two to seven degrees, and a coroutine that moves an object along a
/// cubic one.
/// </summary>
public static class BezierCurve
{
	/// <summary>
	/// Point at t (0 to 1) on the quadratic curve from p0 to p2 pulled towards p1.
	/// </summary>
	public static Vector3 Bezier2(Vector3 p0, Vector3 p1, Vector3 p2, float t)
	{
		return Point(t, p0, p1, p2);
	}

	/// <summary>
	/// Point at t (0 to 1) on the curve from p0 to p5 pulled towards p1 to p4.
	/// </summary>
	public static Vector3 Bezier6(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, Vector3 p5, float t)
	{
		return Point(t, p0, p1, p2, p3, p4, p5);
	}

	/// <summary>
	/// Point at t (0 to 1) on the curve from p0 to p7 pulled towards p1 to p6.
	/// </summary>
	public static Vector3 Bezier8(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, Vector3 p5, Vector3 p6, Vector3 p7, float t)
	{
		return Point(t, p0, p1, p2, p3, p4, p5, p6, p7);
	}

	/// <summary>
	/// Moves the object in world space over duration seconds along the cubic curve from where it
	/// stands to end, pulled towards control1 and control2; ease (t, start, change, duration) maps
	/// the elapsed time to the share of the way travelled.
	/// </summary>
	public static IEnumerator BezierAnimation(GameObject target, float duration, Vector3 end, Vector3 control1, Vector3 control2,
	                                          Func<float, float, float, float, float> ease)
	{
		Vector3 start = target.transform.position;
		float elapsed = 0f;
		while (elapsed < duration)
		{
			target.transform.position = Point(ease(elapsed, 0f, 1f, duration), start, control1, control2, end);
			yield return null;
			elapsed += Time.deltaTime;
		}
		target.transform.position = end;
	}

	/// <summary>
	/// De Casteljau's construction: lerps neighbouring points until one is left.
	/// </summary>
	private static Vector3 Point(float t, params Vector3[] points)
	{
		Vector3[] work = (Vector3[])points.Clone();
		for (int count = work.Length - 1; count > 0; count--)
		{
			for (int i = 0; i < count; i++)
			{
				work[i] = work[i] + (work[i + 1] - work[i]) * t;
			}
		}
		return work[0];
	}
}
