// Stand-in for GoKit (tweening library): the tween properties. Each reads its start value from the target
// when the tween begins and sets start + (end - start) * eased time on every step (eased time may overshoot
// 0..1 for back/elastic eases). Transform properties set position/localPosition, localScale and
// (local)eulerAngles; named properties find a property or field of the target by reflection.
using System;
using System.Reflection;
using UnityEngine;

public abstract class AbstractTweenProperty
{
    protected bool _isRelative;
    protected GoTween _ownerTween;

    protected AbstractTweenProperty(bool isRelative)
    {
        _isRelative = isRelative;
    }

    public bool isInitialized { get; private set; }

    internal void init(GoTween owner)
    {
        isInitialized = true;
        _ownerTween = owner;
    }

    /// <summary>Whether this property can tween the given target.</summary>
    public virtual bool validateTarget(object target)
    {
        return true;
    }

    /// <summary>Reads the start value from the target; called when the tween begins.</summary>
    public abstract void prepareForUse();

    /// <summary>Sets the value for the eased time (0 = start, 1 = end).</summary>
    public abstract void tick(float easedTime);

    protected static Vector3 LerpUnclamped(Vector3 from, Vector3 to, float t)
    {
        return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
    }
}

/// <summary>Tweens Transform.position, or Transform.localPosition when useLocalPosition is set.</summary>
public class PositionTweenProperty : AbstractTweenProperty
{
    private readonly bool _useLocalPosition;
    private Transform _target;
    private Vector3 _startValue;
    private Vector3 _endValue;
    private readonly Vector3 _originalEndValue;

    /// <param name="stackWithOtherTweenPropertiesDuringInitialization">
    /// Kept for the callers; the start value is always read when the tween begins, so a property starts
    /// from wherever earlier tweens left the transform.
    /// </param>
    public PositionTweenProperty(Vector3 endValue, bool relative = false, bool useLocalPosition = false, bool stackWithOtherTweenPropertiesDuringInitialization = false)
        : base(relative)
    {
        _originalEndValue = endValue;
        _useLocalPosition = useLocalPosition;
    }

    public override bool validateTarget(object target)
    {
        return target is Transform;
    }

    /// <summary>
    /// GoKit's Transform properties swap start and end for a from-tween (a tween that starts at the
    /// given value and ends at the current one). This stub, like its other properties, has no
    /// from-tween case, so it always runs from the current value to the end value.
    /// </summary>
    public override void prepareForUse()
    {
        _target = (Transform)_ownerTween.target;
        _startValue = _useLocalPosition ? _target.localPosition : _target.position;
        _endValue = _isRelative ? _startValue + _originalEndValue : _originalEndValue;
    }

    public override void tick(float easedTime)
    {
        Vector3 v = LerpUnclamped(_startValue, _endValue, easedTime);
        if (_useLocalPosition)
            _target.localPosition = v;
        else
            _target.position = v;
    }
}

/// <summary>Tweens Transform.localScale.</summary>
public class ScaleTweenProperty : AbstractTweenProperty
{
    private Transform _target;
    private Vector3 _startValue;
    private Vector3 _endValue;
    private readonly Vector3 _originalEndValue;

    public ScaleTweenProperty(Vector3 endValue, bool isRelative = false) : base(isRelative)
    {
        _originalEndValue = endValue;
    }

    public override bool validateTarget(object target)
    {
        return target is Transform;
    }

    public override void prepareForUse()
    {
        _target = (Transform)_ownerTween.target;
        _startValue = _target.localScale;
        _endValue = _isRelative ? _startValue + _originalEndValue : _originalEndValue;
    }

    public override void tick(float easedTime)
    {
        _target.localScale = LerpUnclamped(_startValue, _endValue, easedTime);
    }
}

/// <summary>Tweens Transform.eulerAngles, or localEulerAngles when useLocalEulers is set (angle by angle, no wrapping).</summary>
public class RotationTweenProperty : AbstractTweenProperty
{
    private readonly bool _useLocalEulers;
    private Transform _target;
    private Vector3 _startValue;
    private Vector3 _endValue;
    private readonly Vector3 _originalEndValue;

    public RotationTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalEulers = false) : base(isRelative)
    {
        _originalEndValue = endValue;
        _useLocalEulers = useLocalEulers;
    }

    public override bool validateTarget(object target)
    {
        return target is Transform;
    }

    public override void prepareForUse()
    {
        _target = (Transform)_ownerTween.target;
        _startValue = _useLocalEulers ? _target.localEulerAngles : _target.eulerAngles;
        _endValue = _isRelative ? _startValue + _originalEndValue : _originalEndValue;
    }

    public override void tick(float easedTime)
    {
        Vector3 v = LerpUnclamped(_startValue, _endValue, easedTime);
        if (_useLocalEulers)
            _target.localEulerAngles = v;
        else
            _target.eulerAngles = v;
    }
}

