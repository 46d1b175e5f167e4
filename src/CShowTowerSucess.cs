/*
 * Drives the tower-victory screen of the battle result panel as a frame-driven state machine.
 * InitTowerSucess and the Set methods fill in levels, reward tweens and item cards, and InitState
 * arms a 0.3 s delay. Update then moves the progress field through init, tweenNum, clickContinue
 * and showEquip. While counting, it ticks the three reward tweens and walks the pre-battle level
 * and experience forward. A mouse click skips the count, and a further click swaps the resource
 * view for the scaled-in item grid. LeaveState resets the progress so nothing runs until InitState
 * sets it to init again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CShowTowerSucess : CBattleResultState
{

    /// <summary>
    /// Stages run in declared order; showEquip and none do nothing in Update.
    /// </summary>
    enum progress
    {
        none,
        init,
        tweenNum,
        clickContinue,
        showEquip,
    }

    private progress mProgress = progress.none;
    /// <summary>
    /// The scroll view and centering components are reused if present, otherwise added, so repeated
    /// construction on the same panel does not stack duplicates.
    /// </summary>
    public CShowTowerSucess(CPanel mPanel): base(mPanel, BattleResultMediator.Process.ShowTowerSucess)
    {
        GameObject tmParent = mPanel.FindChild("victory/victoryitem/itemgrid");
        mSettleScrollView = tmParent.GetComponent<SettleScrollView>();
        if (null == mSettleScrollView)
        {
            mSettleScrollView = tmParent.AddComponent<SettleScrollView>();
        }
        //添加居中脚本
        mCenterScrollView = victoryitemgrid.ElementObj.GetComponent<UICenterOnChild>();
        if (mCenterScrollView == null)
        {
            mCenterScrollView = victoryitemgrid.ElementObj.AddComponent<UICenterOnChild>();
        }
        mCenterScrollView.enabled = true;
        mVictoryUiPanel = tmParent.GetComponent<UIPanel>();
    }
    public override void EnterState()
    {
        base.EnterState();
        // Both the scroll view's move callback and the grid's reposition callback recenter the
        // item row.
        mSettleScrollView.mMovePanelCallBack = ItemOnCenter;
        victoryitemgrid.CDynamicUIGrid.onReposition = OnGridReposition;
        continueBtn_.SetClickDelegate(OnContinueClick);
        
    }

    public override void LeaveState()
    {
        base.LeaveState();
        mProgress = progress.none;
    }
    public override void InitState()
    {
        base.InitState();
        mTimer.SetTimer(0.3f);
        continueBtn_.SetActive(true);
        againBtn_.SetActive(true);
        backBtn_.SetActive(false);
        mMagciTower.SetActive(false);
        // Relabels the continue button's second child with the localized key before showing the
        // result.
        continueBtn_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "fanhuizhucheng";
        continueBtn_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();

        // Setting init here is what lets Update start; before this, progress is none and Update
        // ignores input.
        mProgress = progress.init;
    }

    public override void Release()
    {
        base.Release();
        victoryitemgrid.ClearItem();
        // Cached count; components are released before the list is cleared.
        for (int nLoop = 0, max = mBattleResultComponent.Count; nLoop < max; nLoop++)
        {
            mBattleResultComponent[nLoop].Release();
        }
        mBattleResultComponent.Clear();
    }

    void OnContinueClick(CButton source)
    {
        // Continue leaves every battle instead of advancing this screen.
        SingletonObject<CPlayer>.GetInst().ExitAllBattle();
    }

    void OnGridReposition()
    {
        ItemOnCenter();
    }

    /// <summary>
    /// All three tweens share one duration and start from zero.
    /// </summary>
    public void SetTweenNum(UInt32 mTime, UInt32 awardDiam, UInt32 awardGold, UInt32 awardExp)
    {
        diamTween.Init(mTime, awardDiam,0);
        goldTween.Init(mTime, awardGold,0);
        expTween.Init(mTime, awardExp,0);
    }
    /// <summary>
    /// 战斗后的等级
    /// </summary>
    public void SetLaterBattle(UInt32 levelAfterBattle,UInt32 expAfterBattle)
    {
        mLevelAfterBattle = levelAfterBattle;
        mExpAfterBattle = expAfterBattle;
    }
    /// <summary>
    /// Replaces any earlier cards, then builds at most Screen.width / 200 + 2 of them, e.g. 1280 px
    /// wide gives 6 + 2 = 8 cards even if more items were awarded.
    /// </summary>
    public void SetItemShow(List<BattleResultMediator.BattleResultItem> awardItem)
    {
        mBattleResultItem = awardItem;
        mBattleResultComponent.Clear();
        victoryitemgrid.ClearItem();
        //往下做一个item
        int nMask = Screen.width / 200 + 2;
        int nMaxCount = mBattleResultItem.Count > nMask ? nMask : mBattleResultItem.Count;
        for (int nLoop = 0; nLoop < nMaxCount; nLoop++)
        {
            BattleResultComponent tComponent = new BattleResultComponent(victoryitemgrid);
            tComponent.InitBattleResult(mBattleResultItem[nLoop], OnItemfloorClick);
            mBattleResultComponent.Add(tComponent);
        }
        int nItemCount = mBattleResultComponent.Count;
        // With zero or one card there is nothing to scroll, so the view is pinned at the origin
        // and disabled.
        if (nItemCount <= 1)
        {
            mSettleScrollView.CenterOnFirst(new Vector3(0, 0, 0));
            mSettleScrollView.enabled = false;
        }
        else
        {
            mSettleScrollView.enabled = true;
            int nCenterItemNum = 0;
            // Picks the middle card, the left one of the middle pair when even: 4 cards give index
            // 1, 5 cards give index 2; the view then shifts by -200 per card, so 4 cards start at
            // x = -200.
            if (nItemCount % 2 == 0)
            {
                nCenterItemNum = (nItemCount / 2) - 1;
            }
            else
            {
                nCenterItemNum = (nItemCount / 2) ;
            }
            mSettleScrollView.CenterOnFirst(new Vector3(nCenterItemNum * -200, 0, 0));
        }
    }

    /// <summary>
    /// Records the starting level and experience that TweenNumber later advances, and freezes all
    /// NPCs behind the panel.
    /// </summary>
    public void InitTowerSucess(uint levelBeforeBattle,uint expBeforeBattle)
    {
        mLevelBeforeBattle = levelBeforeBattle;
        mExpBeforeBattle = expBeforeBattle;
        SingletonObject<BattleScene>.GetInst().PauseAllNpc(true);

        failTf.SetActive(false);
        victoryTf.SetActive(true);
        victoryitemTf.SetActive(false);
        victorynoitem.SetActive(false);
        // Item view starts at zero scale so ClickContinue can grow it to full size.
        victoryitemTf.transform.localScale = Vector3.zero;
        victoryresourceTf.SetActive(true);
        
        victoryTf.transform.localPosition = new Vector3(0, 1050, 0);

        diamondnumber.Text = "0";
        goldnumber.Text = "0";
        expNumer.Text = "0";
        star1.SetActive(false);
        star2.SetActive(false);
        star3.SetActive(false);

        // Slides the victory block from y = 1050 down to 0 over 0.5 s.
        positionChildPanel.Begin(victoryTf,
                                 new Vector3(0.0f, 1050.0f, 0.0f),
                                 new Vector3(0.0f, 0.0f, 0.0f), 0.5f,0.0f, AnimationCurveTool.CurveBaseType.AddCurve,UITweener.Method.EaseInOut, UITweener.Style.Once, 0, null);
    }
    void TweenNumber()
    {
        goldTween.UpData();
        diamTween.UpData();
        expTween.UpData();
        goldnumber.Text = goldTween.GetCurrentValue().ToString();
        diamondnumber.Text = diamTween.GetCurrentValue().ToString();
        // Looks up the level-up row for the level being counted, which changes as levels are
        // gained below.
        CLevelUpLoader rAttr = SingletonObject<CStaticDownload<CLevelUpLoader>>.GetInst().GetStaticInfo(mLevelBeforeBattle);
        // Accumulates each frame's tween increment; when the total reaches the row's required
        // experience, experience resets to zero and the level goes up by one.
        mExpBeforeBattle += expTween.GetAddValue();
        uint neededExp = 0;
        if (rAttr != null)
        {
            neededExp = rAttr.GetExp();
        }
        // A missing row or a zero requirement means no level-up is counted.
        if (neededExp != 0 && mExpBeforeBattle >= neededExp)
        {
            mExpBeforeBattle = 0;
            if (rAttr.GetExp() > 0)
            {
               mLevelBeforeBattle += 1;
            }
        }
        expNumer.Text = expTween.GetCurrentValue().ToString();
    }

    /// <summary>
    /// Snaps the gold and diamond labels to their final values when the count is skipped.
    /// </summary>
    void EndTweenNumber()
    {
        diamondnumber.Text = diamTween.GetEndValue().ToString();
        goldnumber.Text = goldTween.GetEndValue().ToString();
        CLevelUpLoader rAttr = SingletonObject<CStaticDownload<CLevelUpLoader>>.GetInst().GetStaticInfo(mLevelAfterBattle);
        // The experience label is only snapped when the post-battle level has a level-up row.
        if (rAttr != null)
        {
            expNumer.Text = expTween.GetEndValue().ToString();
        }
    }
    void ClickContinue()
    {
        // Guards against running twice once the item view is already showing.
        if (victoryitemTf.activeInHierarchy)
        {
            return;
        }
        victoryresourceTf.SetActive(false);
        victoryitemTf.SetActive(true);

        // Lifts the item panel one above the result panel and turns off clipping so scaled cards
        // are not cut.
        mVictoryUiPanel.depth = mPanel.Depth + 1;
        mVictoryUiPanel.clipping = UIDrawCall.Clipping.None;
        int count = victoryitemgrid.GetList().Count;
        // An empty grid shows a localized "no items" text instead.
        if (count == 0)
        {
            victorynoitem.SetActive(true);
            victorynoitem.Text = CGUITextLoader.GetText(9916011);
        }
        victoryitemgrid.RepositionNow(true);
        scaleChildPanel.Begin(victoryitemTf,
                              new Vector3(0.0f, 0.0f, 0.0f),
                              new Vector3(1.0f, 1.0f, 1.0f), 0.5f, 0.0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.EaseInOut, UITweener.Style.Once, 0, null);
    }
    private UInt32 mLevelBeforeBattle = 0;
    private UInt32 mExpBeforeBattle = 0;
    private UInt32 mLevelAfterBattle = 0;
    private UInt32 mExpAfterBattle = 0;
    UITweenControl<TweenPosition> positionChildPanel = new UITweenControl<TweenPosition>();
    UITweenControl<TweenScale> scaleChildPanel = new UITweenControl<TweenScale>();
    UIPanel mVictoryUiPanel = null;
    Timer mTimer = new Timer();
    CShowPveSucess.TweenResult goldTween = new CShowPveSucess.TweenResult();
    CShowPveSucess.TweenResult diamTween = new CShowPveSucess.TweenResult();
    CShowPveSucess.TweenResult expTween = new CShowPveSucess.TweenResult();
    public override void Update()
    {
        base.Update();
        switch (mProgress)
        {
            case progress.none:
                break;
            // Waits out the 0.3 s delay set in InitState, then allows up to 5.1 s of counting.
            case progress.init:
                if (mTimer.IsExpired(false))
                {
                    mProgress = progress.tweenNum;
                    mTimer.SetTimer(5.1f);
                }
                break;
            case progress.tweenNum:
                TweenNumber();
                if (mTimer.IsExpired(false))
                {
                    mProgress = progress.clickContinue;
                }
                else if (Input.GetKeyDown(KeyCode.Mouse0))
                {
                    mProgress = progress.clickContinue;
                    EndTweenNumber();
                }
                break;
            case progress.clickContinue:
                // Requires a separate click, on a later frame, from the one that ended the count.
                if (Input.GetKeyDown(KeyCode.Mouse0))
                {
                    mProgress = progress.showEquip;
                    ClickContinue();
                }
                break;
            case progress.showEquip:
                break;
        }
    }
}
