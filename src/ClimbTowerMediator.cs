/*
 * Drives the climb-tower screen: it binds the panel's widgets, asks the tower manager for rank
 * data on open, and fills the left side (current layer, tower model, sweep reward total, cost and
 * reward tips) and the rank list when that data arrives. Climbing, sweeping, resetting and chest
 * claiming are sent to the managers, which call back SweepSuccess, TowerResetSuccess,
 * getServerTowerReword and UpdateBaoXiangAwardUI to refresh the screen. The getDataByOpen flag
 * links Open to the first LoadData call, so the left side is built once per opening. Close returns
 * paging, rank type and the manager's rank caches to their defaults so the next opening fetches
 * fresh data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Protocol;
using XLua;


    /// <summary>
    /// Mediator for the tower panel; AddEvent binds widgets and click handlers, Open starts data
    /// loading, and Close tears down the tower model and cached rank data.
    /// </summary>
    [LuaCallCSharp(GenFlag.No)]
    [Hotfix(HotfixFlag.Stateless)]
    public class ClimbTowerMediator : CommonMediator
    {
    /// <summary>
    /// Selects which rank list the two view buttons show; switching to the list already shown is
    /// ignored.
    /// </summary>
    public enum eRankType { None, Server, Friend}
    /// <summary>
    /// Caps how many rank rows get a component, and is also the divisor that splits the layer
    /// number into two digit sprites in LoadLayer.
    /// </summary>
    const int MAX_SHOW_NUMBER = 10;
        ClimbTowerManager climbTowerManager;
        public int m_pageIndex = 0;
        /// <summary>
        /// Running total of id 41020101 that AccumulateSweepAward adds to; onTiaoZhanNextClick
        /// resets it to 0 before each challenge.
        /// </summary>
        public uint currSweepTowerAward = 0;
        /// <summary>
        /// Written by GetCostItemNumber; LoadData reads the field rather than the return value.
        /// </summary>
        int curCostItem ;
        /// <summary>
        /// Layer being challenged, set to the player's best layer plus one when the next-layer
        /// challenge starts; 0 makes AccumulateSweepAward do nothing.
        /// </summary>
        public uint TowerLayer = 0;

        uint m_startTower;
        public uint startTower {
            get { return m_startTower; }
            set { m_startTower = value; }
        }

        /// <summary>
        /// Created anew by each LoadLayer call; AddDragTowerComponent needs it set because the drag
        /// targets its camera.
        /// </summary>
        public TowerAvatar tower = null;
        public int TowerLayerIndex = 0;
        /// <summary>
        /// Set true by Open just before the rank query and cleared by LoadData once the left side
        /// is built, so later rank replies only refresh the list.
        /// </summary>
        public bool getDataByOpen = false;

        /// <summary>
        /// Rank range sent with every rank query, 1 to 30 by default; Close restores these values.
        /// </summary>
        ushort m_startIndex = 1;
        ushort m_endIndex = 30;

        public bool isAllowGetRank = true;
        public eRankType rankType = eRankType.Server;


        int mSelectIndex;
        GameObject m_resetCostObj;

        CDynamicComponent m_cdynamicAwardComponent;
        CDynamicComponent m_cdynamicRankComponent;
        CDynamicComponent m_cdynamicLayerComponent;

        CLabel m_labSelfName;
        CLabel m_labSelfNum;
        CLabel m_labSelfRank;
        CLabel m_labCurTip;
        CLabel m_labCurCostVigor;

        // 爬塔层数
        CSprite m_spLayerNumber1;
        CSprite m_spLayerNumber2;

        // 消耗物品数量
        CSprite m_spCostNumber1;
        CSprite m_spCostNumber2;

        // 扫荡奖励icon
        CSprite m_spSweepIcon;
        //宝箱奖励icon
        CSprite m_spBaoxiangIcon;

        // 扫荡奖励数量
        CLabel m_sweepAward;

        // 挑战本层
        CButton m_btnChallengeLayer;

        // 显示全服排名
        CButton m_btnViewServerRank;

        // 显示好友排名
        CButton m_btnViewFriendRank;

        // 无排名数据提示
        CLabel m_labNoDataTip;

        // 无奖励数据提示
        CLabel m_labNoAwardTip;

        // 领取通关奖励提示
        CLabel m_awardDescribe;
        CLabel m_awardDiamond;

        public CUITexture m_cuiTexture;

        CButton m_btnTiaoZhan;
        CButton m_btnTiaoZhanNext;
        CButton m_btnSweep;
        CButton m_btnBaoXiang;
        CButton m_btnBG;
        CLabel m_labAwardTip;

        //for create rank
        ClimbTowerScrollView m_svRank;
        List<ClimbTowerRankComponent> m_rmeRankList = new List<ClimbTowerRankComponent>();

        CLabel m_labCostVigor;

        CSprite m_sprFrameBg;
        CDragScrollView m_dsvDrag;

        /// <summary>
        /// Sent as the data vector of the sweep request in onSweepClick.
        /// </summary>
        Protocol.CBattleDataVec towerAwarddataVec = new Protocol.CBattleDataVec();

        /// <summary>
        /// Cached tower achievement; it is re-read from AchieveManager before each use.
        /// </summary>
        stAchieveInfo baoXiangAchieve;
        

        public ClimbTowerScrollView scrollViewRank
        {
            get { return m_svRank; }
        }

        /// <summary>
        /// Looks up every widget by its panel name, wires the click handlers and hides the
        /// challenge, background and reset-cost widgets until data says otherwise.
        /// </summary>
        protected override void AddEvent()
        {
            base.AddEvent();
            climbTowerManager = SingletonObject<ClimbTowerManager>.GetInst();

            m_cdynamicAwardComponent = panel.GetElementBase("(DynamicComponent)awardlist") as CDynamicComponent;
            m_cdynamicLayerComponent = panel.GetElementBase("(DynamicComponent)tiaozhanbtn") as CDynamicComponent;
            m_cdynamicRankComponent = panel.GetElementBase("(DynamicComponent)ranklist") as CDynamicComponent;
            // Inactive rank rows still take part in grid layout.
            m_cdynamicRankComponent.CDynamicUIGrid.hideInactive = false;

            m_labCurTip = panel.GetElementBase("(Label)tiaozhantip") as CLabel;
            m_labSelfName = panel.GetElementBase("(Label)selfname") as CLabel;
            m_labSelfNum = panel.GetElementBase("(Label)selfnumber") as CLabel;
            m_labSelfRank = panel.GetElementBase("(Label)selfrank") as CLabel;
            m_labCurCostVigor = panel.GetElementBase("(Label)tiaozhancostvigor") as CLabel;

            m_btnViewServerRank = panel.GetElementBase("(Button)viewserverrank") as CButton;
            m_btnViewServerRank.SetClickDelegate(onViewServerRank);

            m_btnViewFriendRank = panel.GetElementBase("(Button)viewfirendrank") as CButton;
            m_btnViewFriendRank.SetClickDelegate(onViewFriendRank);

            m_labNoDataTip = panel.GetElementBase("(Label)nodata") as CLabel;
            m_labNoDataTip.ElementObj.transform.localPosition = new Vector3(-53,0,0);

            m_labNoAwardTip = panel.GetElementBase("(Label)noaward") as CLabel;

            m_spLayerNumber1 = panel.GetElementBase("(Sprite)layernum1") as CSprite;
            m_spLayerNumber2 = panel.GetElementBase("(Sprite)layernum2") as CSprite;

            m_spCostNumber1 = panel.GetElementBase("(Sprite)costnum1") as CSprite;
            m_spCostNumber2 = panel.GetElementBase("(Sprite)costnum2") as CSprite;

            m_spBaoxiangIcon = panel.GetElementBase("(Sprite)baoxiangawardicon") as CSprite;

            // The reset-cost group is the grandparent of the first cost digit sprite; it is shown
            // only while the sweep button acts as a reset.
            m_resetCostObj = m_spCostNumber1.ElementObj.transform.parent.parent.gameObject;
            m_resetCostObj.SetActive(false);


            m_spSweepIcon = panel.GetElementBase("(Sprite)sweepicon") as CSprite;
            m_sweepAward = panel.GetElementBase("(Label)sweepaward") as CLabel;

            m_cuiTexture = panel.GetElementBase("(Texture)tower") as CUITexture;

            m_btnTiaoZhan = panel.GetElementBase("(Button)tiaozhanjiedian") as CButton;
            m_labCostVigor = panel.GetElementBase("(Label)costtili") as CLabel;

            m_awardDescribe = panel.GetElementBase("(Label)awarddescribe") as CLabel;
            m_awardDiamond = panel.GetElementBase("(Label)diamonaward") as CLabel;

            m_btnTiaoZhanNext = panel.GetElementBase("(Button)tiaozhannext") as CButton;
            m_btnTiaoZhanNext.SetClickDelegate(onTiaoZhanNextClick);

            m_btnSweep = panel.GetElementBase("(Button)sweep") as CButton;
            m_btnSweep.SetClickDelegate(onSweepClick);

            m_btnBaoXiang = panel.GetElementBase("(Button)baoxiang") as CButton;
            m_btnBaoXiang.SetClickDelegate(getTowerAchieve);
     
  
            // The stamina cost label is fixed at 30 here and not changed later in this class.
            m_labCostVigor.Text = 30u.ToString();

            m_btnTiaoZhan.SetClickDelegate(onChaglleTower);
            m_btnTiaoZhan.SetActive(false);

            m_btnBG = panel.GetElementBase("(Button)bgactive") as CButton;
            m_btnBG.SetClickDelegate(onBGClick);
            m_btnBG.SetActive(false);

            m_labAwardTip = panel.GetElementBase("(Label)awardtip") as CLabel;

            m_cuiTexture.MyTexture.shader = DynamicShader.GetShader("Unlit/Premultiplied Colored");

            m_sprFrameBg = panel.GetElementBase("(Sprite)rankbg") as CSprite;
            // Reuses a ClimbTowerScrollView already on the rank list's parent; otherwise adds a
            // vertical one with no drag effect that stops dragging when the content fits.
            m_svRank = m_cdynamicRankComponent.ElementObj.transform.parent.GetComponent<ClimbTowerScrollView>();
            m_dsvDrag = m_sprFrameBg.ElementObj.GetComponent<CDragScrollView>();

            if (null == m_svRank)
            {
                m_svRank = m_cdynamicRankComponent.ElementObj.transform.parent.gameObject.AddComponent<ClimbTowerScrollView>();
                m_svRank.movement = UIScrollView.Movement.Vertical;
                m_svRank.DynamicComponent = m_cdynamicRankComponent.ElementObj.transform;
                m_svRank.disableDragIfFits = true;
                m_svRank.dragEffect = UIScrollView.DragEffect.None;
                
            }
            // The frame background gets a drag forwarder pointing at the rank scroll view, so
            // drags on the background scroll the list.
            if (null == m_dsvDrag)
            {
                m_dsvDrag = m_sprFrameBg.ElementObj.AddComponent<CDragScrollView>();
                m_dsvDrag.scrollView = m_svRank;
            }
            
        }
        /// <summary>
        /// SetValue and CalcDateTime run before the rank query, and getDataByOpen is set before it,
        /// so the reply that reaches LoadData finds the flag already true.
        /// </summary>
        public override void Open()
        {
            base.Open();
            SingletonObject<AchieveManager>.GetInst().RequestAchieveList();
            base.SetValue();
            CalcDateTime();
            getDataByOpen = true;
            climbTowerManager.OnC2GQueryTowerRank(this.m_startIndex, this.m_endIndex, true);
            // Starts the tower tutorial on the next-layer button; its callback GuideBaoXiang moves
            // the guide to the chest, whose callback GuideSweep moves it to the sweep button and
            // ends the tutorial.
            if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Tower)
            {
                SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Click;
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_btnTiaoZhanNext.ElementObj, GuideBaoXiang), this, false, false,1);
                SingletonObject<BattleGuideMediator>.GetInst().SetTipText(CGUITextLoader.GetText(9999095), new Vector3(67, 272, 0));
                SingletonObject<BattleGuideMediator>.GetInst().SetIcon(string.Empty, new Vector3(-388, 189), Vector3.zero, false, false);
            }
            // With no sweeps left, the sweep button becomes a reset button while used resets are
            // below the player's reset count, and is disabled otherwise; SweepSuccess repeats this
            // check.
            if (climbTowerManager.TowerWideTime == 0)
            {
                ulong usedCount = climbTowerManager.TowerResetCount;
                stPlayerInfo curPlayerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
                if ((long)usedCount < curPlayerInfo.GetLeftResetTowerCount())
                {
                    m_btnSweep.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "reset";
                    m_btnSweep.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
                    m_btnSweep.Enabled = true;
                    m_resetCostObj.SetActive(true);
                }
                else
                {
                    m_btnSweep.Enabled = false;
                }
            }
            
        }
        /// <summary>
        /// Last guide step: points at the sweep button with no further callback and marks the guide
        /// type Finish, so a repeated call does nothing.
        /// </summary>
        void GuideSweep(CButton button)
        {
            if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Tower)
            {
                SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Click;
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_btnSweep.ElementObj, null), this, false, false, 1);
                SingletonObject<BattleGuideMediator>.GetInst().SetTipText(CGUITextLoader.GetText(9999096), new Vector3(7, 291, 0));
                SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType = eGuideType.Finish;
            }
        }
        /// <summary>
        /// Middle guide step, reached from the next-layer button; it only acts while the guide type
        /// is still Tower.
        /// </summary>
        void GuideBaoXiang(CButton button)
        {
            if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Tower)
            {
                SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Click;
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_btnBaoXiang.ElementObj, GuideSweep), this, false, false, 2);
                SingletonObject<BattleGuideMediator>.GetInst().SetTipText(CGUITextLoader.GetText(9999097), new Vector3(-467, 264, 0));
                SingletonObject<BattleGuideMediator>.GetInst().SetIcon(string.Empty, new Vector3(-834, 56), Vector3.zero, false, false);

            }
        }
        /// <summary>
        /// Refreshes the chest reward text and icon, and only while the panel is open; with
        /// bRefresh the glow effect is added through a queued callback instead of at once.
        /// </summary>
        public void UpdateBaoXiangAwardUI(bool bRefresh = false)
        {
            if (this.isOpen == true)
            {
                if (bRefresh)
                {
                    SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1, AddCanOpenBaoXiangEffect);
                }
                else
                {
                    AddCanOpenBaoXiangEffect();
                }
                

                baoXiangAchieve = SingletonObject<AchieveManager>.GetInst().GetTowerAchieve();
                CAchieveLoader loader = SingletonObject<CStaticDownload<CAchieveLoader>>.GetInst().GetStaticInfo(baoXiangAchieve.baseAchieve.GetKey());
                // The achievement factor comes first, followed by localized text 9999098.
                m_awardDescribe.Text = loader.AchieveFactor.ToString() + CGUITextLoader.GetText(9999098);
                // ToolAwards[1] is shown as the count and ToolAwards[0] is used as the icon sprite
                // name.
                m_awardDiamond.Text = "x" + loader.ToolAwards[1].ToString();
                m_spBaoxiangIcon.spriteName = loader.ToolAwards[0].ToString();

            }
        }
        /// <summary>
        /// Removes any existing chest particle first, so repeated calls never stack effects, then
        /// adds the glow only when the achievement flag is 1.
        /// </summary>
        public void AddCanOpenBaoXiangEffect(params object[] args)
        {
            m_btnBaoXiang.ReleaceParticle();
            baoXiangAchieve = SingletonObject<AchieveManager>.GetInst().GetTowerAchieve();
            if (baoXiangAchieve.uiFlag == 1)
            {
                //领奖状态为可领时，设置特效
                m_btnBaoXiang.CreateParticle(10002309, onEffectLoadComplete,true);
            }
        }
        /// <summary>
        /// args[0] is the flag passed to CreateParticle: true from AddCanOpenBaoXiangEffect, false
        /// from AddOpenBaoXiangEffect.
        /// </summary>
        void onEffectLoadComplete(params object[] args)
        {
            if (m_btnBaoXiang.EffectObj != null)
            {
                // GetComponentsInChildren includes the effect root, so the root and every child
                // are moved to the local origin.
                Transform[] trans = m_btnBaoXiang.EffectObj.EffectObj.GetComponentsInChildren<Transform>();
                if (trans != null)
                {
                    for (int i = 0; i < trans.Length; i++)
                    {
                        trans[i].localPosition = Vector3.zero;
                    }
                }
                // Only the glow effect is doubled in x and y; z keeps scale 1.
                if ((bool)args[0])
                {
                    m_btnBaoXiang.EffectObj.EffectObj.transform.localScale = new Vector3(2,2,1);
                }
            }
        }
        /// <summary>
        /// Puts the rank type, paging range and layer index back to their field defaults and clears
        /// the manager's rank caches, so the next Open queries again; widgets and the tower model
        /// are released before base.Close.
        /// </summary>
        public override void Close(CButton source = null)
        {

            rankType = eRankType.Server;
            m_rmeRankList.Clear();
            ReleaseAllComponent();


            climbTowerManager.AllServerRankList.Clear();
            climbTowerManager.FriendRankList.Clear();
            climbTowerManager.m_dicAllServerRank.Clear();
            m_pageIndex = 0;

            ReleaseAvatar();
            TowerLayerIndex = 0;
            m_startIndex = 1;
            m_endIndex = 30;

            m_btnBG.SetActive(false);
            m_btnTiaoZhan.SetActive(false);
            
            OpenHomeBasePanel();
            m_btnBaoXiang.ReleaceParticle();

            base.Close(source);
        }
        void onBGClick(CButton source = null)
        {
            m_btnBG.SetActive(false);
            m_btnTiaoZhan.SetActive(false);
        }
        /// <summary>
        /// Stores the target layer as the player's best plus one and zeroes the reward total before
        /// asking the manager to start the challenge.
        /// </summary>
        void onTiaoZhanNextClick(CButton source = null)
        {
            TowerLayer = (uint)SingletonObject<ClimbTowerManager>.GetInst().SelfTowerLayer + 1;
            currSweepTowerAward = 0;
            SingletonObject<ClimbTowerManager>.GetInst().ChallengeTower();
        }
        /// <summary>
        /// A null source means the call did not come from a button click, and it is ignored.
        /// </summary>
        void onSweepClick(CButton source = null)
        {
            if (source == null)
            {
                return;
            }
            
            // With sweeps left the click sends a sweep request; the reply is handled in
            // getServerTowerReword. With none left it asks the manager to reset.
            if (climbTowerManager.TowerWideTime > 0)
            {

                C2GRequestWideTower packTemp = new C2GRequestWideTower();
                packTemp.uiDataVec = towerAwarddataVec;
                Debug.Log(towerAwarddataVec.Count);
                Network.NetworkClient.GetNetworkClient().SendMessage((ushort)3325, (ushort)3326, packTemp);

                

            }
            else
            {
                //重置次数
                climbTowerManager.onRestTower();
            }

        }
        /// <summary>
        /// Called after a sweep; once sweeps reach zero it applies the same reset-or-disable choice
        /// as Open.
        /// </summary>
        public void SweepSuccess()
        {
            
            if (climbTowerManager.TowerWideTime == 0)
            {
                ulong usedCount = climbTowerManager.TowerResetCount;
                stPlayerInfo curPlayerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
                if ((long)usedCount < curPlayerInfo.GetLeftResetTowerCount())
                {
                    m_btnSweep.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "reset";
                    m_btnSweep.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
                    m_btnSweep.Enabled = true;
                    m_resetCostObj.SetActive(true);
                }
                else
                {
                    m_btnSweep.Enabled = false;
                }
            }
        }
        /// <summary>
        /// After a reset the button goes back to the sweep label and the reset cost is hidden.
        /// </summary>
        public void TowerResetSuccess()
        {
            m_btnSweep.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "saodang";
            m_btnSweep.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
            m_resetCostObj.SetActive(false);
        }
        void onChaglleTower(CButton source=null)
    {
            m_btnBG.SetActive(false);
            m_btnTiaoZhan.SetActive(false);
        }
        /// <summary>
        /// A non-empty cached friend list is shown with no request; an empty one is shown first,
        /// which brings up the no-data tip, and a query follows; a null cache only triggers the
        /// query.
        /// </summary>
        void onViewFriendRank(CButton source = null)
        {
            if (source == null) return;
            if (rankType == eRankType.Friend) return;

            if (rankType == eRankType.Server)
            {
                rankType = eRankType.Friend;
            }
            m_pageIndex = 0;
            if (climbTowerManager.FriendRankList != null)
            {
                if (climbTowerManager.FriendRankList.Count > 0)
                {
                    LoadFriendRank(climbTowerManager.FriendRankList);
                    return;
                }
                else
                {
                    LoadFriendRank(climbTowerManager.FriendRankList);
                }
            }
            climbTowerManager.OnC2GQueryFriendTowerRank(m_startIndex, m_endIndex, true);
        }
        /// <summary>
        /// Mirrors onViewFriendRank for the server list, showing the cache when it has entries and
        /// querying otherwise.
        /// </summary>
        void onViewServerRank(CButton source = null)
        {
            if (source == null) return;
            if (rankType == eRankType.Server) return;

            if (rankType == eRankType.Friend )
            {
                rankType = eRankType.Server;
            }
            m_pageIndex = 0;
            if (climbTowerManager.AllServerRankList != null)
            {
                if (climbTowerManager.AllServerRankList.Count > 0)
                {

                    LoadServerRank(climbTowerManager.AllServerRankList);
                    return;
                }
                else
                {
                    LoadFriendRank(climbTowerManager.AllServerRankList);
                }
            }

              climbTowerManager.OnC2GQueryTowerRank(m_startIndex, m_endIndex, true);
            
        }
        public void onSweepButtonClick(CButton source)
        {
            if (source == null)
            {
                return;
            }
            
        }
        /// <summary>
        /// 累计奖励数量
        /// </summary>
        public void AccumulateSweepAward()
        {
            // Adds the first-clear amount of id 41020101 for TowerLayer; a layer that does not
            // award it leaves the total unchanged.
            if (TowerLayer == 0) return;
            Dictionary<uint, uint> dic = getEachLayerFirstKillAward((int)TowerLayer);
            if (dic.ContainsKey(41020101u))
            {
                currSweepTowerAward += dic[41020101u];
            }
        }
        /// <summary>
        /// 存储爬塔单层物品信息到字典，firstKillOrSweep为true时是初次通关的物品，false时是扫荡的物品
        /// </summary>
        public void StoreAwardInDic(ref Dictionary<uint, uint> awardDic, int layer, bool firstKillOrSweep)
        {
            // The layer's scene config id is 11000000 plus the layer, so layer 7 reads scene
            // 11000007. Each list entry is [item id, count]. Counts for the four ids checked below
            // are added to awardDic and all other ids are skipped.
            List<List<uint>> itemList = new List<List<uint>>();
            uint tempsceneID = (uint)(11000000 + layer);
            CSceneLoader temp = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetStaticInfo(tempsceneID);
            if (firstKillOrSweep)
            {
                itemList = temp.GetFristKillAwardList();
            }
            else
            {
                itemList = temp.GetAwardList();
            }
            for (int item = 0, itemMax = itemList.Count; item < itemMax; ++item)
            {
                if (itemList[item][0] == 41900104u)//爬塔币少款
                {
                    if (awardDic.ContainsKey(41900104u))
                    {
                        awardDic[41900104u] += itemList[item][1];
                    }
                    else
                    {
                        awardDic.Add(41900104u, itemList[item][1]);
                    }
                }
                else if (itemList[item][0] == 41900101u)//金币
                {
                    if (awardDic.ContainsKey(41900101u))
                    {
                        awardDic[41900101u] += itemList[item][1];
                    }
                    else
                    {
                        awardDic.Add(41900101u, itemList[item][1]);
                    }
                }
                else if (itemList[item][0] == 41900102u)//钻石
                {
                    if (awardDic.ContainsKey(41900102u))
                    {
                        awardDic[41900102u] += itemList[item][1];
                    }
                    else
                    {
                        awardDic.Add(41900102u, itemList[item][1]);
                    }
                }
                else if (itemList[item][0] == 41020101u)//宝匣
                {
                    if (awardDic.ContainsKey(41020101u))
                    {
                        awardDic[41020101u] += itemList[item][1];
                    }
                    else
                    {
                        awardDic.Add(41020101u, itemList[item][1]);
                    }
                }
            }
        }
        /// <summary>
        /// 得到爬塔界面奖励信息
        /// </summary>
        public Dictionary<uint, uint> getEachLayerFirstKillAward(int layer)
        {
            // Rewards for one layer's first clear only, gathered in a fresh dictionary.
            Dictionary<uint, uint> awardDic = new Dictionary<uint, uint>();
            StoreAwardInDic(ref awardDic, layer, true);
            return awardDic;
        }
        /// <summary>
        /// Sums the regular rewards of layers 1 through towerLayer into one dictionary, so with
        /// towerLayer 3 each id holds its layer 1 + 2 + 3 counts; 0 gives an empty dictionary.
        /// </summary>
        public Dictionary<uint, uint> getSweepTowerAward(int towerLayer)
        {
            Dictionary<uint, uint> awardDic = new Dictionary<uint, uint>();
            for (int layer = 1; layer <= (uint)towerLayer; ++layer)
            {
                StoreAwardInDic(ref awardDic, layer, false);
            }
            return awardDic;
        }
        
        /// <summary>
        /// Refreshes the sweep button first, then adds uiValue1 over every returned entry and opens
        /// the completion window before handing it the total.
        /// </summary>
        public void getServerTowerReword(List<CBattleData> BattleDatalist)
        {
            Debug.Log("success" + BattleDatalist.Count);
            SweepSuccess();
            uint totalSweepAward = 0;
            for (int i = 0; i < BattleDatalist.Count; ++i)
            {
                Debug.Log("id" +BattleDatalist[i].uiKey + " value" + BattleDatalist[i].uiValue);
                totalSweepAward += BattleDatalist[i].uiValue1;
            }
            SingletonObject<ClimbTowerSweepCompleteMediator>.GetInst().Open();
            SingletonObject<ClimbTowerSweepCompleteMediator>.GetInst().SetSweepAwardNum(totalSweepAward);
        }
        /// <summary>
        /// Sends a claim for the tower achievement only when its flag is 1; otherwise the click
        /// does nothing.
        /// </summary>
        public void getTowerAchieve(CButton source = null)
        {
            if (source == null)
            {
                return;
            }
             baoXiangAchieve = SingletonObject<AchieveManager>.GetInst().GetTowerAchieve();
            if (baoXiangAchieve.uiFlag == 1)
            {
                Debug.Log("key"+baoXiangAchieve.baseAchieve.GetKey());

                SingletonObject<AchieveManager>.GetInst().RequestGetAchieve(baoXiangAchieve.baseAchieve.GetKey());
                
            }
        }
        /// <summary>
        /// Replaces the glow with the opening effect, passing false so it keeps its own scale.
        /// </summary>
        public void AddOpenBaoXiangEffect()
        {
            m_btnBaoXiang.ReleaceParticle();
            m_btnBaoXiang.CreateParticle(10002310, onEffectLoadComplete,false);
        }
        /// <summary>
        /// Cost is ceil(3 × (layer − 1) / 10) with a cap of 20: layer 5 gives ceil(1.2) = 2, layer
        /// 11 gives 3, layer 68 gives ceil(20.1) = 21 and is capped to 20. The result is also kept
        /// in curCostItem.
        /// </summary>
        int GetCostItemNumber(uint layer)
        {
            curCostItem = Mathf.CeilToInt(3 * (layer - 1) / 10.0f);
            if (curCostItem > 20)
                curCostItem = 20;

	        return curCostItem;
        }
        /// <summary>
        /// Adds the counts of every stack with item id 41900107 and checks the total against the
        /// required amount; a null item list counts as 0, so a cost of 0 still passes.
        /// </summary>
        bool CheckItem(int curCostItem)
        {
            List<PackItemInfo> itemList = SingletonObject<ItemManager>.GetInst().GetNormalItemList();
            int itemCount = 0;
            if (itemList != null)
            {
                for (int i = 0, itemSize = itemList.Count; i < itemSize; ++i)
                {
                    if (itemList[i].uiItemId == 41900107)
                    {
                        itemCount += (int)itemList[i].uiItemNum;
                    }
                }
            }

            if (itemCount >= curCostItem)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reuses a DragTower already on the texture or adds one; vertical drags move the tower
        /// camera with momentum and spring, kept inside the panel.
        /// </summary>
        void AddDragTowerComponent()
        {
            DragTower dt = m_cuiTexture.ElementObj.transform.GetComponent<DragTower>();
            if (null == dt)
            {
                dt = m_cuiTexture.ElementObj.AddComponent<DragTower>();
            }
            dt.dragEffect = DragTower.DragEffect.MomentumAndSpring;
            dt.dragMovement = new Vector3(0,- 10, 0);
            dt.restrictWithinPanel = true;
            dt.target = this.tower.CameraTrans;
        }
        

        /// <summary>
        /// The left side is built only on the first reply after Open; every call still rebuilds the
        /// rank list from the list passed in.
        /// </summary>
        public void LoadData(List<TowerInfo> ranklist)
        {
            //载入左侧部分爬塔，若界面没打开，则不会刷新
            if (getDataByOpen)
            {
                LoadLayer(climbTowerManager.SelfTowerLayer);
                // The sweep reward label shows the total of id 41020101 over all cleared layers,
                // or x0 when none is awarded.
                Dictionary<uint, uint> tempDic = getSweepTowerAward(climbTowerManager.SelfTowerLayer);
                if (tempDic.ContainsKey(41020101u))
                {
                    m_sweepAward.Text = "x" + tempDic[41020101u].ToString();
                }
                else
                {
                    m_sweepAward.Text = "x" + "0";
                }
                if (climbTowerManager.SelfTowerLayer != 0)
                {
                    SetSelfInfoActive(true);
                    m_labSelfName.Text = Common.SetPlayerName(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().szPlayerName);
                    m_labSelfNum.Text = climbTowerManager.SelfTowerLayer.ToString();
                }
                else
                {
                    SetSelfInfoActive(false);
                }
                string tempstr = string.Empty;
                // Both tips show the next layer; text 9945004 is used when no layer has been
                // cleared and 9945001 otherwise.
                if (climbTowerManager.SelfTowerLayer == 0)
                {
                    tempstr = CGUITextLoader.GetTextS(9945004, new object[] { ((int)(climbTowerManager.SelfTowerLayer + 1)).ToString() });
                }
                else
                {
                    tempstr = CGUITextLoader.GetTextS(9945001, new object[] { ((int)(climbTowerManager.SelfTowerLayer + 1)).ToString() });
                }

                m_labCurTip.Text = tempstr;
                // Called for its effect on curCostItem, which the next line reads.
                GetCostItemNumber((uint)(climbTowerManager.SelfTowerLayer + 1));
                m_labCurCostVigor.Text = CGUITextLoader.GetTextS(9945002, new object[] { curCostItem.ToString() });
                getDataByOpen = false;

                LoadAward();
            }
            LoadServerRank(ranklist);
        }
        
        /// <summary>
        /// Clears the old rows and builds components for at most MAX_SHOW_NUMBER entries, so a
        /// 30-entry list gets 10 components. The whole list is still passed to the scroll view's
        /// Init, including when it is null.
        /// </summary>
        public void LoadServerRank(List<TowerInfo> ranklist)
        {
            ReleaseRankComponent();
            m_rmeRankList.Clear();
            if (ranklist != null)
            {

                int ranklistSize = ranklist.Count;
                if (ranklistSize > 0)
                {
                    m_labNoDataTip.SetActive(false);
                    int renderTime = MAX_SHOW_NUMBER < ranklistSize ? MAX_SHOW_NUMBER : ranklistSize;
                    for (int i = 0; i < renderTime; ++i)
                    {
                        ClimbTowerRankComponent rankItem = new ClimbTowerRankComponent(this, ranklist[i]);
                        m_rmeRankList.Add(rankItem);
                    }
                    cdynamicRankComponent.RepositionNow(true, true);
                    // The own-rank label is set from the all-server rank only when the list has
                    // entries.
                    m_labSelfRank.Text = climbTowerManager.SelfRankInAllServer.ToString();
                }
                else
                {
                    m_labNoDataTip.SetActive(true);
                }
            }
            else
            {
                m_labNoDataTip.SetActive(true);
            }
            m_svRank.Init(m_rmeRankList,ranklist);
            cdynamicRankComponent.RepositionNow(true, true);
            
        }
        /// <summary>
        /// Builds the list through LoadServerRank, then overwrites the own-rank label with the rank
        /// of the entry whose name equals the player's. If no name matches, the server rank stays;
        /// if several match, the last one wins.
        /// </summary>
        public void LoadFriendRank(List<TowerInfo> ranklist)
        {
            LoadServerRank(ranklist);
            for (int i = 0, ranklistMax = ranklist.Count; i < ranklistMax; ++i)
            {
                if (ranklist[i].sName == SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().szPlayerName)
                {
                    m_labSelfRank.Text = ranklist[i].uiRank.ToString();
                }
            }
        }

        /// <summary>
        /// The two digit sprites are "0" plus the tens digit and "0" plus the units digit of the
        /// player's best layer, so layer 27 shows "02" and "07".
        /// </summary>
        void LoadLayer(int layer)
        {
            m_spLayerNumber1.spriteName = "0" + (climbTowerManager.SelfTowerLayer/MAX_SHOW_NUMBER).ToString();
            m_spLayerNumber2.spriteName = "0" + (climbTowerManager.SelfTowerLayer%MAX_SHOW_NUMBER).ToString();
            // With nothing cleared, sweeping is disabled and the button shows the sweep label with
            // the reset cost hidden.
            if (climbTowerManager.SelfTowerLayer == 0)
            {
                m_btnSweep.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "saodang";
                m_btnSweep.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
                m_btnSweep.Enabled = false;
                m_resetCostObj.SetActive(false);
            }
            // A new tower model is built each call and attached to the panel texture before the
            // drag component targets its camera.
            tower = new TowerAvatar(true);
            tower.Init();
            tower.InitTower(layer,this);
            tower.SetUITexture = m_cuiTexture;
            AddDragTowerComponent();
            
        }
        /// <summary>
        /// Chooses the reward table by the player's all-server rank; the no-award tip shows when no
        /// table exists or the table has no entries.
        /// </summary>
        void LoadAward()
        {
            CAwardLoader temp = CAwardLoader.GetAwardLoader(climbTowerManager.SelfRankInAllServer);
            if (temp != null)
            {
                int towerAwardsLength = temp.towerAwardLsit.Count;
                if (towerAwardsLength > 0)
                {
                    m_labNoAwardTip.SetActive(false);
                }
                else
                {
                    m_labNoAwardTip.SetActive(true);
                }

                m_cdynamicAwardComponent.RepositionNow(true);
            }
            else
            {
                m_labNoAwardTip.SetActive(true);
            }
        }
        void SetSelfInfoActive ( bool flag)
        {
            m_labSelfRank.SetActive(flag);
            m_labSelfNum.SetActive(flag);
            m_labSelfName.SetActive(flag);
        }

        public CDynamicComponent cdynamicRankComponent
        {
            get { return this.m_cdynamicRankComponent; }
        }

        void ReleaseRankComponent()
        {
            if (cdynamicRankComponent != null)
            {
                cdynamicRankComponent.ClearItem();

            }
        }

        public CDynamicComponent cdynamicAwardComponent
        {
            get { return this.m_cdynamicAwardComponent; }
        }

        void ReleaseAwardComponent()
        {
            if (cdynamicAwardComponent != null)
            {
                cdynamicAwardComponent.ClearItem();
            }
        }

        public CDynamicComponent cdynamicLayerComponent
        {
            get { return this.m_cdynamicLayerComponent; }
        }

        void ReleaseLayerComponent()
        {
            if (cdynamicLayerComponent != null)
            {
                cdynamicLayerComponent.ClearItem();
            }
        }

        void ReleaseAllComponent()
        {
            ReleaseAwardComponent();
            ReleaseLayerComponent();
            ReleaseRankComponent();
        }

        /// <summary>
        /// Releases the tower model and clears the texture it drew into.
        /// </summary>
        void ReleaseAvatar()
        {
            if (tower != null)
            {
                this.tower.Release();
            }
            if (m_cuiTexture != null)
            {
                m_cuiTexture.ResetTexture();
            }

        }

        public CButton btnTiaoZhan{
	        get { return m_btnTiaoZhan;}
	    }
        public CButton btnBG
        {
            get { return m_btnBG; }
        }
        public int selectIndex
        {
            get
            {
                return this.mSelectIndex;
            }
            set
            {
                mSelectIndex = value;
            }
        }

        /// <summary>
        /// Computes the time left until the tower award time. More than one full day shows the
        /// floored day count, so 2.6 days shows 2. Otherwise ht = hours left minus the award time's
        /// hour of day; it is positive when the award falls on a later calendar day, minutes aside.
        /// For example, now 22:00 with the award tomorrow at 20:00: 22 − 20 = 2 &gt; 0, so it shows
        /// 1 day. Anything else shows text 9945014.
        /// </summary>
        void CalcDateTime()
        {
            CPlayer player = SingletonObject<CPlayer>.GetInst();
            DateTime awardDate = StrHelper.UnixTimeToDateTime(player.GetPlayerInfo().uiTowerAwardTime);
            DateTime currDate = DateTime.Now;
            TimeSpan ts = awardDate - currDate;
            double ht = 0.0;
            int days = 0;


            ht =ts.TotalHours- awardDate.Hour;
            string tempstr = string.Empty;



            if (ts.TotalDays > 1)
            {
                days = Mathf.FloorToInt((float)ts.TotalDays);
                
                string timestr = CGUITextLoader.GetTextS(9945013, new object[] { days });
                tempstr = CGUITextLoader.GetTextS(9945012, new object[] { timestr });
            }
            else if (ht > 0)
            {
                days = 1;
                string timestr = CGUITextLoader.GetTextS(9945013, new object[] { days });
                tempstr = CGUITextLoader.GetTextS(9945012, new object[] { timestr });
            }
            else
            {
                string timestr = CGUITextLoader.GetText(9945014);
                tempstr = CGUITextLoader.GetTextS(9945012, new object[] { timestr });
            }
            m_labAwardTip.Text = tempstr;

        }


        /// <summary>
        /// Recomputes only the award countdown label.
        /// </summary>
        public void RefreshTower()
        {
            CalcDateTime();


        }
    }
