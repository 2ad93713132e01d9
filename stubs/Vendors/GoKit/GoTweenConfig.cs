// Stand-in for GoKit (tweening library): GoTweenConfig, the fluent description of a tween (its properties,
// ease, delay, iterations, clock and handlers).
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
    private readonly List<AbstractTweenProperty> _tweenProperties = new List<AbstractTweenProperty>();
    public List<AbstractTweenProperty> tweenProperties { get { return _tweenProperties; } }

    public float delay;
    public int iterations = 1;
    public GoLoopType loopType;
    public GoEaseType easeType = GoEaseType.Linear;
    public GoUpdateType propertyUpdateType = GoUpdateType.Update;

    public Action<AbstractGoTween> onCompleteHandler;

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
    {
        return addTweenProperty(new PositionTweenProperty(endValue, isRelative));
    }

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        return addTweenProperty(new PositionTweenProperty(endValue, isRelative, true));
    }

    public GoTweenConfig positionPath(GoSpline path, bool isRelative = false, GoLookAtType lookAtType = GoLookAtType.None, Transform lookTarget = null)
    {
        return addTweenProperty(new PositionPathTweenProperty(path, isRelative, false, lookAtType, lookTarget));
    }

    public GoTweenConfig scale(float endValue, bool isRelative = false)
    {
        return scale(new Vector3(endValue, endValue, endValue), isRelative);
    }

    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
    {
        return addTweenProperty(new ScaleTweenProperty(endValue, isRelative));
    }

    public GoTweenConfig eulerAngles(Vector3 endValue, bool isRelative = false)
    {
        return addTweenProperty(new RotationTweenProperty(endValue, isRelative));
    }

    public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false)
    {
        return addTweenProperty(new RotationTweenProperty(endValue, isRelative, true));
    }

    /// <summary>Tweens a Vector3 property or field of the target, found by name.</summary>
    public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false)
    {
        return addTweenProperty(new Vector3TweenProperty(propertyName, endValue, isRelative));
    }

    /// <summary>Tweens a float property or field of the target, found by name.</summary>
    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        return addTweenProperty(new FloatTweenProperty(propertyName, endValue, isRelative));
    }

    public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp)
    {
        if (tweenProp == null)
            throw new ArgumentNullException("tweenProp");
        _tweenProperties.Add(tweenProp);
        return this;
    }

    /// <summary>
    /// GoKit also has a setIterations overload that takes a GoLoopType as well; this stub does not,
    /// so the loop type can only be set through the public loopType field.
    /// </summary>
    public GoTweenConfig setIterations(int iterations) { this.iterations = iterations; return this; }

    public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }

    public GoTweenConfig setUpdateType(GoUpdateType setUpdateType) { propertyUpdateType = setUpdateType; return this; }

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { onCompleteHandler = onComplete; return this; }
}
