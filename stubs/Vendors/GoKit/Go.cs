// Stand-in for GoKit (tweening library): Go, the tween manager. Go.to/Go.addTween hand a tween to a hidden
// MonoBehaviour (made on first use, never destroyed) that advances every running tween each frame on the
// engine's frame loop: by Time.deltaTime in Update (or LateUpdate), by Time.unscaledDeltaTime for
// TimeScaleIndependentUpdate. Tweens that complete with autoRemoveOnComplete are dropped.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
    private static Go _instance;
    private static readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

    private static Go instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("GoKit");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<Go>();
            }
            return _instance;
        }
    }

    /// <summary>Makes a tween of target's properties over duration and starts it.</summary>
    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        var tween = new GoTween(target, duration, config);
        addTween(tween);
        return tween;
    }

    /// <summary>Hands a tween to Go, which advances it every frame while it runs.</summary>
    public static void addTween(AbstractGoTween tween)
    {
        if (tween == null || tween.owner != null)
            return;
        // make sure the driver exists
        Go driver = instance;
        if (!_tweens.Contains(tween))
            _tweens.Add(tween);
    }

    /// <summary>Takes a tween out of Go; returns whether it was there.</summary>
    public static bool removeTween(AbstractGoTween tween)
    {
        return _tweens.Remove(tween);
    }

    /// <summary>Destroys every tween of target (destroy takes it out of Go).</summary>
    public static void killAllTweensWithTarget(object target)
    {
        foreach (AbstractGoTween tween in _tweens.ToArray())
        {
            if (tween is GoTween goTween && goTween.target == target)
                tween.destroy();
        }
    }

    private static void step(bool late)
    {
        if (_tweens.Count == 0)
            return;
        foreach (AbstractGoTween tween in _tweens.ToArray())
        {
            if (tween.state != GoTweenState.Running)
            {
                if (tween.state == GoTweenState.Destroyed || (tween.state == GoTweenState.Complete && tween.autoRemoveOnComplete))
                    _tweens.Remove(tween);
                continue;
            }
            bool wantsLate = tween.updateType == GoUpdateType.LateUpdate;
            if (wantsLate != late)
                continue;
            float dt = tween.updateType == GoUpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            if (tween.update(dt))
                _tweens.Remove(tween);
        }
    }

    public void Update()
    {
        step(false);
    }

    public void LateUpdate()
    {
        step(true);
    }
}
