using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// Drives one kind of NGUI tween (T) on any number of objects. Begin finds or adds the T on the
/// object, sets its values and plays it from the start. The finish delegate fires each time one
/// of the tweens ends; the finish callback fires once all tweens begun so far have ended.
/// Begin's group is NGUI's tween group, which only UIPlayTween reads; the game starts its tweens
/// here and always passes the default group 0, so it is not applied.
/// </summary>
[LuaCallCSharp]
[Hotfix]
public class UITweenControl<T> where T : UITweener
{
    /// <summary>
    /// What GetTweenOnFinish reports: the method name of the finish delegate, empty when none.
    /// </summary>
    public class TweenOnFinish
    {
        public string finishName = string.Empty;
    }

    private readonly List<T> m_hooked = new List<T>();
    private readonly List<T> m_running = new List<T>();
    private EventDelegate.Callback m_finishDelegate;
    private bool m_finishDelegateOnce;
    private EventDelegate.Callback m_finishCallBack;
    private bool m_finishCallBackOnce;
    private readonly TweenOnFinish m_onFinish = new TweenOnFinish();

    public void Begin(GameObject go, Vector3 from, Vector3 to, float duration = 1f, float delay = 0f,
        AnimationCurveTool.CurveBaseType curveType = AnimationCurveTool.CurveBaseType.ConstantCurve,
        UITweener.Method method = UITweener.Method.Linear, UITweener.Style style = UITweener.Style.Once,
        int group = 0, AnimationCurve curve = null)
    {
        Play(go, from, to, SetValues, duration, delay, curveType, method, style, curve);
    }

    public void Begin(GameObject go, float from, float to, float duration = 1f, float delay = 0f,
        AnimationCurveTool.CurveBaseType curveType = AnimationCurveTool.CurveBaseType.ConstantCurve,
        UITweener.Method method = UITweener.Method.Linear, UITweener.Style style = UITweener.Style.Once,
        int group = 0, AnimationCurve curve = null)
    {
        Play(go, from, to, SetValues, duration, delay, curveType, method, style, curve);
    }

    public void Begin(GameObject go, Quaternion from, Quaternion to, float duration = 1f, float delay = 0f,
        AnimationCurveTool.CurveBaseType curveType = AnimationCurveTool.CurveBaseType.ConstantCurve,
        UITweener.Method method = UITweener.Method.Linear, UITweener.Style style = UITweener.Style.Once,
        int group = 0, AnimationCurve curve = null)
    {
        Play(go, from, to, SetValues, duration, delay, curveType, method, style, curve);
    }

    public void Begin(GameObject go, Color from, Color to, float duration = 1f, float delay = 0f,
        AnimationCurveTool.CurveBaseType curveType = AnimationCurveTool.CurveBaseType.ConstantCurve,
        UITweener.Method method = UITweener.Method.Linear, UITweener.Style style = UITweener.Style.Once,
        int group = 0, AnimationCurve curve = null)
    {
        Play(go, from, to, SetValues, duration, delay, curveType, method, style, curve);
    }

    /// <summary>
    /// The T on go (added when missing), now reporting its end to this control. Null for no object.
    /// </summary>
    public T AddTweener(GameObject go)
    {
        if (go == null)
        {
            MyLog.LogError("UITweenControl<" + typeof(T).Name + ">: no object to tween");
            return null;
        }
        T tween = go.GetComponent<T>();
        if (tween == null)
        {
            tween = go.AddComponent<T>();
            // A new tween waits for Begin instead of playing at once.
            tween.enabled = false;
        }
        if (!m_hooked.Contains(tween))
        {
            m_hooked.Add(tween);
            T hooked = tween;
            EventDelegate.Add(tween.onFinished, () => OnTweenFinished(hooked));
        }
        return tween;
    }

    /// <summary>
    /// Called after each tween that ends. Once: only for the next end.
    /// </summary>
    public void SetFinishDelegate(EventDelegate.Callback callback, bool once = false)
    {
        m_finishDelegate = callback;
        m_finishDelegateOnce = once;
        m_onFinish.finishName = callback == null ? string.Empty : callback.Method.Name;
    }

    /// <summary>
    /// Called once when every tween begun so far has ended (at once when none is running). Once
    /// (the default): dropped after that call, so a callback that starts the next tween on this
    /// control (a queued prompt, say) is not called again by it; otherwise it answers later batches.
    /// </summary>
    public void SetFinishCallBack(EventDelegate.Callback callback, bool once = true)
    {
        m_finishCallBack = callback;
        m_finishCallBackOnce = once;
        if (callback != null && m_running.Count == 0)
        {
            FireFinishCallBack();
        }
    }

    /// <summary>
    /// Drops the finish delegate and the finish callback.
    /// </summary>
    public void RemoveEventDelegate()
    {
        m_finishDelegate = null;
        m_finishDelegateOnce = false;
        m_finishCallBack = null;
        m_finishCallBackOnce = false;
        m_onFinish.finishName = string.Empty;
    }

    public TweenOnFinish GetTweenOnFinish()
    {
        return m_onFinish;
    }

