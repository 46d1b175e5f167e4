/*
 * Countdown timer measured on TimerEx.CurTime: SetTimer fixes an absolute expiry of CurTime plus
 * the interval, IsExpired compares against it and can reschedule, and GetLeftTime reports what
 * remains. SetDateTimer and GetLeftRealTime form a separate countdown on DateTime.Now that does
 * not touch the started flag or expiry. Because CurTime only advances through
 * TimerEx.UpdateTimeFrame, these timers stand still unless that is called each frame.
 */
using System;
using XLua;

/// <summary>
/// // 计数器
/// </summary>
/// 
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class Timer
{
	/// <summary>
	/// 时间间隔
	/// </summary>
	private float m_fIntervalTime;

	private bool m_bStart;

    private float m_fExpireTime;

	private TimerCallBack m_timerCallBack;

	private object[] m_args;

    private DateTime m_startTime;
    private DateTime m_currentTime;



    public Timer()
	{
		m_fIntervalTime = 0;
		m_bStart = false;
		m_fExpireTime = 0;
	}

	// 是否已经启动了计数器
	public bool IsStart()
	{
		return m_bStart;
	}

	// 设置时间,代表开始执行计数器了
	public void SetTimer(float fTime)
	{
		m_fIntervalTime = fTime;
		m_bStart = true;
        // The expiry is absolute, so later interval changes do not move it until the timer is set
        // again.
        m_fExpireTime = TimerEx.CurTime + m_fIntervalTime;
	}

    public void SetDateTimer(float time)
    {
        m_fIntervalTime = time;
        m_startTime = DateTime.Now;
    }

    /// <summary>
    /// 改变间隔时间
    /// </summary>
    /// <param name="fIntervalTime"></param>
    public void ChangeInterval(float fIntervalTime)
	{
		m_fIntervalTime = fIntervalTime;
	}

    public float GetIntervalTime()
    {
        return m_fIntervalTime;
    }

    // 增加超时一个时间段
    public void AddExpireTime(float fTime)
	{
		m_fExpireTime += fTime;
	}

	public void ExpireNow()
	{
		m_fExpireTime = TimerEx.CurTime ;
	}

    // 判断是否超时
    public bool IsExpired(bool bReset = false)
	{	
		// 计数器没有启动,永远不会超时

		if (TimerEx.CurTime >= m_fExpireTime && m_bStart)
		{
			// The next expiry is counted from the current time, not from the old expiry: interval
			// 2, expiry 10, checked at 10.5 gives 12.5.
			if (bReset)
            {
                m_fExpireTime = TimerEx.CurTime + m_fIntervalTime;
			}
			return true;
		}

		return false;
	}


	// 设置一次性的倒计时器,在外面循环时判断
	public void SetTimer(uint uiSeconds, TimerCallBack timerCallBack, params System.Object[] args)
	{

		m_fIntervalTime = uiSeconds;
		m_bStart = true;
		m_fExpireTime = TimerEx.CurTime + m_fIntervalTime;
		m_timerCallBack = timerCallBack;
		m_args = args;
	}



	/// <summary>
	/// 获取计数器剩余时间(当前时间距离超时时间)
	/// </summary>
	/// <returns></returns>
	public float GetLeftTime()
	{
		float leftTime = m_fExpireTime - TimerEx.CurTime ;
		if (leftTime < 0)
		{
			leftTime = 0;
		}
		return leftTime;
	}

    public float GetLeftRealTime()
    {
        m_currentTime = System.DateTime.Now;
        TimeSpan now = new TimeSpan(m_currentTime.Ticks);
        TimeSpan start = new TimeSpan(m_startTime.Ticks);
        // Duration makes the elapsed span positive; interval 10 with 3.5 seconds elapsed leaves
        // 6.5, and anything below zero is clamped to 0.
        TimeSpan interval = start.Subtract(now).Duration();
        float current = m_fIntervalTime - (float)interval.TotalSeconds;
        if (current < 0)
            current = 0;
        return current;
    }



	/// <summary>
	/// 更新计时器,主要是外面循环时调用
	/// </summary>
	public void Update(bool bLoop)
	{

	}

    public bool EnableCheckTime()
    {
        return m_bStart;
    }

    public void Release()
    {
        this.m_bStart = false;
    }

    public void ResetTimer()
    {
        // Restarts with the current interval from the current CurTime and marks the timer started
        // again.
        this.SetTimer(this.m_fIntervalTime);
    }

	public static float GetTimeForDateTime(float val)
	{
		return val / Common.TimeScale;
	}

	public static float GetTimeForTime(float val)
	{
		return val * Common.TimeScale;
	}
}
