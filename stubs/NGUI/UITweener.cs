// Stand-in for NGUI's UITweener: a component that moves one value from `from` to `to` over `duration`
// seconds of game time (after `delay`), then turns itself off and runs onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseOut, EaseInOut }

    public Method method;
    public AnimationCurve animationCurve;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float elapsed;

    /// <summary>Restarts the T on the object (adding one if needed) to run for `duration` seconds, with no
    /// finish handlers of an earlier run (callers add theirs to each new run).</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T t = go.GetComponent<T>();
        if (t == null) t = go.AddComponent<T>();
        t.duration = duration;
        t.elapsed = 0f;
        t.onFinished.Clear();
        t.enabled = true;
        return t;
    }

    /// <summary>A tween begun with no duration jumps to its end at once and finishes silently.</summary>
    protected T EndIfInstant<T>() where T : UITweener
    {
        if (duration <= 0f)
        {
            Sample(1f);
            enabled = false;
        }
        return (T)this;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        float f = duration > 0f ? Math.Min(1f, (elapsed - delay) / duration) : 1f;
        Sample(method == Method.EaseOut ? (float)Math.Sin(f * Math.PI / 2)
            : method == Method.EaseInOut ? (1f - (float)Math.Cos(f * Math.PI)) / 2f : f);
        if (f < 1f) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    /// <summary>Sets the value at fraction f (0 = from, 1 = to).</summary>
    protected abstract void Sample(float f);

    protected static float Lerp(float a, float b, float f) { return a + (b - a) * f; }
}
