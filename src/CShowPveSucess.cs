/*
 * Drives two battle-result screens built on CBattleResultState: a PVE victory sequence and a tower
 * failure panel. CShowPveSucess is a frame-driven state machine. InitState sets progress to init,
 * and each Update then advances through a panel shake, one star reveal per timer tick, and a
 * counted-up display of diamond, gold and experience via three TweenResult instances. A click then
 * swaps the resource view for the reward-item grid. InitPveSucess, SetItemShow, SetTweenNum and
 * SetLaterBattle fill the fields Update reads, and a single Timer paces every phase.
 * CShowTowerFaild lays out the failure panel once in InitTowerFaild, offering exit alone or exit
 * plus revive, and pauses triggers and NPCs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗结算状态
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CShowPveSucess:CBattleResultState
{
    /// <summary>
    /// Phases of the victory sequence in the order Update moves through them; none means idle, and
    /// LeaveState returns to it so Update stops animating.
    /// </summary>
    enum progress
    {
        none,
        init,
        showStar,
        tweenNum,
        clickContinue,
        showEquip,
    }

    /// <summary>
    /// Counts a value up from zero to a target over a whole number of seconds, fastest in the first
    /// second and slowing by a fixed step each later second. Init sets the plan, UpData advances it
    /// once per frame, and the getters expose the running value, the target and the gain made by
    /// the latest UpData call.
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class TweenResult
    {
        /// <summary>
        /// mSpeed1 is the current per-second rate and mSpeed2 the step it drops by each second;
        /// mFactor is the unrounded running total that curValue rounds.
        /// </summary>
        float mSpeed1 = 0.0f;
        float mSpeed2 = 0.0f;
        float mFactor = 0.0f;
        uint curValue = 0;
        uint endValue = 0;
        uint addValue = 0;
        /// <summary>
        /// Seconds left in the count; UpData lowers it by one on each expiry of mTimer and rescales
        /// mSpeed1 from it.
        /// </summary>
        float mTime = 0.0f;
        Timer mTimer = new Timer();
        public TweenResult()
        {
        }

        /// <summary>
        /// Plans rates so the per-second gains fall as time, time-1, ... 1 multiples of mSpeed2,
        /// which together sum to award. Example: time 3 and award 600 give sum 6, mSpeed2 100 and
        /// mSpeed1 300, so roughly 300, 200 and then 100 are added over the three seconds. A
        /// nonzero beginnum spreads only award minus beginnum and starts mFactor at beginnum, while
        /// curValue still starts at 0, so the first UpData jumps to about beginnum.
        /// </summary>
        public void Init(uint time, uint award,uint beginnum = 0)
        {
            // Releases the per-second timer before the new plan is set, ahead of the IsStart check
            // in UpData.
            mTimer.Release();
            mTime = time;   //持续时间
            int sum = 0;
            // Builds the triangular number 1 + 2 + ... + time, e.g. 6 for time 3, which divides
            // the award into per-second shares.
            for (int i = 1; i <= time; ++i)
            {
                sum = sum + i;
            }
            if (beginnum != 0)
            {
                mSpeed2 = (float)(award - beginnum) / sum;
                mSpeed1 = mSpeed2 * mTime;
            }
            else
            {
                mSpeed2 = (float)award / sum;
                mSpeed1 = mSpeed2 * mTime;
            }
            curValue = 0;
            mFactor = beginnum;
            addValue = 0;
            endValue = award;
        }

        public void UpData()
        {
            // Once the target is reached or passed, curValue is clamped to endValue and addValue
            // cleared, so a value that overshot in the previous call is corrected here and later
            // calls add nothing.
            if (curValue >= endValue)
            {
                curValue = endValue;
                addValue = 0;
                return;
            }
            else
            {
                // The first call after Init starts a one-second timer; afterwards each expiry
                // lowers the remaining seconds and the rate, which makes the count decelerate.
                if (mTimer.IsStart() == false)
                {
                    mTimer.SetTimer(1);
                }
                else if (mTimer.IsExpired(true) == true)
                {
                    mTime = mTime - 1;
                    mSpeed1 = mSpeed2 * mTime;
                }

                // Scales the per-second rate by the frame time; when the rate has fallen to zero
                // or below, once the remaining seconds are used up, each frame adds 1 instead, so
                // the count still reaches endValue.
                float addFactor = TimerEx.DeltaTime * mSpeed1;
                mFactor = mFactor + (addFactor <= 0 ? 1 : addFactor);
                int value = Mathf.RoundToInt(mFactor);
                // addValue is the rounded gain since the last call; TweenNumber adds the
                // experience tween's gain to the tracked pre-battle experience.
                addValue = ((uint)(value - (int)curValue));
                curValue = (uint)value;
            }

        }

        /// <summary>
        /// True once curValue has reached endValue; with an endValue of 0 this holds immediately.
        /// </summary>
        public bool IsComplect()
        {
            if (curValue >= endValue)
            {
                return true;
            }

            return false;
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



	/// <summary>
	/// Creates the three tween controllers used for stars and panels. It makes sure the grid under
	/// victory/victoryitem/itemgrid carries a SettleScrollView and that victoryitemgrid carries a
	/// UICenterOnChild, adding either when absent. The grid's UIPanel is kept so ClickContinue can
	/// raise its depth and drop clipping.
	/// </summary>
	public CShowPveSucess(CPanel mCpanel):base(mCpanel,BattleResultMediator.Process.ShowPveSucess)
	{
        this.positionChildPanel = new UITweenControl<TweenPosition>();
        this.scaleChildPanel = new UITweenControl<TweenScale>();
        this.rotateChildPanel = new UITweenControl<TweenRotation>();
        GameObject gridSc = mPanel.FindChild("victory/victoryitem/itemgrid");
        mSettleScrollView = gridSc.GetComponent<SettleScrollView>();
        if (null == mSettleScrollView)
        {
            mSettleScrollView = gridSc.AddComponent<SettleScrollView>();
        }

        mCenterScrollView = victoryitemgrid.ElementObj.GetComponent<UICenterOnChild>();
        // Compared as UnityEngine.Object so Unity's overloaded equality treats a destroyed
        // component as null.
        if((UnityEngine.Object)mCenterScrollView == (UnityEngine.Object)null)
        {
            mCenterScrollView = victoryitemgrid.ElementObj.AddComponent<UICenterOnChild>();
        }
        mCenterScrollView.enabled = true;
        mVictoryUiPanel = gridSc.GetComponent<UIPanel>();

    }

    /// <summary>
    /// Hooks the scroll-view move callback, the grid reposition callback and the two button
    /// handlers each time the state is entered.
    /// </summary>
    public override void EnterState()
    {
        base.EnterState();
        mSettleScrollView.mMovePanelCallBack = ItemOnCenter;
        victoryitemgrid.CDynamicUIGrid.onReposition =OnGridReposition;
        continueBtn_.SetClickDelegate(OnContinueClick);
        againBtn_.SetClickDelegate(OnAgainClick);
    }

    /// <summary>
    /// Pairs the continue button's object with its click handler; OnPveFinished passes this pair to
    /// the battle guide.
    /// </summary>
    public KeyValuePair<UnityEngine.GameObject, ClickDelegate> GetKeyValue()
    {
        return new KeyValuePair<UnityEngine.GameObject, ClickDelegate>(continueBtn_.ElementObj, OnContinueClick);
    }


    public override void LeaveState()
    {
        base.LeaveState();
        mProgress = progress.none;
    }

    /// <summary>
    /// Resets the sequence: it reads the star count, starts the 0.6 second init delay, labels the
    /// continue button by battle kind and fills up to three condition rows. It sets progress to
    /// init last, so Update starts the sequence only after all of this is in place.
    /// </summary>
    public override void InitState()
	{
        base.InitState();

        //通关奖励显示
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        mBattlePVEType = player.CurrentBattleStar;
        // saodang is shown only for results of three or more stars.
        if (mBattlePVEType >= 3)
        {
            saodang.SetActive(true);
        }
        else
        {
            saodang.SetActive(false);
        }
        mTweenStar = 0;
        // This delay is what the init phase in Update waits on before shaking the panel.
        mTimer.SetTimer(0.6f);

        continueBtn_.SetActive(true);
        againBtn_.SetActive(true);

        mMagciTower.SetActive(false);
        // Quest battles get the fanhuizhucheng label key and other battles xuanzeguanqia; Localize
        // is called after changing the key to refresh the text.
        if (player.IsQuestBattle())
        {
            continueBtn_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "fanhuizhucheng";
            continueBtn_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
        }
        else
        {
            continueBtn_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "xuanzeguanqia";
            continueBtn_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
        }
        
        conditon1.ElementObj.transform.parent.parent.gameObject.SetActive(true);
        star1.ElementObj.transform.parent.parent.gameObject.SetActive(true);

        int index = 0;
        string conditionText = string.Empty;
        // Each condition entry's key picks a text template, with the per-key number taken from
        // CurrentBattleNum, and its position picks which of the three rows it fills. item.Value
        // shows or hides that row's conditonsp object. Entries after the third are read but not
        // displayed.
        foreach (var item in SingletonObject<CPlayer>.GetInst().CurrentBattleCondition)
        {
            switch (item.Key)
            {
                case 1://回合限制
                    conditionText = CGUITextLoader.GetText(9970015);
                    break;
                case 2://存活回合数
                    conditionText = CGUITextLoader.GetTextS(9970016, SingletonObject<CPlayer>.GetInst().CurrentBattleNum[item.Key]);
                    break;
                case 3://化身数限制
                    conditionText = CGUITextLoader.GetTextS(9970017, SingletonObject<CPlayer>.GetInst().CurrentBattleNum[item.Key]);
                    break;
                default:
                    break;
            }

            switch (index)
            {
                case 0:
                    if (item.Value)
                    {
                        conditonsp1.SetActive(true);
                    }
                    else
                    {
                        conditonsp1.SetActive(false);
                    }
                    conditon1.Text = conditionText;
                    break;
                case 1:
                    if (item.Value)
                    {
                        conditonsp2.SetActive(true);
                    }
                    else
                    {
                        conditonsp2.SetActive(false);
                    }
                    conditon2.Text = conditionText;
                    break;
                case 2:
                    if (item.Value)
                    {
                        conditonsp3.SetActive(true);
                    }
                    else
                    {
                        conditonsp3.SetActive(false);
                    }
                    conditon3.Text = conditionText;
                    break;
                default:
                    break;
            }
            
            ++index;
        }

        mProgress = progress.init;
    }

    /// <summary>
    /// Clears the item grid, releases every BattleResultComponent built by SetItemShow, then
    /// releases the loaded particle with the Memory destroy type.
    /// </summary>
    public override void Release()
    {
        base.Release();
        victoryitemgrid.ClearItem();
        for (int i = 0, count = mBattleResultComponent.Count; i < count; ++i)
        {
            mBattleResultComponent[i].Release();
        }

        mBattleResultComponent.Clear();
        ReleaceParticle(eObjectDestroyType.Memory);
    }

    /// <summary>
    /// In a world-boss battle, opens the boss check panel with the previous boss info and then
    /// clears m_bBattleBoss, so the next press leaves normally; otherwise exits all battles.
    /// </summary>
    void OnContinueClick(CButton source)
    {
        if (SingletonObject<WorldBossManager>.GetInst().m_bBattleBoss == true)
        {
            SingletonObject<WorldBossCheckMediator>.GetInst().Open();
            SingletonObject<WorldBossCheckMediator>.GetInst().SetBossInfo(SingletonObject<WorldBossManager>.GetInst().m_stbfPreBossinfo);
            SingletonObject<WorldBossCheckMediator>.GetInst().InitResource(SingletonObject<WorldBossEmergeMediator>.GetInst().m_bIsS);
            SingletonObject<WorldBossCheckMediator>.GetInst().InitComponent();
            SingletonObject<WorldBossCheckMediator>.GetInst().SetModel(false);
            SingletonObject<WorldBossCheckMediator>.GetInst().Init(false);
            SingletonObject<WorldBossManager>.GetInst().m_bBattleBoss = false;
        }
        else
        {
            SingletonObject<CPlayer>.GetInst().ExitAllBattle();
        }
    }

    void OnAgainClick(CButton source)
    {
        SingletonObject<CPlayer>.GetInst().PlayAgain();
    }

    /// <summary>
    /// Same branching as OnContinueClick: the world-boss check panel when m_bBattleBoss is set,
    /// otherwise leaving all battles.
    /// </summary>
    void OnBackClick(CButton source)
    {
        if (SingletonObject<WorldBossManager>.GetInst().m_bBattleBoss == true)
        {
            SingletonObject<WorldBossCheckMediator>.GetInst().Open();
            SingletonObject<WorldBossCheckMediator>.GetInst().SetBossInfo(SingletonObject<WorldBossManager>.GetInst().m_stbfPreBossinfo);
            SingletonObject<WorldBossCheckMediator>.GetInst().InitResource(SingletonObject<WorldBossEmergeMediator>.GetInst().m_bIsS);
            SingletonObject<WorldBossCheckMediator>.GetInst().InitComponent();
            SingletonObject<WorldBossCheckMediator>.GetInst().SetModel(false);
            SingletonObject<WorldBossCheckMediator>.GetInst().Init(false);
            SingletonObject<WorldBossManager>.GetInst().m_bBattleBoss = false;
        }
        else
        {
            SingletonObject<CPlayer>.GetInst().ExitAllBattle();
        }
    }

  
    /// <summary>
    /// Keeps the centred item in place whenever the grid re-lays out its children.
    /// </summary>
    void OnGridReposition()
    {
        this.ItemOnCenter();
    }

    /// <summary>
    /// Prepares the victory layout before the sequence runs. It stores the pre-battle level and
    /// experience for TweenNumber, zeroes the three counters, and hides the item panel at zero
    /// scale so ClickContinue can scale it in.
    /// </summary>
    public void InitPveSucess(uint levelBeforeBattle,uint expBeforeBattle)
    {
        mLevelBeforeBattle = levelBeforeBattle;
        mExpBeforeBattle = expBeforeBattle;

        failTf.SetActive(false);
        victoryTf.SetActive(true);

        victoryitemTf.SetActive(false);
        victoryitemTf.transform.localScale = Vector3.zero;
        victoryresourceTf.SetActive(true);
        victorynoitem.SetActive(false);
        
        // The victory panel starts 1050 units up, and the position tween at the end of this method
        // slides it to its origin.
        victoryTf.transform.localPosition = 1050 * Vector3.up;

        backBtn_.SetActive(false);

        diamondnumber.Text = "0";
        goldnumber.Text = "0";
        expNumer.Text = "0";
        // Each star starts hidden, 30 units up and at double size; TweenStar later shows it and
        // tweens it to its slot at normal size. The star's parent slot stays visible.
        Transform star = star1.ElementObj.transform;
        if (star != null)
        {
            star.localPosition = 30 * Vector3.up;
            star.localScale = new Vector3(2, 2, 0);
            
            star.gameObject.SetActive(false);
            star.transform.parent.gameObject.SetActive(true);
        }
        star = star2.ElementObj.transform;
        if (star != null)
        {
            star.localPosition = 30 * Vector3.up;
            star.localScale = new Vector3(2, 2, 0);
           
            star.gameObject.SetActive(false);
            star.transform.parent.gameObject.SetActive(true);
        }
        star = star3.ElementObj.transform;
        if (star != null)
        {
            star.localPosition = 30 * Vector3.up;
            star.localScale = new Vector3(2, 2, 0);

            star.gameObject.SetActive(false);
            star.transform.parent.gameObject.SetActive(true);
        }
        CreateParticle(10001501, mTitle);//胜利
        positionChildPanel.Begin(victoryTf, 1050 * Vector3.up, 0 * Vector3.up);
    }

    /// <summary>
    /// Runs when the item panel finishes scaling in. If the first-chapter guide should start, it
    /// points the guide at the continue button, then sets the guide step to 0 and its type to
    /// Finish.
    /// </summary>
    void OnPveFinished()
    {
        //检查新手引导
        if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstChapter))
        {
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(GetKeyValue(), SingletonObject<BattleResultMediator>.GetInst(), false, false, 1);

            SingletonObject<BattleGuideManager>.GetInst().CurStep = 0;
            SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType = eGuideType.Finish;
        }
    }

    /// <summary>
    /// An id of 0 loads nothing. The first call creates and starts a loader for the given id and
    /// parent. Later calls keep that loader, so a new id is stored in particleID but not passed to
    /// it, and loading restarts only when the loader is neither idle nor complete.
    /// </summary>
    public void CreateParticle(uint id,GameObject parent)
    {
        particleID = id;
        if (particleID == 0)
        {
            return;
        }
        if(effectLoad == null)
        {
            effectLoad = new CUIEffectLoading(particleID,parent);
            effectLoad.LoadUIEffect();
        }
        else
        {
            if(CUIEffectLoading.EffectType.None == effectLoad.EffectStage 
                || CUIEffectLoading.EffectType.LoadComplete == effectLoad.EffectStage)//如果没有特效或者特效加载完成
            {
                return ;
            }
            else
            {
                effectLoad.LoadUIEffect();
            }
        }

    }

    /// <summary>
    /// 重置粒子系统的renderqueue，这里在战斗中修改，在战斗外恢复
    /// </summary>
    void SetParticleRenderQueue()
    {
        UIEffectRendererQueueManage[] rendererQueues = mTitle.GetComponentsInChildren<UIEffectRendererQueueManage>();
        for (int i = 0, count = rendererQueues.Length; i < count; ++i)
        {
            // Moves each queue from a 3000-based range to a 2500-based one, e.g. 3010 becomes
            // 2510. The shift is relative, so each call lowers the queues by another 500; Update
            // calls it at the end of each init phase.
            rendererQueues[i].RendererQueue = 2500 + (rendererQueues[i].RendererQueue - 3000);
        }
    }

    /// <summary>
    /// Builds result components for at most Screen.width / 200 + 2 items, e.g. 8 on a
    /// 1280-pixel-wide screen; later items stay in mBattleResultItem but are not shown.
    /// </summary>
    public void SetItemShow(List<BattleResultMediator.BattleResultItem> awardItem)
    {
        mBattleResultItem = awardItem;
        mBattleResultComponent.Clear();
        victoryitemgrid.ClearItem();

        int maxItemNum = (Screen.width/ 200)+2;
        for (int i = 0, count =mBattleResultItem.Count > maxItemNum ? maxItemNum : mBattleResultItem.Count;
            i < count; ++i)
        {
            var com = new BattleResultComponent(victoryitemgrid);
            com.InitBattleResult(mBattleResultItem[i], OnItemfloorClick);
            mBattleResultComponent.Add(com);
        }
        int index = mBattleResultComponent.Count;
        // With one item or none, the grid is centred at the origin and scrolling is turned off.
        if (index <= 1)
        {
            mSettleScrollView.CenterOnFirst(new Vector3(0, 0, 0));
            mSettleScrollView.enabled = false;
        }
        else
        {
            mSettleScrollView.enabled = true;
            int i = 0;
            // Picks the middle item, or the left of the two middles for an even count, and offsets
            // by 200 units per item: 4 items give index 1 and x = -200, 5 items give index 2 and x
            // = -400.
            if (index % 2 == 0)//物品数量为偶数
            {
                i = index / 2 - 1;
            }
            else
            {
                i = index / 2;
            }
            mSettleScrollView.CenterOnFirst(new Vector3(i * - 200, 0, 0));
        }
    }

    /// <summary>
    /// All three counters share one duration in seconds and count up from zero.
    /// </summary>
    public void SetTweenNum(uint mTime,uint awardDiam,uint awardGold,uint awardExp)
    {
        diamTween.Init(mTime, awardDiam);
        goldTween.Init(mTime, awardGold);
        expTween.Init(mTime, awardExp);
    }

    /// <summary>
    /// Of these two values, only the after-battle level is read, by EndTweenNumber to look up level
    /// data.
    /// </summary>
    public void SetLaterBattle(uint levelAfterBattle, uint expAfterBattle)
    {
        mLevelAfterBattle = levelAfterBattle;
        mExpAfterBattle = expAfterBattle;
    }

    /// <summary>
    /// Shows star 0, 1 or 2 and, over 0.3 seconds, moves it to its slot origin, scales it to 1 and
    /// spins it from 180 degrees to 0; any other index does nothing.
    /// </summary>
    void TweenStar(int index)
    {
        Transform star = null;
        switch (index)
        {
            case 0:
                star1.SetActive(true);
                star = star1.ElementObj.transform;
                break;
            case 1:
                star2.SetActive(true);
                star = star2.ElementObj.transform;
                break;
            case 2:
                star3.SetActive(true);
                star = star3.ElementObj.transform;
                break;
            default:
                return;
        }

        positionChildPanel.Begin(star.gameObject, star.localPosition, 0 * Vector3.one, 0.3f);
        scaleChildPanel.Begin(star.gameObject, star.localScale, 1 * Vector3.one, 0.3f);
        rotateChildPanel.Begin(star.gameObject, Quaternion.Euler(new Vector3(0, 0, 180)), Quaternion.Euler(new Vector3(0, 0, 0)), 0.3f);
    }

   

    /// <summary>
    /// Advances all three counters by one frame and shows their running values. The frame's
    /// experience gain is added to mExpBeforeBattle and checked against the level table's
    /// experience for mLevelBeforeBattle. For example, level 5 needing 100, holding 90 and gaining
    /// 15 gives 105, so experience resets to 0 and the level becomes 6, with the 5 above the
    /// threshold not carried over.
    /// </summary>
    void TweenNumber()
    {
        goldTween.UpData();
        diamTween.UpData();
        expTween.UpData();
        goldnumber.Text = goldTween.GetCurrentValue().ToString();
        diamondnumber.Text = diamTween.GetCurrentValue().ToString();
        CLevelUpLoader levelUp = SingletonObject<CStaticDownload<CLevelUpLoader>>.GetInst().GetStaticInfo(mLevelBeforeBattle);
        mExpBeforeBattle += expTween.GetAddValue();
        uint maxExp = levelUp.GetExp();
        if(mExpBeforeBattle >= maxExp)
        {
            mExpBeforeBattle = 0;
            if(levelUp.GetExp() > 0)
            {
                mLevelBeforeBattle += 1;
            }
        }
        expNumer.Text = expTween.GetCurrentValue().ToString();

    }


    /// <summary>
    /// Used when a click skips the count: diamond and gold jump to their targets, and experience
    /// jumps to its target only when level data exists for mLevelAfterBattle.
    /// </summary>
    void EndTweenNumber()
    {
        diamondnumber.Text = diamTween.GetEndValue().ToString();
        goldnumber.Text = goldTween.GetEndValue().ToString();

        CLevelUpLoader levelUp = SingletonObject<CStaticDownload<CLevelUpLoader>>.GetInst().GetStaticInfo(mLevelAfterBattle);
        if (levelUp != null)
        {
            uint maxExp = levelUp.GetExp();
            expNumer.Text = expTween.GetEndValue().ToString();
        }
    }


    
    /// <summary>
    /// Swaps the resource counters for the reward-item panel, drawn above the main panel without
    /// clipping, and shows a message when the grid holds no items. The early return stops a second
    /// call from restarting the scale-in while the panel is already shown.
    /// </summary>
    void ClickContinue()
    {
        if (victoryitemTf.activeInHierarchy)
        {
            return;
        }

        victoryresourceTf.SetActive(false);
        victoryitemTf.SetActive(true);

        mVictoryUiPanel.depth = mPanel.Depth + 1;
        mVictoryUiPanel.clipping = UIDrawCall.Clipping.None;

        int index = victoryitemgrid.GetList().Count;
        if (index == 0)
        {
            victorynoitem.SetActive(true);
            victorynoitem.Text = CGUITextLoader.GetText(9916011);
        }
        victoryitemgrid.RepositionNow(true);
        
        scaleChildPanel.Begin(victoryitemTf, 0 * Vector3.one, 1 * Vector3.one);
        // OnPveFinished runs once the scale-in completes.
        scaleChildPanel.SetFinishDelegate(OnPveFinished, true);
    }
  
    /// <summary>
    /// Advances the victory sequence by one frame according to mProgress.
    /// </summary>
    public override void Update()
    {
        base.Update();
        

        switch (mProgress)
        {
            case progress.none:
                {

                }
                break;
            case progress.init:
                {
                    // After the 0.6 second delay from InitState, shakes the panel, lowers the
                    // title particles' render queues and waits 0.8 seconds before the first star.
                    if (mTimer.IsExpired())
                    {
                        iTween.ShakePosition(mPanel.ElementObj, iTween.Hash("amount", new Vector3(0.2f, 0.1f, 0.0f), "time", 0.5f, "looptype", iTween.LoopType.none, "space", Space.Self));
                        mProgress = progress.showStar;
                        mTimer.SetTimer(0.8f);

                        SetParticleRenderQueue();
                    }
                }
                break;

            case progress.showStar:
                {
                    if (mTimer.IsExpired())
                    {
                        // Reveals the star at mTweenStar and then increments it. With 2 stars,
                        // star 0 appears after 0.8 s and star 1 after another 0.5 s, then the
                        // count starts with a 6 second limit. A star count of 0 still reveals star
                        // 0 before moving on.
                        TweenStar(mTweenStar++);

                        if (mTweenStar >= mBattlePVEType)
                        {
                            mProgress = progress.tweenNum;
                            mTimer.SetTimer(6f);
                        }
                        else
                        {
                            mTimer.SetTimer(0.5f);
                        }
                    }
                }
                break;

            case progress.tweenNum:
                {
                    TweenNumber();

                    // The count phase ends when the 6 seconds pass or on a mouse press, which also
                    // snaps the numbers to their targets. GetKeyDown is true only on the frame of
                    // the press, and only one case runs per frame, so a later press is needed to
                    // go on to the items.
                    if (mTimer.IsExpired())
                    {
                        mProgress = progress.clickContinue;
                    }
                    else
                    {
                        if (Input.GetKeyDown(KeyCode.Mouse0))//如果点击了鼠标直接显示加满状态
                        {
                            mProgress = progress.clickContinue;
                            this.EndTweenNumber();
                        }
                    }
                    
                     // BattleResultUpLevel is called once, in the frame the count phase ends by
                     // either route.
                     if( mProgress == progress.clickContinue)
                     {
                         SingletonObject<BattleResultMediator>.GetInst().BattleResultUpLevel();
                     }
                }
                break;
            case progress.clickContinue:
                {
                    // A press here moves to showEquip, where Update does nothing further, and
                    // reveals the item panel.
                    if (Input.GetKeyDown(KeyCode.Mouse0) == true)
                    {
                        mProgress = progress.showEquip;
                        ClickContinue();
                    }
                }
                break;
            case progress.showEquip:
                {
                }
                break;

        }
    }
  
    /// <summary>
    /// Current phase of the victory sequence; InitState sets it to init and LeaveState sets it back
    /// to none.
    /// </summary>
    progress mProgress = progress.none;
    /// <summary>
    /// Star count read from CurrentBattleStar; it bounds how many stars are revealed and, at 3 or
    /// more, shows saodang.
    /// </summary>
    uint mBattlePVEType;
    /// <summary>
    /// Index of the next star to reveal; reset to 0 in InitState.
    /// </summary>
    int mTweenStar;
    uint mLevelBeforeBattle;	//战前等级
    uint mExpBeforeBattle;		//战前经验
    uint mLevelAfterBattle;		//战后等级
    uint mExpAfterBattle;		//战后经验
    /// <summary>
    /// One timer reused by every phase of Update, with each phase setting the wait the next phase
    /// checks.
    /// </summary>
    Timer mTimer = new Timer();

    TweenResult goldTween = new TweenResult();
    TweenResult diamTween = new TweenResult();
    TweenResult expTween = new TweenResult();

    UITweenControl<TweenPosition> positionChildPanel;
    UITweenControl<TweenScale> scaleChildPanel;
    UITweenControl<TweenRotation> rotateChildPanel;
    Camera imageCamera;
    UIPanel mVictoryUiPanel;
    uint particleID;
}

/// <summary>
/// Failure screen for tower battles; InitTowerFaild sets its layout once and its Update adds
/// nothing beyond the base state.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CShowTowerFaild : CBattleResultState
{
    /// <summary>
    /// Makes sure the grid under fail/failitem/failitemgrid has a SettleScrollView, and keeps its
    /// UIPanel for the depth and clipping changes in InitTowerFaild.
    /// </summary>
    public CShowTowerFaild(CPanel mPanel)
        : base(mPanel, BattleResultMediator.Process.ShowTowerFaild)
    {
        this.scaleChildPanel = new UITweenControl<TweenScale>();
        GameObject gridSc = mPanel.FindChild("fail/failitem/failitemgrid");
        mSettleScrollView = gridSc.GetComponent<SettleScrollView>();
        if (null == mSettleScrollView)
        {
            mSettleScrollView = gridSc.AddComponent<SettleScrollView>();
        }

        mFailUiPanel = gridSc.GetComponent<UIPanel>();
    }

    /// <summary>
    /// Hooks the exit, continue and again buttons on every entry; exit always leaves all battles,
    /// while continue checks for a world-boss battle first.
    /// </summary>
    public override void EnterState()
    {
        base.EnterState();
        mSettleScrollView.mMovePanelCallBack = ItemOnCenter;
        exitBtn_.SetClickDelegate(OnExitClick);
        continueBtn2_.SetClickDelegate(OnContinueClick);
        againBtn2_.SetClickDelegate(OnAgainClick);
    }

    /// <summary>
    /// Same world-boss branching as the victory screen's continue handler: the boss check panel
    /// when m_bBattleBoss is set, otherwise leaving all battles.
    /// </summary>
    void OnContinueClick(CButton source)
    {
        if (SingletonObject<WorldBossManager>.GetInst().m_bBattleBoss == true)
        {
            SingletonObject<WorldBossCheckMediator>.GetInst().Open();
            SingletonObject<WorldBossCheckMediator>.GetInst().SetBossInfo(SingletonObject<WorldBossManager>.GetInst().m_stbfPreBossinfo);
            SingletonObject<WorldBossCheckMediator>.GetInst().InitResource(SingletonObject<WorldBossEmergeMediator>.GetInst().m_bIsS);
            SingletonObject<WorldBossCheckMediator>.GetInst().InitComponent();
            SingletonObject<WorldBossCheckMediator>.GetInst().SetModel(false);
            SingletonObject<WorldBossCheckMediator>.GetInst().Init(false);
            SingletonObject<WorldBossManager>.GetInst().m_bBattleBoss = false;
        }
        else
        {
            SingletonObject<CPlayer>.GetInst().ExitAllBattle();
        }
    }

    void OnAgainClick(CButton source)
    {
        SingletonObject<CPlayer>.GetInst().PlayAgain();
    }

    public override void LeaveState()
	{
        base.LeaveState();   
    } 

    /// <summary>
    /// Relabels the continue button by battle kind; InitTowerFaild repeats this labelling when the
    /// panel is shown.
    /// </summary>
    public override void InitState()
    {

        base.InitState();

        if (SingletonObject<CPlayer>.GetInst().IsQuestBattle())
        {
            continueBtn2_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "fanhuizhucheng";
            continueBtn2_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
        }
        else
        {
            continueBtn2_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "xuanzeguanqia";
            continueBtn2_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
        }
    }

    /// <summary>
    /// Same loading rules as the victory screen: id 0 does nothing, the first call creates the
    /// loader, and later calls only restart loading when it is neither idle nor complete.
    /// </summary>
    public void CreateParticle(uint id, GameObject parent)
    {
        particleID = id;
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
            if (CUIEffectLoading.EffectType.None == effectLoad.EffectStage
                || CUIEffectLoading.EffectType.LoadComplete == effectLoad.EffectStage)//如果没有特效或者特效加载完成
            {
                return;
            }
            else
            {
                effectLoad.LoadUIEffect();
            }
        }

    }

    /// <summary>
    /// Releases every BattleResultComponent and then empties the list.
    /// </summary>
    public override void Release()
    {
        base.Release();

        for (int i = 0, count = mBattleResultComponent.Count; i < count; ++i)
        {
            mBattleResultComponent[i].Release();
        }

        mBattleResultComponent.Clear();
    }
   
    void OnExitClick(CButton source)
    {
        SingletonObject<CPlayer>.GetInst().ExitAllBattle();
    }

    void OnGridReposition()
    {
        this.ItemOnCenter();
    }

    /// <summary>
    /// Shows the failure panel at zero scale and scales it in at the end, and hides the victory
    /// panel and moves it 760 units up. It also draws the item grid above the main panel without
    /// clipping, sets the revive cost text to 10, and starts the failure particle.
    /// </summary>
    public void InitTowerFaild(List<BattleResultMediator.BattleResultItem> awardItem)
    {
        mBattleResultItem = awardItem;
        failTf.transform.localScale = Vector3.zero;
        failTf.SetActive(true);
        victoryTf.SetActive(false);
        
        victoryTf.transform.localPosition = 760 * Vector3.up;
        
        mFailUiPanel.depth = mPanel.Depth + 1;
        mFailUiPanel.clipping = UIDrawCall.Clipping.None;

        revivePayFor_.Text = "10";

        continueBtn2_.SetActive(true);
        againBtn2_.SetActive(true);
        
        mFailStuff.SetActive(true);
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        if (player.IsQuestBattle())
        {
            continueBtn2_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "fanhuizhucheng";
            continueBtn2_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
        }
        else
        {
            continueBtn2_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "xuanzeguanqia";
            continueBtn2_.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
        }
        mFailMagciTowerTitle.SetActive(false);
        tip.SetActive(true);
        CreateParticle(10001502, mFailTitle);//失败

        // When resurrection is possible, exit and revive sit 200 units either side of centre and
        // all triggers are paused; otherwise only exit shows, centred.
        if (SingletonObject<CPlayer>.GetInst().CanResurrect())
        {
            exitBtn_.SetActive(true);
            reviveBtn_.SetActive(true);
            Transform pos = exitBtn_.ElementObj.transform;
            pos.localPosition = new Vector3(-200, pos.localPosition.y, pos.localPosition.z);
            reviveBtn_.LocalPosition = new Vector3(200, pos.localPosition.y, pos.localPosition.z);
            SingletonObject<TriggerManager>.GetInst().PauseAlltrigger(true);
        }
        else
        {
            exitBtn_.SetActive(true);
            reviveBtn_.SetActive(false);
            Transform pos = exitBtn_.ElementObj.transform;
            pos.localPosition = new Vector3(0, pos.localPosition.y, pos.localPosition.z);
        }


        scaleChildPanel.Begin(failTf, Vector3.zero, 1 * Vector3.one);

        // All NPCs are paused in either case while the panel is shown.
        SingletonObject<BattleScene>.GetInst().PauseAllNpc(true);

    }

    public override void Update()
    {
        base.Update();
      
    }
  
    UITweenControl<TweenScale> scaleChildPanel;
    UIPanel mFailUiPanel;
    uint particleID;
}
