// Stand-in for GoKit (tweening library): GoTween, one tween of one target's properties. The start values are
// read from the target when the tween first moves (after its delay); each step eases the elapsed time and
// sets every property between its start and end value.
using System;
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
    private readonly List<AbstractTweenProperty> _tweenProperties = new List<AbstractTweenProperty>();
    private GoEaseType _easeType;
    private Func<float, float, float, float, float> _easeFunction;
    private float _elapsedDelay;

    public object target { get; private set; }
    public float delay { get; set; }

    public GoEaseType easeType
    {
        get { return _easeType; }
        set
        {
            _easeType = value;
            _easeFunction = GoEasing.ForType(value);
        }
    }

    public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
    {
        if (target == null)
            throw new ArgumentNullException("target", "GoTween: the target is null");
        this.target = target;
        this.duration = duration;
        if (config == null)
            config = new GoTweenConfig();

        delay = config.delay;
        loopType = config.loopType;
        iterations = config.iterations;
        easeType = config.easeType;
        updateType = config.propertyUpdateType;
        _onComplete = config.onCompleteHandler;
        if (onComplete != null)
            _onComplete = onComplete;

        foreach (AbstractTweenProperty prop in config.tweenProperties)
        {
            // like GoKit, a property that does not fit the target is left out with a warning
            if (!prop.validateTarget(target))
            {
                UnityEngine.Debug.LogWarning("GoKit: " + prop.GetType().Name + " cannot tween a " + target.GetType().Name + "; the property is skipped");
                continue;
            }
            if (prop.isInitialized)
                throw new InvalidOperationException("GoTween: a tween property can be used by one tween only");
            prop.init(this);
            _tweenProperties.Add(prop);
        }

        computeTotalDuration();
    }

    /// <summary>Uses a custom easing function f(t, b, c, d) instead of the ease type.</summary>
    public void SetEaseFunction(Func<float, float, float, float, float> easeFunction)
    {
        if (easeFunction != null)
            _easeFunction = easeFunction;
    }

    public override bool update(float deltaTime)
    {
        if (state == GoTweenState.Destroyed)
            return true;
        if (state == GoTweenState.Complete)
            return autoRemoveOnComplete;
        if (_elapsedDelay < delay)
        {
            _elapsedDelay += deltaTime * timeScale;
            if (_elapsedDelay < delay)
                return false;
            deltaTime = (_elapsedDelay - delay) / (timeScale == 0 ? 1 : timeScale);
        }
        return base.update(deltaTime);
    }

    protected override void onBegin()
    {
        foreach (AbstractTweenProperty prop in _tweenProperties)
            prop.prepareForUse();
    }

    protected override void apply(float position)
    {
        float eased;
        if (duration <= 0)
            eased = 1f;
        else
            eased = _easeFunction(position, 0f, 1f, duration);
        // the target may be a destroyed Unity object: stop quietly like GoKit does
        if (target is UnityEngine.Object && (UnityEngine.Object)target == null)
        {
            state = GoTweenState.Destroyed;
            return;
        }
        foreach (AbstractTweenProperty prop in _tweenProperties)
            prop.tick(eased);
    }

    public override void rewind()
    {
        _elapsedDelay = 0;
        base.rewind();
    }
}
