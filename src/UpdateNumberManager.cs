/*
 * Counts a CLabel's text up from a current value to a target once Init has been called. Init
 * parses both strings, each either a single number or an "a/b" pair, and derives the speeds.
 * Update advances the first number and, if the target's second part is non-zero, the second one
 * too. Each value is written to the same label and snapped to its end value once reached. Both
 * states start as None, so Update does nothing until Init runs.
 */
using System.Linq;
using UnityEngine;
using System;
using XLua;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class UpdateNumberManager : MonoBehaviour
{
    enum FNumberState
    {
        None,
        Increasing,
        End
    }
    enum SNumberSatate
    {
        None,
        Increasing,
        End
    }


    FNumberState state1;
    SNumberSatate state2;
    float mSpeed1;//速度1
    float mSpeed2;//速度
    //实际数据
    float mFactor1;
    float mFactor2;

    uint curValue1;
    uint curValue2;
    uint endValue1;
    uint endValue2;

    CLabel m_label;
    public void Init(uint time, CLabel label, string curValue, string targetValue)
    {
        int step = 0;
        // step becomes the sum 1 + 2 + ... + time, which is time(time+1)/2. With time 0 it stays
        // 0, so the float division below gives an infinite speed, or NaN for a zero target.
        for (int i = 1; i <= time; i++)
        {
            step += i;
        }

        m_label = label;
        // The speeds come from the target's first number, so an "a/b" target uses a.
        mSpeed2 = (float.Parse(targetValue.Split(new char[] { '/' })[0]) / step);
        // Example: time 4 gives step 10; target "100" then gives mSpeed2 = 10 and mSpeed1 = 45 per
        // second.
        mSpeed1 = (mSpeed2 * (time + 0.5f));

        if (curValue.Contains("/"))
        {
            string[] temp = curValue.Split(new char[] { '/' });
            curValue1 = uint.Parse(temp[0]);
            curValue2 = uint.Parse(temp[1]);
        }
        else
        {
            if (string.IsNullOrEmpty(curValue))
            {
                curValue = "0";
            }
            // Only an empty current value defaults to 0. uint.Parse throws on negative or
            // non-numeric text here and on the target parses below.
            curValue1 = uint.Parse(curValue);
            curValue2 = 0;
        }

        mFactor1 = curValue1;
        mFactor2 = curValue2;

        if (targetValue.Contains("/"))
        {
            // The end values are parsed from the pair target.
            string[] temp = targetValue.Split(new char[] { '/' });
            endValue1 = uint.Parse(temp[0]);
            endValue2 = uint.Parse(temp[1]);
        }
        else
        {
            endValue1 = uint.Parse(targetValue);
            endValue2 = 0;
        }

        if (endValue2 != 0)
        {
            state2 = SNumberSatate.Increasing;
        }

        m_label = label;
        state1 = FNumberState.Increasing;
    }

    void Update()
    {
        if (state1 == FNumberState.Increasing)
        {
            UpSingleData();
            m_label.Text = curValue1.ToString();

            if (IsSingleComplect())
            {
                m_label.Text = endValue1.ToString();
                state1 = FNumberState.End;
            }
        }

        if (state2 == SNumberSatate.Increasing)
        {
            UpMultiData();
            // When both numbers are active, the label ends the frame showing the second number,
            // because this write comes last.
            m_label.Text = curValue2.ToString();

            if (IsMulitComplect())
            {
                m_label.Text = endValue2.ToString();
                state2 = SNumberSatate.End;
            }
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void UpSingleData()
    {
        // A target at or below the current value is snapped to at once, so the count only ever
        // moves upward.
        if (curValue1 >= endValue1)
        {
            curValue1 = endValue1;
            return;
        }

        mFactor1 += mSpeed1 * TimerEx.DeltaTime;
        curValue1 = (uint)Mathf.RoundToInt(mFactor1);
    }

    public void UpMultiData()
    {
        if (endValue2 != 0)
        {
            if (curValue2 >= endValue2)
            {
                curValue2 = endValue2;
                return;
            }

            // The second number also moves at mSpeed1. While mSpeed1 is above 1 it drops by
            // mSpeed2 per second, which slows the first number too whenever both are running.
            mFactor2 += mSpeed1 * TimerEx.DeltaTime;
            curValue2 = (uint)Mathf.RoundToInt(mFactor2);

            if (mSpeed1 > 1)
            {
                mSpeed1 -= mSpeed2 * TimerEx.DeltaTime;
            }
        }
    }

    /// <summary>
    /// 检测是否完成
    /// </summary>
    /// <returns></returns>
    public bool IsSingleComplect()
    {
        return curValue1 >= endValue1 ? true : false;
    }

    private bool IsMulitComplect()
    {
        return curValue2 >= endValue2 ? true : false;
    }

}
