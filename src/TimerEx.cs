/*
 * Frame-based clock: UpdateTimeFrame, called once per frame, advances the shared CurTime and a
 * wrapping frame counter. Each instance adds the scaled DeltaTime to its own sum whenever
 * IsExpired is polled in a new frame.
 */
using XLua;

//使用帧数做时间片, 避免和实际时间流逝产生的误差,已经控制时间的加速
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class TimerEx
{
#region 全局函数
    const uint MaxFrameSum = 100000;
    static uint FrameSum = 0;

    public static float CurTime { get; set; }

#endregion

    public TimerEx()
	{
	}

	// 是否已经启动了计数器
	public bool IsStart()
	{
		return m_bStart;
	}

	// 设置时间,代表开始执行计数器了
	public void SetTimer(float fTime)
	{
        m_bStart = true;
		m_fExpireTime = fTime;
        m_currentTimeSum = 0;
	}

	// 增加超时一个时间段
	public void AddExpireTime(float fTime)
	{
		m_fExpireTime += fTime;
	}


	public void ExpireNow()
	{
        m_currentTimeSum = m_fExpireTime;
    }

	// 判断是否超时
	public bool IsExpired(bool bReset)
	{
        // Polling twice in one frame adds the delta only once; frames in which IsExpired is not
        // called add nothing.
        if (FrameSum == CurrentFrameSum) return false;

        CurrentFrameSum = FrameSum;
        //注意这里累加时间的 deltaTime
        m_currentTimeSum += DeltaTime;
        if (m_currentTimeSum >= m_fExpireTime && m_bStart)
		{
			if (bReset)
				m_currentTimeSum = 0;

			return true;
		}

		return false;
	}

	/// <summary>
	/// 获取计数器剩余时间(当前时间距离超时时间)
	/// </summary>
	/// <returns></returns>
	public float GetLeftTime()
	{
        float leftTime = m_fExpireTime - m_currentTimeSum;
		if (leftTime < 0)
		{
			leftTime = 0;
		}
		return leftTime;
	}

    public void Release()
    {
        this.m_bStart = false;
    }

    public void ResetTimer()
    {
        // m_fExpireTime holds a duration here, so this restarts the same duration from zero.
        this.SetTimer(this.m_fExpireTime);
    }


    public static float DeltaTime;

    bool m_bStart;
    float m_fExpireTime;
    float m_currentTimeSum;
    uint CurrentFrameSum;

    public static void UpdateTimeFrame(float d = -1)
    {
        if (d < 0)
            d = UnityEngine.Time.deltaTime;

        FrameSum++;
        // The counter wraps to 0 on reaching 100000.
        FrameSum = FrameSum >= MaxFrameSum ? 0 : FrameSum;

        // Instance timers use DeltaTime scaled by Common.CopyTimeScale, while CurTime grows by the
        // unscaled delta.
        DeltaTime = d * Common.CopyTimeScale;
        CurTime += d;
    }

    
}
