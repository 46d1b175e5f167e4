/*
 * Shows an introduction panel that slides in from below and waits for a full-screen click.
 * SetIntroduceText stores a callback and its arguments. The continue click runs that callback
 * once, then slides the panel back down, and the panel closes when that slide finishes.
 */
using UnityEngine;
using AnimationOrTween;
using Protocol;
using Network;
using XLua;

[LuaCallCSharp]
[Hotfix]
public class IntroduceMediator : BaseMediator
{
    CButton clickContinue;
    CLabel titelText;
    CLabel bodyText;

    GameObject tweenObj;
    UITweenControl<TweenPosition> mTweenPosition;


    /// <summary>
    /// Pending continue callback. It is cleared after one call, so repeated clicks during the
    /// closing slide do not run it again.
    /// </summary>
    RegisterEvent mRegisterEvent = null;

    object[] args = null;

    protected override void AddEvent()
    {
        base.AddEvent();

        clickContinue = panel.GetElementBase("(Button)clickcontinue") as CButton;
        titelText = panel.GetElementBase("(Label)title") as CLabel;
        bodyText = panel.GetElementBase("(Label)textbody") as CLabel;

        tweenObj = panel.FindChild("bottomleft/tween");
        mTweenPosition = panel.GetTweenPosition();

        // The button covers the whole screen, so a tap anywhere continues.
        clickContinue.SetFullScreenButton();
        clickContinue.SetClickDelegate(OnClickContinue);
    }

    void OnClickContinue(CButton source)
    {
        if (mRegisterEvent != null)
        {
            mRegisterEvent(args);
            // Clearing happens after the call, so a callback that re-registers itself through
            // SetIntroduceText is overwritten here.
            mRegisterEvent = null;
        }

        //normal
        mTweenPosition.Begin(tweenObj, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, -350.0f, 0.0f), 0.5f);
        // Only this closing slide closes the panel; Open clears the finish delegate so that the
        // opening slide does not close it.
        mTweenPosition.SetFinishDelegate(TweenFinish, true);
    }

    /// <summary>
    /// The callback runs with args on the continue click. The text argument is not used here.
    /// </summary>
    public void SetIntroduceText(string text, RegisterEvent mEvent, params object[] args)
    {
        mRegisterEvent = mEvent;
        this.args = args;
    }

    /// <summary>
    /// Slides the panel up from y -350 to 0 over 0.5 s; it stays open until continue is clicked.
    /// </summary>
    public override void Open()
    {
        base.Open();
        mTweenPosition.Begin(tweenObj, new Vector3(0.0f, -350.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), 0.5f);
        mTweenPosition.SetFinishDelegate(null);
    }
    void TweenFinish()
    {
        Close();
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
    }

    public override void Update()
    {
        base.Update();
    }
}
