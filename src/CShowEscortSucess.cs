/*
 * Drives the victory screen shown after a successful escort battle as a small per-frame state
 * machine. InitEscorSucess pauses the NPCs and slides the victory panel in. SetItemShow fills the
 * reward grid, and SetTweenNum primes three TweenResult counters. InitState then arms a 0.3 second
 * delay, after which Update walks mProgress to tweenNum, where the gold, diamond and experience
 * labels count up. A mouse press then lets ClickContinue swap the resource view for the reward
 * item container; the back button leaves all battles, and Release frees the reward components and
 * the particle effect.
 */
using System.Collections.Generic;
using UnityEngine;

[XLua.LuaCallCSharp]
[XLua.Hotfix]
public class CShowEscortSucess : CBattleResultState
{
    /// <summary>
    /// Stages of the result animation, advanced by Update; none leaves Update doing nothing.
    /// </summary>
    enum progress
    {
        none,
        init,
        tweenNum,
        clickContinue,
        showEquip,
    }

    private progress mProgress;
    UITweenControl<TweenPosition> positionChildPanel;
    UITweenControl<TweenScale> scaleChildPanel;

    UIPanel mVictoryUiPanel;
    Timer mTimer = new Timer();
    uint particleID;

    /// <summary>
    /// Counters for the gold, diamond and experience labels, primed by SetTweenNum and stepped each
    /// frame by TweenNumber.
    /// </summary>
    TweenResult goldTween = new TweenResult();
    TweenResult diamTween = new TweenResult();
    TweenResult expTween = new TweenResult();

    public CShowEscortSucess(CPanel mPanel) : base(mPanel, BattleResultMediator.Process.ShowEscortSucess)
    {
        positionChildPanel = new UITweenControl<TweenPosition>();
        scaleChildPanel = new UITweenControl<TweenScale>();
        // A SettleScrollView is added if the grid lacks one, so later uses of mSettleScrollView in
        // EnterState and SetItemShow find a component.
        GameObject itemGrid = mPanel.FindChild("victory/victoryitem/itemgrid");

        mSettleScrollView = itemGrid.GetComponent<SettleScrollView>();
        if (null == mSettleScrollView)
        {
            mSettleScrollView = itemGrid.AddComponent<SettleScrollView>();
        }
        // UICenterOnChild is likewise ensured and enabled so the grid can centre on a child item.
        mCenterScrollView = victoryitemgrid.ElementObj.GetComponent<UICenterOnChild>();
        if (mCenterScrollView == null)
            mCenterScrollView = victoryitemgrid.ElementObj.AddComponent<UICenterOnChild>();

        mCenterScrollView.enabled = true;

        // Kept so ClickContinue can raise its depth above the parent panel and turn off its
        // clipping.
        mVictoryUiPanel = itemGrid.GetComponent<UIPanel>();
    }

    public override void EnterState()
    {
        base.EnterState();
        // Both the scroll view's move callback and a grid reposition recentre the items through
        // ItemOnCenter.
        mSettleScrollView.mMovePanelCallBack = ItemOnCenter;
        victoryitemgrid.CDynamicUIGrid.onReposition = OnGridReposition;
        backBtn_.SetActive(true);
        backBtn_.SetClickDelegate(OnContinueClick);
    }

    public override void LeaveState()
    {
        base.LeaveState();
        // Resetting to none stops Update from running animations or reading clicks once the state
        // is left.
        mProgress = progress.none;
    }

    public override void InitState()
    {
        base.InitState();
        // A 0.3 second pause before counting starts; Update moves to tweenNum once it expires.
        mTimer.SetTimer(0.3f);
        mProgress = progress.init;
    }

    public override void Release()
    {
        base.Release();
        victoryitemgrid.ClearItem();
        for (int i = 0, max = mBattleResultComponent.Count; i < max; i++)
        {
            mBattleResultComponent[i].Release();
        }

        mBattleResultComponent.Clear();
        ReleaceParticle();
    }


    private void OnContinueClick(CButton source)
    {
        SingletonObject<CPlayer>.GetInst().ExitAllBattle();
    }


    private void OnGridReposition()
    {
        ItemOnCenter();
    }

