// Stand-in for GoKit (tweening library): AbstractGoTween, the base of single tweens and collections.
// Time runs over iterations of 'duration' each (iterations -1 = endless); update(dt) advances it, goTo(t)
// sets it; the subclass applies the position in the current iteration.
using System;
using System.Collections;

public abstract class AbstractGoTween
{
    public GoTweenState state { get; protected set; }
    public float duration { get; protected set; }
    public float totalDuration { get; protected set; }
    public float timeScale { get; set; }
    public GoUpdateType updateType { get; protected set; }
    public GoLoopType loopType { get; protected set; }
    public int iterations { get; protected set; }
    public bool autoRemoveOnComplete { get; set; }

    public float totalElapsedTime { get; protected set; }
    public float elapsedTime { get; protected set; }
    public int completedIterations { get; protected set; }
    public bool isLoopingBackOnPingPong { get; protected set; }

    protected bool _didBegin;
    protected Action<AbstractGoTween> _onComplete;

    /// <summary>Set while a collection drives this tween instead of Go.</summary>
    internal AbstractGoTweenCollection owner;

    protected AbstractGoTween()
    {
        timeScale = 1f;
        iterations = 1;
        autoRemoveOnComplete = true;
        state = GoTweenState.Running;
    }

    public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { _onComplete = onComplete; }

    protected void computeTotalDuration()
    {
        totalDuration = iterations < 0 ? float.PositiveInfinity : duration * iterations;
    }

    /// <summary>
    /// Advances the tween by deltaTime (times timeScale). Returns true when the
    /// tween has completed and should be removed from Go.
    /// </summary>
    public virtual bool update(float deltaTime)
    {
        if (state == GoTweenState.Destroyed)
            return true;
        if (state == GoTweenState.Complete)
            return autoRemoveOnComplete;
        float step = deltaTime * timeScale;
        return advanceTo(totalElapsedTime + step);
    }

    /// <summary>Moves the tween to time t (from its start), applying the properties there.</summary>
    public virtual void goTo(float time)
    {
        if (state == GoTweenState.Destroyed)
            return;
        if (state == GoTweenState.Complete)
            state = GoTweenState.Paused;
        advanceTo(time);
    }

    protected bool advanceTo(float time)
    {
        if (time < 0) time = 0;
        if (iterations >= 0 && time > totalDuration) time = totalDuration;
        totalElapsedTime = time;

        if (duration <= 0)
        {
            completedIterations = iterations < 0 ? completedIterations : iterations;
            elapsedTime = 0;
        }
        else
        {
            int done = (int)Math.Floor(totalElapsedTime / duration);
            if (iterations >= 0 && done > iterations) done = iterations;
            completedIterations = done;
            elapsedTime = totalElapsedTime - done * duration;
            if (iterations >= 0 && done == iterations)
            {
                // the end of the last iteration
                completedIterations = iterations;
                elapsedTime = duration;
            }
        }

        int iterationIndex = completedIterations;
        if (iterations > 0 && completedIterations >= iterations)
            iterationIndex = iterations - 1; // at the very end: still the last iteration
        isLoopingBackOnPingPong = loopType == GoLoopType.PingPong && (iterationIndex % 2) == 1;

        if (!_didBegin)
        {
            _didBegin = true;
            onBegin();
        }

        float position = isLoopingBackOnPingPong ? duration - elapsedTime : elapsedTime;
        apply(position);
        if (state == GoTweenState.Destroyed)
            return true;

        bool finished = iterations >= 0 && totalElapsedTime >= totalDuration;
        if (finished)
        {
            state = GoTweenState.Complete;
            if (_onComplete != null) _onComplete(this);
            return autoRemoveOnComplete;
        }
        return false;
    }

    /// <summary>Called once, the first time the tween moves: read start values here.</summary>
    protected virtual void onBegin() { }

    /// <summary>Applies the tween at 'position' seconds into the current iteration.</summary>
    protected abstract void apply(float position);

    /// <summary>Starts or resumes the tween.</summary>
    public virtual void play()
    {
        if (state == GoTweenState.Destroyed)
            return;
        if (state == GoTweenState.Complete)
        {
            restart();
            return;
        }
        state = GoTweenState.Running;
    }

    public virtual void pause()
    {
        if (state == GoTweenState.Running)
            state = GoTweenState.Paused;
    }

    /// <summary>Back to the start, paused.</summary>
    public virtual void rewind()
    {
        if (state == GoTweenState.Destroyed)
            return;
        state = GoTweenState.Paused;
        if (_didBegin)
            advanceTo(0);
        completedIterations = 0;
    }

    /// <summary>Back to the start, running.</summary>
    public virtual void restart()
    {
        rewind();
        if (state != GoTweenState.Destroyed)
            state = GoTweenState.Running;
    }

    /// <summary>Stops the tween for good and takes it out of Go.</summary>
    public virtual void destroy()
    {
        state = GoTweenState.Destroyed;
        Go.removeTween(this);
    }

    /// <summary>Yields until the tween has completed or been destroyed (for StartCoroutine).</summary>
    public IEnumerator waitForCompletion()
    {
        while (state != GoTweenState.Complete && state != GoTweenState.Destroyed)
            yield return null;
    }
}
