/*
 * Drives the defeat screen of a PvE battle. InitPveFaild stores the rewards, scales the fail panel
 * up from zero, labels the continue button by battle type and lays out the exit and revive buttons
 * by whether the player can resurrect. It then starts a title particle and pauses the NPCs.
 * EnterState wires four buttons: exit leaves all battles, again replays, revive spends 10 diamonds
 * to revive and resume NPCs, and continue either reopens the world boss check window or leaves all
 * battles.
 */
using System.Collections.Generic;
using UnityEngine;

[XLua.Hotfix]
[XLua.LuaCallCSharp]
public class CShowPveFaild : CBattleResultState
{
    UITweenControl<TweenScale> scaleChildPanel;

    UIPanel mFailUiPanel;

    uint particleID;
    public CShowPveFaild(CPanel mPanel) : base(mPanel, BattleResultMediator.Process.ShowPveFaild)
    {
        scaleChildPanel = new UITweenControl<TweenScale>();
        var failItemGrid = mPanel.FindChild("fail/failitem/failitemgrid");
        // Kept so InitPveFaild can raise the fail item panel above the parent depth and turn off
        // its clipping.
        mFailUiPanel = failItemGrid.GetComponent<UIPanel>();
    }

    public override void EnterState()
    {
        base.EnterState();
        exitBtn_.SetClickDelegate(OnExitClick);
        reviveBtn_.SetClickDelegate(OnReviveClick);
        continueBtn2_.SetClickDelegate(OnContinueClick);
        againBtn2_.SetClickDelegate(OnAgainClick);
    }

    private void OnContinueClick(CButton source)
    {
        // After a world boss fight, continue reopens the boss check window with the stored
        // previous boss info and clears m_bBattleBoss, so a later defeat takes the plain exit
        // path.
        if (SingletonObject<WorldBossManager>.GetInst().m_bBattleBoss)
        {
            SingletonObject<WorldBossCheckMediator>.GetInst().Open();
            SingletonObject<WorldBossCheckMediator>.GetInst().SetBossInfo(SingletonObject<WorldBossManager>.GetInst().m_stbfPreBossinfo);
            SingletonObject<WorldBossCheckMediator>.GetInst().InitResource(SingletonObject<WorldBossEmergeMediator>.GetInst().m_bIsS);
            SingletonObject<WorldBossCheckMediator>.GetInst().InitComponent();
            SingletonObject<WorldBossCheckMediator>.GetInst().SetModel(false, false, false);
            SingletonObject<WorldBossCheckMediator>.GetInst().Init(false);
            SingletonObject<WorldBossManager>.GetInst().m_bBattleBoss = false;

        }
        else
        {
            SingletonObject<CPlayer>.GetInst().ExitAllBattle();
        }
    }

    private void OnAgainClick(CButton source)
    {
        SingletonObject<CPlayer>.GetInst().PlayAgain();
    }

    public override void LeaveState()
    {
        base.LeaveState();
    }

    public override void Release()
    {
        base.Release();
        for (int i = 0, max = mBattleResultComponent.Count; i < max; i++)
        {
            mBattleResultComponent[i].Release();
        }

        mBattleResultComponent.Clear();
        ReleaceParticle();
    }

    public override void Update()
    {
        base.Update();
    }

    void OnExitClick(CButton source)
    {
        SingletonObject<CPlayer>.GetInst().ExitAllBattle();
    }

    void OnReviveClick(CButton source)
    {
        // The 10-diamond cost checked here matches the price InitPveFaild writes into
        // revivePayFor_; NPCs paused by InitPveFaild resume only when this check passes.
        if (SingletonObject<BattleResultMediator>.GetInst().CheckDiamond(10))
        {
            SingletonObject<CPlayer>.GetInst().OperCurBattle(Protocol.EnumBattleOper.EnumBattleOper_Revive);
            SingletonObject<BattleScene>.GetInst().PauseAllNpc(false);
        }
    }

