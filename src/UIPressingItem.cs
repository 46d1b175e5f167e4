/*
 * Turns a held press into repeated "OnPressing" notifications to the pressed object. OnPress(true)
 * stores that object and starts a countdown of pressTime seconds. Update runs the countdown down
 * with RealTime.deltaTime; at zero, OnDurationPress switches to Pressing, sends OnPressing true
 * and sets a deadline intervalTime seconds ahead. From then on, Update calls OnDurationPress
 * whenever RealTime.time passes the deadline. OnPress(false) sends OnPressing false and forgets
 * the object.
 */
using UnityEngine;
using XLua;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class UIPressingItem : MonoBehaviour
{
    /// <summary>
    /// 当前对象
    /// </summary>
    public GameObject pressObject;

    /// <summary>
    /// 相机
    /// </summary>
    public UICamera uiCamera;

    /// <summary>
    /// 按压状态
    /// </summary>
    private PressType press = PressType.PressStart;

    /// <summary>
    /// 计时器  触发按压延时处理操作
    /// </summary>
    private float mPressTime = 0f;

    /// <summary>
    /// 时间间隔
    /// </summary>
    private float mTntervalTime;

    /// <summary>
    /// 按压状态等待时间
    /// </summary>
    public float pressTime = 0.2f;
    /// <summary>
    /// 按压持续时间间隔
    /// </summary>
    public float intervalTime = 1.0f;

    /// <summary>
    /// 当前状态，返回副相机然后让外层Get到这个状态
    /// </summary>
    public bool bValue = false;

    /// <summary>
    /// 按压状态
    /// </summary>
    public enum PressType
    {
        /// <summary>
        /// 按压开始
        /// </summary>
        PressStart,
        /// <summary>
        /// 持续按压
        /// </summary>
        Pressing,
        /// <summary>
        /// 按压终结
        /// </summary>
        PressEnd
    }
    void Start()
    {
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindInParents<UICamera>(gameObject);
        }
    }

    void Update()
    {
        // The state starts as PressStart with a zero countdown, so before any press this branch
        // calls OnDurationPress every frame. Those calls do nothing because pressObject is still
        // null.
        if (press == PressType.PressStart)
        {
            mPressTime -= RealTime.deltaTime;
            //按压时间结束
            if (mPressTime <= 0.0f)
            {
                mPressTime = 0.0f;
                OnDurationPress();
            }
        }

        //按压中
        if (press == PressType.Pressing)
        {
            if (RealTime.time > mTntervalTime)
            {
                OnDurationPress();
            }
        }
    }

    public void OnPress(bool pressed)
    {
        // button pressed
        if (pressed)
        {
            //开始按压
            press = PressType.PressStart;
            pressObject = UICamera.currentTouch.pressed;
            mPressTime = pressTime;
        }
        else
        {
            //按压结束
            press = PressType.PressEnd;
            bValue = false;
            mTntervalTime = 0.0f;
            // Release always notifies with false, whether or not any OnPressing true was sent. The
            // PressEnd state then keeps Update idle until the next press.
            DurationPress(bValue);
            pressObject = null;
        }
    }

    private void OnDurationPress()
    {
        if (press == PressType.PressStart)
        {
            if (pressObject != null)
            {
                if (mPressTime == 0.0f)
                {
                    //修改当前状态
                    press = PressType.Pressing;
                    // Switching state here lets the Pressing block below run in the same call, so
                    // the first OnPressing true fires as soon as the countdown ends. With
                    // pressTime 0.2 and intervalTime 1.0, a press at time 5.0 gives notifications
                    // near 5.2, 6.2, 7.2 and onward.
                    mTntervalTime = RealTime.time + intervalTime;
                }
            }
        }

        //持续按压
        if (press == PressType.Pressing)
        {
            //保证是同一个对象进行 OnPressing 回调，当然有不给点击时保护拖动
            if (pressObject != null && UICamera.hoveredObject != null)
            {
                // Objects are matched by name, not by reference. When the hovered object's name
                // differs, the deadline stays in the past, so Update retries every frame until the
                // pointer is over an object of that name again.
                if (pressObject.name == UICamera.hoveredObject.name)
                {
                    bValue = true;
                    mTntervalTime = RealTime.time + intervalTime;
                    DurationPress(bValue);
                }
            }
        }
    }

    /// <summary>
    /// 执行持续按压方法
    /// </summary>
    /// <param name="press"></param>
    public void DurationPress(bool press)
    {
        UICamera.Notify(pressObject, "OnPressing", press);

        if (!press)
        {
            pressObject = null;
        }
    }
}
