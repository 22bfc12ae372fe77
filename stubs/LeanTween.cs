// Stand-in for the LeanTween tweening library: the tweens the game starts, moved frame by frame on
// the engine stand-in's loop. Each ends exactly at its target, then calls its completion callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Only these seven easing curves exist here, while LeanTween itself offers many more.
/// </summary>
public enum LeanTweenType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeOutBounce }

public class LTDescr
{
    internal GameObject target;
    internal Action<Vector3> set;
    internal int axis;
    internal Vector3 from, to;
    internal float time, elapsed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action<float> onUpdate;
    internal Action onComplete;
    internal Action<object> onCompleteParam;
    internal bool destroyOnComplete;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setFrom(Vector3 start) { from = start; return this; }
    public LTDescr setOnUpdate(Action<float> update) { onUpdate = update; return this; }
    public LTDescr setOnComplete(Action complete) { onComplete = complete; return this; }
    public LTDescr setOnComplete(Action<object> complete) { onCompleteParam = complete; return this; }
    public LTDescr setDestroyOnComplete(bool destroy) { destroyOnComplete = destroy; return this; }

    /// <summary>Moves one frame; true once the tween has reached its target.</summary>
    internal bool Advance(float deltaTime)
    {
        elapsed += deltaTime;
        float ratio = time > 0 ? Math.Min(1f, elapsed / time) : 1f;
        var value = ratio >= 1f ? to : from + (to - from) * Eased(ratio);
        set(value);
        if (onUpdate != null) onUpdate(axis == 0 ? value.x : value.y);
        return ratio >= 1f;
    }

    float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return t * (2 - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
            case LeanTweenType.easeOutBounce: return Bounce(t);
            default: return t;
        }
    }

    static float Bounce(float t)
    {
        const float k = 7.5625f, d = 2.75f;
        if (t < 1 / d) return k * t * t;
        if (t < 2 / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
        t -= 2.625f / d;
        return k * t * t + 0.984375f;
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween runner;
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, t.localPosition, v => t.localPosition = v, 0, new Vector3(to, t.localPosition.y, t.localPosition.z), time);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, t.localPosition, v => t.localPosition = v, 1, new Vector3(t.localPosition.x, to, t.localPosition.z), time);
    }

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        return Add(rectTransform.gameObject, rectTransform.anchoredPosition, v => rectTransform.anchoredPosition = v, 0, to, time);
    }

    public static void cancel(GameObject gameObject) { tweens.RemoveAll(t => t.target == gameObject); }

    static LTDescr Add(GameObject target, Vector3 from, Action<Vector3> set, int axis, Vector3 to, float time)
    {
        if (runner == null) runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        var tween = new LTDescr { target = target, set = set, axis = axis, from = from, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (var tween in tweens.ToList())
        {
            if (tween.target == null) tweens.Remove(tween);
            else if (tween.Advance(Time.deltaTime)) Complete(tween);
        }
    }

    static void Complete(LTDescr tween)
    {
        tweens.Remove(tween);
        if (tween.onComplete != null) tween.onComplete();
        if (tween.onCompleteParam != null) tween.onCompleteParam(null);
        if (tween.destroyOnComplete) Destroy(tween.target);
    }

    void OnDestroy() { tweens.Clear(); }
}
