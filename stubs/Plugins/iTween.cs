// Stand-in for the iTween plug-in: each call adds an iTween component to its target that animates it
// over time as the player loop runs and calls back by method name (or delegate) as iTween does.
// Hash keys read (case-insensitive): time, delay, easetype, looptype, islocal, space, effecttimescale,
// position, rotation, scale, from, to, color, amount, alpha, includechildren, onupdate, oncomplete,
// oncompleteparams.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutQuad, easeOutCubic, easeOutQuint, easeOutSine, easeOutExpo }
    public enum LoopType { none = 0, pingPong = 2 }

    static readonly List<iTween> sRunning = new List<iTween>();

    string mType;
    Hashtable mArgs;
    float mTime = 1f;
    float mDelayLeft;
    EaseType mEase = EaseType.easeOutExpo;
    LoopType mLoop = LoopType.none;
    bool mLocal;
    bool mRealTime;

    bool mRunning;
    bool mKilled;
    bool mReverse;
    float mElapsed;
    Vector3 mFrom, mTo;
    object mValueFrom, mValueTo;
    Renderer[] mRenderers;
    Color[] mColorsFrom;
    Color mColorTo;
    bool mAlphaOnly;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, Hash("scale", scale, "time", time), "scale"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color"); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "fade"); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake"); }

    // Stops every running tween.
    public static void Stop()
    {
        sRunning.RemoveAll(t => t == null);
        foreach (iTween t in sRunning.ToArray()) t.Kill();
    }

    // Stops the tweens of one type ("move", "rotate", "scale", "value", "color", "shake") on an object.
    public static void Stop(GameObject target, string type)
    {
        if (target == null) return;
        foreach (iTween t in target.GetComponents<iTween>())
            if (string.Equals(t.TypeName, type, StringComparison.OrdinalIgnoreCase)) t.Kill();
    }

    string TypeName { get { return mType == "fade" ? "color" : mType; } }

    static void Launch(GameObject target, Hashtable args, string type)
    {
        if (target == null || args == null) return;
        Hashtable a = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in args) a[e.Key] = e.Value;
        iTween t = target.AddComponent<iTween>();
        t.mType = type;
        t.mArgs = a;
        if (a.Contains("time")) t.mTime = Convert.ToSingle(a["time"]);
        if (a.Contains("delay")) t.mDelayLeft = Convert.ToSingle(a["delay"]);
        if (a["easetype"] is EaseType) t.mEase = (EaseType)a["easetype"];
        if (a["looptype"] is LoopType) t.mLoop = (LoopType)a["looptype"];
        t.mLocal = a["islocal"] is bool ? (bool)a["islocal"] : a["space"] is Space && (Space)a["space"] == Space.Self;
        t.mRealTime = a["effecttimescale"] is bool && !(bool)a["effecttimescale"];
        sRunning.Add(t);
    }

    void Kill()
    {
        if (mKilled) return;
        mKilled = true;
        sRunning.Remove(this);
        Destroy(this);
    }

    void OnDestroy() { sRunning.Remove(this); }

    void Update()
    {
        if (mKilled || mArgs == null) return;
        float dt = mRealTime ? RealTime.deltaTime : Time.deltaTime;
        if (!mRunning)
        {
            mDelayLeft -= dt;
            if (mDelayLeft > 0f) return;
            mRunning = true;
            Begin();
            dt = 0f;
        }

        mElapsed += dt;
        float p = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
        Apply(Ease(mReverse ? 1f - p : p), p >= 1f);
        if (mType == "value") Call("onupdate", CurrentValue(Ease(mReverse ? 1f - p : p)));
        else Call("onupdate", null);
        if (p < 1f) return;

        if (mLoop == LoopType.none) Kill();
        else
        {
            mElapsed = 0f;
            if (mLoop == LoopType.pingPong) mReverse = !mReverse;
        }
        Call("oncomplete", mArgs["oncompleteparams"]);
    }

    // Start values are taken when the delay is over. A tween that starts replaces a running one of
    // the same type on the object (value tweens excepted).
    void Begin()
    {
        if (mType != "value")
            foreach (iTween other in GetComponents<iTween>())
                if (other != this && other.mRunning && other.TypeName == TypeName) other.Kill();
        Transform t = transform;
        switch (mType)
        {
            case "move":
                mFrom = mLocal ? t.localPosition : t.position;
                mTo = mArgs["position"] is Transform ? ((Transform)mArgs["position"]).position : ToVector(mArgs["position"], mFrom);
                break;
            case "rotate":
                mFrom = mLocal ? t.localEulerAngles : t.eulerAngles;
                Vector3 to = mArgs["rotation"] is Transform ? ((Transform)mArgs["rotation"]).eulerAngles : ToVector(mArgs["rotation"], mFrom);
                // Each angle turns the shorter way round.
                mTo = new Vector3(mFrom.x + DeltaAngle(mFrom.x, to.x), mFrom.y + DeltaAngle(mFrom.y, to.y), mFrom.z + DeltaAngle(mFrom.z, to.z));
                break;
            case "scale":
                mFrom = t.localScale;
                mTo = ToVector(mArgs["scale"], mFrom);
                break;
            case "shake":
                mFrom = mLocal ? t.localPosition : t.position;
                mTo = ToVector(mArgs["amount"], Vector3.zero);
                break;
            case "value":
                mValueFrom = mArgs["from"];
                mValueTo = mArgs["to"];
                break;
            case "color":
            case "fade":
                bool children = !(mArgs["includechildren"] is bool) || (bool)mArgs["includechildren"];
                // Only Renderer materials are tinted here; iTween's colour tweens also drive a
                // Light, GUIText or GUITexture on the object.
                mRenderers = children ? GetComponentsInChildren<Renderer>() : new[] { GetComponent<Renderer>() };
                mRenderers = Array.FindAll(mRenderers, r => r != null);
                mColorsFrom = Array.ConvertAll(mRenderers, r => r.material.color);
                mAlphaOnly = mType == "fade";
                if (mAlphaOnly) mColorTo.a = Convert.ToSingle(mArgs.Contains("alpha") ? mArgs["alpha"] : mArgs["amount"] ?? 0f);
                else mColorTo = mArgs["color"] is Color ? (Color)mArgs["color"] : Color.white;
                break;
        }
    }

    void Apply(float e, bool finished)
    {
        Transform t = transform;
        switch (mType)
        {
            case "move":
                SetPosition(t, mFrom + (mTo - mFrom) * e);
                break;
            case "rotate":
                Vector3 euler = mFrom + (mTo - mFrom) * e;
                if (mLocal) t.localEulerAngles = euler;
                else t.eulerAngles = euler;
                break;
            case "scale":
                t.localScale = mFrom + (mTo - mFrom) * e;
                break;
            case "shake":
                // Random offsets within `amount`, fading out over the time; back home at the end.
                float left = finished ? 0f : 1f - Mathf.Clamp01(mElapsed / Mathf.Max(mTime, 0.0001f));
                Vector3 jitter = new Vector3(UnityEngine.Random.Range(-mTo.x, mTo.x), UnityEngine.Random.Range(-mTo.y, mTo.y), UnityEngine.Random.Range(-mTo.z, mTo.z));
                SetPosition(t, mFrom + jitter * left);
                break;
            case "color":
            case "fade":
                for (int i = 0; i < mRenderers.Length; ++i)
                {
                    if (mRenderers[i] == null) continue;
                    Color from = mColorsFrom[i];
                    Color to = mAlphaOnly ? new Color(from.r, from.g, from.b, mColorTo.a) : mColorTo;
                    mRenderers[i].material.color = from + (to - from) * e;
                }
                break;
        }
    }

    void SetPosition(Transform t, Vector3 pos)
    {
        if (mLocal) t.localPosition = pos;
        else t.position = pos;
    }

    object CurrentValue(float e)
    {
        if (mValueFrom is Vector3 && mValueTo is Vector3)
            return (Vector3)mValueFrom + ((Vector3)mValueTo - (Vector3)mValueFrom) * e;
        if (mValueFrom is Color && mValueTo is Color)
            return (Color)mValueFrom + ((Color)mValueTo - (Color)mValueFrom) * e;
        float a = Convert.ToSingle(mValueFrom ?? 0f), b = Convert.ToSingle(mValueTo ?? 0f);
        return a + (b - a) * e;
    }

    // A method name is sent to this object's scripts; a delegate is called, an `object[]` parameter
    // receiving the params as they were given.
    void Call(string key, object param)
    {
        object callback = mArgs[key];
        if (callback is string)
        {
            gameObject.SendMessage((string)callback, param, SendMessageOptions.DontRequireReceiver);
            return;
        }
        Delegate d = callback as Delegate;
        if (d == null) return;
        ParameterInfo[] ps = d.Method.GetParameters();
        object[] args = null;
        if (ps.Length == 1 && ps[0].ParameterType == typeof(object[]))
            args = new object[] { param as object[] ?? (param == null ? new object[0] : new[] { param }) };
        else if (ps.Length == 1)
            args = new[] { param };
        try { d.DynamicInvoke(args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
    }

    float Ease(float t)
    {
        switch (mEase)
        {
            case EaseType.linear: return t;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
            case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
            default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }

    static Vector3 ToVector(object value, Vector3 fallback)
    {
        if (value is Vector3) return (Vector3)value;
        if (value is Vector2) return (Vector2)value;
        return fallback;
    }

    static float DeltaAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }
}
