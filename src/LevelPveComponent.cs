/*
 * Places one level button on the world map and keeps it in step with the player's progress. The
 * constructor reads the level's static row, its world position and the world camera through the
 * mediator. AddEvent then creates a button prefab chosen by level type, wires the click and runs
 * SetPVEInfo, which decides the locked or unlocked state and the effects. UpdatePosition projects
 * the world position into a 1136x640 UI space and shrinks the button as the camera moves away. A
 * click either opens the pre-battle chooser or shows a popup offering a return home.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

/// <summary>
/// 世界地图上关卡组件
/// </summary>
[LuaCallCSharp]
[Hotfix(HotfixFlag.Stateless)]
public class LevelPveComponent
{
    public BattlePVELevelMediator baseMediator;
    public CPanel parentPanel;
    public uint pveIndex = 0;//关卡ID
    private ePveLevelType levelType = ePveLevelType.Normal; //关卡类型
    private CBattlePVELoader battlePveInfo = null;//战斗信息表
    public CPanel dynamicPanel = null;//关卡按钮

    private Vector3 pvePosition = Vector3.zero;//关卡世界坐标
    private Camera worldCamera = null;//世界相机

    /// <summary>
    /// SetPVEInfo overwrites this with each unlock id it walks, so it ends up holding the last one
    /// checked, or the GetMaxPveID result for breakpoint lists.
    /// </summary>
    public uint maxBattlePveID = 0;//可到达最高关卡ID
    //关卡按钮
    private CButton pveLevelButton;
    private CSprite pveIcon;
    private CLabel pveLevelName;
    private CLabel pveUnlockCondition;
    private float fDistance = 0f;
    private bool ist = false;
    /// <summary>
    /// The level starts locked. SetPVEInfo and PlayAnimationCompleted change this flag, and
    /// SetLevelIcon greys the icon according to it.
    /// </summary>
    private bool isLock = true;
    public LevelPveComponent(CPanel panel, BattlePVELevelMediator mediator, uint pveID)
    {
        baseMediator = mediator;
        parentPanel = panel;
        pveIndex = pveID;
        battlePveInfo = CStaticDownload<CBattlePVELoader>.GetInst().GetStaticInfo(pveID);
        pvePosition = baseMediator.PvePostion(pveID);
        worldCamera = baseMediator.GetCamera();
        AddEvent();
    }

    public void AddEvent()
    {
        // Without the mediator's dynamic container or a static row there is nothing to build, so
        // dynamicPanel stays null and both UpdatePosition and Show do nothing.
        if (baseMediator.GetPveDynamic() == null)
            return;
        if (battlePveInfo == null)
            return;

        levelType = battlePveInfo.PevLevelType();
        //动态加载关卡组件
        switch (levelType)
        {
            case ePveLevelType.Normal:
                dynamicPanel = baseMediator.GetPveDynamic().AddItem("component_levelbuttonpublic",true);
                break;
            case ePveLevelType.Eliter:
                dynamicPanel = baseMediator.GetPveDynamic().AddItem("component_levelbuttonelite",true);
                break;
            case ePveLevelType.Boss:
                dynamicPanel = baseMediator.GetPveDynamic().AddItem("component_levelbuttonboss",true);
                break;
            case ePveLevelType.WorldBoss:
                dynamicPanel = baseMediator.GetPveDynamic().AddItem("component_levelbuttonboss",true);
                break;
        }
        if (dynamicPanel == null) return;
        pveLevelButton = dynamicPanel.GetElementBase("(Button)levelbutton") as CButton;
        pveIcon = dynamicPanel.GetElementBase("(Sprite)levelicon") as CSprite;
        pveLevelName = dynamicPanel.GetElementBase("(Label)name") as CLabel;
        pveUnlockCondition = dynamicPanel.GetElementBase("(Label)unlockcondition") as CLabel;
        pveUnlockCondition.SetActive(false);
        pveLevelButton.SetClickDelegate(OnPveLevelClick);
        
        // SetPVEInfo must run before SetLevelIcon because it sets isLock, which decides whether
        // the icon is greyed.
        SetPVEInfo();

        TweenAlphaPanel(0, 1, 0.5f);
        SetLevelIcon();

        if (worldCamera != null && dynamicPanel != null && !ist)
        {
            // The camera distance at creation is the reference for the scale in UpdatePosition; at
            // this distance the button is drawn at full size.
            fDistance = Vector3.Distance(worldCamera.transform.position, pvePosition);
        }
    }

    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        return new KeyValuePair<GameObject, ClickDelegate>(pveLevelButton.ElementObj, OnPveLevelClick);
    }
    
    void Show(bool bShow)
    {
        if (dynamicPanel != null)
        {
            dynamicPanel.SetActive(bShow);
        }
    }  
    public void SetPVEInfo()
    {
        if (battlePveInfo == null)
            return;
        //战斗信息列表
        List<sBattleInfo> list = SingletonObject<CPlayer>.GetInst().GetBattleInfoList();
        // An empty battle list means nothing has been cleared yet. In that case only level 100101
        // is enabled and highlighted.
        if (list.Count > 0)
        {
            //已通过列表最后一项可到高关卡
            uint battleId = (uint)list[list.Count - 1].uiKey;
            CBattlePVELoader battlePveLocal = CStaticDownload<CBattlePVELoader>.GetInst().GetStaticInfo(battleId);
            //少侠任务信息
            stPlayerInfo playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
            uint maxAdventure = 0;
            // A quest id of 0 keeps maxAdventure at 0. That fails the maxAdventure >= pveIndex
            // test, so the linked branch unlocks this level only through an unlock id equal to 1.
            if (playerInfo.uiQuestID != 0)
            {
                CQuestLoader questLocal = CStaticDownload<CQuestLoader>.GetInst().GetStaticInfo(playerInfo.uiQuestID);
                maxAdventure = questLocal.unlockTaskID[0];
            }
           
            if (battlePveLocal != null)
            {
                //解锁列表
                List<uint> listID = battlePveLocal.GetUnlockList();
                if (listID.Count > 0)
                {
                    // A non-zero first id means a linked list of next levels. A leading 0 marks a
                    // breakpoint list, which is handled by GetMaxPveID.
                    if (listID[0] != 0)//关卡连接
                    {
                        // Each pass overwrites the lock state, so the last id in the list decides
                        // the result. Take listID {100103, 100104}, pveIndex 100104 and
                        // maxAdventure 100110. The first pass locks the level. The second pass
                        // matches pveIndex, unlocks the level and may start the arrow animation.
                        for (int i = 0, count = listID.Count; i < count; i++)
                        {
                            maxBattlePveID = listID[i];
                            if (maxBattlePveID >= pveIndex && maxAdventure >= pveIndex)//已通关卡
                            {
                                pveLevelButton.Enabled = true;
                                isLock = false;
                                //主角最新关卡
                                CBattlePVELoader battlePveNew = CStaticDownload<CBattlePVELoader>.GetInst().GetStaticInfo(listID[i]);
                                //最新关卡
                                if (battlePveNew != null && maxBattlePveID == pveIndex 
                                    && battlePveNew.PevLevelType() != ePveLevelType.WorldBoss)
                                {
                                    //第一次到此关卡,演示箭头动画
                                    if (baseMediator.IsPveFirstCreate(pveIndex))
                                    {
                                        // On a first visit the button stays disabled while the
                                        // dashed-path animation plays. PlayAnimationCompleted
                                        // unlocks it afterwards and adds the opening effect.
                                        pveLevelButton.Enabled = false;
                                        isLock = true;
                                        SingletonObject<WorldMapScene>.GetInst().SetDashedVisible(false);
                                        SingletonObject<WorldMapScene>.GetInst().PlayDashedAnimation(PlayAnimationCompleted);
                                    }
                                    else
                                    {
                                        AddUIEfect();
                                    }
                                }
                                //开启条件
                                if (battlePveInfo.OpenConditionFactor()[0] > SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel)
                                {
                                    // If the player's level is below the first open-condition
                                    // factor, the button is locked even when progress would allow
                                    // it.
                                    pveLevelButton.Enabled = false;
                                    isLock = true;
                                }
                                
                            }
                            else if (maxBattlePveID == 1)//第一关
                            {
                                pveLevelButton.Enabled = true;
                                isLock = false;
                            }
                            else
                            {
                                pveLevelButton.Enabled = false;
                                isLock = true;
                            }
                        }
                    }
                    else //关卡断点
                    {
                        maxBattlePveID = CBattlePVELoader.GetMaxPveID(listID);
                        // A GetMaxPveID result of 0 unlocks every level in this branch. The
                        // highlight goes only to the level whose index matches the last passed
                        // battle.
                        if ((maxBattlePveID >= pveIndex) || (maxBattlePveID == 0))
                        {
                            pveLevelButton.Enabled = true;
                            if (maxBattlePveID == 0 && pveIndex == battlePveLocal.GetPVEIndex())
                            {
                                AddUIEfect();
                            }
                            isLock = false;
                        }
                        else
                        {
                            pveLevelButton.Enabled = false;
                            isLock = true;
                        }
                    }
                }
            }
        }
        else 
        {
            if (pveIndex==100101)
            {
                pveLevelButton.Enabled = true;
                AddUIEfect();
            }
            else
            {
                pveLevelButton.Enabled = false;
            }
            
        }
        // The unlock-condition label is shown whenever the player's level is below the first
        // open-condition factor, whichever branch ran above, and its text always carries that
        // required level.
        if (battlePveInfo.OpenConditionFactor()[0] > SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel)
        {
            pveUnlockCondition.SetActive(true);
        }
        else
        {
             pveUnlockCondition.SetActive(false);
        }
        pveUnlockCondition.Text = CGUITextLoader.GetTextS(9970022,battlePveInfo.OpenConditionFactor()[0]);
        pveLevelName.Text = battlePveInfo.GetBattlePveName();
    }

    void PlayAnimationCompleted()
    {
        // The level requirement is checked again here, because the first-visit path left the
        // button locked no matter what the requirement was.
        if (battlePveInfo.OpenConditionFactor()[0] > SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel)
        {
            pveLevelButton.Enabled = false;
            isLock = true;
        }
        else
        {
            isLock = false;
            pveLevelButton.Enabled = true;
            SetLevelIcon();
            AddOpentEffect();
        }
    }

    public void SetLevelIcon()
    {
        // Level 100101 skips the grayscale call while locked, so its icon keeps whatever look it
        // already had.
        if (isLock)
        {
            if (pveIndex != 100101)
            {
                pveIcon.SetGrayscale(isLock);
            }
        }
        else
        {
            pveIcon.SetGrayscale(isLock);
        } 
    }

    public void AddOpentEffect()
    {
        dynamicPanel.CreateParticle(10000702);
        CUIEffectLoader info = CStaticDownload<CUIEffectLoader>.GetInst().GetStaticInfo(10000702);
        // The callback waits for the effect's configured time, or 1 second when that time is zero
        // or negative. OpentEffectCompleted then releases the opening particle and adds the
        // level-type particle.
        if (info != null)
            SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(info.time <= 0 ? 1f : info.time, OpentEffectCompleted);
    }

    protected void OpentEffectCompleted(params object[] args)
    {
        dynamicPanel.ReleaceParticle(eObjectDestroyType.Memory);
        AddUIEfect();
    }

    public void AddUIEfect()
    {
        switch (levelType)
        {
            case ePveLevelType.Normal:
            case ePveLevelType.Eliter:
                dynamicPanel.CreateParticle(10000701);
                break;
            case ePveLevelType.Boss:
            case ePveLevelType.WorldBoss:
                dynamicPanel.CreateParticle(10000703);
                break;
        }
    }

    public void ReleaseEffect()
    {
        dynamicPanel.ReleaceParticle(eObjectDestroyType.Memory);
    }

    public void TweenAlphaPanel(float fAlpha, float tAlpha, float time)
    {
    }

    #region 实时更新关卡坐标
    public void UpdatePosition()
    {
        if (worldCamera != null && dynamicPanel != null)
        {
            Vector3 worldPos = new Vector3(pvePosition.x, pvePosition.y, pvePosition.z);//关卡坐标为转换
            Vector3 screenPos = worldCamera.WorldToScreenPoint(worldPos);//3d世界坐标转换为屏幕坐标
            // Screen y is flipped here so the top of the screen becomes 0, and the screen ratios
            // then map into a fixed 1136x640 layout. On a 1920x1080 screen, the point (960, 270)
            // becomes (960, 810) and then (568, 480).
            Vector3 uiPos = new Vector3(screenPos.x, Screen.height-screenPos.y, screenPos.z);

            float screenWith = uiPos.x / Screen.width;
            float screenHigh = uiPos.y / Screen.height;

            Vector2 uiPosition = new Vector2(screenWith * 1136, screenHigh * 640);
            dynamicPanel.Position = uiPosition;
            
            float nDistance = Vector3.Distance(worldCamera.transform.position, pvePosition);//相机移动位置
            // The scale is the creation distance divided by the current distance, capped at 1. A
            // button created 20 units away that is now 40 away gets 0.5; anything closer than 20
            // stays at 1.
            float nX = fDistance / nDistance;
            if (nX >= 1f)
            {
                nX = 1f;
            }
            dynamicPanel.LocalScale = new Vector3(nX, nX, nX);
        }
    }
    #endregion

    
    /// <summary>
    /// 点击关卡
    /// </summary>
    /// <param name="button"></param>
    void OnPveLevelClick(CButton button) 
    {
        // When the task manager refuses the battle, the popup's confirm action calls SubmitTask,
        // which returns to home.
        bool bStatus = SingletonObject<NpcTaskManager>.GetInst().CheckAllowBattle(pveIndex);
        if (bStatus)
        {
            SingletonObject<BattlePrewarChoseMediator>.GetInst().Open();
            SingletonObject<BattlePrewarChoseMediator>.GetInst().SetBattlePVE(pveIndex);
        }
        else
        {
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100132),PopFrameType.okCancelButton, SubmitTask);
        }
    }

    /// <summary>
    /// 提交任务
    /// </summary>
    void SubmitTask()
    {
        SingletonObject<BattlePVELevelMediator>.GetInst().ReturnInHome();
    }

    void OnCurrenPveEffect(params object[] args)
    {
    }
}
