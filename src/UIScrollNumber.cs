/*
 * Animates the number, or "a/b" pair, shown on the attached UILabel from its current text toward
 * new targets over about one second. StartScroll parses the label text into StartValues, stores
 * the targets and works out per-second speeds. Update then calls ScrollNumber every frame, which
 * moves each start value toward its target by speed times TimerEx.DeltaTime and writes the rounded
 * values to the label. Once finished, it writes the targets and clears startScroll. The OnOff
 * flags are shared state: GetStartNumber arms them, and ScrollNumber clears a number's flag when
 * it reaches or passes its target.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;
using XLua;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class UIScrollNumber : MonoBehaviour
{


    enum eScrollType
    {
        None,
        Increasing,
        Decreasing,
        Equal,
    }
    /// <summary>
    /// 第一个数值的所控制的播放状态
    /// </summary>
    eScrollType fristNumScroolType;
    /// <summary>
    /// 第二个数的控制状态
    /// </summary>
    eScrollType secondNumScrollType;
    /// <summary>
    /// 需要用到UILabel
    /// </summary>
    UILabel m_uiLabel;
    /// <summary>
    /// 赋值的标记,因为有时候我们可能只需要改变第一个参数
    /// </summary>
    float mAgentNumber;
    bool startScroll = false;
    /// <summary>
    /// 是否要第二个数值进行改变
    /// </summary>
    bool secondNumOnOff = false;
    /// <summary>
    /// 第一个数值是否进行改变
    /// </summary>
    bool fristNumOnOff = false;
    float mfristNum;
    float msecondNum;
    //目标数字组
    float[] targetValues = new float[2];
    //起始数字组
    List<float> StartValues = new List<float>();
    //标记速度
    float mfirstspeed = 1f;
    float msecondspeed = 1f;
    //标记用来计算的秒数
    float time = 1;


    void Update()
    {
        ScrollNumber(mfristNum, msecondNum);

    }

    /// <summary>
    /// 如果我们只改变第一个参数的话用此方法
    /// </summary>
    /// <param name="fristnumber"></param>
    public void StartScroll(float fristnumber)
    {
        // The second target is 0, so on a label showing a pair, the second number scrolls down to
        // 0. For example, "5/8" after StartScroll(20) ends as "20/0".
        StartScroll(fristnumber, 0);
    }

    /// <summary>
    /// 用于多个数值改变的功能
    /// </summary>
    /// <param name="firstnumber"></param>
    public void StartScroll(float firstnumber, float secondnumer)
    {
        m_uiLabel = this.gameObject.GetComponent<UILabel>();
        // Start values are read before the targets are stored, and GetScrollSpeed runs last
        // because the speeds need both. Label text that isn't whole numbers makes int.Parse throw
        // inside GetStartNumber.
        GetStartNumber();

        startScroll = true;

        mfristNum = firstnumber;
        msecondNum = secondnumer;
        GetScrollSpeed();
    }
    /// <summary>
    /// 为主题功能，处理数据变化的过程
    /// </summary>
    /// <param name="firstnumber"></param>
    /// <param name="secondnumer"></param>
    void ScrollNumber(float firstnumber, float secondnumer)
    {
        if (startScroll)
        {
            targetValues[0] = firstnumber;
            targetValues[1] = secondnumer;
            if (StartValues.Count != 0)
            {
                // Counts other than 1 and 2 match neither branch, so startScroll stays set and the
                // label is left as it is.
                if (StartValues.Count == 1)
                {
                    if (Mathf.RoundToInt(targetValues[0]) > Mathf.RoundToInt(StartValues[0]) && fristNumOnOff)
                    {
                        // A flip from Decreasing to Increasing means the value stepped past the
                        // target. This frame still moves, but with the flag cleared, the next
                        // frame takes the final branch and snaps the label to the target.
                        if (fristNumScroolType == eScrollType.Decreasing)
                        {
                            fristNumOnOff = false;
                        }
                        fristNumScroolType = eScrollType.Increasing;
                        StartValues[0] += mfirstspeed * TimerEx.DeltaTime;
                        m_uiLabel.text = Mathf.RoundToInt(StartValues[0]).ToString();
                    }
                    else if (Mathf.RoundToInt(targetValues[0]) < Mathf.RoundToInt(StartValues[0]) && fristNumOnOff)
                    {
                        if (fristNumScroolType == eScrollType.Increasing)
                        {
                            fristNumOnOff = false;
                        }
                        fristNumScroolType = eScrollType.Decreasing;
                        StartValues[0] -= mfirstspeed * TimerEx.DeltaTime;
                        m_uiLabel.text = Mathf.RoundToInt(StartValues[0]).ToString();
                    }
                    else
                    {
                        // This branch is reached when the rounded values match or the flag is off.
                        // For example, start 239.6 and target 240 both round to 240, so scrolling
                        // stops. The flag is re-armed and the exact target replaces the animated
                        // value.
                        fristNumScroolType = eScrollType.Equal;
                        startScroll = false;
                        fristNumOnOff = true;
                        m_uiLabel.text = Mathf.RoundToInt(targetValues[0]).ToString();
                        return;
                    }
                }
                else if (StartValues.Count == 2)
                {
                    // In the pair branch each number stops on its own. Its flag goes false when it
                    // reaches its target or reverses direction, while the other number keeps
                    // moving.
                    if (Mathf.RoundToInt(StartValues[0]) > Mathf.RoundToInt(targetValues[0]) && fristNumOnOff)
                    {
                        if (fristNumScroolType == eScrollType.Increasing)
                        {
                            fristNumOnOff = false;
                        }
                        fristNumScroolType = eScrollType.Decreasing;
                        StartValues[0] -= mfirstspeed * TimerEx.DeltaTime;
                    }
                    else if (Mathf.RoundToInt(StartValues[0]) < Mathf.RoundToInt(targetValues[0]) && fristNumOnOff)
                    {
                        if (fristNumScroolType == eScrollType.Decreasing)
                        {
                            fristNumOnOff = false;
                        }
                        fristNumScroolType = eScrollType.Increasing;
                        StartValues[0] += mfirstspeed * TimerEx.DeltaTime;
                    }
                    else
                    {
                        fristNumScroolType = eScrollType.Equal;
                        fristNumOnOff = false;
                    }
                    if (Mathf.RoundToInt(StartValues[1]) > Mathf.RoundToInt(targetValues[1]) && secondNumOnOff)
                    {
                        if (secondNumScrollType == eScrollType.Increasing)
                        {
                            secondNumOnOff = false;
                        }
                        secondNumScrollType = eScrollType.Decreasing;
                        StartValues[1] -= msecondspeed * TimerEx.DeltaTime;
                    }
                    else if (Mathf.RoundToInt(StartValues[1]) < Mathf.RoundToInt(targetValues[1]) && secondNumOnOff)
                    {
                        if (secondNumScrollType == eScrollType.Decreasing)
                        {
                            secondNumOnOff = false;
                        }
                        secondNumScrollType = eScrollType.Increasing;
                        StartValues[1] += msecondspeed * TimerEx.DeltaTime;
                    }
                    else
                    {
                        secondNumScrollType = eScrollType.Equal;
                        secondNumOnOff = false;
                    }
                    m_uiLabel.text = Mathf.RoundToInt(StartValues[0]).ToString() + "/" + Mathf.RoundToInt(StartValues[1]).ToString();
                    // The scroll ends only when both flags are off, and both are re-armed right
                    // after.
                    if (!fristNumOnOff && !secondNumOnOff)
                    {
                        startScroll = false;
                        // The final text is rounded to whole numbers, so it can be read back as the
                        // start of the next scroll.
                        m_uiLabel.text = Mathf.RoundToInt(targetValues[0]).ToString() + "/" + Mathf.RoundToInt(targetValues[1]).ToString();
                        secondNumOnOff = true;
                        fristNumOnOff = true;
                    }
                }
            }
            else
            {
                // With no start values, such as after empty label text or a missing UILabel, this
                // logs on every frame because startScroll stays true.
                Debug.Log("scroll number's target number is null!");
            }
        }
    }

    /// <summary>
    /// 获取数值变化的起始数组
    /// </summary>
    void GetStartNumber()
    {
        StartValues.Clear();
        string stringValues = string.Empty;
        if (m_uiLabel != null)
        {
            stringValues = m_uiLabel.text;
            if (!string.IsNullOrEmpty(stringValues))
            {
                if (stringValues.Contains("/"))
                {
                    secondNumOnOff = true;
                    fristNumOnOff = true;
                    string[] nums = stringValues.Split('/');
                    int num = nums.Length;
                    int tempnum = 0;
                    for (int i = 0; i < num; i++)
                    {
                        // Each part is parsed as an int, so "12/30" yields start values 12 and 30,
                        // and the pair takes the two-number branch in ScrollNumber.
                        tempnum = int.Parse(nums[i]);
                        StartValues.Add(tempnum);
                    }
                }
                // 直接放里面
                else
                {
                    fristNumOnOff = true;
                    int tempnum = int.Parse(stringValues);
                    StartValues.Add(tempnum);
                }
            }
            else
            {
                Debug.Log("current label's text is null!");
            }
        }
    }

    /// <summary>
    /// 获取变化的速度
    /// </summary>
    void GetScrollSpeed()
    {
        if (StartValues.Count != 0)
        {
            if (StartValues.Count == 1)
            {
                float abstraValue = Mathf.Abs(mfristNum - StartValues[0]);
                // The speed is the distance divided by time (1 second), rounded to a whole number.
                // For example, label "10" scrolling to 250 gives 240 per second.
                mfirstspeed = Mathf.RoundToInt(abstraValue / time);
            }
            else
            {
                float fristabstraValue = Mathf.Abs(mfristNum - StartValues[0]);
                float secondabstraValue = Mathf.Abs(msecondNum - StartValues[1]);
                mfirstspeed = Mathf.RoundToInt(fristabstraValue / time);

                // The second speed keeps its fraction, while the first is rounded as in the
                // single-number case.
                msecondspeed = secondabstraValue / time;
            }
        }
    }
}
