/*
 * Shows a single prompt line on a tip object that scales in and out. The one-argument ShowPrompt
 * shows text with no timeout and replaces the text already shown. The timed version shows text for
 * a set time, or queues it when a prompt is already up. Update closes the prompt when the timer
 * expires; Close scales it out, and TweenFinish closes the panel and shows the next queued prompt.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp]
[Hotfix]
public class SystemPromptMediator:BaseMediator
{
    CLabel mPrompt;
    GameObject mTip;
    UITweenControl<TweenScale> mTweenScale;
    bool isOnTip;
    Timer mTimer = new Timer();
    List<Prompt> mPromptList = new List<Prompt>();
    protected override void AddEvent()
    {
        base.AddEvent();
        mPrompt = panel.GetElementBase("(Label)prompt") as CLabel;
        mTip = panel.FindChild("top/tip");
        mTweenScale = panel.GetTweenScale();

    }
    public void ShowPrompt(string tip)
    {
        if (string.IsNullOrEmpty(tip))
        {
            return;
        }
        
        base.Open();
        // Releasing the timer stops a timed prompt from closing this untimed one. The scale-in is
        // skipped when a prompt is already showing, so only the text changes.
        mTimer.Release();
        mPrompt.Text = tip;
        if (!isOnTip)
        {
            mTweenScale.Begin(mTip, new Vector3(1.0f, 0f, 0), new Vector3(1, 1, 1), 0.5f, 0f, AnimationCurveTool.CurveBaseType.ConstantCurve, UITweener.Method.EaseInOut);
        }
        isOnTip = true;
    }

    public void ShowPrompt(string tip, float time)
    {
        if (string.IsNullOrEmpty(tip))
        {
            return;
        }
        // While a prompt is showing, new timed prompts wait in arrival order and are shown one at
        // a time by TweenFinish.
        if (isOnTip)
        {
            Prompt prompt;
            prompt = new Prompt();
            prompt.tip = tip;
            prompt.time = time;
            mPromptList.Add(prompt);
        }
        else
        {
            base.Open();
            mTimer.SetTimer(time);
            mPrompt.Text = tip;
            mTweenScale.Begin(mTip, new Vector3(1.0f, 0f, 0), new Vector3(1, 1, 1), 0.5f, 0f, AnimationCurveTool.CurveBaseType.ConstantCurve, UITweener.Method.EaseInOut);
            isOnTip = true;
        }
    }

    public override void Open()
    {
        // The panel can only be opened through ShowPrompt, which calls base.Open; a direct Open
        // only logs an error.
        MyLog.LogError("Error : call function ShowPrompt  please");
    }
    public override void Close(CButton source = null)
    {
        if (IsOpen && isOnTip)
        {
            mTimer.Release();
            // isOnTip is cleared as the scale-out starts, and the panel itself closes only when
            // that tween finishes.
            isOnTip = false;
            mTweenScale.Begin(mTip, new Vector3(1, 1, 1), new Vector3(1.0f, 0f, 0), 0.5f, 0f, AnimationCurveTool.CurveBaseType.ConstantCurve, UITweener.Method.EaseInOut);
            mTweenScale.SetFinishCallBack(TweenFinish);
        }
    }

    void TweenFinish()
    {
        
        base.Close();
        if (mPromptList.Count > 0)
        {
            // The oldest queued prompt is shown first and then removed from the front of the list.
            ShowPrompt(mPromptList[0].tip, mPromptList[0].time);
            mPromptList.Remove(mPromptList[0]);
        }
    }
    public override void Update()
    {
        base.Update();
        
        // Close releases the timer, so an expired timer triggers only one scale-out.
        if (mTimer.IsExpired())
        {
            Close();
        }
        
    }

    struct Prompt
    {
        public string tip;
        public float time;
    }
}
