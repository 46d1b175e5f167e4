/*
 * Runs the newbie guide during battles from guide records looked up by id. CheckTriggerGuideByID
 * takes the starting id from the scene loader once, then accepts it only if the record's map
 * matches the loaded scene and the player has no battles recorded on that map. EnterNewBieGuid
 * loads a record, derives the type, target and operation kind, locks or unlocks battle behaviour
 * and UI input to match, and opens the guide mediator. ExitNewGuid closes it, moves guidId along
 * the record's next-id chain, clears the active flag at a finish node or at the chain end, and
 * runs the callback saved on entry.
 */
using UnityEngine;
using XLua;



[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class NewBieGuidManager : SingletonObject<NewBieGuidManager>
{
    /// <summary>
    /// Set true by a Lock guide, and false by an UnLock guide and by every exit.
    /// </summary>
    public bool bGuidLockBehaviour;//是否引导期间锁定战斗操作
    public bool bHasNewBieGuid = false;//是否有新手引导
    /// <summary>
    /// Set true by ExitNewGuid at a finish node; while it is false, SetNGUILayerEventActive can
    /// lock the UI during PVE battles.
    /// </summary>
    private bool m_bCurrentGuideIsFinished = false;//当前引导是否结束

    /// <summary>
    /// Id of the current guide record; 0 means no guide, and ExitNewGuid moves it to the record's
    /// next id.
    /// </summary>
    public uint guidId =DEFINE.NEWBIEGUIDE_STARTINDEX;
    public eGuidState guidState;
    public eGuidType guidType;
    public eGuidTarget guidTarget;
    public eGuidOperatingType guidOperatingType;
    private CGuidLoader m_guidLoader;
    private RegisterEvent m_registerEvent;
    /// <summary>
    /// While true, the next CheckTriggerGuideByID reloads guidId from the scene loader and then
    /// clears this flag, so later calls keep their place in the chain.
    /// </summary>
    private bool m_isCheckGuide = true;
    public void InitNewBieGuid() 
    {
        if (guidId == 0) 
        {
            return;
        }
        // Battle behaviour is locked before entering; an UnLock guide sets it back to Free.
        SingletonObject<BattleGuide>.GetInst().Behavior = eGuideBehavior.Lock;
        EnterNewBieGuid(guidId, LockSpecifiedBehaviour, null);						
    }
    private void LockSpecifiedBehaviour(params System.Object[] args)
    {
        
    }

    public void EnterNewBieGuid(uint guidid,RegisterEvent registerEvent, params System.Object[] args) 
    {
        // Stored before the id and record checks, so it replaces any earlier callback even when
        // this call returns early.
        m_registerEvent = registerEvent;
        if (guidid == 0) 
        {
            MyLog.LogError("Guid ID is"+ guidid);
            return;
        }
        CGuidLoader guidLoader = SingletonObject<CStaticDownload<CGuidLoader>>.GetInst().GetStaticInfo(guidid);
        if (guidLoader == null) 
        {
            MyLog.LogError("Guid Loader is null.");
            return;
        }
        m_guidLoader = guidLoader;
        bHasNewBieGuid = true;
        guidType = (eGuidType)guidLoader.guidKind;
        // The stored target is shifted down by one, so a stored 1 becomes enum value 0.
        guidTarget = (eGuidTarget)(guidLoader.guidTarget-1);
        guidOperatingType = (eGuidOperatingType)guidLoader.guidOperationType;
        switch (guidType)
        {
            case eGuidType.Lock:
                bGuidLockBehaviour = true;
                bool bCharge = guidTarget== eGuidTarget.Charge ? true : false;
                // Charge targets pass true as the extra flag to Pause.
                SingletonObject<BattleGuide>.GetInst().Pause(guidTarget, true, bCharge);
                // UI events stay blocked until an UnLock guide, a finish node or the chain end
                // releases them.
                SingletonObject<UIManager>.GetInst().IsLockNGUIEvent(true);
                break;
            case eGuidType.UnLock:
                bGuidLockBehaviour = false;
                SingletonObject<BattleGuide>.GetInst().Behavior = eGuideBehavior.Free;
                SingletonObject<UIManager>.GetInst().IsLockNGUIEvent(false);
                break;
            default:
                break;
        }
        // The mediator opens for every loaded record, including types other than Lock and UnLock,
        // which leave the lock state unchanged.
        SingletonObject<NewBieGuidMediator>.GetInst().Open();
    }

    public void ExitNewGuid()
    {
        bGuidLockBehaviour = false;
        SingletonObject<NewBieGuidMediator>.GetInst().Close(null);

        // The record is looked up by guidId, not taken from m_guidLoader.
        CGuidLoader guidLoader = SingletonObject<CStaticDownload<CGuidLoader>>.GetInst().GetStaticInfo(guidId);
        if (guidLoader == null)
        {
            MyLog.LogError("Guid Loader is null.");
            return;
        }
        // A nonzero next id continues the chain; at a node that is not a finish node the guide
        // stays active and the UI lock is left as it is.
        if (guidLoader.guidNextId != 0)
        {   
            //不是一个引导的结束位置
            if (guidLoader.guidFinishNode != 1)
            {
                guidId = guidLoader.guidNextId;
                m_bCurrentGuideIsFinished = false;
            }
            else
            {
                //结束Loading Scene遮挡屏幕UI点击
                SingletonObject<UIManager>.GetInst().IsLockNGUIEvent(false);
                // At a finish node guidId still advances, so a later guide starts from the
                // following record, while the active flag clears and UI input unlocks.
                guidId = guidLoader.guidNextId;
                //此次引导结束此次新手引导
                bHasNewBieGuid = false;
                m_bCurrentGuideIsFinished = true;
                MyLog.Log("当前引导结束");
            }
        }
        else
        {
            //结束Loading Scene遮挡屏幕UI点击
            SingletonObject<UIManager>.GetInst().IsLockNGUIEvent(false);
            // At the chain end guidId becomes 0, so guidMapID then returns 0 and
            // CheckTriggerGuideByID returns false.
            guidId = guidLoader.guidNextId;
            //此次引导结束此次新手引导
            bHasNewBieGuid = false;
        }
        MyLog.Log("Next Guide ID is" + guidId);
        // The callback from the last EnterNewBieGuid runs after guidId has advanced, so it sees
        // the next id.
        if (m_registerEvent != null) 
        {
            m_registerEvent.Invoke();
        }
    }
    //结束北Loading Scene遮挡屏幕UI点击
    public void SetNGUILayerEventActive(bool flag)
    {
        CBattleSceneLoading bsl = SingletonObject<CBattleSceneLoading>.GetInst();
        if (bsl.BattleType != eBattleType.PVE)
        {
            return;
        }
        // Only while the guide is unfinished and the game is in the battle state: false locks UI
        // events and true unlocks them.
        if (!bCurrentGuideIsFinished&& SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Battle)
        {
            if (!flag)
            {
                SingletonObject<UIManager>.GetInst().IsLockNGUIEvent(true);
            }
            else {
                SingletonObject<UIManager>.GetInst().IsLockNGUIEvent(false);
            }
        }
       
    }



    public CGuidLoader guidLoader
    {
        get { return m_guidLoader; }
    }

    public uint guidMapID
    {
        get
        {
            // Returns 0 when there is no guide id or its record is missing.
            if (guidId!= 0)
            {
                CGuidLoader guidLoaderInfo = SingletonObject<CStaticDownload<CGuidLoader>>.GetInst().GetStaticInfo(guidId);
                if (guidLoaderInfo != null)
                {
                    return guidLoaderInfo.guidMapID;
                }
            }
            return 0;
        }
    }

    public bool bCurrentGuideIsFinished
    {
        get
        {
            return m_bCurrentGuideIsFinished;
        }

        set
        {
            m_bCurrentGuideIsFinished = value;
        }
    }

    public bool isCheckGuide
    {
        set
        {
            m_isCheckGuide = value;
        }
        get
        {
            return m_isCheckGuide;
        }
    }

   public eGuidState SetGuidState
    {
        get { return guidState; }
        set { guidState = value; }
    }

    public void Update()
    {
        switch (guidState)
        {
            case eGuidState.None:
                break;
            case eGuidState.Enter:
                break;
            case eGuidState.Wait:
                break;
            case eGuidState.Level:
                break;
            default:
                break;
        }
    }


    public bool CheckTriggerGuideByID()
    {
        uint mapSceneID = SingletonObject<CBattleSceneLoading>.GetInst().mapSceneID;
        // Needs both a loaded scene id and a scene loader.
        if (mapSceneID == 0 || SingletonObject<BattleScene>.GetInst().GetSceneLoader() == null) 
        {
            return false;
        }
        if (m_isCheckGuide)
        {
            // The scene's guide id is read only once, until isCheckGuide is set true again.
            guidId = SingletonObject<BattleScene>.GetInst().GetSceneLoader().guideID;
            m_isCheckGuide = false;
        }
       
        if (guidId == 0)
        {
            return false;
        }
        CGuidLoader guidLoader = SingletonObject<CStaticDownload<CGuidLoader>>.GetInst().GetStaticInfo(guidId);
        if (guidLoader == null)
        {
            return false;
        }
        // A guide triggers only on the map its record names; the record is cached on a match.
        if (guidLoader.guidMapID == mapSceneID)
        {
            m_guidLoader = guidLoader;
            return CheckPveCount(guidId);
        }
        return false;
    }

    public bool CheckPveCount(uint guideid)
    {
        CGuidLoader guidLoader = SingletonObject<CStaticDownload<CGuidLoader>>.GetInst().GetStaticInfo(guideid);
        uint battle_count = SingletonObject<CPlayer>.GetInst().GetCurBattleInfo(guidLoader.guidMapID);
        // Any recorded battle on the guide's map suppresses it: a count of 0 gives true and a
        // count of 1 gives false.
        if (battle_count > 0 ) 
        {
            return false;
        }
        return true;
    }
    public eGuidTarget CheckTargetType(uint guideid)
    {
        if (guideid == 0)
        {
            // Id 0 falls back to the Move target.
            return eGuidTarget.Move;
        }
        CGuidLoader guidLoader = SingletonObject<CStaticDownload<CGuidLoader>>.GetInst().GetStaticInfo(guideid);
        // Same shift down by one as in EnterNewBieGuid.
        eGuidTarget targetType = (eGuidTarget)(guidLoader.guidTarget - 1);
        return targetType;
        
    }
    public bool IsLockNGUILayer()
    {
        // Reads the type set by the last EnterNewBieGuid; only Lock reports a locked layer.
        switch (guidType)
        {
            case eGuidType.Lock:
                return true;
            case eGuidType.UnLock:
                return false;
            default:
                return false;
        }
    }
}
