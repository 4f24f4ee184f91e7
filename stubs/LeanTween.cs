// LeanTween replacement: the tweening library can't be had here. Tweens move a value over the engine
// stand-in's game frames with the named ease, land exactly on the target and then call their completion.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { linear, easeOutExpo, easeInBack }

public class LTDescr
{
    internal GameObject target;
    internal float duration;
    internal Action<float> apply;
    float elapsed;
    LeanTweenType ease;
    Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>Accepted: there is no time scale here.</summary>
    public LTDescr setUseEstimatedTime(bool useEstimatedTime) => this;

    /// <summary>Advances one frame; true once the tween has landed.</summary>
    internal bool Step()
    {
        elapsed += Time.deltaTime;
        float t = Math.Min(1f, elapsed / duration);
        apply(t >= 1f ? 1f : Ease(t));
        if (t < 1f)
            return false;
        onComplete?.Invoke();
        return true;
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutExpo:
                return 1f - (float)Math.Pow(2, -10 * t);
            case LeanTweenType.easeInBack:
                const float s = 1.70158f;
                return t * t * ((s + 1f) * t - s);
            default:
                return t;
        }
    }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        float from = t.localPosition.x;
        return Add(gameObject, time, k => t.localPosition.x = k >= 1f ? to : from + (to - from) * k);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        var from = t.localScale;
        return Add(gameObject, time, k => t.localScale = k >= 1f ? to : from + (to - from) * k);
    }

    static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        var tween = new LTDescr { target = target, duration = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    /// <summary>Runs once a frame: a tween ends once it lands, or with its object.</summary>
    internal static void Update()
    {
        foreach (var tween in tweens.ToList())
            if (!tween.target || tween.Step())
                tweens.Remove(tween);
    }
}
