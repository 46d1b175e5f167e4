/*
 * Counts leftTimes down by real frame time while isruning, writing the hours-minutes-seconds text
 * to clabel every frame. timeOutflow is called on each of those ticks and dTimeToString once, when
 * zero is reached. Start registers the countdown with CountdownTimeManager; it is removed on
 * reaching zero or on destroy.
 */
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless), LuaCallCSharp(GenFlag.No)]
public class CountdownManager : MonoBehaviour
{
    public delegate void TimeOutflow(CLabel label, double Sencond, CountdownManager manger);
    public delegate void TimeToString(CLabel label, double Sencond, CountdownManager manger);
    public bool isruning;
    public double leftTimes;
    public CLabel clabel;
    private Timer m_timer;

    public TimeToString dTimeToString;
    public TimeOutflow timeOutflow;

    public Timer timer
    {
        get { return m_timer; }
        set { m_timer = value; }
    }


    /// <summary>
    /// Multiplier on real time; 1 counts down at wall-clock speed.
    /// </summary>
    float speed = 1;
    public void Start()
    {
        isruning = true;
        SingletonObject<CountdownTimeManager>.GetInst().AddCountdown(this);
    }

    private void Update()
    {
        if (isruning)
        {
            // Ticks run while leftTimes is still non-negative, so the last tick can go below zero:
            // 0.01 minus a 0.016 frame leaves -0.006, and the check below then stops it.
            if (leftTimes >= 0)
            {
                leftTimes -= speed * RealTime.deltaTime;
                if (clabel != null)
                {
                    if (timeOutflow != null)
                    {
                        timeOutflow(clabel, leftTimes, this);
                    }
                    // The label text is written after timeOutflow, so any text that callback sets
                    // is replaced on the same tick.
                    clabel.Text = StrHelper.SecondTohms(leftTimes);
                }
            }
            if (leftTimes <= 0)
            {
                isruning = false;
                if (dTimeToString != null)
                {
                    // clabel may be null here, because the end check does not depend on the label.
                    dTimeToString(clabel, leftTimes, this);
                }
                SingletonObject<CountdownTimeManager>.GetInst().RemoveCountdown(this);
            }

        }

    }

    private void OnDestroy()
    {
        // The guard skips removal when reaching zero has already removed this countdown.
        if (isruning)
        {
            isruning = false;
            SingletonObject<CountdownTimeManager>.GetInst().RemoveCountdown(this);
        }
    }

    /// <summary>
    /// 刷新剩余时间
    /// </summary>
    public void UpdateTime()
    {
        // m_timer must be set first; this resyncs leftTimes from the timer without touching
        // isruning.
        leftTimes = m_timer.GetLeftRealTime();
    }
}
