// Stand-in for GoKit (tweening library): the Transform shortcuts (this game's GoKit spells them
// localEularAnglesTo/eularAnglesTo), plus the time-scale-independent variants the game calls.
using UnityEngine;

public static class GoKitTweenExtensions
{
    public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().position(endValue, isRelative));
    }

    public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative));
    }

    public static GoTween scaleTo(this Transform self, float duration, float endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
    }

    public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
    }

    public static GoTween eularAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().eulerAngles(endValue, isRelative));
    }

    public static GoTween localEularAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().localEulerAngles(endValue, isRelative));
    }

    /// <summary>localPositionTo on unscaled time (runs while Time.timeScale is 0).</summary>
    public static GoTween localPositionToTimeIndependent(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
    }

    /// <summary>scaleTo on unscaled time (runs while Time.timeScale is 0).</summary>
    public static GoTween scaleToTimeIndependent(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
    }
}
