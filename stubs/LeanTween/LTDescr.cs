// Stand-in for the LeanTween package's LTDescr (outside package code): one running tween and its settings.
using System;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;     // null for a delayed call
    internal bool hasTarget;
    internal float time, delay, passed;
    internal bool started;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onStart;        // reads the "from" values once the delay is over
    internal Action<float> apply;   // sets the value for an eased ratio (0 = from, 1 = to)
    internal Action onComplete;
    internal bool useManualTime, destroyOnComplete;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    // Manual time: the tween advances by LeanTween.dtManual, which the game sets each frame.
    public LTDescr setUseManualTime(bool useManualTime) { this.useManualTime = useManualTime; return this; }
    public LTDescr setDestroyOnComplete(bool doesDestroy) { destroyOnComplete = doesDestroy; return this; }

    internal float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
            default: return t;
        }
    }

    // Advances by dt; returns true when the tween has finished (it then holds its end value).
    internal bool Advance(float dt)
    {
        if (delay > 0)
        {
            delay -= dt;
            if (delay > 0) return false;
            dt = -delay;
            delay = 0;
        }
        if (!started)
        {
            started = true;
            onStart?.Invoke();
        }
        passed += dt;
        bool done = passed >= time - 1e-5f; // float sums of frame times land a hair short
        apply?.Invoke(done ? 1 : Eased(passed / time));
        return done;
    }
}
