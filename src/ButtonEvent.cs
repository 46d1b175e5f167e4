/*
 * Turns click and press notifications on a UI object into three Lua-callable callbacks. The
 * eventType field is shared state between the two handlers so that a long press is not also
 * reported as a click. OnPressing runs the hold and release callbacks and marks the release, and
 * the OnClick that follows consumes that mark instead of firing ClickCallback.
 */
using UnityEngine;

[XLua.LuaCallCSharp(XLua.GenFlag.No), XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class ButtonEvent : MonoBehaviour
{
    public Click ClickCallback;
    public DurationPress DurationPressCallBack;
    public DurationPressRelease DurationPressReleaseCallBack;

    public enum EventType
    {
        None,
        ClickEvent,
        DurationPressEvent,
        DurationPressFalse
    }

    /// <summary>
    /// Starts at ClickEvent, so the first OnClick fires ClickCallback.
    /// </summary>
    private EventType eventType = EventType.ClickEvent;

    void OnClick()
    {
        // The first click after a long-press release is swallowed and the state drops to None, so
        // the next click fires ClickCallback again.
        if (eventType == EventType.DurationPressFalse)
        {
            eventType = EventType.None;
            return;
        }

        if (eventType != EventType.DurationPressEvent)
        {
            if (ClickCallback != null)
                ClickCallback();
        }
        eventType = EventType.ClickEvent;
    }

    public void OnPressing(bool pressed)
    {
        // With no DurationPressCallBack assigned, presses change nothing and every OnClick reaches
        // ClickCallback.
        if (DurationPressCallBack != null)
        {
            if (pressed)
            {
                eventType = EventType.DurationPressEvent;
            }
            // On release the state is still DurationPressEvent, so DurationPressCallBack runs once
            // more before the release callback and the DurationPressFalse mark.
            if (eventType == EventType.DurationPressEvent)
            {
                DurationPressCallBack();
            }
            if (!pressed && eventType == EventType.DurationPressEvent)
            {
                if (DurationPressReleaseCallBack != null)
                    DurationPressReleaseCallBack();
                eventType = EventType.DurationPressFalse;
            }
        }

    }

    // 点击调用函数  
    [XLua.CSharpCallLua]
    public delegate void Click();

    // 按下持续调用函数  
    [XLua.CSharpCallLua]
    public delegate void DurationPress();

    // 按下松开函数  
    [XLua.CSharpCallLua]
    public delegate void DurationPressRelease();


}
