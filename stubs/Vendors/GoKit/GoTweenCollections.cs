// Stand-in for GoKit (tweening library): tween collections. A GoTweenChain plays its tweens one after the
// other, a GoTweenFlow plays each from a given start time. A collection is handed to Go when it is made,
// paused; play() starts it. Its tweens are driven by the collection, each one beginning (reading its start
// values) only when the collection's time reaches it.
using System;
using System.Collections.Generic;

public class GoTweenCollectionConfig
{
    public int iterations = 1;
    public GoLoopType loopType;
    public GoUpdateType propertyUpdateType = GoUpdateType.Update;
    public Action<AbstractGoTween> onCompleteHandler;

    public GoTweenCollectionConfig setUpdateType(GoUpdateType setUpdateType) { propertyUpdateType = setUpdateType; return this; }
}

public class AbstractGoTweenCollection : AbstractGoTween
{
    protected sealed class TweenFlowItem
    {
        public float startTime;
        public float duration;
        public AbstractGoTween tween;
        public bool begun;
        public bool ended;

        public float endTime { get { return startTime + duration; } }
    }

    protected readonly List<TweenFlowItem> _tweenFlows = new List<TweenFlowItem>();

    public AbstractGoTweenCollection(GoTweenCollectionConfig config)
    {
        if (config == null)
            config = new GoTweenCollectionConfig();
        iterations = config.iterations;
        loopType = config.loopType;
        updateType = config.propertyUpdateType;
        _onComplete = config.onCompleteHandler;
        state = GoTweenState.Paused;
        Go.addTween(this);
    }

    protected void addItem(float startTime, AbstractGoTween tween)
    {
        var item = new TweenFlowItem { startTime = startTime };
        if (tween != null)
        {
            if (float.IsInfinity(tween.totalDuration))
                throw new ArgumentException("GoKit: an endless tween cannot be put in a collection", "tween");
            // the collection drives the tween from now on
            Go.removeTween(tween);
            tween.owner = this;
            item.tween = tween;
            GoTween single = tween as GoTween;
            item.duration = tween.totalDuration + (single != null ? single.delay : 0f);
        }
        _tweenFlows.Add(item);
        recomputeDuration();
    }

    protected void recomputeDuration()
    {
        float end = 0;
        foreach (TweenFlowItem item in _tweenFlows)
            end = Math.Max(end, item.endTime);
        duration = end;
        computeTotalDuration();
    }

    protected override void apply(float position)
    {
        foreach (TweenFlowItem item in _tweenFlows)
        {
            if (item.tween == null)
                continue;
            if (position < item.startTime)
            {
                // not reached (or gone back past its start in a later iteration / ping-pong)
                if (item.begun && !item.ended)
                {
                    item.tween.goTo(0);
                }
                item.ended = false;
                continue;
            }
            float local = Math.Min(position, item.endTime) - item.startTime;
            GoTween single = item.tween as GoTween;
            if (single != null)
                local = Math.Max(0f, local - single.delay);
            if (position >= item.endTime)
            {
                if (!item.ended)
                {
                    item.tween.goTo(item.tween.totalDuration);
                    item.ended = true;
                    item.begun = true;
                }
                continue;
            }
            item.ended = false;
            item.begun = true;
            item.tween.goTo(local);
        }
    }

    public override void destroy()
    {
        foreach (TweenFlowItem item in _tweenFlows)
        {
            if (item.tween != null)
                item.tween.destroy();
        }
        base.destroy();
    }
}

/// <summary>Tweens (and delays) played one after the other.</summary>
public class GoTweenChain : AbstractGoTweenCollection
{
    public GoTweenChain() : this(new GoTweenCollectionConfig()) { }

    public GoTweenChain(GoTweenCollectionConfig config) : base(config) { }

    /// <summary>Adds a tween that starts when everything added before has ended.</summary>
    public GoTweenChain append(AbstractGoTween tween)
    {
        addItem(duration, tween);
        return this;
    }

    /// <summary>Adds a pause before everything added so far.</summary>
    public GoTweenChain prependDelay(float delay)
    {
        foreach (TweenFlowItem item in _tweenFlows)
            item.startTime += delay;
        _tweenFlows.Insert(0, new TweenFlowItem { startTime = 0, duration = delay });
        recomputeDuration();
        return this;
    }
}

/// <summary>Tweens played each from its own start time.</summary>
public class GoTweenFlow : AbstractGoTweenCollection
{
    public GoTweenFlow() : this(new GoTweenCollectionConfig()) { }

    public GoTweenFlow(GoTweenCollectionConfig config) : base(config) { }

    public GoTweenFlow insert(float startTime, AbstractGoTween tween)
    {
        addItem(startTime, tween);
        return this;
    }
}