/// <summary>Moves a Transform along a GoSpline (at constant speed along the path).</summary>
public class PositionPathTweenProperty : AbstractTweenProperty
{
    private readonly GoSpline _path;
    private readonly bool _useLocalPosition;
    private readonly GoLookAtType _lookAtType;
    private readonly Transform _lookTarget;
    private Transform _target;
    private Vector3 _startValue;

    public PositionPathTweenProperty(GoSpline path, bool isRelative = false, bool useLocalPosition = false, GoLookAtType lookAtType = GoLookAtType.None, Transform lookTarget = null)
        : base(isRelative)
    {
        if (path == null)
            throw new ArgumentNullException("path");
        _path = path;
        _useLocalPosition = useLocalPosition;
        _lookAtType = lookAtType;
        _lookTarget = lookTarget;
    }

    public override bool validateTarget(object target)
    {
        return target is Transform;
    }

    public override void prepareForUse()
    {
        _target = (Transform)_ownerTween.target;
        _startValue = _useLocalPosition ? _target.localPosition : _target.position;
        _path.buildPath();
    }

    public override void tick(float easedTime)
    {
        Vector3 v = _path.getPointOnPath(easedTime);
        if (_isRelative)
            v = v + _startValue;
        if (_useLocalPosition)
            _target.localPosition = v;
        else
            _target.position = v;

        if (_lookAtType == GoLookAtType.TargetTransform && _lookTarget != null)
        {
            _target.LookAt(_lookTarget.position, Vector3.up);
        }
        else if (_lookAtType == GoLookAtType.NodeAhead)
        {
            Vector3 ahead = _path.getPointOnPath(Math.Min(1f, easedTime + 0.01f));
            if (_isRelative)
                ahead = ahead + _startValue;
            if (ahead != v)
                _target.LookAt(_useLocalPosition && _target.parent != null ? _target.parent.TransformPoint(ahead.x, ahead.y, ahead.z) : ahead, Vector3.up);
        }
    }
}

/// <summary>Reads and writes a named property or field (public or not) of a tween target.</summary>
internal sealed class GoMemberAccessor
{
    private readonly PropertyInfo _property;
    private readonly FieldInfo _field;

    private GoMemberAccessor(PropertyInfo property, FieldInfo field)
    {
        _property = property;
        _field = field;
    }

    public static GoMemberAccessor Find(Type type, string name, Type valueType)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null; t = t.BaseType)
        {
            PropertyInfo p = t.GetProperty(name, flags);
            if (p != null && p.PropertyType == valueType && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                return new GoMemberAccessor(p, null);
            FieldInfo f = t.GetField(name, flags);
            if (f != null && f.FieldType == valueType)
                return new GoMemberAccessor(null, f);
        }
        return null;
    }

    public object Get(object target)
    {
        return _property != null ? _property.GetValue(target, null) : _field.GetValue(target);
    }

    public void Set(object target, object value)
    {
        if (_property != null)
            _property.SetValue(target, value, null);
        else
            _field.SetValue(target, value);
    }
}

/// <summary>Tweens a Vector3 property or field of any target, found by name.</summary>
public class Vector3TweenProperty : AbstractTweenProperty
{
    private readonly string _propertyName;
    private readonly Vector3 _originalEndValue;
    private GoMemberAccessor _accessor;
    private Vector3 _startValue;
    private Vector3 _endValue;

    public Vector3TweenProperty(string propertyName, Vector3 endValue, bool isRelative = false) : base(isRelative)
    {
        _propertyName = propertyName;
        _originalEndValue = endValue;
    }

    public override bool validateTarget(object target)
    {
        _accessor = GoMemberAccessor.Find(target.GetType(), _propertyName, typeof(Vector3));
        return _accessor != null;
    }

    public override void prepareForUse()
    {
        _startValue = (Vector3)_accessor.Get(_ownerTween.target);
        _endValue = _isRelative ? _startValue + _originalEndValue : _originalEndValue;
    }

    public override void tick(float easedTime)
    {
        _accessor.Set(_ownerTween.target, LerpUnclamped(_startValue, _endValue, easedTime));
    }
}

/// <summary>Tweens a float property or field of any target, found by name.</summary>
public class FloatTweenProperty : AbstractTweenProperty
{
    private readonly string _propertyName;
    private readonly float _originalEndValue;
    private GoMemberAccessor _accessor;
    private float _startValue;
    private float _endValue;

    public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(isRelative)
    {
        _propertyName = propertyName;
        _originalEndValue = endValue;
    }

    public override bool validateTarget(object target)
    {
        _accessor = GoMemberAccessor.Find(target.GetType(), _propertyName, typeof(float));
        return _accessor != null;
    }

    public override void prepareForUse()
    {
        _startValue = (float)_accessor.Get(_ownerTween.target);
        _endValue = _isRelative ? _startValue + _originalEndValue : _originalEndValue;
    }

    public override void tick(float easedTime)
    {
        _accessor.Set(_ownerTween.target, _startValue + (_endValue - _startValue) * easedTime);
    }
}