    public void InitEscorSucess()
    {
        // NPCs stay paused while this result screen is up.
        SingletonObject<BattleScene>.GetInst().PauseAllNpc(true);

        failTf.SetActive(false);
        victoryTf.SetActive(true);
        victoryitemTf.SetActive(false);
        victorynoitem.SetActive(false);
        // The item container starts hidden at zero scale; ClickContinue later shows it and tweens
        // the scale up to one.
        victoryitemTf.transform.localScale = Vector3.zero;

        victoryresourceTf.SetActive(true);
        // Placed 1050 units above centre so the position tween below slides it down to the origin
        // over 0.5 seconds.
        victoryTf.transform.localPosition = new Vector3(0.0f, 1050.0f, 0);

        saodang.SetActive(false);
        // Hides the condition and star rows by disabling their grandparent objects.
        conditon1.ElementObj.transform.parent.parent.gameObject.SetActive(false);
        star1.ElementObj.transform.parent.parent.gameObject.SetActive(false);
        mMagciTower.SetActive(true);
        CreateParticle(10001501u, mMagciTower);
        continueBtn_.SetActive(false);
        againBtn_.SetActive(false);
        // 界面动效
        positionChildPanel.Begin(victoryTf, new Vector3(0, 1050.0f, 0), new Vector3(0, 0, 0), 0.5f, 0);
    }

    /// <summary>
    /// Records id as particleID, and zero shows nothing. The first call creates a loader on parent
    /// and starts it. Later calls return when the loader is in the None or LoadComplete stage and
    /// otherwise call LoadUIEffect again on the existing loader, ignoring the new parent.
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

    public void SetItemShow(List<BattleResultMediator.BattleResultItem> awardItem)
    {
        mBattleResultItem = awardItem;
        mBattleResultComponent.Clear();
        victoryitemgrid.ClearItem();

        // Only as many components are built as fit the screen at 200 units per item, plus two: a
        // 1920-wide screen gives 9 + 2 = 11, so a 15-item list builds 11 while mBattleResultItem
        // keeps all 15.
        int count = Screen.width / 200 + 2;
        int max = mBattleResultItem.Count > count ? count : mBattleResultItem.Count;
        for (int i = 0; i < max; i++)
        {
            BattleResultComponent comp = new BattleResultComponent(victoryitemgrid);
            comp.InitBattleResult(mBattleResultItem[i], OnItemfloorClick);
            mBattleResultComponent.Add(comp);
        }

        int itemNum = mBattleResultComponent.Count;
        // With zero or one item there is nothing to scroll, so the view is centred at the origin
        // and disabled.
        if (itemNum <= 1)
        {
            mSettleScrollView.CenterOnFirst(new Vector3(0, 0, 0));
            mSettleScrollView.enabled = false;
        }
        else
        {
            mSettleScrollView.enabled = true;
            int mnum = 0;
            // Shifts the start left by 200 units for each item before the middle one: 4 items give
            // mnum 1 and x -200, and 5 items give mnum 2 and x -400.
            if (itemNum % 2 == 0)
            {
                mnum = itemNum / 2 - 1;
            }
            else
            {
                mnum = (itemNum / 2);
            }
            mSettleScrollView.CenterOnFirst(new Vector3(mnum * -200, 0, 0));
        }
    }

    /// <summary>
    /// mTime is the count-up duration in whole seconds shared by all three counters;
    /// TweenResult.Init turns it into rates.
    /// </summary>
    public void SetTweenNum(uint mTime, uint awardDiam, uint awardGold, uint awardExp)
    {
        diamTween.Init(mTime, awardDiam);
        goldTween.Init(mTime, awardGold);
        expTween.Init(mTime, awardExp);
    }

    void ClickContinue()
    {
        //1.如果当前已经处于容器态，则不进入。
        if (victoryitemTf.activeInHierarchy)
            return;
        // Swaps the resource counters for the reward item container.
        victoryresourceTf.SetActive(false);
        victoryitemTf.SetActive(true);

        // Raised one above the parent panel depth and unclipped so the items draw over the result
        // panel while the container scales in.
        mVictoryUiPanel.depth = mPanel.Depth + 1;
        mVictoryUiPanel.clipping = UIDrawCall.Clipping.None;
        int itemCount = victoryitemgrid.GetList().Count;
        // An empty grid shows the localized no-reward text instead.
        if (0 == itemCount)
        {
            victorynoitem.SetActive(true);
            victorynoitem.Text = CGUITextLoader.GetText(9916011);
        }

        // Repositions the grid before the container scales from zero to full size over 0.5
        // seconds.
        victoryitemgrid.RepositionNow(true);
        scaleChildPanel.Begin(victoryitemTf, Vector3.zero, new Vector3(1, 1, 1), 0.5f, 0);
    }

