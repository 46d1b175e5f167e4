/*
 * Shows the moor battle's result, or a countdown, over the battle scene. SetInfo opens the panel
 * if needed, pauses all NPCs and picks the result view or the countdown view. The countdown passes
 * a flag back and forth between Update and the tween's ScaleEnd callback, so one scale tween runs
 * per step. The quit button releases the battle scene and returns the player home.
 */
using UnityEngine;
[XLua.Hotfix(XLua.HotfixFlag.Stateless), XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class MoorResultMediator : BaseMediator
{
    // 倒计时的时间（默认3s）
    private int time = 3;
    private CButton m_btnQuit;
    private GameObject m_sucObj;
    private GameObject m_faildObj;
    private GameObject m_resultObj;
    private GameObject m_timeObj;
    private CSprite m_sprTime;
    public eMoorResultType moorType;
    private bool isAllowStart;
    /// <summary>
    /// Countdown step from 0 to time - 1, advanced by ScaleEnd and set back to 0 when the countdown
    /// ends.
    /// </summary>
    private int index;
    UITweenControl<TweenScale> tweenScaleControl;

    protected override void AddEvent()
    {
        base.AddEvent();
        m_btnQuit = panel.GetElementBase("(Button)quit") as CButton;
        m_resultObj = panel.ElementObj.transform.FindChild("center/result").gameObject;
        m_timeObj = panel.ElementObj.transform.FindChild("center/time").gameObject;
        m_sucObj = m_resultObj.transform.FindChild("suc").gameObject;
        m_faildObj = m_resultObj.transform.FindChild("filed").gameObject;
        m_sprTime = panel.GetElementBase("(Sprite)time") as CSprite;
        tweenScaleControl = new UITweenControl<TweenScale>();
        m_btnQuit.SetClickDelegate(onQuitMoorBattle);
        m_sucObj.SetActive(false);
        m_faildObj.SetActive(false);
        m_resultObj.SetActive(false);
    }

    private void onQuitMoorBattle(CButton source = null)
    {
        SingletonObject<BattleScene>.GetInst().Release();
        SingletonObject<CPlayer>.GetInst().InitHome();
        Close();
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Update()
    {
        base.Update();
        // The flag is cleared before the tween starts, so later frames do not start it again. The
        // old finish delegate is removed before Begin, and ScaleEnd is attached after each 1 s
        // shrink from 3x to 1x.
        if (isAllowStart)
        {
            isAllowStart = false;
            if (index < time)
            {
                if (tweenScaleControl != null)
                {
                    tweenScaleControl.RemoveEventDelegate();
                    tweenScaleControl.SetFinishDelegate(null);
                    tweenScaleControl.Begin(m_sprTime.ElementObj, new Vector3(3.0f, 3.0f, 3.0f), Vector3.one, 1);
                    tweenScaleControl.SetFinishDelegate(ScaleEnd);
                }
            }
        }
    }

    /// <summary>
    /// With time 3: the first tween ends with index 1 and sprite combo_2, the second with index 2
    /// and combo_1. The third finds index 2, resets it to 0, sets combo_3 and starts no further
    /// tween.
    /// </summary>
    private void ScaleEnd()
    {
        if (index == time - 1)
        {
            index = 0;
            m_sprTime.SetSprite("combo_" + time.ToString());
        }
        else
        {
            index++;
            string str = (time - index).ToString();
            m_sprTime.SetSprite("combo_" + str.ToString());
            isAllowStart = true;
        }
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
    }

    public void SetInfo(eMoorResultType type, bool flag = false)
    {
        if (!isOpen)
        {
            Open();
        }

        SingletonObject<BattleScene>.GetInst().PauseAllNpc(true);
        // None matches neither case, so only the open and the NPC pause take effect.
        switch (type)
        {
            case eMoorResultType.Result:
                showResult(flag);
                m_resultObj.SetActive(true);
                m_timeObj.SetActive(false);
                break;
            case eMoorResultType.Time:
                isAllowStart = true;
                m_resultObj.SetActive(false);
                m_timeObj.SetActive(true);
                break;
        }
    }

    private void showResult(bool flag)
    {
        m_sucObj.SetActive(flag);
        m_faildObj.SetActive(!flag);
    }

    public enum eMoorResultType
    {
        None = 0,      // 空
        Time,           //倒计时
        Result,          // 结果
    }
}
