/*
 * Drives the post-battle result screen. One of SetBattlePveResult, SetEscortResult or
 * SetTowerResult first takes a snapshot of the player's experience, level and currency, or reads
 * the tower totals. Open then chooses one of six registered state objects from the battle type and
 * the outcome. SetLaterBattleInfo turns the later player values into reward gains and builds the
 * item list for the active state. AddEvent registers the states, EnterState swaps them, and Update
 * and Close forward to whichever state is current. awardItem, the award fields and m_currState are
 * shared across these calls, so the order is: a Set*Result call, then Open, then
 * SetLaterBattleInfo where the flow needs it.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[LuaCallCSharp, Hotfix]
public class BattleResultMediator : BaseMediator
{
    /// <summary>
    /// Keys of m_stateDict; each value names one state object registered in AddEvent and is what
    /// EnterState takes.
    /// </summary>
    public enum Process
    {
        ShowPveSucess,        //显示pve胜利界面
        ShowPveFaild,         //显示pve失败界面
        ShowTowerSucess,      //显示扫荡界面
        ShowTowerFaild,       //显示魔塔失败界面
        ShowEscortSucess,     //显示运镖成功界面
        ShowEscortFaild,      //显示运镖失败界面
    }
    /// <summary>
    /// One reward row for the item grid: id is the item key and number its count, which grows when
    /// the same id is merged from another reward source.
    /// </summary>
    [LuaCallCSharp, Hotfix]
    public class BattleResultItem
    {
        public uint id;
        public uint number;
    }

    #region 成员
    /// <summary>
    /// Passed as the first argument of SetTweenNum to the two success states.
    /// </summary>
    private uint mTime = 5;
    private bool isBattleSuccess;
    private uint awardDiam;
    private uint awardGold;
    private uint awardExp;
    /// <summary>
    /// expBeforeBattle and levelBeforeBattle are snapshots taken by the Set*Result methods; the
    /// After pair is read in SetLaterBattleInfo.
    /// </summary>
    private uint expBeforeBattle;
    private uint expAfterBattle;
    private uint levelBeforeBattle = 1;
    private uint levelAfterBattle = 1;
    /// <summary>
    /// Rewards shown by the states; filled by SetTowerResult or SetLaterBattleInfo and emptied by
    /// Release and at the start of SetLaterBattleInfo.
    /// </summary>
    private List<BattleResultItem> awardItem = new List<BattleResultItem>();
    /// <summary>
    /// Assigned in Open; SetLaterBattleInfo reads its BattleType, so Open must run first.
    /// </summary>
    private CBattleSceneLoading m_sceneLoading;
    Dictionary<Process, CBattleResultState> m_stateDict = new Dictionary<Process, CBattleResultState>();
    /// <summary>
    /// The state currently shown, or null until the first successful EnterState.
    /// </summary>
    CBattleResultState m_currState;
    #endregion

    #region 方法
    //状态注册
    private void RegisterState(CBattleResultState pState)
    {
        Process state = pState.GetState();
        // The first object registered for a Process is kept; later ones with the same key are
        // ignored.
        if (!m_stateDict.ContainsKey(state))
        {
            m_stateDict.Add(state, pState);
        }        
    }

    //进入状态
    public void EnterState(Process state)
    {
        CBattleResultState pCSetting = null;
        m_stateDict.TryGetValue(state, out pCSetting);        
        // An unregistered state does nothing and leaves m_currState unchanged; entering the state
        // that is already current still calls LeaveState and then EnterState on the same object.
        if (pCSetting != null)
        {
            //退出当前状态
            if (m_currState != null)
            {
                m_currState.LeaveState();
            }
            m_currState = pCSetting;            
            //进入下一个状态
            m_currState.EnterState();            
        }
    }

    //-----------------------------------------------
    protected override void AddEvent()
    {
        base.AddEvent();      
        // Every state is built on the same panel, and the CBattleResultState constructor looks up
        // its widgets there at once.
        RegisterState( new CShowPveSucess(panel) );
        RegisterState( new CShowPveFaild(panel) );
        RegisterState( new CShowTowerSucess(panel) );
        RegisterState( new CShowTowerFaild(panel) );      
        RegisterState( new CShowEscortSucess(panel) );
        RegisterState( new CShowEscortFaild(panel) );
    }
    
    public override void Close(CButton source = null)
    {
        // Release runs before base.Close and releases m_currState only when some state has been
        // entered.
        Release();
        EasyTouch.SetEnabled(false);
        base.Close();
    }

    //释放UI
    private void Release()
    {
        if (m_currState != null)
        {
            m_currState.Release();
        }
        // Emptying the list here matters because SetTowerResult appends to it without clearing it
        // first.
        awardItem.Clear();
    }
    //钻石不足
    public bool CheckDiamond(int price)
    {
        stPlayerInfo playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        // A price equal to the balance passes; only a larger price returns false and shows the
        // pop-up whose button runs OnBuyDiamond.
        if (price > playerInfo.uiDiamond)
        {
            string strContent = CGUITextLoader.GetText((uint)9937014);
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(strContent,PopFrameType.shopingButton,OnBuyDiamond);          
            return false;
        }
        return true;
    }
    //买钻石
    void OnBuyDiamond()
    {
        //商城-钻石
        ShopDetailsMediator mediator = SingletonObject<ShopDetailsMediator>.GetInst();
        // A closed shop is opened on the diamond tab; an open one is switched to that tab and
        // rebuilt with ReInitPanel instead of being opened again.
        if (!mediator.IsOpen)
        {
            //打开
            mediator.pShopKind = eShopKind.Diamond;
            mediator.pParentMdediator = null;
            mediator.Open();
            return;
        }
        //走其他接口
        if (mediator.pShopKind != eShopKind.Diamond)
        {
            mediator.pShopKind = eShopKind.Diamond;
        }
        mediator.pParentMdediator = null;
        mediator.ReInitPanel();
    }

    //复活按钮
    public void ResurrectAvatar()
    {
        // The result screen closes first, releasing its state; then the avatar is revived,
        // triggers are unpaused and the battle info screen is reopened.
        Close();
        SingletonObject<Avatar>.GetInst().Resurrect(false);
        SingletonObject<TriggerManager>.GetInst().PauseAlltrigger(false);
        SingletonObject<BattleInfoMediator>.GetInst().Open();
    }
    //胜利界面升级
    public void BattleResultUpLevel()
    {
        // Plays the level-up effect only when the level rose to above 1: going from 4 to 5 plays
        // it, and going from 0 to 1 does not.
        if (levelAfterBattle > levelBeforeBattle && levelAfterBattle > 1)
        {
            //绑定粒子
            CParticleLoader particleInfo = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(70000100);
            // The effect is attached to the avatar bone named by the particle's static bind point.
            string boneName = particleInfo.GetBindPoint();
            SingletonObject<CParticleManager>.GetInst().CreateBindEffect(70000100,
                Common.GetBone(SingletonObject<Avatar>.GetInst().GetTransform(), boneName).gameObject); 
        }
    }
    //设置战后的玩家信息
    public void SetLaterBattleInfo()
    {
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        stPlayerInfo playerInfo = player.GetPlayerInfo();
        stHomeAvatarInfo homeAvatarInfo = player.GetHomeAvatarInfo();
        // Reads the post-battle values; the matching pre-battle snapshots must already have been
        // set by one of the Set*Result methods.
        levelAfterBattle = homeAvatarInfo.uiPlayerLevel;
        expAfterBattle = playerInfo.uiExp;

        // awardGold and awardDiam still hold the pre-battle balances stored by SetBattlePveResult
        // or SetEscortResult, so these lines turn them into gains: 1000 before and 1250 now gives
        // 250.
        awardGold = playerInfo.uiGoldCoin - awardGold;
        awardDiam = playerInfo.uiDiamond - awardDiam;
        awardExp = 0; //加上升级的经验值
        // Sums the table experience of every level crossed: going from level 3 to 5 adds the
        // entries for levels 3 and 4, and rows that fail to load add nothing.
        for (uint i = levelBeforeBattle; i < levelAfterBattle; i++)
        {
            CLevelUpLoader levelLoader =
                SingletonObject<CStaticDownload<CLevelUpLoader>>.GetInst().GetStaticInfo(i);
            if (levelLoader != null)
            {
                awardExp += levelLoader.GetExp();
            }
        }
        awardItem.Clear();
        List<List<uint>> itemObject = new List<List<uint>>();
        BattleScene m_battleScene = SingletonObject<BattleScene>.GetInst();
        CSceneLoader loader = m_battleScene.GetSceneLoader();
        // Each entry is read as [item id, count]; entries are appended one by one, without merging
        // equal ids.
        itemObject = loader.GetAwardList();  //玩法怪物掉落
        for (int i = 0, len = itemObject.Count; i < len; i++)
        {
            //扣除金币和钻子 和 经验
            if (itemObject[i][0] == 41900104 || itemObject[i][0] == 41900101 || itemObject[i][0] == 41900102)
            {
                continue;
            }
            //处理ID
            string id = itemObject[i][0].ToString();
            // Only ids whose decimal form starts with 3 or 4 reach the grid; every other id is
            // dropped.
            if (id[0] == '3' || id[0] == '4')
            {
                BattleResultItem tempItem = new BattleResultItem();
                tempItem.id = itemObject[i][0];
                tempItem.number = itemObject[i][1];
                awardItem.Add(tempItem);
            }
        }
        // Drops from CDropObjectManager are merged into existing rows by id, so an item already
        // listed only has its count raised.
        List<CDropObjectInfo> itemObjectList = new List<CDropObjectInfo>();
        itemObjectList = SingletonObject<CDropObjectManager>.GetInst().GetBootyList(); // 玩家掉落 及分解 转换
        for (int i = 0, len = itemObjectList.Count; i < len; i++)
        {
            //扣除金币和钻子 和 经验
            uint itemId = itemObjectList[i].m_pItemBaseLoader.GetKey();
            if (itemId == 41900104 || itemId == 41900101 || itemId == 41900102)
            {
                continue;
            }
            //处理ID
            string id = itemId.ToString();
            if (id[0] == '3' || id[0] == '4')
            {
                bool flag = false;
                for (int j = 0, jLen = awardItem.Count; j < jLen; j++)
                {
                    if (awardItem[j].id == itemId)
                    {
                        flag = true;
                        awardItem[j].number += (uint)itemObjectList[i].m_nNum;
                        break;
                    }
                }
                if (!flag)
                {
                    BattleResultItem tempItem = new BattleResultItem();
                    tempItem.id = itemObjectList[i].m_pItemBaseLoader.GetKey();
                    tempItem.number = (uint)itemObjectList[i].m_nNum;
                    awardItem.Add(tempItem);
                }
            }
        }

        // Entries in pveRewards get the same filtering and merge-by-id as the drop list.
        foreach (var reward in player.pveRewards)
        {
            uint itemId = reward.uiItemId;
            //扣除金币和钻子 和 经验
            if (itemId == 41900104 || itemId == 41900101 || itemId == 41900102)
            {
                continue;
            }
            //处理ID
            string id = itemId.ToString();
            if (id[0] == '3' || id[0] == '4')
            {
                bool flag = false;
                for (int j = 0, jLen = awardItem.Count; j < jLen; j++)
                {
                    if (awardItem[j].id == itemId)
                    {
                        flag = true;
                        awardItem[j].number += reward.uiItemNum;
                        break;
                    }
                }
                if (!flag)
                {
                    BattleResultItem tempItem = new BattleResultItem();
                    tempItem.id = reward.uiItemId;
                    tempItem.number = reward.uiItemNum;
                    awardItem.Add(tempItem);
                }
            }
        }
        //更新发光物品
        if (m_sceneLoading.BattleType == eBattleType.PVE) //pve
        {
            CShowPveSucess showPveSucess = m_currState as CShowPveSucess;
            showPveSucess.SetItemShow(awardItem);
        }
        else if (m_sceneLoading.BattleType == eBattleType.Escort || m_sceneLoading.BattleType == eBattleType.UnionTower) //运镖
        {
            CShowEscortSucess escortSuccess = m_currState as CShowEscortSucess;
            escortSuccess.SetItemShow(awardItem);
        }
                
        // Completes the experience gain: with 250 summed for crossed levels, 80 before and 20
        // after, the result is 250 - 80 + 20 = 190.
        awardExp = awardExp - expBeforeBattle + expAfterBattle;
        // Only the two success states receive the final numbers, and each gets them before its
        // InitState runs; in any other state the computed values stay in the fields.
        if (m_currState.GetState() == Process.ShowPveSucess)
        {
            (m_currState as CShowPveSucess).SetLaterBattle(levelAfterBattle, expAfterBattle);
            (m_currState as CShowPveSucess).SetTweenNum(mTime, awardDiam, awardGold, awardExp);
            (m_currState as CShowPveSucess).InitState();
        }
        else if(m_currState.GetState() == Process.ShowEscortSucess)
        {
            (m_currState as CShowEscortSucess).SetTweenNum(mTime, awardDiam, awardGold, awardExp);
            (m_currState as CShowEscortSucess).InitState();
        }      
    }

    public void SetBattlePveResult(bool isSuccess)
    {
        isBattleSuccess = isSuccess;
        // The panel is loaded on demand when the mediator has never loaded it.
        if (state == eBaseMediatorState.NotLoad)
        {
            LoadPanel();
        }
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        stPlayerInfo playerInfo = player.GetPlayerInfo();
        stHomeAvatarInfo homeAvatarInfo = player.GetHomeAvatarInfo();
        // Stores the pre-battle balances in the award fields; SetLaterBattleInfo later subtracts
        // them from the current balances.
        expBeforeBattle = playerInfo.uiExp;
        // A level of 0 keeps the previous levelBeforeBattle, which starts at 1.
        if (homeAvatarInfo.uiPlayerLevel > 0)
        {
            levelBeforeBattle = homeAvatarInfo.uiPlayerLevel;
        }
        awardGold = playerInfo.uiGoldCoin;
        awardDiam = playerInfo.uiDiamond;
    }
    public void SetEscortResult(bool isSuccess)
    {
        isBattleSuccess = isSuccess;
        if (state == eBaseMediatorState.NotLoad)
        {
            LoadPanel();
        }
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        stPlayerInfo playerInfo = player.GetPlayerInfo();
        stHomeAvatarInfo homeAvatarInfo = player.GetHomeAvatarInfo();
        expBeforeBattle = playerInfo.uiExp;
        // Unlike SetBattlePveResult, the level is copied even when it is 0.
        levelBeforeBattle = homeAvatarInfo.uiPlayerLevel;
        awardDiam = playerInfo.uiDiamond;
        awardGold = playerInfo.uiGoldCoin;
    }
    public void SetTowerResult(bool isSuccess)
    {
        isBattleSuccess = isSuccess;
        if (state == eBaseMediatorState.NotLoad)
        {
            LoadPanel();
        }
        // Tower runs take the starting experience and level from ClimbTowerManager instead of the
        // live player data.
        expBeforeBattle = SingletonObject<ClimbTowerManager>.GetInst().startBattleExp;
        levelBeforeBattle = SingletonObject<ClimbTowerManager>.GetInst().startBattleLevel;
        awardGold = 0;
        awardDiam = 0;
        awardExp = 0;
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        // Keys 41900104, 41900101 and 41900102 are summed into experience, gold and diamonds;
        // other keys in towerAwardDic are not used here.
        foreach (var item in player.towerAwardDic)
        {
            if (item.Key == 41900104)   //经验
            {
                awardExp += item.Value;
            }
            else if(item.Key == 41900101)  //金币
            {
                awardGold += item.Value;
            }
            else if (item.Key == 41900102)//钻石
            {
                awardDiam += item.Value;
            }
        }
        // Every sweep reward becomes its own row, appended to whatever awardItem already holds.
        foreach (var item in player.towerSweepAwardDic)
        {
            BattleResultItem battleResult = new BattleResultItem();
            battleResult.id = item.Key;
            battleResult.number = item.Value;
            awardItem.Add(battleResult);
        }
        List<CDropObjectInfo> battleResultList = new List<CDropObjectInfo>();
        battleResultList = SingletonObject<CDropObjectManager>.GetInst().towerAllDropList;
        // Each drop either adds to one of the three totals or merges into awardItem by id; unlike
        // SetLaterBattleInfo, no first-digit filter is applied.
        for (int i = 0, len = battleResultList.Count; i < len; i++)
        {
                if (battleResultList[i].m_pItemBaseLoader.GetKey() == 41900104)  //经验
                {
                    awardExp += (uint)battleResultList[i].m_nNum;
                }
                else if (battleResultList[i].m_pItemBaseLoader.GetKey() == 41900101)  //金币
                {
                    awardGold += (uint)battleResultList[i].m_nNum;
                }
                else if (battleResultList[i].m_pItemBaseLoader.GetKey() == 41900102)//钻石
                {
                    awardDiam += (uint)battleResultList[i].m_nNum;
                }
                else
                {
                    uint itemId = battleResultList[i].m_pItemBaseLoader.GetKey();
                    bool flag = false;
                    for (int j = 0, jLen = awardItem.Count; j < jLen; j++)
                    {
                        if (awardItem[j].id == itemId)
                        {
                            flag = true;
                            awardItem[j].number += (uint)battleResultList[i].m_nNum;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        BattleResultItem battleResult = new BattleResultItem();
                        battleResult.id = battleResultList[i].m_pItemBaseLoader.GetKey();
                        battleResult.number = (uint)battleResultList[i].m_nNum;
                        awardItem.Add(battleResult);
                    }
                }
        }
    }

    public override void Open()
    {
        base.Open();
        // Cached here because SetLaterBattleInfo reads its BattleType.
        m_sceneLoading = SingletonObject<CBattleSceneLoading>.GetInst();
        if (IsOpen)
        {
            // A climb-tower battle always shows the tower failure screen, whatever isBattleSuccess
            // says.
            switch (m_sceneLoading.BattleType)
            {
                   
                case eBattleType.ClimbTower:
                    ClimbTowerMediator climbTowerMediator = SingletonObject<ClimbTowerMediator>.GetInst();
                    EnterState(Process.ShowTowerFaild);
                    (m_currState as CShowTowerFaild).InitTowerFaild(awardItem);
                    break;
                case eBattleType.PVE:
                    if (isBattleSuccess) //pve胜利
                    {
                        // Both branches enter ShowPveSucess; only when uiCurChapter is 0 are the
                        // items shown and SetLaterBattleInfo run at once, otherwise that call is
                        // left to code outside this method.
                        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiCurChapter>0)//有配英雄关卡，走英雄流程
                        {
                            EnterState(Process.ShowPveSucess);
                            CShowPveSucess pveSucess = m_currState as CShowPveSucess;
                            pveSucess.InitPveSucess(levelBeforeBattle, expBeforeBattle);
                        }
                        else //没有配英雄关卡，走普通流程
                        {
                             EnterState(Process.ShowPveSucess);
                             CShowPveSucess pveSucess = m_currState as CShowPveSucess;
                             pveSucess.InitPveSucess(levelBeforeBattle, expBeforeBattle);
                             pveSucess.SetItemShow(awardItem);
                            SetLaterBattleInfo();
                        }
                    }
                    else
                    {
                        EnterState(Process.ShowPveFaild);
                        CShowPveFaild pveFaild = m_currState as CShowPveFaild;
                        pveFaild.InitPveFaild(awardItem);
                    }
                    break;
                case eBattleType.Escort:
                // UnionTower shares the escort screens.
                case eBattleType.UnionTower:
                    if (isBattleSuccess) //运镖成功
                    {
                        EnterState(Process.ShowEscortSucess);
                        CShowEscortSucess showEscorSucess = m_currState as CShowEscortSucess;
                        showEscorSucess.InitEscorSucess();
                    }
                    else
                    {
                        EnterState(Process.ShowEscortFaild);
                        CShowEscortFaild showEscorFaild = m_currState as CShowEscortFaild;
                        showEscorFaild.InitEscorFaild();
                    }
                    break;
                default:
                    break;
            }

        }
		
		// The joystick is reset even when the panel did not open.
		SingletonObject<AutoBattleMediator>.GetInst().battleJoystick.reset();
	}
    
    public override void Update()
    {
        // Nothing runs while the panel is closed; otherwise the current state's Update is
        // forwarded.
        if (!isOpen)
            return;
        if (m_currState != null)
        {
            m_currState.Update();
        }
    }
   
    #endregion
}
