using UnityEngine;

/// <summary>
/// GoKit tweens of a transform that run on real time, so they keep moving while game time is
/// paused (timeScale 0).
/// </summary>
public static class TransformExtension
{
	public static GoTween localPositionToTimeIndependent(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}

	public static GoTween scaleToTimeIndependent(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}
}
