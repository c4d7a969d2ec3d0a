// Working replacement for the LeanTween tweening library: scale and move over the engine's simulated,
// scaled time, with an ease and a delay, driven by a hidden runner object made when first needed.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A runner object, made on first use, steps each queued scale or move tween every frame; a tween
/// reads its start value after its delay and ends exactly on its target. Only linear and
/// easeOutBounce easing exist in this stub, unlike LeanTween's many ease types.
/// </summary>
public enum LeanTweenType { linear, easeOutBounce }

public class LTDescr
{
    internal Func<Vector3> get;
    internal Action<Vector3> set;
    internal UnityEngine.Object target;
    internal Vector3 from, to;
    internal float time, delay, elapsed;
    internal bool started;
    internal LeanTweenType ease = LeanTweenType.linear;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }

    // Advances by dt; true once the tween has ended (at its target) or its object is gone.
    internal bool Step(float dt)
    {
        if (!target) return true;
        elapsed += dt;
        if (elapsed < delay - 1e-5f) return false;
        if (!started)
        {
            started = true;
            from = get();
        }
        float t = time <= 0f ? 1f : (elapsed - delay) / time;
        if (t >= 1f - 1e-5f)
        {
            set(to);
            return true;
        }
        set(Vector3.LerpUnclamped(from, to, Ease(t)));
        return false;
    }

    float Ease(float t)
    {
        if (ease == LeanTweenType.linear) return t;
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}

public static class LeanTween
{
    static LeanTweenRunner runner;

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        return Add(new LTDescr { target = rectTransform, get = () => rectTransform.localScale, set = v => rectTransform.localScale = v, to = to, time = time });
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(new LTDescr { target = gameObject, get = () => t.position, set = v => t.position = v, to = to, time = time });
    }

    static LTDescr Add(LTDescr tween)
    {
        if (!runner) runner = new GameObject("~LeanTween").AddComponent<LeanTweenRunner>();
        runner.tweens.Add(tween);
        return tween;
    }
}

class LeanTweenRunner : MonoBehaviour
{
    internal readonly List<LTDescr> tweens = new List<LTDescr>();

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
            if (tween.Step(Time.deltaTime)) tweens.Remove(tween);
    }
}
