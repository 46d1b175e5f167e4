/*
 * Shows the escort failure screen. The constructor finds the fail grid and makes sure it carries a
 * SettleScrollView. InitEscorFaild lays out the fail panel, scales it in with a title effect and
 * pauses the NPCs. The exit button set in EnterState leaves the battle, and Release frees the
 * effect through the base class.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp, Hotfix]
public class CShowEscortFaild : CBattleResultState
{
    private UITweenControl<TweenScale> scaleChildPanel;
    private uint particleID;

    private UIPanel mFailUiPanel;


    public CShowEscortFaild(CPanel mPanel) : base(mPanel, BattleResultMediator.Process.ShowEscortFaild)
    {
        scaleChildPanel = new UITweenControl<TweenScale>();
        GameObject obj = mPanel.FindChild("fail/failitem/failitemgrid");
        mSettleScrollView = obj.GetComponent<SettleScrollView>();
        if (null == mSettleScrollView)
        {
            // The component is added when it is missing, so the fail grid always has a scroll
            // view.
            mSettleScrollView = obj.AddComponent<SettleScrollView>();
        }
        mFailUiPanel = obj.GetComponent<UIPanel>();
    }

    public override void EnterState()
    {
        base.EnterState();
        exitBtn_.SetClickDelegate(OnContinueClick);
    }
    void OnContinueClick(CButton source)
    {

        SingletonObject<CPlayer>.GetInst().ExitAllBattle();
          
    }
    public override void LeaveState()
    {
        base.LeaveState();
    }

    public override void InitState()
    {
        base.InitState();
    }

    public override void Release()
    {
        base.Release();
        ReleaceParticle();
    }

    public void InitEscorFaild()
    {

        // Starts at zero scale so the tween below grows the fail panel from nothing to full size.
        failTf.transform.localScale = Vector3.zero;
        failTf.SetActive(true);

        victoryTf.SetActive(false);
        victoryTf.transform.localPosition = new Vector3(0, 760, 0);
        // The fail grid's panel is drawn one depth above the main panel and without clipping.
        mFailUiPanel.depth = (mPanel.Depth + 1);
        mFailUiPanel.clipping = UIDrawCall.Clipping.None;
        continueBtn2_.SetActive(false);
        againBtn2_.SetActive(false);
        mFailStuff.SetActive(false);
        tip.SetActive(false);
        mFailMagciTowerTitle.SetActive(true);
        CreateParticle(10001502, mFailMagciTowerTitle);
        scaleChildPanel.Begin(
                failTf,
                 Vector3.zero,
                 new Vector3(1, 1, 1),
                 0.5f,
                 0f,
                 AnimationCurveTool.CurveBaseType.AddCurve,
                 UITweener.Method.EaseInOut,
                 UITweener.Style.Once,
                 0,
                 null);
        // NPCs are paused once the fail screen is shown.
        SingletonObject<BattleScene>.GetInst().PauseAllNpc(true);
    }

    public void CreateParticle(uint id,GameObject parent)
    {
        particleID = id;
        // An id of 0 creates nothing; an existing effect is reused and only reloaded when it is
        // neither loading nor loaded, so repeated calls do not load it twice.
        if (particleID == 0)
        {
            return;
        }
        if (effectLoad == null)
        {
            effectLoad = new CUIEffectLoading(particleID, parent);
            effectLoad.LoadUIEffect();
        }
        else
        {
            if (effectLoad.EffectStage == CUIEffectLoading.EffectType.LoadIng || effectLoad.EffectStage == CUIEffectLoading.EffectType.LoadComplete)
                return;

            effectLoad.LoadUIEffect();
        }
    }

}
