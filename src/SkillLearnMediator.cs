/*
 * Drives a skill-upgrade screen. AddEvent binds labels, buttons, a SkillScrollView and a
 * UICenterOnChild, and Open shows the Zhudong tab. Each tab reloads the job's skills for its
 * category into at most three SkillLearnComponent panels. Scrolling calls SkillOnCenter and a
 * finished centring calls onCenterOnFinished; both pick CurrentSkillComponent and redraw its
 * details through InitSkillInfo. Upgrades go through OnLearnClick, or in one-key mode through
 * CheckSkillCanLearn; both check player level, gold and stone before sending a request to
 * SkillManager, and results return through SetSkillInfo, UpSkillResult and AutoLearnComplete.
 * One-key mode steps m_AutoLearnIndex through the skill list, paced by m_pIntervalTimer, which
 * Update polls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using XLua;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class SkillLearnMediator : CommonAssetsMediator
{
    /// <summary>
    /// Dynamic list container that holds the skill panels. It is cleared on every tab change and on
    /// Close.
    /// </summary>
    private CDynamicComponent SkillComponent;
    private SkillScrollView mScrollView;
    private UICenterOnChild mCenterScrollView;
    /// <summary>
    /// Panels built for the current tab, at most three. SkillOnCenter re-sorts this list by local
    /// x, so an index here follows left-to-right screen order rather than creation order.
    /// </summary>
    private List<SkillLearnComponent> mPanelList = new List<SkillLearnComponent>();
    /// <summary>
    /// Panel nearest the scroll centre. InitSkillInfo, the learn handlers and the neighbour lookups
    /// all read its skill id and level, so it must be set before any of them run.
    /// </summary>
    public SkillLearnComponent CurrentSkillComponent = null;
    /// <summary>
    /// Time of the last accepted upgrade click. OnLearnClick uses it to drop clicks that come less
    /// than 0.2 after it.
    /// </summary>
    private float clickTime = 0;

    private Transform tf;
    private float mPositionX;
    /// <summary>
    /// Smallest centre distance seen so far during a SkillOnCenter scan. It is reset to
    /// float.MaxValue at the start of each scan, so the first panel always qualifies.
    /// </summary>
    private float lastTf = float.MaxValue;
    private UIPanel mUiPanel;
    private int MaxShowNum = 3;
    private List<Transform> tfList = new List<Transform>();
    /// <summary>
    /// Skills of the shown category, in list order. GetLeftComponent, GetRightComponent and one-key
    /// mode all index into it.
    /// </summary>
    List<stSkillInfo> CurrentLearnSkill = null;
    private List<stSkillInfo> ZDskill = null;
    private List<stSkillInfo> JXskill = null;

    // 1键学习
    private int m_AutoLearnIndex = 0;
    /// <summary>
    /// Pause between one-key steps. AutoLearnComplete starts it; Update clears it and runs the next
    /// step once it has expired while isAuto holds.
    /// </summary>
    private Timer m_pIntervalTimer = null;
    CPlayer cplayer;

    #region UI
    CLabel l_Skillname;

    CLabel l_Skilllevel;
    CLabel l_SkillDesc;
    CLabel l_DQskilldetail;
    CLabel l_Nextskilldetail;

    CSprite s_Avataricon;
    CLabel l_Avatarlevel;
    CLabel l_Costgold;
    CSprite s_Stone1;
    CLabel l_Coststone1;
    CLabel l_Coststone2;

    CLabel l_LevelMax;

    CButton m_Upgrate;
    CButton m_Juexing;
    CButton m_Zhudong;
    CButton m_Beidong;

    CButton Leftbtn;
    CButton Rightbtn;

    /// <summary>
    /// Grandparent of the avatar icon. InitSkillInfo shows or hides every child of its first child
    /// together to toggle the cost rows.
    /// </summary>
    GameObject m_UpdateNeed;

    Transform tfCenter;

    /// <summary>
    /// True while one-key learning runs. StopAuto clears it, and Update and AutoLearnComplete take
    /// no further step once it is false.
    /// </summary>
    bool isAuto = false;

    /// <summary>
    /// Shown tab. Its numeric value is also passed to CSkillUpLoader.GetAllSkillByJob as the
    /// category filter, and BtnItween enlarges the tab button that matches it.
    /// </summary>
    private eSkillLearnState m_CurrentState = eSkillLearnState.Zhudong;

    /// <summary>
    /// 一键学习状态
    /// </summary>
    private eSkillOneKeyLearnState m_CurrentOneKeyLearnState = eSkillOneKeyLearnState.None;


    #endregion
    /// <summary>
    /// Looks up every UI element by its typed path name and wires the click handlers. The later
    /// methods assume these lookups succeeded.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();

        m_Upgrate = panel.GetElementBase("(Button)m_Upgrate") as CButton;
        // Moves the upgrade button to x = -55.5 and keeps its y and z.
        m_Upgrate.ElementObj.transform.localPosition = new Vector3(-55.5f, m_Upgrate.ElementObj.transform.localPosition.y, m_Upgrate.ElementObj.transform.localPosition.z);

        m_Juexing = panel.GetElementBase("(Button)juexing") as CButton;
        m_Zhudong = panel.GetElementBase("(Button)zhudong") as CButton;
        m_Beidong = panel.GetElementBase("(Button)beidong") as CButton;
        m_Upgrate.SetClickDelegate(OnLearnClick);

        SkillComponent = panel.GetElementBase("(DynamicComponent)skilllist") as CDynamicComponent;

        GameObject mPrefab = panel.FindChild("center/skill/Panel");
        l_Skillname = panel.GetElementBase("(Label)name") as CLabel;
        l_Skilllevel = panel.GetElementBase("(Label)level") as CLabel;
        l_SkillDesc = panel.GetElementBase("(Label)desc") as CLabel;
        l_DQskilldetail = panel.GetElementBase("(Label)DQdesc") as CLabel;
        l_Nextskilldetail = panel.GetElementBase("(Label)nextdesc") as CLabel;
        s_Avataricon = panel.GetElementBase("(Sprite)icon") as CSprite;
        l_Avatarlevel = panel.GetElementBase("(Label)needlevel") as CLabel;
        l_Costgold = panel.GetElementBase("(Label)costgold") as CLabel;
        s_Stone1 = panel.GetElementBase("(Sprite)stone1") as CSprite;
        l_Coststone1 = panel.GetElementBase("(Label)coststone1") as CLabel;
        l_Coststone2 = panel.GetElementBase("(Label)coststone2") as CLabel;
        l_LevelMax = panel.GetElementBase("(Label)alreadyMax") as CLabel;

        Leftbtn = panel.GetElementBase("(Button)left") as CButton;
        Leftbtn.SetClickDelegate(onClickLeft);
        Rightbtn = panel.GetElementBase("(Button)right") as CButton;
        Rightbtn.SetClickDelegate(onClickRight);

        // Shows the player's job icon from the home avatar info. The icon's grandparent becomes
        // the cost-row container.
        Common.SetPlayerIcon(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob, s_Avataricon);
        m_UpdateNeed = s_Avataricon.ElementObj.transform.parent.parent.gameObject;

        if (null != mPrefab)
        {
            mUiPanel = mPrefab.GetComponent<UIPanel>();
            if (null != mUiPanel)
            {
                // Draws the skill panel one depth above this screen and turns its clipping off.
                mUiPanel.depth = panel.Depth + 1;
                mUiPanel.clipping = UIDrawCall.Clipping.None;
            }
            mScrollView = mPrefab.GetComponent<SkillScrollView>();
            if (null == mScrollView)
            {
                // Adds the scroll script if the prefab lacks one. Its move callback,
                // SkillOnCenter, re-picks the centred panel while the list is dragged.
                mScrollView = mPrefab.AddComponent<SkillScrollView>();
            }
            mScrollView.DynamicComponent = SkillComponent.ElementObj.transform;
            mScrollView.mMovePanelCallBack = SkillOnCenter;
        }
        if (SkillComponent != null)
        {
            mCenterScrollView = SkillComponent.ElementObj.GetComponent<UICenterOnChild>();
            if (null == mCenterScrollView)
            {
                // Same add-if-missing pattern for the centring script. Its onFinished callback
                // fires after a CenterOn animation settles.
                mCenterScrollView = SkillComponent.ElementObj.AddComponent<UICenterOnChild>();
            }
            mCenterScrollView.onFinished = onCenterOnFinished;
            mCenterScrollView.enabled = true;
        }

        // The Juexing tab starts disabled, though its click handler is still attached.
        m_Juexing.Enabled = false;
        m_Juexing.SetClickDelegate(ShowJuexingSkill);
        m_Zhudong.SetClickDelegate(ShowZhudongSkill);
        m_Beidong.SetClickDelegate(ShowBeidongSkill);
    }

    /// <summary>
    /// Picks the panel closest to the scroll centre. Only when that panel differs from the current
    /// one does it make it current, redraw the details, cover every other panel and update the
    /// arrows.
    /// </summary>
    private void SkillOnCenter()
    {
        if ((null == mPanelList) || (0 == mPanelList.Count))
        {
            return;
        }
        lastTf = float.MaxValue;
        SkillLearnComponent MarkComponent = null;
        // Sorting by x makes the distances below fall and then rise. The last panel whose distance
        // is not larger than its left neighbour's is therefore the closest, and on a tie the later
        // panel wins.
        mPanelList.Sort((a, b) =>
        {
            return a.GetTransform().localPosition.x.CompareTo(b.GetTransform().localPosition.x);
        });
        for (int i = 0, imax = mPanelList.Count; i < imax; ++i)
        {
            tf = mPanelList[i].GetTransform();
            // Distance from the centre is the scroll offset plus the panel's own x. Example:
            // scroll x -100 with panels at 0, 100 and 200 gives 100, 0 and 100, so the panel at
            // 100 is marked; the third panel's 100 is larger than 0 and only updates lastTf.
            mPositionX = Mathf.Abs(mScrollView.transform.localPosition.x + tf.localPosition.x);
            if (lastTf >= mPositionX)
            {
                lastTf = mPositionX;
                MarkComponent = mPanelList[i];
            }
            else
            {
                lastTf = mPositionX;
            }
        }
        if (null != MarkComponent)
        {
            if (!MarkComponent.Equals(CurrentSkillComponent))
            {
                CurrentSkillComponent = MarkComponent;
                InitSkillInfo();
                foreach (SkillLearnComponent component in mPanelList)
                {
                    component.SetCover(true);
                }
                MarkComponent.SetCover(false);

                // Both arrows are shown first. One is then hidden when the current skill has no
                // built neighbour on that side.
                Leftbtn.SetActive(true);
                Rightbtn.SetActive(true);
                if (GetLeftComponent() == null)
                {
                    Leftbtn.SetActive(false);
                }
                else if (GetRightComponent() == null)
                {
                    Rightbtn.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Centres the panel just right of the current one in mPanelList, which SkillOnCenter keeps
    /// sorted by x. It does nothing at the last panel. The guide steps use it as their click
    /// action.
    /// </summary>
    private void OnClickRight(CButton Source)
    {
        int index = mPanelList.IndexOf(CurrentSkillComponent);
        if (index + 1 >= mPanelList.Count)
        {
            return;
        }

        CenterOn(mPanelList[index + 1].GetTransform());
    }

    /// <summary>
    /// Order matters: cplayer must be fetched before ShowZhudongSkill, because RefreshSkillScroll
    /// reads the player's job from it.
    /// </summary>
    public override void Open()
    {
        if (panel != null)
        {
            panel.PanelAlpha = 1f;
        }
        base.Open();
        SetValueImmediate();
        cplayer = SingletonObject<CPlayer>.GetInst();
        ShowZhudongSkill(m_Zhudong);
    }

    protected override void OnAddGoldClick(CButton button)
    {
        // Registers OnBuyGoldFinish on the gold shop, so the cost labels are redrawn with the new
        // balance after a purchase.
        base.OnAddGoldClick(button);
        SingletonObject<GoldShopMediator>.GetInst().onBuyGoldFinish = OnBuyGoldFinish;
    }

    public override bool CheckGoldCoin(int price)
    {
        // Registers the same refresh callback before the base gold check runs, so a purchase
        // offered by a failed check also redraws the costs.
        SingletonObject<GoldShopMediator>.GetInst().onBuyGoldFinish = OnBuyGoldFinish;
        return base.CheckGoldCoin(price);
    }

    private void OnBuyGoldFinish()
    {
        InitSkillInfo();
    }

    public void CenterOn(Transform target)
    {
        // Centring is skipped silently if the centring script was never created.
        if (mCenterScrollView == null)
        {
            return;
        }
        mCenterScrollView.CenterOn(target);
    }

    public override void Close(CButton source = null)
    {
        // Releases each panel's particles before clearing the list and the container. It also
        // resets CurrentSkillComponent so the next Open does not start from an old panel.
        CurrentSkillComponent = null;
        foreach (SkillLearnComponent com in mPanelList)
        {
            com.GetPanel().ReleaceParticle(eObjectDestroyType.Memory);
        }
        mPanelList.Clear();
        SkillComponent.ClearItem();
        base.Close(null);
    }

    public override void Update()
    {
        base.Update();
        // Resumes one-key learning once the pause started by AutoLearnComplete has run out. The
        // timer is nulled first, so each pause triggers exactly one step.
        if (m_pIntervalTimer != null && m_pIntervalTimer.IsExpired(false) && isAuto)
        {
            m_pIntervalTimer = null;
            AutoLearnSkill();
        }
        switch (m_CurrentOneKeyLearnState)
        {
            case eSkillOneKeyLearnState.None:
                break;
            case eSkillOneKeyLearnState.Wait:
                break;
            case eSkillOneKeyLearnState.Moving:
                break;
            case eSkillOneKeyLearnState.Complete:
                break;
        }
    }

    /// <summary>
    /// 一键学习技能完成
    /// </summary>
    public void AutoLearnComplete()
    {
        // Ignored outside one-key mode. Otherwise it starts the SetTimer(1) pause that Update
        // waits on before the next AutoLearnSkill.
        if (!isAuto)
        {
            return;
        }
        m_pIntervalTimer = new Timer();
        m_pIntervalTimer.SetTimer(1);
    }

    /// <summary>
    /// 自动学习技能
    /// </summary>
    private void AutoLearnSkill()
    {
        // One step of one-key learning. While the index is inside CurrentLearnSkill, it tests the
        // centred skill: if that skill cannot be learned, the index advances and the view scrolls
        // on, and onCenterOnFinished calls back here; if a request was sent, the step waits for
        // AutoLearnComplete. After the list ends in the Zhudong tab, it switches to the Beidong
        // tab, reloads the list with category 0 and continues; otherwise it stops.
        if (m_AutoLearnIndex < CurrentLearnSkill.Count)
        {
            if (CurrentSkillComponent != null)
            {
                uint skillid = CurrentSkillComponent.GetSkillId;
                uint skilllevel = CurrentSkillComponent.GetSkillLevel;
                eSkillLearnType type = CheckSkillCanLearn(skillid, skilllevel);
                switch (type)
                {
                    case eSkillLearnType.CanNot:
                        {
                            m_AutoLearnIndex++;
                            MoveToNextSkill();
                        }
                        break;
                    case eSkillLearnType.Learn:
                        {
                            // The learn request was already sent by CheckSkillCanLearn.
                        }
                        break;
                    case eSkillLearnType.LevelUp:
                        {
                            // The upgrade request was already sent by CheckSkillCanLearn.
                        }
                        break;
                }
            }
        }
        else if (m_CurrentState == eSkillLearnState.Zhudong)
        {
            m_AutoLearnIndex = 0;
            ShowBeidongSkill(m_Beidong);
            CurrentLearnSkill = CSkillUpLoader.GetAllSkillByJob(cplayer.GetHomeAvatarInfo().uiPlayerJob, 0);
            AutoLearnSkill();
        }
        else
        {
            StopAuto();
        }
    }

    /// <summary>
    /// 移动到下一个技能
    /// </summary>
    private void MoveToNextSkill()
    {
        // Finds the panel showing the ZDskill entry at the current index. It sets the Moving
        // state, which onCenterOnFinished uses to tell an automatic scroll from a manual one.
        SkillLearnComponent comp = mScrollView.GetCompenentFromSkillID(ZDskill[m_AutoLearnIndex].uiSkillID);
        m_CurrentOneKeyLearnState = eSkillOneKeyLearnState.Moving;
        CenterOn(comp.GetTransform());

    }

    void onCenterOnFinished()
    {
        // Runs after each CenterOn settles. It restores spring strength 8, redraws the details and
        // continues one-key mode if the move came from MoveToNextSkill, then checks the guide.
        mCenterScrollView.springStrength = 8f;
        InitSkillInfo();
        if (m_CurrentOneKeyLearnState == eSkillOneKeyLearnState.Moving)
        {
            m_CurrentOneKeyLearnState = eSkillOneKeyLearnState.MovingFinish;
            AutoLearnSkill();
        }

        // Guide hooks, each gated by CheckEnterBattleGuide for SecondHomeMain. Step 3 points at
        // the current skill panel with OnClickRight as the action; step 4 and the even steps 8 to
        // 20 point at the upgrade button, enabling it first so the guided click can go through.
        int step = BattleGuideManager.GetInst().CurStep;
        if (step == 3)
        {
            if (BattleGuideManager.GetInst().CheckEnterBattleGuide(eGuideType.SecondHomeMain))
            {
                BattleGuideManager.GetInst().Gesture = eGestureType.Scroll;
                SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0, 0, 0), new Vector3(2.1f, 3.7f, 1), new Vector3(0, 0, 90.0f));
                BattleGuideManager.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(CurrentSkillComponent.GetButton(), OnClickRight), this, false, false, 1);
                SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(90, -100, 0), 4);
                SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999351), new Vector3(610, -160, 0), new Vector3(-343, 215, 0), true, true);
            }
        }
        else if (step == 4)
        {
            if (BattleGuideManager.GetInst().CheckEnterBattleGuide(eGuideType.SecondHomeMain))
            {
                m_Upgrate.Enabled = true;
                BattleGuideManager.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_Upgrate.ElementObj, OnLearnClick), this, false, false, 1);
                SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(-75, -240, 0), 2);
            }
        }
        else if (step == 8 || step == 10 || step == 12 || step == 14 || step == 16 || step == 18 || step == 20)
        {
            if (BattleGuideManager.GetInst().CheckEnterBattleGuide(eGuideType.SecondHomeMain))
            {
                m_Upgrate.Enabled = true;
                BattleGuideManager.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_Upgrate.ElementObj, OnLearnClick), this, false, false, 1);
                SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(-75, -240, 0), 2);
            }
        }
    }

    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        // Hands the guide system the Beidong tab paired with its handler. GetSkillKeyValue below
        // hands over the current panel paired with OnClickRight.
        return new KeyValuePair<GameObject, ClickDelegate>(m_Beidong.ElementObj, ShowBeidongSkill);
    }

    public KeyValuePair<GameObject, ClickDelegate> GetSkillKeyValue()
    {
        return new KeyValuePair<GameObject, ClickDelegate>(CurrentSkillComponent.GetButton(), OnClickRight);
    }

    private eSkillLearnType CheckSkillCanLearn(uint skillId, uint skilllevel)
    {
        // Used by one-key mode. On success it has already sent the request, so the returned type
        // only reports what was sent. The player's level must be above the skill's current level
        // and at least the required level.
        CSkillUpLoader mStaticInfo = CStaticDownload<CSkillUpLoader>.GetInst().GetStaticInfo(skillId);
        uint cp = cplayer.GetHomeAvatarInfo().uiPlayerLevel;
        if (mStaticInfo == null)
        {
            MyLog.LogError("have no this skill id " + skillId);
            return eSkillLearnType.CanNot;
        }

        if (cp > mStaticInfo.GetCurrentLv(skilllevel) && cp >= mStaticInfo.GetNeedLevel(skilllevel))
        {     
            stSkillInfo skilllv = SkillManager.GetInst().GetstSkillInfo(skillId);
            if (skilllv != null)
            {
                // The server-side level, when known, replaces the panel's level for the cost and
                // top-level checks.
                skilllevel = skilllv.uiLvl;
            }
            byte level = mStaticInfo.GetCurrentLv(skilllevel);
            uint maxlevel = mStaticInfo.GetSkillMostLevel();
            uint nextlevel = mStaticInfo.GetNextLevel();
            List<List<uint>> list = new List<List<uint>>();
            list = mStaticInfo.GetNeedResource();
            // Costs grow linearly with level: entry[1] + entry[2] * level, with list[0] for gold
            // and list[1] for the stone item list[1][0]. Example: base 100 and step 20 at level 3
            // give 160. Gold is checked first, so the stone check and its popup only run when the
            // gold is enough.
            if (!CheckGoldCoin((int)(list[0][1] + list[0][2] * skilllevel)) || !CheckStone((int)(list[1][1] + list[1][2] * skilllevel), list))
            {
                return eSkillLearnType.CanNot;
            }

            // A current level of 0 means the skill is unlearned, so a learn request is sent
            // instead of an upgrade. At the highest level with no next level, nothing is sent.
            if (level == 0)
            {
                SkillManager.GetInst().RequestLearnSkill(skillId, 0);
                return eSkillLearnType.Learn;
            }
            if (level > 0 && skilllevel == maxlevel && nextlevel == 0)
            {
                return eSkillLearnType.CanNot;
            }
            SkillManager.GetInst().RequestUpSkill(skillId, 0);
            return eSkillLearnType.LevelUp;
        }
        return eSkillLearnType.CanNot;
    }

    /// <summary>
    /// 一键学习停止
    /// </summary>
    private void StopAuto()
    {
        // Only clears the flag; Update and AutoLearnComplete both check it before taking another
        // step.
        isAuto = false;
    }

    public bool CheckStone(int coststone, List<List<uint>> list)
    {
        // Counts the stone item list[1][0] in the pack, using the count of the last matching
        // stack. It pops a message when the count is below the cost. A cost of 0 passes even when
        // the player owns none.
        int number = 0;
        for (int i = 0; i < ItemManager.GetInst().GetPackItemList().Count; i++)
        {
            if (ItemManager.GetInst().GetPackItemList()[i].uiItemId == list[1][0])
            {
                number = (int)ItemManager.GetInst().GetPackItemList()[i].uiItemNum;
            }
        }

        if (number >= coststone)
        {
            return true;
        }
        else
        {
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9920025),
            PopFrameType.singleOkButton, null);
            return false;
        }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        InitSkillInfo();
    }

    public void UpgradeBtnEnable(bool enable)
    {
        m_Upgrate.Enabled = enable;
    }

    /// <summary>
    /// Applies a server result to the current panel and redraws it. The old particle is released
    /// before the level-up particle is created, and onComplete positions the new one once it has
    /// loaded.
    /// </summary>
    public void SetSkillInfo(uint id, ushort level)
    {
        CurrentSkillComponent.GetSkillId = id;
        CurrentSkillComponent.GetSkillLevel = level;
        CurrentSkillComponent.GetPanel().ReleaceParticle(eObjectDestroyType.Memory);
        CurrentSkillComponent.GetPanel().CreateParticle(10002304, onComplete);
        UpSkillResult();
    }

    void onComplete(params object[] args)
    {
        // Places the loaded effect at a fixed offset on the panel.
        CurrentSkillComponent.GetPanel().EffectObj.EffectObj.transform.localPosition = new Vector3(17.85f, -107.16f, 0);
    }

    private void RefreshAllSkill()
    {
        CurrentSkillComponent.RefreshSkillInfo();
    }

    public void UpSkillResult()
    {
        // Refreshes the base values, then the detail labels, then the current panel's own info.
        // RefreshAllSkill refreshes only that one panel.
        SetValue();
        InitSkillInfo();
        RefreshAllSkill();
    }

    void BtnItween(CButton bt)
    {
        // Resets all three tab buttons to scale 1 over 0.1, then grows the one matching
        // m_CurrentState to 1.2 over 0.5. The button argument is not read; the state decides which
        // tab grows.
        iTween.ScaleTo(m_Juexing.ElementObj, new Vector3(1, 1, 1), 0.1f);
        iTween.ScaleTo(m_Zhudong.ElementObj, new Vector3(1, 1, 1), 0.1f);
        iTween.ScaleTo(m_Beidong.ElementObj, new Vector3(1, 1, 1), 0.1f);
        if (m_CurrentState == eSkillLearnState.Beidong)
        {
            iTween.ScaleTo(m_Beidong.ElementObj, new Vector3(1.2f, 1.2f, 1.2f), 0.5f);
        }
        if (m_CurrentState == eSkillLearnState.Zhudong)
        {
            iTween.ScaleTo(m_Zhudong.ElementObj, new Vector3(1.2f, 1.2f, 1.2f), 0.5f);
        }
        if (m_CurrentState == eSkillLearnState.Juexing)
        {
            iTween.ScaleTo(m_Juexing.ElementObj, new Vector3(1.2f, 1.2f, 1.2f), 0.5f);
        }
    }

    private void ShowJuexingSkill(CButton button)
    {
        m_CurrentState = eSkillLearnState.Juexing;
        BtnItween(button);
        RefreshSkillScroll();
    }

    /// <summary>
    /// 展示主动技能
    /// </summary>
    private void ShowZhudongSkill(CButton button)
    {
        m_CurrentState = eSkillLearnState.Zhudong;
        BtnItween(button);
        RefreshSkillScroll();
    }

    private void ShowBeidongSkill(CButton button)
    {
        // The tab switches only when OpenManager.CheckOpen passes for 20132. Otherwise the state
        // and the list stay unchanged.
        if (!OpenManager.GetInst().CheckOpen(20132, m_Beidong, false))
        {
            return;
        }
        m_CurrentState = eSkillLearnState.Beidong;
        BtnItween(button);
        RefreshSkillScroll();
    }

    private void RefreshSkillScroll()
    {
        // Rebuilds the panels for m_CurrentState and is skipped while the screen is closed.
        // Particles are released before the panels are cleared.
        if (this.IsOpen)
        {
            foreach (SkillLearnComponent com in mPanelList)
            {
                com.GetPanel().ReleaceParticle(eObjectDestroyType.Memory);
            }
            CurrentLearnSkill = CSkillUpLoader.GetAllSkillByJob(cplayer.GetHomeAvatarInfo().uiPlayerJob, (uint)m_CurrentState);
            mPanelList.Clear();
            SkillComponent.ClearItem();
            // Builds min(3, list size) panels: 5 skills give 3 panels and 2 skills give 2.
            // mScrollView.Init then receives the built panels together with the full skill list.
            int count = 3;
            mScrollView.CenterOnFirst(new Vector3(0, 0, 0));
            if (mPanelList.Count == 0)
            {
                if (CurrentLearnSkill.Count >= 3)
                {
                    count = 3;
                }
                else
                {
                    count = CurrentLearnSkill.Count;
                }

                for (int i = 0; i < count; ++i)
                {
                    SkillLearnComponent CloverStarInfo = new SkillLearnComponent(SkillComponent, i, mUiPanel.depth);
                    CloverStarInfo.GetGameObject().name = "bd" + i;
                    // Each panel starts 100 further along in x and 300 in z than the one before.
                    // The first panel is raised to depth 63.
                    CloverStarInfo.SetPosition(new Vector3(100 * i, 0, 300 * i));
                    CloverStarInfo.InitSkillLearn(CurrentLearnSkill[i], mScrollView);
                    if (i == 0)
                    {
                        CloverStarInfo.GetGameObject().GetComponent<UIPanel>().depth = 63;
                    }
                    mPanelList.Add(CloverStarInfo);
                }
            }
            mScrollView.Init(mPanelList, CurrentLearnSkill);
            if (mPanelList.Count > 0)
            {
                // The first panel is centred and uncovered, and the left arrow is hidden because
                // that panel has no left neighbour.
                CenterOn(mPanelList[0].GetTransform());
                mPanelList[0].SetCover(false);
                Leftbtn.SetActive(false);
            }
            if (m_CurrentState == eSkillLearnState.Beidong)
            {
                // In the Beidong tab, the guide points at the upgrade button and then sets the
                // guide type to Finish.
                if (BattleGuideManager.GetInst().CheckEnterBattleGuide(eGuideType.SecondHomeMain))
                {
                    m_Upgrate.Enabled = true;
                    BattleGuideManager.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_Upgrate.ElementObj, OnLearnClick), this, false, false, 1);
                    SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(-75, -240, 0), 2);
                    SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999352), new Vector3(-864, -198, 0), new Vector3(), true, false);
                    BattleGuideManager.GetInst().CurrentGuideType = eGuideType.Finish;
                }
            }
        }
    }

    public void InitSkillInfo()
    {
        // Redraws the name, level, current and next descriptions, costs and upgrade button for
        // CurrentSkillComponent. It returns early when the skill id has no static row. The next
        // level's text is read from the row for skillId + 1.
        uint skillId = CurrentSkillComponent.GetSkillId;
        uint skilllevel = CurrentSkillComponent.GetSkillLevel;
        stSkillInfo skilllv = SkillManager.GetInst().GetstSkillInfo(skillId);

        CSkillUpLoader mStaticInfo = CStaticDownload<CSkillUpLoader>.GetInst().GetStaticInfo(skillId);

        if (mStaticInfo == null)
        {
            return;
        }

        l_Skillname.Text = mStaticInfo.GetSkillName();
        l_SkillDesc.Text = "" + mStaticInfo.GetDescribe();
        l_Nextskilldetail.ElementObj.transform.parent.GetComponent<UILabel>().text = CGUITextLoader.GetText(9999214);
        if (skilllv != null)
        {
            l_Skilllevel.Text = "Lv." + mStaticInfo.GetCurrentLv(skilllv.uiLvl);

            // A description holding "#S" carries a bracketed range; only the range's first value
            // is kept, and #S/#E become colour tags. Example: "Hit #S[10~20]#E" becomes "Hit
            // #S10#E", then "Hit [EA932A]10[-]". Only the first bracket is handled, and text from
            // a second '[' onward is dropped.
            if (mStaticInfo.GetCurrentDes().Contains("#S"))
            {
                string DQskillstr = mStaticInfo.GetCurrentDes();
                string[] DQbingfor = DQskillstr.Split('[');
                string[] DQbingAfter = DQbingfor[1].Split(']');
                string[] DQskilllv = DQbingAfter[0].Split('~');
                DQskillstr = DQbingfor[0] + DQskilllv[0] + DQbingAfter[1];
                l_DQskilldetail.Text = DQskillstr.Replace("#S", "[EA932A]").Replace("#E", "[-]");
            }
            else
            {
                l_DQskilldetail.Text = mStaticInfo.GetCurrentDes();
            }
 
            // When the panel's level equals the row's top level, the next line shows row skillId +
            // 1 only if GetNextLevel is non-zero. Otherwise that line is hidden.
            if (skilllevel == mStaticInfo.GetSkillMostLevel())
            {
                if (mStaticInfo.GetNextLevel() != 0)
                {
                    l_Nextskilldetail.ElementObj.transform.parent.gameObject.SetActive(true);
                    mStaticInfo = CStaticDownload<CSkillUpLoader>.GetInst().GetStaticInfo(skillId + 1);
                    if (mStaticInfo.GetCurrentDes().Contains("#S"))
                    {
                        string str = mStaticInfo.GetCurrentDes();
                        string[] bingfor = str.Split('[');
                        string[] bingAfter = bingfor[1].Split(']');
                        string[] skilllv2 = bingAfter[0].Split('~');
                        str = bingfor[0] + skilllv2[0] + bingAfter[1];
                        l_Nextskilldetail.Text = str.Replace("#S", "[90E909]").Replace("#E", "[-]");
                    }
                }
                else
                {
                    l_Nextskilldetail.ElementObj.transform.parent.gameObject.SetActive(false);
                }
            }
            else
            {
                // Below the top level, the next line reads row skillId + 1 and renders it in green
                // through the same range trimming.
                mStaticInfo = CStaticDownload<CSkillUpLoader>.GetInst().GetStaticInfo(skillId + 1);
                if (mStaticInfo.GetCurrentDes().Contains("#S"))
                {
                    l_Nextskilldetail.ElementObj.transform.parent.gameObject.SetActive(true);
                    if (skilllevel != mStaticInfo.GetSkillMostLevel())
                    {
                        string str = mStaticInfo.GetCurrentDes();
                        string[] bingfor = str.Split('[');
                        string[] bingAfter = bingfor[1].Split(']');
                        string[] skilllv2 = bingAfter[0].Split('~');
                        str = bingfor[0] + skilllv2[0] + bingAfter[1];
                        l_Nextskilldetail.Text = str.Replace("#S", "[90E909]").Replace("#E", "[-]");
                    }
                    else if (mStaticInfo.GetNextLevel() != 0)
                    {
                        mStaticInfo = CStaticDownload<CSkillUpLoader>.GetInst().GetStaticInfo(skillId + 1);
                        string str = mStaticInfo.GetCurrentDes();
                        string[] bingfor = str.Split('[');
                        string[] bingAfter = bingfor[1].Split(']');
                        string[] skilllv2 = bingAfter[0].Split('~');
                        str = bingfor[0] + skilllv2[0] + bingAfter[1];
                        l_Nextskilldetail.Text = str.Replace("#S", "[90E909]").Replace("#E", "[-]");
                    }
                    else
                    {
                        l_Nextskilldetail.ElementObj.transform.parent.gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            // For an unlearned skill, the level and current-effect labels get fixed texts, and the
            // next line previews the skill's own row.
            l_Skilllevel.Text = CGUITextLoader.GetText(9999215);
            l_DQskilldetail.Text = CGUITextLoader.GetText(9999111);
            l_Nextskilldetail.ElementObj.transform.parent.gameObject.SetActive(true);
            mStaticInfo = CStaticDownload<CSkillUpLoader>.GetInst().GetStaticInfo(skillId);
            if (mStaticInfo.GetCurrentDes().Contains("#S"))
            {
                string str = mStaticInfo.GetCurrentDes();
                string[] bingfor = str.Split('[');
                string[] bingAfter = bingfor[1].Split(']');
                string[] skilllv2 = bingAfter[0].Split('~');
                str = bingfor[0] + skilllv2[0] + bingAfter[1];
                l_Nextskilldetail.Text = str.Replace("#S", "[90E909]").Replace("#E", "[-]");
            }
        }

        // Reloads the skill's own row, because mStaticInfo may point at skillId + 1 after the
        // branches above.
        mStaticInfo = CStaticDownload<CSkillUpLoader>.GetInst().GetStaticInfo(skillId);
        uint maxlevel = mStaticInfo.GetSkillMostLevel();
        uint nextlevel = mStaticInfo.GetNextLevel();
        uint cp = cplayer.GetHomeAvatarInfo().uiPlayerLevel;

        // At the top level with no next level, the upgrade button and cost rows are hidden and the
        // max label is shown.
        if(skilllevel == maxlevel && nextlevel == 0)
        {
            m_Upgrate.SetActive(false);
            for (int i = 0; i < m_UpdateNeed.transform.GetChild(0).childCount; i++)
            {
                m_UpdateNeed.transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
            }
            l_LevelMax.SetActive(true);
        }
        else
        {
            for (int i = 0; i < m_UpdateNeed.transform.GetChild(0).childCount; i++)
            {
                m_UpdateNeed.transform.GetChild(0).GetChild(i).gameObject.SetActive(true);
            }
            l_LevelMax.SetActive(false);
            m_Upgrate.SetActive(true);
            stPlayerInfo playerinfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
            l_Avatarlevel.Text = "Lv." + mStaticInfo.GetNeedLevel(skilllevel);
            if (cp < mStaticInfo.GetNeedLevel(skilllevel))
            {
                l_Avatarlevel.Text = "[ff0000]" + l_Avatarlevel.Text + "[-]";
            }
            List<List<uint>> list = new List<List<uint>>();
            list = mStaticInfo.GetNeedResource();
            foreach (List<uint> tmp in list)
            {
                // Only the resource entry with id 41900101 feeds the gold label. If the player's
                // gold is below that entry's base amount, the base amount is shown in red instead
                // of the level-scaled cost.
                if (tmp[0] == 41900101)
                {
                    if (playerinfo.uiGoldCoin >= tmp[1])
                    {
                        l_Costgold.Text = (tmp[1] + tmp[2] * skilllevel).ToString();
                    }
                    else
                    {
                        l_Costgold.Text = "[ff0000]" + tmp[1].ToString() + "[-]";
                    }
                }
            }

            CItemLoader mItemInfo = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(list[1][0]);
            s_Stone1.SetSprite(mItemInfo.GetIcon(), false);
            l_Coststone1.Text = (list[1][1] + list[1][2] * skilllevel).ToString();
            // The stone cost uses the same linear formula as CheckSkillCanLearn. It turns red when
            // the owned count is short, and the owned count is appended in brackets, e.g.
            // "160(40)".
            if (ItemManager.GetInst().GetItemNum(list[1][0], true) < list[1][1] + list[1][2] * skilllevel)
            {
                l_Coststone1.Text = "[ff0000]" + l_Coststone1.Text + "[-]";
            }
            l_Coststone1.Text += "(" + ItemManager.GetInst().GetItemNum(list[1][0], true) + ")";
            l_Coststone2.ElementObj.transform.parent.gameObject.SetActive(false);

            // The red markup doubles as the affordability flag: the button is enabled only when
            // the level is met and neither cost label contains "[ff0000]".
            if (cp >= mStaticInfo.GetNeedLevel(skilllevel) && !l_Coststone1.Text.Contains("[ff0000]") && !l_Costgold.Text.Contains("[ff0000]"))
            {
                m_Upgrate.Enabled = true;
            }
            else
            {
                m_Upgrate.Enabled = false;
            }
        }
    }

    private SkillLearnComponent GetLeftComponent()
    {
        // Finds the current skill's position in CurrentLearnSkill, taking the last match and 0 if
        // there is none. It returns the built panel showing the skill before it, or null at the
        // first skill or when that skill has no built panel.
        uint skillId = CurrentSkillComponent.GetSkillId;
        int currentIdx=0;
        for (int i = 0; i < CurrentLearnSkill.Count; i++)
        {
            if (skillId == CurrentLearnSkill[i].uiSkillID)
            {
                currentIdx = i;
            }
        }
        if (currentIdx == 0)
        {
            return null;
        }
        uint LeftSkillId= CurrentLearnSkill[currentIdx - 1].uiSkillID;
        foreach (SkillLearnComponent com in mPanelList)
        {
            if (com.GetSkillId == LeftSkillId)
            {
                return com;
            }
        }
        return null;
    }

    private SkillLearnComponent GetRightComponent()
    {
        // Mirror of GetLeftComponent. It returns null at the last skill or when the next skill has
        // no built panel.
        uint skillId = CurrentSkillComponent.GetSkillId;
        int currentIdx = 0;
        for (int i = 0; i < CurrentLearnSkill.Count;i++)
        {
            if (skillId == CurrentLearnSkill[i].uiSkillID)
            {
                currentIdx = i;
            }
        }
        if (currentIdx == CurrentLearnSkill.Count - 1)
        {
            return null;
        }
        uint RightSkillId = CurrentLearnSkill[currentIdx + 1].uiSkillID;
        foreach (SkillLearnComponent com in mPanelList)
        {
            if (com.GetSkillId==RightSkillId)
            {
                return com;
            }
        }
        return null;
    }

    private void OnLearnClick(CButton source)
    {
        // Manual upgrade. Clicks within 0.2 of the last accepted one are ignored.
        if (TimerEx.CurTime < clickTime + 0.2f)
        {
            return;
        }
        clickTime = TimerEx.CurTime;

        if (CurrentSkillComponent != null)
        {
            uint skillId = CurrentSkillComponent.GetSkillId;
            uint skilllevel = CurrentSkillComponent.GetSkillLevel;
            PopFrameMediator msgbox = SingletonObject<PopFrameMediator>.GetInst();

            CSkillUpLoader mStaticInfo = CStaticDownload<CSkillUpLoader>.GetInst().GetStaticInfo(skillId);
            uint playerLevel = cplayer.GetHomeAvatarInfo().uiPlayerLevel;
            if (mStaticInfo == null)
            {
                MyLog.LogError("have no this skill id " + skillId);
                return;
            }
            // Checks the required level, gold against list[0][1] and stone against list[1][1],
            // then sends a learn request at level 0 or an upgrade request otherwise. At the top
            // level with no next level, it shows a message instead. A player level that is too low
            // shows a red tip.
            if (playerLevel >= mStaticInfo.GetNeedLevel(skilllevel))
            {
                byte level = mStaticInfo.GetCurrentLv(skilllevel);
                uint maxlevel = mStaticInfo.GetSkillMostLevel();
                uint nextlevel = mStaticInfo.GetNextLevel();
                CPlayer player = SingletonObject<CPlayer>.GetInst();
                List<List<uint>> list = new List<List<uint>>();
                list = mStaticInfo.GetNeedResource();
                if (!CheckGoldCoin((int)list[0][1]) || !CheckStone((int)list[1][1], list))
                {
                    return;
                }
                
                if (level == 0)
                {
                    SkillManager.GetInst().RequestLearnSkill(skillId, 0);
                }
                else if (level > 0 && skilllevel == maxlevel && nextlevel == 0)
                {
                    msgbox.SetPopFrameText(CGUITextLoader.GetText(9924006), PopFrameType.singleOkButton, null);
                    return;
                }
                else
                {
                    SkillManager.GetInst().RequestUpSkill(skillId, 0);
                }
            }
            else
            {
                string str = CGUITextLoader.GetText(9924011);
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(str, Color.red);
                return;
            }
        }
        else
        {
            MyLog.LogError("null");
        }
    }

    private void OnOneKeyLearnClick(CButton source)
    {
        // Starts one-key mode from the first skill: shows the Zhudong tab, sets isAuto, points
        // CurrentLearnSkill at ZDskill and runs the first step.
        m_AutoLearnIndex = 0;
        ShowZhudongSkill(m_Zhudong);
        isAuto = true;
        CurrentLearnSkill = ZDskill;
        AutoLearnSkill();
    }

    private void OnOneKeyLearnCancelClick(CButton source)
    {
        StopAuto();
    }

    private void onClickLeft(CButton button)
    {
        // Both arrow handlers centre the neighbour in CurrentLearnSkill order and do nothing at
        // either end.
        if (GetLeftComponent() == null)
        {
            return;
        }
        CenterOn(GetLeftComponent().GetTransform());
    }
    private void onClickRight(CButton button)
    {
        if (GetRightComponent() == null)
        {
            return;
        }
        CenterOn(GetRightComponent().GetTransform());
    }
}