    /// <summary>
    /// Halts the tween on go where it is, without reporting an end.
    /// </summary>
    public void Stop(GameObject go)
    {
        T tween = go == null ? null : go.GetComponent<T>();
        if (tween == null)
        {
            return;
        }
        tween.enabled = false;
        m_running.Remove(tween);
    }

    /// <summary>
    /// Puts the tween on go back to its start value and leaves it stopped.
    /// </summary>
    public void Reset(GameObject go)
    {
        T tween = go == null ? null : go.GetComponent<T>();
        if (tween != null)
        {
            tween.ResetToBeginning();
            Stop(go);
        }
    }

    // Begin for each kind of value: setValues is the SetValues overload for that kind.
    private void Play<V>(GameObject go, V from, V to, System.Func<T, V, V, bool> setValues, float duration, float delay,
        AnimationCurveTool.CurveBaseType curveType, UITweener.Method method, UITweener.Style style, AnimationCurve curve)
    {
        T tween = AddTweener(go);
        if (tween == null)
        {
            return;
        }
        if (!setValues(tween, from, to))
        {
            MyLog.LogError("UITweenControl<" + typeof(T).Name + ">.Begin: these values do not fit " + tween.GetType().Name);
            return;
        }
        tween.duration = duration;
        tween.delay = delay;
        tween.method = method;
        tween.style = style;
        tween.animationCurve = curve != null ? curve : AnimationCurveTool.BaseCurve(curveType);
        if (!m_running.Contains(tween))
        {
            m_running.Add(tween);
        }
        // Forward first, so the reset rewinds to the start rather than to the end.
        tween.PlayForward();
        tween.ResetToBeginning();
    }

    // The SetValues overloads give the T the values its kind takes; false when it takes none of them.
    private static bool SetValues(T tween, Vector3 from, Vector3 to)
    {
        bool set = false;
        TweenPosition position = tween as TweenPosition;
        if (position != null)
        {
            position.from = from;
            position.to = to;
            set = true;
        }
        TweenScale scale = tween as TweenScale;
        if (scale != null)
        {
            scale.from = from;
            scale.to = to;
            set = true;
        }
        TweenRotation rotation = tween as TweenRotation;
        if (rotation != null)
        {
            rotation.from = from;
            rotation.to = to;
            set = true;
        }
        return set;
    }

    private static bool SetValues(T tween, float from, float to)
    {
        bool set = false;
        TweenAlpha alpha = tween as TweenAlpha;
        if (alpha != null)
        {
            alpha.from = from;
            alpha.to = to;
            set = true;
        }
        // Widget sizes are whole pixels: 35.6 becomes 36.
        TweenWidth width = tween as TweenWidth;
        if (width != null)
        {
            width.from = Mathf.RoundToInt(from);
            width.to = Mathf.RoundToInt(to);
            set = true;
        }
        TweenHeight height = tween as TweenHeight;
        if (height != null)
        {
            height.from = Mathf.RoundToInt(from);
            height.to = Mathf.RoundToInt(to);
            set = true;
        }
        TweenVolume volume = tween as TweenVolume;
        if (volume != null)
        {
            volume.from = from;
            volume.to = to;
            set = true;
        }
        TweenFOV fov = tween as TweenFOV;
        if (fov != null)
        {
            fov.from = from;
            fov.to = to;
            set = true;
        }
        TweenOrthoSize orthoSize = tween as TweenOrthoSize;
        if (orthoSize != null)
        {
            orthoSize.from = from;
            orthoSize.to = to;
            set = true;
        }
        return set;
    }

    private static bool SetValues(T tween, Quaternion from, Quaternion to)
    {
        // TweenRotation runs on Euler angles.
        TweenRotation rotation = tween as TweenRotation;
        if (rotation == null)
        {
            return false;
        }
        rotation.from = from.eulerAngles;
        rotation.to = to.eulerAngles;
        return true;
    }

    private static bool SetValues(T tween, Color from, Color to)
    {
        bool set = false;
        TweenColor color = tween as TweenColor;
        if (color != null)
        {
            color.from = from;
            color.to = to;
            set = true;
        }
        // An alpha tween takes the alpha of the two colours.
        TweenAlpha alpha = tween as TweenAlpha;
        if (alpha != null)
        {
            alpha.from = from.a;
            alpha.to = to.a;
            set = true;
        }
        return set;
    }

    private void OnTweenFinished(T tween)
    {
        if (!m_running.Remove(tween))
        {
            return;
        }
        EventDelegate.Callback finish = m_finishDelegate;
        if (finish != null)
        {
            if (m_finishDelegateOnce)
            {
                SetFinishDelegate(null);
            }
            finish();
        }
        if (m_running.Count == 0)
        {
            FireFinishCallBack();
        }
    }

    private void FireFinishCallBack()
    {
        EventDelegate.Callback callBack = m_finishCallBack;
        if (callBack == null)
        {
            return;
        }
        if (m_finishCallBackOnce)
        {
            m_finishCallBack = null;
        }
        callBack();
    }
}
