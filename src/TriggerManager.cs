/*
 * Drives the scripted triggers of one battle stage and reports battle progress to BattleScene.
 * EnterWorld resets per-stage state and asynchronously loads a trigger config, creating one
 * BaseTrigger per entry, and StartBattle marks the battle start. Update ticks every trigger each
 * call and, when the one-second timer expires, passes pause-adjusted battle time to the triggers
 * and to the scene's win and lose checks. Events such as NPC deaths, hits, wave changes and
 * trigger closures are fanned out to the triggers and turned into progress strings. DoScriptResult
 * applies the action a script selects.
 */
using System;
using System.Collections.Generic;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class TriggerManager : SingletonObject<TriggerManager>
{
    private byte m_byCurrWave;
    private List<BaseTrigger> m_triggerList = new List<BaseTrigger>();
    private List<CTriggerCondition> m_timetriggerList = new List<CTriggerCondition>();
    /// <summary>
    /// Holds the CountDown conditions of triggers added through AddTrigger, and is cleared in
    /// EnterWorld.
    /// </summary>
    public List<CTriggerCondition> TimetriggerList
    {
        get { return m_timetriggerList; }
        set { m_timetriggerList = value; }
    }

    private int m_byCurrTime;
    /// <summary>
    /// Whole seconds of battle time, truncated from the pause-adjusted time in Update.
    /// </summary>
    public int ByCurrTime
    {
        get { return m_byCurrTime; }
        set { m_byCurrTime = value; }
    }

    private int m_AliveMonsterNum = 0; // 当前存活的怪物
    private int m_killMonsterNum = 0;

    private float m_fStartBattleTime;
    private DateTime m_StartBattleDataTime;
    private float m_addTime = 0;

    private int m_behitNum;

    Timer m_pUpdateTimer = new Timer();

    // 进入副本
    public void EnterWorld(string configName)
    {
        // Reset per stage so state from a previous battle never carries over; triggers loaded
        // earlier are dropped here, along with their countdown conditions.
        m_triggerList.Clear();
        m_timetriggerList.Clear();
        m_AliveMonsterNum = 0;
        m_byCurrWave = 0;
        m_behitNum = 0;

        m_bPause = false;
        m_pauseTime = 0;
        m_totalPauseTime = 0;

        // Arms the one-second interval that gates the battle-time and win/lose updates in Update.
        m_pUpdateTimer.SetTimer(1.0f);

        // An empty name or "0" means the stage has no trigger config, so no load starts and the
        // trigger list stays empty.
        if (!String.IsNullOrEmpty(configName) && !configName.Equals("0"))
        {
            LoadHelp.LoadObject(string.Empty, "resources/staticdata/" + configName + ".unity3d"
                    , UnityEngine.ThreadPriority.Normal, LoadConfigCompleted);
        }

    }

    void LoadConfigCompleted(string interim, UnityEngine.Object asset)
    {
        FileStreamHolder objFileStream = asset as FileStreamHolder;
        // Every key of the parsed map becomes a trigger, so triggers exist only after this
        // asynchronous callback has run.
        Dictionary<uint, CTriggerLoader> xmlmap = SingletonObject<CStaticDownload<CTriggerLoader>>.GetInst()
            .LoadCompleted(objFileStream.content);
        foreach (var item in xmlmap)
        {
            AddTrigger(item.Key);
        }
    }

    // 加入预定的增援
    public void AddTrigger(uint uiTriggerID)
    {
        BaseTrigger bt = new BaseTrigger(uiTriggerID);
        m_triggerList.Add(bt);
        // Countdown conditions are also collected in the time list, so they can be reached through
        // TimetriggerList without walking every trigger.
        foreach (var item in bt.ConditionList)
        {
            if (item.m_eCondition == eTriggerCondition.CountDown)
            {
                m_timetriggerList.Add(item);
            }
        }
    }

    // 获取某个传送门
    public BaseTrigger GetTrigger(uint uiTriggerID)
    {
        // A linear search that returns the first trigger with a matching id, or null when none
        // matches.
        int Len = m_triggerList.Count;
        for (int i = 0; i < Len; i++)
        {
            if (m_triggerList[i].TriggerID == uiTriggerID)
            {
                return m_triggerList[i];
            }
        }
        return null;
    }

    // 强制启动传送门
    public void ActiveTriggers(List<uint> triggerList)
    {
        int Len = m_triggerList.Count;
        for (int i = 0; i < Len; i++)
        {
            // Every trigger whose id appears in the list is force-started, while ActiveTrigger
            // below starts only the first match.
            if (triggerList.Contains(m_triggerList[i].TriggerID))
            {
                m_triggerList[i].ForceStartTrigger();
            }
        }
    }

    public void ActiveTrigger(uint uiTriggerID)
    {
        int Len = m_triggerList.Count;
        for (int i = 0; i < Len; i++)
        {
            if (m_triggerList[i].TriggerID == uiTriggerID)
            {
                m_triggerList[i].ForceStartTrigger();
                break;
            }
        }
    }

    public void CloseTrigger(uint uiTriggerID)
    {
        int Len = m_triggerList.Count;
        for (int i = 0; i < Len; i++)
        {
            if (m_triggerList[i].TriggerID == uiTriggerID)
            {
                // Only IsOpen on the first match is cleared, and unlike TriggerClosed no other
                // trigger is notified.
                m_triggerList[i].IsOpen = false;
                break;
            }
        }
    }

    // 出怪了，传送门里的怪物置怪物为0
    public void UpdateMonsterNum(int nNum)
    {
        int Len = m_triggerList.Count;
        for (int i = 0; i < Len; i++)
        {
            m_triggerList[i].UpdateMonsterNum(nNum);
        }
    }

    // 角色死亡了，直接调用关的失败
    public void AvatarDead()
    {
        int Len = m_triggerList.Count;
        for (int i = 0; i < Len; i++)
        {
            m_triggerList[i].AvatarDead();
        }

        SingletonObject<BattleScene>.GetInst().UpdateLoseProcess(eBattleLoseCondition.AvatarDead, "1");
    }

    // 角色
    public void AvatarBehit()
    {
        m_behitNum++;
        // The running hit count since EnterWorld is sent as text, for example "3" on the third
        // hit.
        SingletonObject<BattleScene>.GetInst().UpdateLoseProcess(eBattleLoseCondition.BehitLimit, m_behitNum.ToString());
    }

    // 怪物死亡
    public void NpcDead(uint uiNpcID)
    {
        int Len = m_triggerList.Count;
        for (int i = 0; i < Len; i++)
        {
            m_triggerList[i].NpcDead(uiNpcID);
        }

        // The kill count is reset by StartBattle rather than EnterWorld, and it feeds
        // AppointMonsterNum as text.
        m_killMonsterNum++;

        BattleScene scene = SingletonObject<BattleScene>.GetInst();
        scene.UpdateMonsterNum(false);
        scene.UpdateWinProcess(eBattleWinCondition.MagicTower, m_byCurrWave.ToString());
        // KillNpc progress here is the NPC id followed by "$0", for example "1005$0", while
        // UpdateWave sends "0$" followed by the wave number.
        scene.UpdateWinProcess(eBattleWinCondition.KillNpc, uiNpcID.ToString() + "$0");
        scene.UpdateWinProcess(eBattleWinCondition.ProtectNpc, m_byCurrWave.ToString());
        scene.UpdateWinProcess(eBattleWinCondition.AppointMonsterNum, m_killMonsterNum.ToString());
        scene.UpdateLoseProcess(eBattleLoseCondition.NpcDead, uiNpcID.ToString());

    }


    // 传送门关了
    public void TriggerClosed(BaseTrigger bt)
    {
        int Len = m_triggerList.Count;
        for (int i = 0; i < Len; i++)
        {
            // The closed trigger is skipped by reference, and every other trigger is told its id.
            if (m_triggerList[i] == bt)
            {
                continue;
            }
            m_triggerList[i].TriggerClosed(bt.TriggerID);
        }
    }


    public byte byCurrWave { get { return m_byCurrWave; } }

    // 开始战斗
    public void StartBattle()
    {
        m_fStartBattleTime = TimerEx.CurTime;
        m_killMonsterNum = 0;
        m_AliveMonsterNum = 0;
        m_byCurrWave = 0;
        m_addTime = 0;
        // This wall-clock start is used only by EndBattle, because Update measures battle time
        // with TimerEx.CurTime.
        m_StartBattleDataTime = DateTime.Now;
    }

    // 结束战斗，检查战斗是否能结束
    public bool EndBattle()
    {
        TimeSpan span = DateTime.Now - m_StartBattleDataTime;
        // A negative span, as when the system clock moves backwards, refuses to end the battle.
        if (span.TotalSeconds < 0)
        {
            return false;
        }

        // Time added through AddTotalTime delays the end, with one second of slack. With 30 added,
        // 28.5 s elapsed gives 29.5 < 30 and returns false, while 29 s gives 30 < 30, which is
        // false, so the method returns true.
        if (span.TotalSeconds + 1 < m_addTime)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// add new time.
    /// </summary>
    public void AddTotalTime(float fTime)
    { 
        m_addTime += fTime;
    }

    /// <summary>
    /// 波数更新了
    /// </summary>
    /// <param name="bt"></param>
    public void UpdateWave(BaseTrigger bt, byte byWave)
    {
        m_byCurrWave = byWave; // 当前波次
        // The guide check runs one second later through the callback manager and reads whatever
        // wave is current at that time.
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1.0f, TriggerNewBieGuide, null);
        

        BattleScene scene = SingletonObject<BattleScene>.GetInst();
        scene.UpdateWinProcess(eBattleWinCondition.ProtectNpc, m_byCurrWave.ToString());
        scene.UpdateWinProcess(eBattleWinCondition.MagicTower, m_byCurrWave.ToString());
        scene.UpdateWinProcess(eBattleWinCondition.Wave, m_byCurrWave.ToString());
        scene.UpdateWinProcess(eBattleWinCondition.KillNpc, "0$" + m_byCurrWave.ToString());
    }

    public void UpdateMonster()
    {
        BattleScene scene = SingletonObject<BattleScene>.GetInst();
        scene.UpdateWinProcess(eBattleWinCondition.MagicTower, m_byCurrWave.ToString());
        scene.UpdateWinProcess(eBattleWinCondition.ProtectNpc, m_byCurrWave.ToString());
    }

    private void TriggerNewBieGuide(params object[] args)
    {
        NewBieGuidManager guideManager = SingletonObject<NewBieGuidManager>.GetInst();
        CSceneLoader sceneInfo = SingletonObject<BattleScene>.GetInst().GetSceneLoader();
        if (sceneInfo.guideID != 0)
        {
            if (!guideManager.CheckTriggerGuideByID())
            {
                return;
            }

            CGuidLoader guidInfo = SingletonObject<CStaticDownload<CGuidLoader>>.GetInst().GetStaticInfo(guideManager.guidId);
            if (guidInfo != null)
            {
                // The loader's target is one-based, so a stored 1 maps to the enum's first member.
                guideManager.guidTarget = (eGuidTarget)(guidInfo.guidTarget - 1);
                // On wave 1, Attack and Crawl guides start when the guide check passes again, and
                // a Charge guide starts only while the battle guide is in its Wait behavior.
                if (byCurrWave == 1) // 通过波次触发引导
                {
                    switch (guideManager.guidTarget)
                    {
                        case eGuidTarget.Attack:
                        case eGuidTarget.Crawl:
                            if (guideManager.CheckTriggerGuideByID())
                            {
                                guideManager.InitNewBieGuid();
                            }
                            break;
                        case eGuidTarget.Charge:
                            if (SingletonObject<BattleGuide>.GetInst().Behavior == eGuideBehavior.Wait)
                            {
                                guideManager.InitNewBieGuid();
                            }
                            break;
                    }
                }
                else if (byCurrWave == 2)//波次二  搓招引导
                {
                    if (guideManager.guidId == 10003)
                    {
                        guideManager.InitNewBieGuid();
                    }
                }
            }
        }

        // Separately from the scene's guide row, wave 2 can also enter the battle guide. NPCs are
        // paused, the joystick is disabled and reset, and the guide effect and finger marker are
        // placed.
        if (byCurrWave == 2 && SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.BattleGuide))
        {
            SingletonObject<BattleScene>.GetInst().PauseAllNpc(true);
            SingletonObject<AutoBattleMediator>.GetInst().battleJoystick.enabled = false;
            SingletonObject<AutoBattleMediator>.GetInst().battleJoystick.reset();
            SingletonObject<SkillBarMediator>.GetInst().SetSkillActiveInGuide(true);
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new UnityEngine.Vector3(0, 3.23f, 0), new UnityEngine.Vector3(1.35f, 1.35f, 1.0f), new UnityEngine.Vector3(0, 0, 0));
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<SkillBarMediator>.GetInst().skllButtons[0].GetKeyValue(), SingletonObject<BattleInfoMediator>.GetInst(), false, true, 1);
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new UnityEngine.Vector3(-319, 106, 0), 2);
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new UnityEngine.Vector3(-1, 1, 1));
        }
    }

    bool m_bPause = false;
    public void PauseAlltrigger(bool bPause)
    {
        if (bPause)
        {
            // While paused, this field holds the time the pause began, and on resume it becomes
            // the pause length.
            m_pauseTime = TimerEx.CurTime;
        }
        else
        {
            // The length of the latest pause is passed to triggers and added to the running total
            // that Update subtracts.
            m_pauseTime = TimerEx.CurTime - m_pauseTime;
            m_totalPauseTime += m_pauseTime;
        }
        int Len = m_triggerList.Count;
        for (int i = 0; i < Len; i++)
        {
            // For example, pausing at 50 and resuming at 58 passes 8 to each trigger and adds 8 to
            // the total, whereas on pause the triggers receive the start time, 50.
            m_triggerList[i].Pause(bPause, m_pauseTime);
        }
        m_bPause = bPause;
    }

    float m_pauseTime;
    float m_totalPauseTime;
    public void Update()
    {
        if (m_bPause)
        {
            return;
        }
        // Battle time excludes every finished pause: a start at 100, a current time of 190 and 15
        // paused gives 75.
        float fBattleTime = TimerEx.CurTime - m_fStartBattleTime - m_totalPauseTime;

        // When the interval has expired, this call also pushes battle time to the triggers and the
        // scene.
        bool bUpdateTime = m_pUpdateTimer.IsExpired(true);

        int Len = m_triggerList.Count;
        for (int i = 0; i < Len; i++)
        {
            m_triggerList[i].Update();
            if (bUpdateTime)
            {
                m_triggerList[i].UpdateBattleTime(fBattleTime);
            }
        }

        if (bUpdateTime)
        {
            // The cast truncates, so 75.9 seconds reads as 75.
            m_byCurrTime = (int)fBattleTime;

            m_pScene = SingletonObject<BattleScene>.GetInst();
            m_pScene.UpdateWinProcess(eBattleWinCondition.ProtectNpc, m_byCurrWave.ToString());
            m_pScene.UpdateWinProcess(eBattleWinCondition.SurvivalTimeLimit, fBattleTime.ToString());
            m_pScene.UpdateLoseProcess(eBattleLoseCondition.TimeLimit, fBattleTime.ToString());
        }
    }


    public void Release()
    {
        // Only the trigger list is cleared here, and the countdown list and counters are reset by
        // the next EnterWorld.
        m_triggerList.Clear();
    }

    public bool isCheckScriptValue(CScriptLoader pScriptInfo)
    {
        eScriptCheckType eCheck = (eScriptCheckType)pScriptInfo.GetType();
        // Only NOT_CHECKED passes, and every other type logs an error and fails the check.
        switch (eCheck)
        {
            case eScriptCheckType.NOT_CHECKED:
                return true;
        }
        MyLog.LogError("isCheckScriptValue can't find scriptType: " + eCheck);
        return false;
    }

    BattleScene m_pScene;

    public void DoScriptResult(CScriptLoader pScriptInfo, bool bCheckValue, BaseTrigger pTrigger)
    {
        ushort action = 0;
        string value = string.Empty;

        // The check result selects either the true branch's or the false branch's action and
        // value.
        if (bCheckValue)
        {
            action = pScriptInfo.GetTrueAction();
            value = pScriptInfo.GetTrueValue();
        }
        else
        {
            action = pScriptInfo.GetFalseAction();
            value = pScriptInfo.GetFalseValue();
        }

        // Action values not listed here fall through without effect, and the trigger and buff
        // actions parse the value as an unsigned id.
        switch ((eScriptAction)action)
        {
            case eScriptAction.Trigger_ActiveTrigger:
                uint nID = MyConvert_Convert.ToUInt32(value);
                ActiveTrigger(nID);
                break;
            case eScriptAction.Trigger_CloseTrigger:
                uint uiID = MyConvert_Convert.ToUInt32(value);
                CloseTrigger(uiID);
                break;
            case eScriptAction.Trigger_Success:
                // Both outcomes call GameOver with true first, and the second argument marks
                // success or failure.
                SingletonObject<BattleScene>.GetInst().GameOver(true, true);
                break;
            case eScriptAction.Trigger_Failed:
                SingletonObject<BattleScene>.GetInst().GameOver(true, false);
                break;
            case eScriptAction.NPC_AddBuff:
                {
                    Avatar avatar = SingletonObject<Avatar>.GetInst();
                    uint buffId = MyConvert_Convert.ToUInt32(value);

                    // The buff is skipped when the avatar has no buff manager.
                    if(avatar.GetBuffManager() != null)
                    {
                        avatar.GetBuffManager().AddBuff(buffId, null);
                    }
                }
                break;
        }
    }
}