    void TweenNumber()
    {
        goldTween.UpData();
        diamTween.UpData();
        expTween.UpData();

        // Labels show rounded whole values, so they change only when a counter crosses an integer.
        goldnumber.Text = goldTween.GetCurrentValue().ToString();
        diamondnumber.Text = diamTween.GetCurrentValue().ToString();
        expNumer.Text = expTween.GetCurrentValue().ToString();
    }

    /// <summary>
    /// Jumps every label straight to its target without advancing the counters; Update no longer
    /// calls TweenNumber after leaving tweenNum, so the labels stay there.
    /// </summary>
    void EndTweenNumber()
    {
        diamondnumber.Text = diamTween.GetEndValue().ToString();
        goldnumber.Text = goldTween.GetEndValue().ToString();
        expNumer.Text = expTween.GetEndValue().ToString();
    }

    public override void Update()
    {
        base.Update();
        switch (mProgress)
        {
            case progress.none:
                break;
            case progress.init:
                // After the 0.3 second delay, counting gets 5.1 seconds.
                if (mTimer.IsExpired())
                {
                    mProgress = progress.tweenNum;
                    mTimer.SetTimer(5.1f);
                }

                break;
            case progress.tweenNum:
                TweenNumber();

                // On timeout the labels keep whatever TweenNumber last wrote, while a click snaps
                // them to the final values.
                if (mTimer.IsExpired())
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
                // GetKeyDown is true only on the frame the button goes down, so the click that
                // ended counting cannot also open the item container; a second press is needed.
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

    /// <summary>
    /// Counts from zero toward a target at a rate that drops every second, so the number moves fast
    /// at first and slows near the end.
    /// </summary>
    [XLua.LuaCallCSharp]
    [XLua.Hotfix]
    public class TweenResult
    {
        float mSpeed1;
        float mSpeed2;
        float mFactor;
        uint curValue;
        uint endValue;
        uint addValue;
        float mTime;
        Timer mTimer = new Timer();

        /// <summary>
        /// sumTime is 1 + 2 + ... + time, and the rate starts at time multiples of mSpeed2 and
        /// drops one multiple each second, so the amounts add up to the award. For example, time 5
        /// and award 300 give sumTime 15, mSpeed2 20 and rates of 100, 80, 60, 40 and 20 per
        /// second, totalling 300. A non-zero beginnum starts mFactor there and spreads only award
        /// minus beginnum.
        /// </summary>
        public void Init(uint time, uint award, uint beginnum = 0)
        {
            mTimer.Release();
            mTime = time;
            int sumTime = 0;
            for (int i = 1; i <= time; i++)
            {
                sumTime += i;
            }

            if (beginnum != 0)
            {
                mSpeed2 = (float) (award - beginnum) / sumTime;
                mSpeed1 = mSpeed2 * mTime;
            }
            else
            {
                mSpeed2 = (float) award / sumTime;
                mSpeed1 = mSpeed2 * mTime;
            }

            curValue = 0;
            mFactor = beginnum;
            addValue = 0;
            endValue = award;
        }

        public void UpData()
        {
            // Once the target is reached the value is clamped to endValue, since rounding in the
            // previous call may have passed it.
            if (curValue >= endValue)
            {
                curValue = endValue;
                addValue = 0;
                return;
            }

            // The first call starts a one second timer; each expiry lowers mTime by one and
            // mSpeed1 by one mSpeed2, stepping the rate down.
            if (!mTimer.IsStart())
            {
                mTimer.SetTimer(1.0f);
            }
            else if (mTimer.IsExpired(true))
            {
                mTime -= 1.0f;
                mSpeed1 = mSpeed2 * mTime;
            }

            // The frame's increment is elapsed time times the current rate; when that is not
            // positive, as once mTime reaches zero, one unit is added instead so the count still
            // reaches its target.
            var time = TimerEx.DeltaTime * mSpeed1;
            mFactor = mFactor + (time <= 0 ? 1 : time);
            // mFactor keeps the fractional progress; curValue is its rounded value and addValue is
            // how much that rose this frame.
            int mTemp = Mathf.RoundToInt(mFactor);
            addValue = (uint) (mTemp - curValue);
            curValue = (uint) mTemp;
        }

        public bool IsComplect()
        {
            return curValue >= endValue ? true : false;
        }

        public uint GetEndValue()
        {
            return endValue;
        }

        public uint GetCurrentValue()
        {
            return curValue;
        }

        public uint GetAddValue()
        {
            return addValue;
        }
    }
}
