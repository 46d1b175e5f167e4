/*
 * Runs the achievements window, which has two tabs, daily targets and achievements, and builds
 * their rows one at a time. AddEvent finds the UI elements and sets up a clipped vertical scroll
 * view. Open blurs the background and selects the daily tab. A tab change sets scrollView.tabType
 * and calls UpdateAchieveComponent, which clears the old rows, prepares either the regrouped
 * target list or a window of achievements, and arms m_bCreatCard. Update then creates one card,
 * and a callback after m_delayTime advances currentIndex and arms it again; after the last card,
 * scrolling and claiming (m_bAwollGet) are turned on and the scroll view is initialised.
 * CheckHasNewTips drives the two red dots.
 */
#region using
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;
#endregion


[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class AchieveMediator : BaseMediator
{
    #region field
    private CButton closeButton;
    private CDynamicComponent achieveDynamic; // 容器
    /// <summary>
    /// Number of achievement rows in the window AchieveTab builds; it is also used in its
    /// window-start arithmetic.
    /// </summary>
    public int MaxShowNum = 7;
    private CCheckbox achieveTabButton;
    private CCheckbox everydayTabButton;
    private AchieveScorllView scrollView;
    private CUICenterOnChild centerChild;
    // 进度条
    private CScrollBar m_csbProgress;
    // 红点 -- 新成就提示
    private CSprite m_sprTargetTip;
    private CSprite m_sprAchieveTip;

    private List<AchieveComponent> achieveComponents = new List<AchieveComponent>();
    // 任务Component
    private List<TargetComponent> tagetComponents = new List<TargetComponent>();

    // 后期处理
    private Camera imageCamera;
    // 玩家
    private CPlayer players;
    // 任务
    private List<stTargetInfo> targetList;

    /// <summary>
    /// Index in achieveList of the first entry with uiFlag 1. Because it is a field, it keeps its
    /// value from an earlier call (0 at first) when no entry has flag 1.
    /// </summary>
    private int m_centerIndex = 0;
    // 成就成就最大数
    private uint maxAchieve = 15;
    private int initIndex = 0;
    /// <summary>
    /// Seconds between creating one card and the next through the callback manager.
    /// </summary>
    private float m_delayTime = 0.05f;
    /// <summary>
    /// 24 units, subtracted from the clip height and from the spring target y.
    /// </summary>
    private float m_Spacing = 12 * 2;
    // 成就列表
    private List<stAchieveInfo> achieveList;

    // 是否创建完成
    private bool m_bCreatCard;
    // 是否为创建任务
    private bool m_bHasCreateMainTask;
    // 当前创建下标
    private int currentIndex = 0;
    // 最大任务数
    private int m_maxTargetCount = 0;
    // 最大成就数
    private int m_maxAchieveCount = 0;
    // 标记结束动画的执行
    private bool m_bCreatFinished = false;
    // 延迟任务卡片储存
    private uint m_targetCreatIndex = 0;
    /// <summary>
    /// Read by AchieveComponent.OnAchieveButton. It is false while cards are being created and set
    /// true once OnDelayCreatCallBack finishes a tab.
    /// </summary>
    public bool m_bAwollGet = false;
    #endregion
    #region private property

    /// <summary>
    /// Setter only; it does nothing until AddEvent has found the red-dot sprite.
    /// </summary>
    private bool NewTargetTip
    {
        set
        {
            if (m_sprTargetTip != null)
            {
                m_sprTargetTip.SetActive(value);
            }
        }
    }
    private bool NewAchieveTip
    {
        set
        {
            if (m_sprAchieveTip != null)
            {
                m_sprAchieveTip.SetActive(value);
            }
        }
    }
    #endregion


    #region override
    public override void Open()
    {
        base.Open();
        // Springs the scroll view to x 77 and y = |2 × container y| − 24; for a container y of
        // −300 that gives 600 − 24 = 576.
        SpringPanel.Begin(scrollView.transform.gameObject, new Vector3(77, Mathf.Abs((achieveDynamic.ElementObj.transform.localPosition.y * 2)) - m_Spacing, 0), 50f);
        // Scrolling stays off until OnDelayCreatCallBack turns it back on after the last card.
        scrollView.enabled = false;
        // 玩家
        players = SingletonObject<CPlayer>.GetInst();
        // 后期处理
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(imageCamera, eImageEffect.FastBlur, 8);
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3.0f, 0.25f);
        // 默认状态
        everydayTabButton.IsChecked = true;
        OnEverydayTabChange(everydayTabButton, true);
        // 初始化进度条
        if (scrollView != null)
        {
            scrollView.BarAlpha = 0;
            scrollView.onDragFinished = onDragFinish;
        }
    }
    /// <summary>
    /// 刷新红点
    /// </summary>
    public void CheckHasNewTips()
    {
        // Each flag becomes true when any entry of its list has uiFlag 1. The target dot is also
        // lit when the player has a non-zero current quest whose state is 1.
        bool target = false;
        bool achieve = false;
        int achieceCount = SingletonObject<AchieveManager>.GetInst().GetCurrentAchieve().Count;
        for (int i = 0; i < achieceCount; i++)
        {
            if (SingletonObject<AchieveManager>.GetInst().GetCurrentAchieve()[i].uiFlag == 1)
            {
                achieve = true;
                break;
            }
        }
        int targetCount = SingletonObject<AchieveManager>.GetInst().GetCurrentTarget().Count;
        for (int i = 0; i < targetCount; i++)
        {
            if (SingletonObject<AchieveManager>.GetInst().GetCurrentTarget()[i].uiFlag == 1)
            {
                target = true;
                break;
            }
        }
        if (SingletonObject<CPlayer>.GetInst().CurQuestID != 0)
        {
            if (SingletonObject<CPlayer>.GetInst().CurQuestState == 1)
            {
                target = true;
            }
        }
        NewAchieveTip = achieve;
        NewTargetTip = target;
    }

    /// <summary>
    /// 注册事件
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();

        // 关闭按钮
        closeButton = (CButton)panel.GetElementBase("(Button)fullscreen");
        closeButton.SetFullScreenButton();
        closeButton.Depth = 1;
        closeButton.SetClickDelegate(OnCloseButton);

        achieveDynamic = (CDynamicComponent)panel.GetElementBase("(DynamicComponent)achievementgrid");

        m_sprTargetTip = (CSprite)panel.GetElementBase("(Sprite)targetred");
        m_sprAchieveTip = (CSprite)panel.GetElementBase("(Sprite)achievered");

        achieveTabButton = (CCheckbox)panel.GetElementBase("(Toggle)achievement");
        everydayTabButton = (CCheckbox)panel.GetElementBase("(Toggle)everyday");
        achieveTabButton.SetStateChange(OnAchieveTabChange);
        everydayTabButton.SetStateChange(OnEverydayTabChange);

        m_csbProgress = (CScrollBar)panel.GetElementBase("(ScrollBar)viewbar");

        // 后期处理的相机
        imageCamera = GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<Camera>();


        GameObject root = panel.GetUIPanel.root.gameObject;
        // Stays 0 if no AnchorCamera is found, which gives a clip height of −24 and a grid y of 70
        // below.
        float uiRootHeight = 0f;
        AnchorCamera anchorCamera = root.transform.FindChild("UICamera").GetComponent<AnchorCamera>();
        if (anchorCamera != null)
        {
            //获取纯黑背景图大小
            Vector3 fullScreenScale = anchorCamera.GetFullScreenScale();
            // Converts the full-screen size into the local units of the panel's parent, so it
            // matches the clip region set below.
            fullScreenScale = anchorCamera.WorldScaleToLoaclScale(panel.GetUIPanel.transform.parent, fullScreenScale);
            uiRootHeight = fullScreenScale.y;
        }
        // 自定义滑动面板的裁剪
        scrollView = achieveDynamic.ElementObj.transform.parent.GetComponent<AchieveScorllView>();
        if (scrollView == null)
        {
            scrollView = achieveDynamic.ElementObj.transform.parent.gameObject.AddComponent<AchieveScorllView>();
            scrollView.movement = UIScrollView.Movement.Vertical;
            scrollView.disableDragIfFits = true;
            scrollView.showScrollBars = UIScrollView.ShowCondition.OnlyIfNeeded;
            scrollView.scrollBar = m_csbProgress.MyScrollBar;
            scrollView.DynamicComponent = achieveDynamic.ElementObj.transform;

            UIPanel clipPanel = scrollView.transform.GetComponent<UIPanel>();
            // Clip region 826 wide, with a height of full height minus spacing; uiRootHeight 720
            // gives 696.
            clipPanel.baseClipRegion = new Vector4(0, 0, 826, uiRootHeight - m_Spacing);
            clipPanel.clipSoftness = new Vector2(4, 10);

            // Places the grid relative to the full height: for uiRootHeight 720 the grid y is −360
            // + 70 = −290.
            achieveDynamic.CDynamicUIGrid.transform.localPosition = new Vector3(0, -uiRootHeight / 2 + 70, 0);
        }
        if (centerChild == null)
        {
            centerChild = achieveDynamic.ElementObj.AddComponent<CUICenterOnChild>();
        }
        // Added only once and kept disabled, so rows are not centred automatically.
        centerChild.enabled = false;
    }
    #endregion
    /// <summary>
    /// Hides the scroll bar again after each drag.
    /// </summary>
    private void onDragFinish()
    {

        if (scrollView != null)
        {
            scrollView.BarAlpha = 0;
        }
    }

    /// <summary>
    /// 刷新成就系统
    /// </summary>
    public void UpdateAchieveComponent()
    {
        // No rebuild while the window is closed; Open triggers one through the tab handler.
        if (!IsOpen)
        {
            return;
        }
        CheckHasNewTips();
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
        // Old achievement rows are only dropped from the list. Target rows are ReSet first, and
        // ClearItem then removes the container's items.
        achieveComponents.Clear();
        for (int i = 0, count = tagetComponents.Count; i < count; i++)
        {
            tagetComponents[i].ReSet();
        }
        tagetComponents.Clear();
        achieveDynamic.ClearItem();
        if (achieveTabButton.IsChecked)
        {
            // Stops any creation in progress and closes the claim gate before new data is loaded.
            ReSetDelayCreate();
            achieveList = SingletonObject<AchieveManager>.GetInst().GetCurrentAchieve();
            // AchieveTab overwrites this with the end of its window.
            m_maxAchieveCount = achieveList.Count;
            AchieveTab();

            achieveDynamic.CDynamicUIGrid.onReposition = OnRepositionFinish;
            achieveDynamic.RepositionNow(true, false);
        }
        else if (everydayTabButton.IsChecked)
        {
            ReSetDelayCreate();
            targetList = SingletonObject<AchieveManager>.GetInst().GetCurrentTarget();
            // Targets are regrouped: flag 1 first, then flag 0, then kept flag-2 entries; any
            // other flag is dropped.
            List<stTargetInfo> targetList1 = new List<stTargetInfo>();
            List<stTargetInfo> targetList2 = new List<stTargetInfo>();
            List<stTargetInfo> targetList3 = new List<stTargetInfo>();
            List<stTargetInfo> targetList4 = new List<stTargetInfo>();
            for (int i = 0, count = targetList.Count; i < count; i++)
            {
                switch ((int)targetList[i].uiFlag)
                {
                    case 2:
                        // Both bounds are strict, so among flag-2 entries only a key of 10006 is
                        // kept.
                        if (targetList[i].baseTarget.GetKey() > 10005 && targetList[i].baseTarget.GetKey() < 10007)
                        {
                            targetList3.Add(targetList[i]);
                        }
                        break;
                    case 1:
                        if ((targetList[i].baseTarget.GetKey() > 10005) && (targetList[i].baseTarget.GetKey() < 10007))
                        {
                            // A flag-1 entry with key 10006 goes to the front, ahead of the other
                            // flag-1 entries, which keep their order.
                            targetList1.Insert(0, targetList[i]);
                        }
                        else
                        {
                            targetList1.Add(targetList[i]);
                        }
                        break;
                    case 0:
                        targetList2.Add(targetList[i]);
                        break;
                    default:
                        break;
                }
            }
            for (int i = 0, count = targetList1.Count; i < count; i++)
            {
                targetList4.Add(targetList1[i]);
            }
            for (int i = 0, count = targetList2.Count; i < count; i++)
            {
                targetList4.Add(targetList2[i]);
            }
            for (int i = 0, count = targetList3.Count; i < count; i++)
            {
                targetList4.Add(targetList3[i]);
            }
            // The regrouped list replaces the fetched one in this field, so Update indexes into
            // the new order.
            targetList = targetList4;
            // Every entry left after regrouping passes getTargetCount's test, so this equals
            // targetList.Count.
            m_maxTargetCount = getTargetCount();
            EverydayTarget();
        }
    }

    #region tab logic

    /// <summary>
    /// 成就Tab
    /// </summary>
    private void AchieveTab()
    {
        // 获得字典(服务器发到客户端的列表，最大开启未完成的项)
        achieveList = SingletonObject<AchieveManager>.GetInst().GetCurrentAchieve();
        maxAchieve = SingletonObject<AchieveManager>.GetInst().MaxAchieveCount;
        int count = achieveList.Count;
        for (int i = 0; i < count; i++)
        {
            if (achieveList[i].uiFlag == 1)
            {
                m_centerIndex = i;
                break;
            }
        }

        int m_iMinIndex = 0;


        //计算中心
        if (m_centerIndex >= MaxShowNum - 1)
        {
            int diffCount = count - 1 - m_centerIndex;
            if (diffCount >= 3)
            {
                m_iMinIndex = m_centerIndex - (MaxShowNum - 3) + 1;
            }
            else if (diffCount >= 2)
            {
                m_iMinIndex = m_centerIndex - (MaxShowNum - 2) + 1;
            }
            else if (diffCount >= 1)
            {
                m_iMinIndex = m_centerIndex - (MaxShowNum - 1) + 1;
            }
            else
            {
                m_iMinIndex = m_centerIndex - (MaxShowNum) + 1;
            }
        }
        else
        {
            m_iMinIndex = 0;
        }

        List<int> sortList = new List<int>();

        // Window indexes can run past count; only m_maxAchieveCount below limits creation.
        int maxNum = m_iMinIndex + MaxShowNum;
        for (int i = m_iMinIndex; i < maxNum; i++)
        {
            sortList.Add(i);
        }



        for (int i = 0; i < sortList.Count; i++)
        {
            if (m_centerIndex == sortList[i])
            {
                initIndex = i;
            }
        }
        // Creation starts at the window start, so the first row's y is −145 × m_iMinIndex, for
        // example −1015 for a start of 7.
        currentIndex = m_iMinIndex;
        // The last index used for creation is window start + 7, capped at
        // achieveList.Count.
        m_maxAchieveCount = Math.Min(maxNum, count);
        // Arms Update to create the first card on its next pass.
        m_bCreatCard = true;

    }
    /// <summary>
    /// 日常Tab
    /// </summary>
    private void EverydayTarget()
    {
        // UpdateAchieveComponent has already prepared targetList and m_maxTargetCount before this
        // arms creation.
        m_bCreatCard = true;
    }
    /// <summary>
    /// Resets the creation cursor and flags. m_bHasCreateMainTask set to true makes the target tab
    /// start with the current-quest card when one exists.
    /// </summary>
    void ReSetDelayCreate()
    {
        m_bCreatCard = false;
        currentIndex = 0;
        m_bHasCreateMainTask = true;
        m_maxTargetCount = 0;
        m_maxAchieveCount = 0;
        m_bAwollGet = false;
    }

    #endregion
    /// <summary>
    /// 延迟创建，比较特殊的地方，使用m_bCreatCard标记
    /// </summary>
    public override void Update()
    {
        base.Update();
        // Creates at most one card per armed pass. The flag is cleared at once and armed again
        // only from OnDelayCreatCallBack, so one card appears every m_delayTime.
        if (m_bCreatCard)
        {
            m_bCreatCard = false;
            switch (scrollView.tabType)
            {
                case AchieveScorllView.AchieveTabType.Target:
                    TargetComponent component = null;
                    int type = 0;
                    // With an active quest, the first pass builds the quest card at the top. Its
                    // callback does not advance currentIndex, so index 0 of the list is built
                    // next.
                    if (m_bHasCreateMainTask && players.CurQuestID != 0)
                    {
                        component = new TargetComponent(this, panel, players.CurQuestID, 0);
                        tagetComponents.Add(component);
                        if (component != null)
                        {
                            component.LocalPosition = Vector3.zero;
                        }
                    }
                    else
                    {
                        // Flag 1 gives type 1 for keys 10005 to 10007 and type 2 for other keys;
                        // other non-2 flags give 3 or 4 in the same way; flag 2 builds a card only
                        // for keys in that range, with type 999.
                        if (currentIndex < m_maxTargetCount)
                        {
                            UInt32 key = targetList[currentIndex].baseTarget.GetKey();
                            if (targetList[currentIndex].uiFlag != 2)
                            {
                                if (targetList[currentIndex].uiFlag == 1)
                                {
                                    if (key >= 10005 && key <= 10007)
                                    {
                                        type = 1;
                                    }
                                    else
                                    {
                                        type = 2;
                                    }
                                }
                                else
                                {
                                    if (key >= 10005 && key <= 10007)
                                    {
                                        type = 3;
                                    }
                                    else
                                    {
                                        type = 4;
                                    }
                                }
                                component = new TargetComponent(this, panel, targetList[currentIndex], type);
                                component.SetTargetInfo();
                                tagetComponents.Add(component);
                            }
                            else
                            {
                                if (key >= 10005 && key <= 10007)
                                {
                                    type = 999;
                                    component = new TargetComponent(this, panel, targetList[currentIndex], type);
                                    component.SetTargetInfo();
                                    tagetComponents.Add(component);
                                }
                            }
                        }
                        // When the quest card takes slot 0, list rows move down one slot: index 0
                        // sits at −145 and index 2 at −435; without a quest card, index 2 sits at
                        // −290.
                        if (players.CurQuestID != 0)
                        {
                            if (component != null)
                            {
                                component.LocalPosition = new Vector3(0, -145 * (currentIndex + 1), 0);
                            }
                        }
                        else
                        {
                            if (component != null)
                            {
                                component.LocalPosition = new Vector3(0, -145 * currentIndex, 0);
                            }
                        }
                    }
                    // The earlier pending callback is removed before a new one is scheduled, so
                    // only one delayed step is waiting at a time.
                    if (m_targetCreatIndex != 0)
                    {
                        SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_targetCreatIndex);
                    }
                    m_targetCreatIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(m_delayTime, OnDelayCreatCallBack);
                    break;
                case AchieveScorllView.AchieveTabType.Achieve:
                    AchieveComponent achieComponent = null;
                    if (currentIndex < m_maxAchieveCount)
                    {
                        achieComponent = new AchieveComponent(this, panel, achieveList[currentIndex]);
                        achieComponent.SetAchieveInfo();
                        achieveComponents.Add(achieComponent);
                    }
                    if (achieComponent != null)
                    {
                        // Rows are 145 units apart by absolute list index, which matches the
                        // window start chosen in AchieveTab.
                        achieComponent.GetTransform().localPosition = new Vector3(0, -145 * currentIndex, 0);
                    }

                    if (m_targetCreatIndex != 0)
                    {
                        SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_targetCreatIndex);
                    }
                    m_targetCreatIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(m_delayTime, OnDelayCreatCallBack);
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Either advances the cursor and arms Update again, or, at the last index, turns on scrolling
    /// and claiming and passes the built components to scrollView.Init.
    /// </summary>
    private void OnDelayCreatCallBack(params object[] args)
    {
        switch (scrollView.tabType)
        {
            case AchieveScorllView.AchieveTabType.Target:
                // Ends when currentIndex reaches count − 1. With a quest and 3 targets, it builds
                // the quest card (no advance), then indices 0, 1 and 2, and ends after index 2:
                // four cards in all.
                if (currentIndex >= m_maxTargetCount - 1)
                {
                    if (m_targetCreatIndex != 0)
                    {
                        SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_targetCreatIndex);
                    }
                    m_bCreatFinished = true;
                    scrollView.enabled = true;
                    m_bAwollGet = true;
                    scrollView.Init(tagetComponents, targetList, false);
                }
                else
                {
                    // The advance is skipped only right after the quest card, because index 0 has
                    // not been built yet.
                    if (!m_bHasCreateMainTask || players.CurQuestID == 0)
                    {
                        currentIndex++;
                    }
                    m_bHasCreateMainTask = false;
                    m_bCreatCard = true;
                }
                scrollView.ResetPosition();
                break;
            case AchieveScorllView.AchieveTabType.Achieve:
                // Ends at the window end minus one, so a window of 7 to 13 builds rows 7 to 13.
                if (currentIndex >= m_maxAchieveCount - 1)
                {
                    if (m_targetCreatIndex != 0)
                    {
                        SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_targetCreatIndex);
                    }
                    m_bCreatFinished = true;
                    scrollView.enabled = true;
                    m_bAwollGet = true;
                    // The last argument is true here for the achieve tab and false for the target
                    // tab.
                    scrollView.Init(achieveComponents, achieveList, true);
                }
                else
                {
                    currentIndex++;
                    m_bCreatCard = true;
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 获得当前任务数量
    /// </summary>
    /// <returns></returns>
    private int getTargetCount()
    {
        // Counts entries that are not flag 2, plus flag-2 entries with a key from 10005 to 10007
        // inclusive. Update uses the same test to decide whether to build a card.
        List<stTargetInfo> storeTask = targetList;
        int tagetCount = 0;
        for (int i = 0; i < storeTask.Count; i++)
        {
            UInt32 key = storeTask[i].baseTarget.GetKey();
            if (storeTask[i].uiFlag != 2)
            {
                tagetCount++;
            }
            else
            {
                if (key >= 10005 && key <= 10007)
                {
                    tagetCount++;
                }
            }
        }
        return tagetCount;
    }
    /// <summary>
    /// 关闭
    /// </summary>
    /// <param name="source"></param>
    public override void Close(CButton source = null)
    {
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
        // 关闭后期处理
        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();

        // Target rows are ReSet before the container is cleared, as in UpdateAchieveComponent.
        for (int i = 0, count = tagetComponents.Count; i < count; i++)
        {
            tagetComponents[i].ReSet();
        }

        achieveDynamic.ClearItem();
        achieveComponents.Clear();
        tagetComponents.Clear();
        base.Close(source);
        // Runs after base.Close and clears m_bCreatCard and the claim gate so Update builds
        // nothing more; the shared callback manager is then cleared.
        ReSetDelayCreate();
        SingletonObject<UnityCallBackManager>.GetInst().ClearCallBack();
    }

    public CDynamicComponent AchieveDynamic
    {
        get
        {
            return achieveDynamic;
        }
    }
    /// <summary>
    /// On the achieve tab this is also the grid's onReposition callback.
    /// </summary>
    private void OnRepositionFinish()
    {
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
    }
    #region Tab Button Response
    private void OnAchieveTabChange(CCheckbox tabButton, bool state)
    {
        if (tabButton == null)
        {
            return;
        }
        if (state)
        {
            #region 成就系统开启
            // If the feature check fails, the daily tab is checked instead and this handler
            // rebuilds nothing.
            if (!SingletonObject<OpenManager>.GetInst().CheckOpen(20320, tabButton, false))
            {
                everydayTabButton.IsChecked = true;
                return;
            }
            #endregion
            // tabType must be set before the rebuild, because Update and OnDelayCreatCallBack
            // switch on it.
            scrollView.tabType = AchieveScorllView.AchieveTabType.Achieve;

            SpringPanel.Begin(scrollView.transform.gameObject, new Vector3(77, Mathf.Abs((achieveDynamic.ElementObj.transform.localPosition.y * 2)) - m_Spacing, 0), 50f);
            scrollView.enabled = false;

            OnRepositionFinish();
            UpdateAchieveComponent();
        }
    }
    /// <summary>
    /// No feature check here; as in the achieve handler, a false state does nothing.
    /// </summary>
    private void OnEverydayTabChange(CCheckbox tabButton, bool state)
    {
        if (tabButton == null)
        {
            return;
        }
        if (state)
        {
            scrollView.tabType = AchieveScorllView.AchieveTabType.Target;
            SpringPanel.Begin(scrollView.transform.gameObject, new Vector3(77, Mathf.Abs((achieveDynamic.ElementObj.transform.localPosition.y * 2)) - m_Spacing, 0), 50f);
            OnRepositionFinish();
            UpdateAchieveComponent();
        }
    }
    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="button"></param>
    private void OnCloseButton(CButton button)
    {
        if (button == null)
        {
            return;
        }
        Close();
        m_bCreatFinished = !m_bCreatFinished;
    }
    #endregion

}
