// Stand-in for NGUI's tweens (UITweener and TweenPosition, TweenScale, TweenAlpha, TweenRotation,
// TweenColor, TweenWidth, TweenHeight, TweenFOV, TweenOrthoSize, TweenTransform, TweenVolume) and
// the add-on TweenFillAmount. Each moves from `from` to `to` as the player loop runs.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// Only four easings are offered here, while NGUI's Method also has EaseOut and BounceIn.
    /// </summary>
    public enum Method { Linear, EaseIn, EaseInOut, BounceOut }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime;
    float mFactor;
    float mDirection = 1f;

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    // Waits `delay` after the first update, then advances by time / duration; a Once tween that
    // reaches its end samples it, turns itself off and runs onFinished.
    void Update()
    {
        float time = ignoreTimeScale ? RealTime.time : Time.time;
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
        if (style == Style.Loop && mFactor > 1f)
        {
            mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            float over = mFactor > 1f ? mFactor - 1f : -mFactor;
            over -= Mathf.Floor(over);
            mFactor = mFactor > 1f ? 1f - over : over;
            mDirection = -mDirection;
        }

        if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn: val = 1f - Mathf.Cos(val * Mathf.PI * 0.5f); break;
            // This cosine curve is not NGUI's EaseInOut, which uses val - sin(2π·val)/2π; both run
            // from 0 to 1 and pass 0.5 at the midpoint.
            case Method.EaseInOut: val = 0.5f - 0.5f * Mathf.Cos(val * Mathf.PI); break;
            case Method.BounceOut: val = BounceOut(val); break;
        }
        if (animationCurve != null) val = animationCurve.Evaluate(val);
        OnUpdate(val, isFinished);
    }

    static float BounceOut(float t)
    {
        const float k = 7.5625f, d = 2.75f;
        if (t < 1f / d) return k * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
        t -= 2.625f / d;
        return k * t * t + 0.984375f;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    // Back to the start of the current direction; the delay counts again.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void PlayForward()
    {
        mDirection = 1f;
        // This only sets the direction and enables the tween, whereas NGUI's Play also restarts
        // the delay when the tween was off and runs one update at once.
        enabled = true;
    }

    // The tween of type T on `go` (added if missing), restarted as a Once tween of `duration`.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.style = Style.Once;
        // Begin here leaves onFinished and delay as they were, whereas NGUI's Begin clears
        // onFinished, zeroes the delay and sets a default ease curve.
        comp.animationCurve = null;
        comp.enabled = true;
        return comp;
    }

    // With no duration a Begin jumps to the end at once.
    protected void FinishIfInstant()
    {
        if (duration > 0f) return;
        mFactor = 1f;
        Sample(1f, true);
        enabled = false;
    }

    protected static float Lerp(float a, float b, float f) { return a + (b - a) * f; }
    protected static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a + (b - a) * f; }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        comp.FinishIfInstant();
        return comp;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localRotation = Quaternion.Euler(Lerp(from, to, factor)); }
}

// Works on the UIRect (widget or panel) on the same object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        UIRect rect = go.GetComponent<UIRect>();
        comp.from = rect != null ? rect.alpha : 1f;
        comp.to = alpha;
        comp.FinishIfInstant();
        return comp;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget w = GetComponent<UIWidget>();
        // Only a UIWidget is tinted here, whereas NGUI's TweenColor also drives a Light, a
        // SpriteRenderer or a renderer's material colour.
        if (w != null) w.color = from + (to - from) * factor;
    }
}

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.width = Mathf.RoundToInt(Lerp(from, to, factor));
    }
}

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.height = Mathf.RoundToInt(Lerp(from, to, factor));
    }
}

public class TweenFOV : UITweener
{
    public float from = 45f;
    public float to = 45f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Camera cam = GetComponent<Camera>();
        if (cam != null) cam.fieldOfView = Lerp(from, to, factor);
    }
}

public class TweenOrthoSize : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Camera cam = GetComponent<Camera>();
        if (cam != null) cam.orthographicSize = Lerp(from, to, factor);
    }
}

// Moves between two transforms: world position and rotation, local scale. Without `from` it starts
// where the object was when the tween first ran.
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    bool mHaveStart;
    Vector3 mPos;
    Quaternion mRot;
    Vector3 mScale;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null) return;
        Transform t = transform;
        if (from == null && !mHaveStart)
        {
            mHaveStart = true;
            mPos = t.position;
            mRot = t.rotation;
            mScale = t.localScale;
        }
        Vector3 pos = from != null ? from.position : mPos;
        Quaternion rot = from != null ? from.rotation : mRot;
        Vector3 scale = from != null ? from.localScale : mScale;
        t.position = Lerp(pos, to.position, factor);
        // The rotation uses a normalised linear blend, not the Quaternion.Slerp that NGUI's
        // TweenTransform uses, so the turn does not keep a constant angular speed.
        t.rotation = Nlerp(rot, to.rotation, factor);
        t.localScale = Lerp(scale, to.localScale, factor);
    }

    // Normalised blend of two rotations along the shorter way.
    static Quaternion Nlerp(Quaternion a, Quaternion b, float f)
    {
        float sign = Quaternion.Dot(a, b) < 0f ? -1f : 1f;
        Quaternion q = new Quaternion(a.x + (sign * b.x - a.x) * f, a.y + (sign * b.y - a.y) * f,
            a.z + (sign * b.z - a.z) * f, a.w + (sign * b.w - a.w) * f);
        float len = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return len > 0f ? new Quaternion(q.x / len, q.y / len, q.z / len, q.w / len) : b;
    }
}

public class TweenVolume : UITweener
{
    public float from;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        AudioSource source = GetComponent<AudioSource>();
        if (source != null) source.volume = Mathf.Clamp01(Lerp(from, to, factor));
    }
}

public class TweenFillAmount : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIBasicSprite sprite = GetComponent<UIBasicSprite>();
        if (sprite != null) sprite.fillAmount = Lerp(from, to, factor);
    }
}
