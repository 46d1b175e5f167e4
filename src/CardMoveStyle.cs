/*
 * Scrolls this GameObject left along local X in a loop for a timed run. ResetToBegin starts the
 * clock, then Update calls MoveTo each frame for three seconds and afterwards invokes OnMoveFinish
 * once. MoveTo speeds up the per-frame step, holds it, then slows it down, and jumps back to
 * m_startX once the object passes m_targetX.
 */
using UnityEngine;
using XLua;
[LuaCallCSharp][Hotfix]
public class CardMoveStyle : MonoBehaviour
{
    [CSharpCallLua]
    public delegate void ScrollMoveFinished();
    public ScrollMoveFinished OnMoveFinish;
    public eScrollWindows startScrollType;

    public float m_targetX = -360f; //目标位置
    public float m_startX = 1440f; //起始位置

    public float speed = 3; //当前速度
    public float TotalTime = 3f; //总时间
    public float AccelerationTime = 1f; //加速的时间
    public float DecelerationTime = 2f; //减速的时间
    public float SpeedIncrement = 2f; //每帧加速的速度
    public float SpeedReduction = 0.5f; //每帧减速的速度
    float StartTime, EndTime;

    bool ScrollOnOff = true;

    void Update()
    {

        if (ScrollOnOff == true)
        {
            StartTime = RealTime.time;

            // The run always lasts 3 seconds after ResetToBegin; TotalTime only ends the slowing
            // phase in MoveTo. Until a reset happens, EndTime is 0.
            if (StartTime < EndTime + 3f)
            {
                MoveTo();
            }
            else
            {
                OnMoveFinishCallBack();
                ScrollOnOff = false;
            }
        }

    }

    void MoveTo()
    {
        if (gameObject.transform.localPosition.x >= m_targetX)
        {
            // The step is in local units per frame, so the distance covered depends on frame rate.
            // For example, from speed 1 with an increment of 2, ten speeding-up frames give speed
            // 21. The Partner type keeps its speed constant.
            if (StartTime < (EndTime + AccelerationTime))
            {
                if (startScrollType != eScrollWindows.Partner)
                {
                    speed += SpeedIncrement;
                }
            }
            else if (StartTime >= (EndTime + DecelerationTime) && StartTime < (EndTime + TotalTime))
            {
                if (startScrollType != eScrollWindows.Partner && speed > 0)
                    speed -= SpeedReduction;
            }

            gameObject.transform.localPosition -= new Vector3(speed, 0f, 0f);
        }
        else
        {
            transform.localPosition = new Vector3(m_startX, transform.localPosition.y, transform.localPosition.z);
        }


    }

    public void ResetToBegin()
    {
        StartTime = RealTime.time;
        EndTime = StartTime;
        // This overwrites any speed passed to SetMoveFactor, so the order of the two calls
        // matters.
        speed = 1;
        ScrollOnOff = true;
    }

    public void SetMoveFactor(float targetX, float startX, float speed, float totalTime, float accelerationTime, float decelerationTime,
        float speedIncrement, float speedReduction)
    {
        m_targetX = targetX;
        m_startX = startX;
        this.speed = speed;
        TotalTime = totalTime;
        AccelerationTime = accelerationTime;
        DecelerationTime = decelerationTime;
        SpeedIncrement = speedIncrement;
        SpeedReduction = speedReduction;
    }

    void OnMoveFinishCallBack()

    {
        if (OnMoveFinish != null)
        {
            OnMoveFinish();
        }

    }
}