    public void InitPveFaild(List<BattleResultMediator.BattleResultItem> awardItem)
    {
        mBattleResultItem = awardItem;

        // The fail panel starts at zero scale; the tween at the end of this method grows it to
        // full size over 0.5 seconds.
        failTf.transform.localScale = Vector3.zero;
        failTf.SetActive(true);
        victoryTf.SetActive(false);
        victoryTf.transform.localPosition = new Vector3(0.0f, 760.0f, 0);
        mFailUiPanel.depth = mPanel.Depth + 1;

        mFailUiPanel.clipping = UIDrawCall.Clipping.None;
        revivePayFor_.Text = "10";
        continueBtn2_.SetActive(true);
        againBtn2_.SetActive(true);
        var m_stPlayer = SingletonObject<CPlayer>.GetInst();
        // The continue button's second child holds its label, whose localization key depends on
        // whether this is a quest battle; Localize applies the new key at once.
        if (m_stPlayer.IsQuestBattle())
        {
            continueBtn2_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "fanhuizhucheng";
            continueBtn2_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
        }
        else
        {
            continueBtn2_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "xuanzeguanqia";
            continueBtn2_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
        }
        // With a revive available, exit and revive sit 200 units either side of centre at exit's
        // current height and all triggers are paused; otherwise exit alone is centred and triggers
        // are left as they are.
        if (SingletonObject<CPlayer>.GetInst().CanResurrect()) {
            exitBtn_.SetActive(true);
            reviveBtn_.SetActive(true);
            //根据同时存在的规则。做位移处理
            var rec = exitBtn_.ElementObj.transform;
            rec.localPosition = new Vector3(-200.0f, rec.localPosition.y, rec.localPosition.z);
            reviveBtn_.LocalPosition = new Vector3(200.0f, rec.localPosition.y, rec.localPosition.z);
            //界面处于战斗状态.则关闭所有触发脚本。
           SingletonObject<TriggerManager>.GetInst().PauseAlltrigger(true);
        }
        else {
            exitBtn_.SetActive(true);
            reviveBtn_.SetActive(false);
            //退出单独显示
            var rec = exitBtn_.ElementObj.transform;
            rec.localPosition = new Vector3(0, rec.localPosition.y, rec.localPosition.z);
        }

        mFailMagciTowerTitle.SetActive(false);
        mFailStuff.SetActive(true);
        tip.SetActive(true);
        CreateParticle(10001502, mFailTitle);
        scaleChildPanel.Begin(failTf, Vector3.zero, new Vector3(1, 1, 1), 0.5f, 0);
        // NPCs stay paused until a successful revive resumes them.
        SingletonObject<BattleScene>.GetInst().PauseAllNpc(true);
    }

    /// <summary>
    /// Zero id shows nothing. The first call creates a loader on parent and starts it. Later calls
    /// return when the loader is in the None or LoadComplete stage and otherwise load again with
    /// the existing loader, ignoring the new parent.
    /// </summary>
    public void CreateParticle(uint id, GameObject parent)
    {
        particleID = id;
        if (particleID == 0)
            return;
        if (null == effectLoad)
        {
            effectLoad = new CUIEffectLoading(particleID, parent);
            effectLoad.LoadUIEffect();
        }
        else
        {
            if (CUIEffectLoading.EffectType.None == effectLoad.EffectStage ||
                CUIEffectLoading.EffectType.LoadComplete == effectLoad.EffectStage)
            {
                return;
            }

            effectLoad.LoadUIEffect();
        }
    }

    void SetParticleRenderQueue()
    {
        // Lowers each title effect's render queue by 500, so 3000 becomes 2500 and 3100 becomes
        // 2600, keeping their order relative to each other.
        UIEffectRendererQueueManage[] particle = mTitle.GetComponentsInChildren<UIEffectRendererQueueManage>();
        int pmax = particle.Length;
        for (int j = 0; j < pmax; j++)
        {
            particle[j].RendererQueue = 2500 + (particle[j].RendererQueue - 3000);
        }
    }
}
