/*
 * Runs one battle trigger built from a static trigger record. The constructor turns the record's
 * condition bytes into CTriggerCondition objects, binds the first region condition to a
 * TriggerBehaviour on the named scene object, gathers the monster spawn points and evaluates the
 * conditions once. Event methods such as TriggerEnter, TriggerExit, UpdateBattleTime,
 * UpdateMonsterNum and TriggerClosed mark conditions only while the trigger is NotStarted, and
 * UpdateState combines them by the And or Or relation to call StartTrigger. Update, called each
 * frame, then moves through WaitForStart, DoEvent, Loop or WaitDoEvent, End and Closed, and
 * TriggerEvent spawns monsters and fires the record's one-shot effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;



[Hotfix]
[LuaCallCSharp]
public class BaseTrigger
{
    protected CTriggerLoader m_triggerInfo;
    protected eTriggerRelation m_eRelation;
    private List<CTriggerCondition> m_conditionList = new List<CTriggerCondition>();
    /// <summary>
    /// Remaining runs. A value of -1 is never counted down by TriggerEvent, so such a trigger never
    /// reaches End by count. ForceStartTrigger refills it from the record.
    /// </summary>
    protected int m_triggerNum;
    protected eTriggerState m_state;
    /// <summary>
    /// State saved by Pause and restored on resume.
    /// </summary>
    protected eTriggerState m_pauseState;

    protected Timer m_pStartTimer;   
    protected Timer m_pIntervalTimer;
    /// <summary>
    /// One-second retry timer used while in WaitDoEvent.
    /// </summary>
    protected Timer m_pEventTimer;

    /// <summary>
    /// Scene object of the first bound region condition. It carries the TriggerBehaviour and is
    /// shown or hidden together with the spawn points.
    /// </summary>
    protected Transform m_RegionTransform;
    /// <summary>
    /// Spawn points taken from the record's monster areas. Every created monster group is placed
    /// around each of these points.
    /// </summary>
    protected List<Transform> m_monsterTransforms;

    /// <summary>
    /// Next entry of the create-monster list for the Along spawn type.
    /// </summary>
    private int m_createMonsterIndex;
    /// <summary>
    /// Set once the one-shot effects of the current run have fired, so a retried TriggerEvent does
    /// not repeat them. It is cleared when a counted run finishes spawning.
    /// </summary>
    private bool m_bOtherEffectTriggered;
    /// <summary>
    /// Monster-count threshold taken from the interval argument and used by CreateMonsterOver.
    /// </summary>
    private int m_conditionNum;

    public BaseTrigger(uint uiTriggerID)
    {
        m_triggerInfo = SingletonObject<CStaticDownload<CTriggerLoader>>.GetInst().GetStaticInfo(uiTriggerID);
        if (m_triggerInfo != null)
        {
            m_triggerNum = m_triggerInfo.GetNum();
            m_eRelation = (eTriggerRelation)m_triggerInfo.GetRelation();
        }
        // Each condition byte pairs with the argument list at the same index, so the record needs
        // at least as many argument lists as conditions.
        List<byte> conditions = m_triggerInfo.GetConditions();
        List<List<string>> argList = m_triggerInfo.GetArgList();
        bool bFind = false;
        BattleScene pScene = SingletonObject<BattleScene>.GetInst();
        for (int i = 0, max = conditions.Count; i < max; ++i)
        {
            eTriggerCondition eCondition = (eTriggerCondition)conditions[i];
            CTriggerCondition condition = new CTriggerCondition(eCondition, argList[i]);
            m_conditionList.Add(condition);
            if (eCondition == eTriggerCondition.EnterRegion ||
                eCondition == eTriggerCondition.ExitRegion)
            {
                // Only the first region condition with arguments gets a behaviour. bFind is set
                // even when the named object is missing, so later region conditions can only be
                // met through events from that one bound object.
                if (!bFind && argList[i].Count>0)
                {
                    GameObject obj = pScene.FindTrigger(argList[i][0]);
                    if (obj != null)
                    {
                        m_RegionTransform = obj.transform;
                        // A new TriggerBehaviour is added for every trigger built on this region,
                        // so several triggers sharing a region each get their own component and
                        // callback.
                        TriggerBehaviour behaviour = m_RegionTransform.gameObject.AddComponent<TriggerBehaviour>();
                        if (eCondition == eTriggerCondition.EnterRegion)
                        {
                            behaviour.enterCallback += TriggerEnter;
                        }
                        if (eCondition == eTriggerCondition.ExitRegion)
                        {
                            behaviour.exitCallback += TriggerExit;
                        }
                    }
                    bFind = true;
                }
            }
        }
        m_monsterTransforms = new List<Transform>();
        List<string> monsterAreas = m_triggerInfo.GetMonsterAreas();
        foreach (var str in monsterAreas)
        {
            // "0" marks an unused area entry and is skipped.
            if (str.Equals("0"))
            {
                continue;
            }
            GameObject obj = pScene.FindTrigger(str);
            if (obj != null)
            {
                m_monsterTransforms.Add(obj.transform);
            }
        }
        // The timers are created before UpdateState because an already satisfied condition list,
        // for example one holding only None conditions, makes StartTrigger set the start timer
        // during construction.
        m_pStartTimer = new Timer();
        m_pIntervalTimer = new Timer();
        m_pEventTimer = new Timer();
        m_createMonsterIndex = 0;
        m_bOtherEffectTriggered = false;
        m_state = eTriggerState.NotStarted;
        SetTransfornActive(true);
        UpdateState();
        // CreateMonsterOver only reads this value once Update runs TriggerEvent, which happens
        // after construction.
        m_conditionNum = MyConvert_Convert.ToInt32(m_triggerInfo.GetIntervalArg());
    }

    /// <summary>
    /// Spacing between neighbouring spawn positions around a spawn point, passed to
    /// Common.GetJiugongPosition.
    /// </summary>
    static float CREATE_MONSTER_DISTANCE = 1.5f; 
    #region 获取当前所有记录条件
    public List<CTriggerCondition> ConditionList
    {
        get { return m_conditionList; }
        set { this.m_conditionList = value; }
    }
    #endregion

    /// <summary>
    /// Marks every condition complete and runs UpdateState, which may start the trigger. It then
    /// puts the state back to NotStarted and refills the run count. Any start timer set on the way
    /// stays set but is not watched in NotStarted. Because all conditions are now complete, the
    /// next handler that calls UpdateState starts the trigger again, unless TriggerExit first
    /// clears an EnterRegion condition.
    /// </summary>
    public void ForceStartTrigger()
    {
        foreach (var item in m_conditionList)
        {
            item.m_bCompleted = true;
        }

        UpdateState();

        m_state = eTriggerState.NotStarted;
        m_triggerNum = m_triggerInfo.GetNum();
    }

    /// <summary>
    /// Only a NotStarted trigger starts, so repeated calls from UpdateState do nothing. A positive
    /// delay waits in WaitForStart until Update sees the timer expire. A zero or negative delay
    /// goes straight to DoEvent, and the event itself runs on the next Update.
    /// </summary>
    public void StartTrigger()
    {
        if (m_state != eTriggerState.NotStarted)
        {
            return;
        }

        m_state = eTriggerState.WaitForStart;
        float delay = m_triggerInfo.GetDelay();
        if (delay > 0)
        {
            m_pStartTimer.SetTimer(delay);
        }
        else
        {
            OnTrigger();
        }
    }

    /// <summary>
    /// Moves WaitForStart or Loop into DoEvent and leaves other states unchanged. It only changes
    /// state; the event work happens later in Update. Derived triggers can override it.
    /// </summary>
    protected virtual void OnTrigger()
    {
        switch (m_state)
        {
            case eTriggerState.WaitForStart:
                m_state = eTriggerState.DoEvent;
                break;
            case eTriggerState.Loop:
                m_state = eTriggerState.DoEvent;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs one pass of the trigger's event and returns true only when a counted run finished
    /// spawning. Monsters are attempted first on every pass, while the remaining effects fire once
    /// per run behind m_bOtherEffectTriggered.
    /// </summary>
    private bool TriggerEvent()
    {
        BattleScene pScene = SingletonObject<BattleScene>.GetInst();
        bool bCreateOver = CreateMonsterOver(pScene);

        //directly call once
        if (!m_bOtherEffectTriggered)
        {
            m_bOtherEffectTriggered = true;
            //script
            List<uint> scripts = m_triggerInfo.GetScriptIDs();
            foreach (var id in scripts)
            {
                ScriptManager.RequestScript(id, this);
            }

            //wave
            byte wave = m_triggerInfo.GetWave();
            if (wave != 0)
            {
                SingletonObject<TriggerManager>.GetInst().UpdateWave(this, wave);
            }
            //monster buff
            List<List<string>> buffList = m_triggerInfo.GetBuffList();
            // Buff rows are [area name, buff id, flag]. A "0" flag removes that buff from the
            // area's monsters now, and any other flag is applied to newly created monsters in
            // CreateMonster. Rows of other lengths are ignored.
            for (int i = 0,maxi = buffList.Count; i < maxi; ++i)
            {
                if (buffList[i].Count == 3)
                {
                    bool open = buffList[i][2].Equals("0") ? false : true;
                    uint buffID = MyConvert_Convert.ToUInt32(buffList[i][1]);
                    if (!open)
                    {
                        pScene.DelBuffbyBornArea(buffList[i][0], buffID);
                    }
                }
            }
            //triggers
            List<uint> triggers = m_triggerInfo.GetOtherTriggers();
            SingletonObject<TriggerManager>.GetInst().ActiveTriggers(triggers);

            //camera
            List<uint> cameraList = m_triggerInfo.GetCameraList();
            // Game over is checked for each camera id, so no further camera effect starts once the
            // game has ended.
            foreach (var cameraID in cameraList)
            {
                bool bGameOver = pScene.IsGameOver();
                if (!bGameOver)
                {
                    SingletonObject<CCamera>.GetInst().SetCameraEffect(cameraID);
                }
            }

            //story
            uint storyID = m_triggerInfo.GetStoryID();
            SingletonObject<CStoryManage>.GetInst().SetInitStoryEffect(storyID);

            //Mechanism
            string[] param = m_triggerInfo.GetMechanismParam();
            SingletonObject<CMechanismManage>.GetInst().TriggerMechanism(param);

            //portal
            string strPortalName = m_triggerInfo.GetPortalName();
            // When the portal object exists, the screen fades to black over 0.5 s. The extra
            // values (fade object, fade time, delay, target position) reach OnITweenFadeToEnd as
            // args[0] to args[3]. That callback moves the party, waits for the delay, fades back
            // in and finally destroys the fade object.
            GameObject obj = pScene.FindTrigger(strPortalName);
            if (obj != null)
            {
                Vector3 pos = obj.transform.position;
                GameObject fadeObj;
                SingletonObject<WeatherCommon>.GetInst().CreateCameraFadeObject(out fadeObj);
                float fadeTime = 0.5f;
                float delay = 0.5f;
                //渐黑
                SingletonObject<WeatherCommon>.GetInst().AlphaFadeTo(fadeObj, fadeTime, 1.0f, false, OnITweenFadeToEnd, fadeObj, fadeTime, delay, pos);
            }

            //动态地图片
            List<byte> byteList = m_triggerInfo.GetActiveDynamicType();
            List<string> strList = m_triggerInfo.GetDynamicNames();
            // Types and names pair by index. On a length mismatch only an error is logged and no
            // dynamic object changes. Type values other than Close and Open are ignored.
            if (byteList.Count != strList.Count)
            {
                MyLog.LogError("Trigger:" + m_triggerInfo.GetKey() + " ActiveDynamicTypes.Count != dynamicNames.Count");
            }
            else
            {
                for (int i = 0, max = byteList.Count; i < max; ++i)
                {
                    if (byteList[i] == (byte)eActiveDynamicType.Close)
                    {
                        pScene.ActiveDynamic(strList[i], false);
                    }
                    else if(byteList[i] == (byte)eActiveDynamicType.Open)
                    {
                        pScene.ActiveDynamic(strList[i], true);
                    }
                }
            }
        }
        //if create over
        if (m_triggerNum != -1)
        {
            // With a count of -1 this block is skipped and the method always returns false, so
            // Update keeps retrying every second. The effects still fire only once, because the
            // flag is never cleared. Otherwise a finished spawn uses up one run. For example, a
            // count of 3 with a 5 s interval spawns, waits 5 s in Loop, spawns again, and reaches
            // End after the third run. A zero interval leaves the current state unchanged.
            if (bCreateOver)
            {
                m_triggerNum--;
                m_bOtherEffectTriggered = false;
                if (m_triggerNum <= 0)
                {
                    m_state = eTriggerState.End;
                }
                else
                {
                    //interval
                    float interval = m_triggerInfo.GetInterval();
                    if (interval != 0)
                    {
                        m_pIntervalTimer.SetTimer(interval);
                        m_state = eTriggerState.Loop;
                    }
                }
                return true;
            }
            //if create not over
            return false;
        }

        return false;
    }

    
    /// <summary>
    /// Decides whether this pass may spawn, and spawns if so. With the MonsterNum interval
    /// condition, spawning needs fewer live monsters than m_conditionNum: a threshold of 5 spawns
    /// with 3 alive and waits with 5 alive. Any other condition always allows spawning. The
    /// returned flag means spawning was allowed, not that a monster was made.
    /// </summary>
    private bool CreateMonsterOver(BattleScene pScene)
    {
        bool bCanCreate = false;
        int number = m_conditionNum;
        int monsterNum = pScene.GetMonsterNum();
        if (m_triggerInfo.GetIntervalCondition() == eTriggerintervalCondition.MonsterNum)
        {
            if (monsterNum < number)
            {
                bCanCreate = true;
            }
        }
        else
        {
            bCanCreate = true;
        }
        if (bCanCreate)
        {
            List<List<int>> allList = m_triggerInfo.GetCreateMonsterList();
            // The offsets start at zero on every call and are shared by all entries and spawn
            // points of that call. Later groups therefore continue the placement sequence instead
            // of reusing the first positions.
            int xoffset = 0;
            int zoffset = 0;
            int circleCount = 0;
            
            eCreateMonsterType type = m_triggerInfo.GetMonsterType();
            switch (type)
            {
                case eCreateMonsterType.All:
                    for (int i = 0, max = allList.Count; i < max; ++i)
                    {
                        CreateMonster(allList[i], ref xoffset, ref zoffset, ref circleCount, pScene);
                    }
                    break;
                case eCreateMonsterType.Along:
                    // Along spawns one entry per call, in order. Once all entries are used, the
                    // next call only rewinds to the first entry and spawns nothing, while still
                    // reporting true.
                    if (m_createMonsterIndex >= allList.Count)
                    {
                        m_createMonsterIndex = 0;
                    }
                    else
                    {
                        List<int> list = allList[m_createMonsterIndex];
                        CreateMonster(list, ref xoffset, ref zoffset, ref circleCount, pScene);
                        m_createMonsterIndex++;
                    }
                    break;
                case eCreateMonsterType.Random:
                    // Random spawns one entry per call, chosen from the whole list.
                    int newIndex = UnityEngine.Random.Range(0, allList.Count);
                    List<int> newlist = allList[newIndex];
                    CreateMonster(newlist, ref xoffset, ref zoffset, ref circleCount, pScene);
                    break;
                default:
                    break;
            }
        }

        return bCanCreate;
    }

    /// <summary>
    /// Entries are [monster id, count, level], and any other length is skipped. For every spawn
    /// point, count monsters are placed on successive offsets around the point with the point's
    /// rotation, and the point's name is passed to the scene.
    /// </summary>
    void CreateMonster(List<int> list, ref int xoffset, ref int zoffset, ref int circleCount, BattleScene pScene)
    {
        if (list.Count != 3)
        {
            return;
        }
        List<List<string>> buffList = m_triggerInfo.GetBuffList();
        uint uiMonsterID = MyConvert_Convert.ToUInt32(list[0]);
        byte bNum = MyConvert_Convert.ToByte(list[1]);
        ushort uiLevel = MyConvert_Convert.ToUInt16(list[2]);
        int max = m_monsterTransforms.Count;
        for (int i = 0; i < max; i++)
        {
            Vector3 recordPos = Vector3.zero;
            Vector3 objPos = m_monsterTransforms[i].position;
            Quaternion objRot = m_monsterTransforms[i].rotation;
            for (int j = 0; j < bNum; j++)
            {
                // Candidate positions are tried in the order Common.GetNextOffset gives, until the
                // ray from the candidate to the spawn point hits nothing on layer 15. Each try
                // uses up one offset.
                do
                {
                    recordPos = Common.GetJiugongPosition(xoffset, zoffset, objPos, CREATE_MONSTER_DISTANCE);
                    Common.GetNextOffset(ref xoffset, ref zoffset, ref circleCount);

                    //make sure monster not behind the wall
                } while (Physics.Raycast(recordPos, objPos - recordPos, Vector3.Distance(objPos, recordPos), 1 << 15));
                
                Monster monster = pScene.CreateMonster(uiMonsterID, uiLevel, recordPos, objRot, m_monsterTransforms[i].name);

                // Only open buffs whose area equals this spawn point's name are added. This is the
                // counterpart of the removals in TriggerEvent.
                for (int buffIndex = 0, max2 = buffList.Count; buffIndex < max2; ++buffIndex)
                {
                    if (buffList[buffIndex].Count == 3)
                    {
                        bool open = buffList[buffIndex][2].Equals("0") ? false : true;
                        if ( open && buffList[buffIndex][0].Equals(m_monsterTransforms[i].name))
                        {
                            uint buffID = MyConvert_Convert.ToUInt32(buffList[buffIndex][1]);
                            monster.AddBuff(buffID);
                        }
                    }
                }
                
            }
        }
    }

    public uint TriggerID
    {
        get
        {
            return m_triggerInfo.GetKey();
        }
    }
    public List<byte> TriggerCondition
    {
        get { return m_triggerInfo.GetConditions(); }
    }

    /// <summary>
    /// Open means neither Closed nor End. Assigning either true or false sets End, and the next
    /// Update then closes the trigger.
    /// </summary>
    public bool IsOpen
    {
        get
        {
            return m_state != eTriggerState.Closed && m_state != eTriggerState.End;
        }
        set
        {
            m_state = eTriggerState.End;
        }
    }

    /// <summary>
    /// Pausing saves the current state once, so a second pause keeps the first saved state.
    /// Resuming always restores the saved state and pushes back the running start or interval timer
    /// by pauseTime, so the wait picks up where it stopped. The one-second retry timer is not
    /// extended.
    /// </summary>
    public void Pause(bool bPause,float pauseTime)
    {
        if (bPause)
        {
            if (m_state != eTriggerState.Pause)
            {
                m_pauseState = m_state;
                m_state = eTriggerState.Pause;

            }
        }
        else
        {
            m_state = m_pauseState;
            if (m_state == eTriggerState.WaitForStart)
            {
                m_pStartTimer.AddExpireTime(pauseTime);
            }
            else if (m_state == eTriggerState.Loop)
            {
                m_pIntervalTimer.AddExpireTime(pauseTime);
            }
        }
    }

    /// <summary>
    /// Shows or hides the region object and every spawn point together.
    /// </summary>
    private void SetTransfornActive(bool active)
    {
        if (m_RegionTransform != null)
        {
            m_RegionTransform.gameObject.SetActive(active);
        }
        for (int i = 0, max = m_monsterTransforms.Count; i < max; ++i)
        {
            m_monsterTransforms[i].gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Advances the state machine one step per call. DoEvent runs TriggerEvent at once. If that
    /// pass did not finish, the trigger waits in WaitDoEvent and retries when the one-second timer
    /// expires.
    /// </summary>
    public virtual void Update()
    {
        switch (m_state)
        {
            case eTriggerState.NotStarted:
                break;
            case eTriggerState.WaitForStart:
                if (m_pStartTimer.IsExpired())
                {
                    OnTrigger();
                    m_pStartTimer.Release();
                }
                break;
            case eTriggerState.Loop:
                if (m_pIntervalTimer.IsExpired())
                {
                    OnTrigger();
                }
                break;
            case eTriggerState.DoEvent:
                if (!TriggerEvent())
                {
                    m_state = eTriggerState.WaitDoEvent;
                    m_pEventTimer.SetTimer(1.0f);
                }
                break;
            case eTriggerState.WaitDoEvent:
                // The result is ignored here. The state only moves when TriggerEvent itself sets
                // End or Loop.
                if (m_pEventTimer.IsExpired(true))
                {
                    TriggerEvent();
                }
                break;
            case eTriggerState.End:
                // End notifies the manager, hides the objects and switches to Closed, so these
                // steps happen only once.
                SingletonObject<TriggerManager>.GetInst().TriggerClosed(this);
                SetTransfornActive(false);
                m_state = eTriggerState.Closed;
                break;
            case eTriggerState.Closed:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Counts the completed conditions and starts the trigger when the relation is met. Or needs at
    /// least one, And needs all, so an And trigger with no conditions starts at once (0 == 0).
    /// Other relation values never start the trigger.
    /// </summary>
    private void UpdateState()
    {
        int nCompleted = 0;
        for (int i = 0, max = m_conditionList.Count; i < max; ++i)
        {
            if (m_conditionList[i].m_bCompleted)
            {
                nCompleted++;
            }
        }
        if (m_eRelation == eTriggerRelation.Or)
        {
            if (nCompleted >= 1)
            {
                StartTrigger();
            }
        }
        else if (m_eRelation == eTriggerRelation.And)
        {
            if (nCompleted == m_conditionList.Count)
            {
                StartTrigger();
            }
        }
    }

    /// <summary>
    /// Completes an unmet EnterRegion condition when the region name matches argument 0 and the
    /// entering object's tag matches argument 1. Events are ignored once the trigger has left
    /// NotStarted.
    /// </summary>
    public void TriggerEnter(string triggerName,GameObject gameobj)
    {
        if (m_state != eTriggerState.NotStarted)
        {
            return;
        }
        foreach(var condition in m_conditionList)
        {
            if (condition.m_bCompleted)
            {
                continue;
            }
            else
            {
                if (condition.m_eCondition == eTriggerCondition.EnterRegion)
                {
                    if (condition.m_sArg.Count >= 2 && condition.m_sArg[0].Equals(triggerName) && gameobj.CompareTag(condition.m_sArg[1]))
                    {
                        condition.m_bCompleted = true;
                    }
                }
            }
        }
        UpdateState();
    }

    public void TriggerExit(string triggerName, GameObject gameobj)
    {
        if (m_state != eTriggerState.NotStarted)
        {
            return;
        }
        // Unlike TriggerEnter, this does not skip completed conditions. A matching ExitRegion is
        // completed by name and tag, while every EnterRegion with two or more arguments is reset,
        // whatever region or object left. Conditions with fewer than two arguments are left
        // untouched.
        foreach (var condition in m_conditionList)
        {
            if (condition.m_sArg.Count < 2)
            {
                continue;
            }
            else if (condition.m_eCondition == eTriggerCondition.ExitRegion)
            {
                if (condition.m_sArg[0].Equals(triggerName) && condition.m_sArg[1].Equals(gameobj.tag))
                {
                    condition.m_bCompleted = true;
                }
            }
            else if (condition.m_eCondition == eTriggerCondition.EnterRegion)
            {
                condition.m_bCompleted = false;
            }
        }
        UpdateState();
    }

    /// <summary>
    /// CountDown conditions complete once the battle time reaches their number, and they stay
    /// complete afterwards.
    /// </summary>
    public void UpdateBattleTime(float fTime)
    {
        if (m_state != eTriggerState.NotStarted)
        {
            return;
        }
        for (int i = 0, max = m_conditionList.Count; i < max; ++i)
        {
            CTriggerCondition condition = m_conditionList[i];
            if (condition.m_bCompleted)
            {
                continue;
            }

            if (condition.m_eCondition == eTriggerCondition.CountDown)
            {
                if (fTime >= condition.m_nArg)
                {
                    condition.m_bCompleted = true;
                }
            }
        }
        UpdateState();
    }

    /// <summary>
    /// LeftMonster conditions follow the current count in both directions. With an argument of 3, a
    /// count of 2 completes the condition and a later count of 4 clears it again.
    /// </summary>
    public void UpdateMonsterNum(int nNum)
    {
        if (m_state != eTriggerState.NotStarted)
        {
            return;
        }
        foreach (var condition in m_conditionList)
        {
            if (condition.m_eCondition == eTriggerCondition.LeftMonster)
            {
                if (nNum <= condition.m_nArg)
                {
                    condition.m_bCompleted = true;
                }
                else
                {
                    condition.m_bCompleted = false;
                }
            }
        }
        UpdateState();
    }

    /// <summary>
    /// Marks AvatarDead conditions without calling UpdateState, so the mark only counts when a
    /// later handler re-evaluates.
    /// </summary>
    public void AvatarDead()
    {
        if (m_state != eTriggerState.NotStarted)
        {
            return;
        }
        foreach (var condition in m_conditionList)
        {
            if (condition.m_bCompleted)
            {
                continue;
            }
            if (condition.m_eCondition == eTriggerCondition.AvatarDead)
            {
                condition.m_bCompleted = true;
            }
        }
    }

    /// <summary>
    /// Completes NpcDead conditions whose number equals the dead NPC's id. Like AvatarDead, it
    /// leaves the start check to a later handler.
    /// </summary>
    public void NpcDead(uint uiNpcID)
    {
        if (m_state != eTriggerState.NotStarted)
        {
            return;
        }
        foreach (var condition in m_conditionList)
        {
            if (condition.m_bCompleted)
            {
                continue;
            }
            if (condition.m_eCondition == eTriggerCondition.NpcDead)
            {
                if (uiNpcID == condition.m_nArg)
                    condition.m_bCompleted = true;
            }
        }
    }

    /// <summary>
    /// AllTriggerClosed gathers the trigger named by its argument plus that trigger's other
    /// triggers, and is complete only when none of them is open. A trigger the manager does not
    /// return counts as closed. AppointClosed completes when the closed id equals its argument.
    /// Completed conditions are skipped, so once met they are not rechecked.
    /// </summary>
    public void TriggerClosed(uint uiCloseTriggerID)
    {
        if (m_state != eTriggerState.NotStarted)
        {
            return;
        }
        List<uint> closeList = new List<uint>();
        foreach (var condition in m_conditionList)
        {
            if (condition.m_bCompleted)
            {
                continue;
            }
            if (condition.m_eCondition == eTriggerCondition.AllTriggerClosed)
            {
                closeList.Clear();
                uint uiTriggerID = (uint)condition.m_nArg;
                closeList.Add(uiTriggerID);
                CTriggerLoader loader = SingletonObject<CStaticDownload<CTriggerLoader>>.GetInst().GetStaticInfo(uiTriggerID);
                if (loader != null)
                {
                    List<uint> otherTriggers = loader.GetOtherTriggers();
                    foreach (var triggerID in otherTriggers)
                    {
                        closeList.Add(triggerID);
                    }

                    bool bComplete = true;
                    foreach (var triggerID in closeList)
                    {
                        BaseTrigger trigger = SingletonObject<TriggerManager>.GetInst().GetTrigger(triggerID);
                        if (trigger != null && trigger.IsOpen)
                        {
                            bComplete = false;
                            break;
                        }
                    }
                    condition.m_bCompleted = bComplete;
                }
            }
            else if (condition.m_eCondition == eTriggerCondition.AppointClosed)
            {
                if (uiCloseTriggerID == condition.m_nArg)
                {
                    condition.m_bCompleted = true;
                }
            }
        }
        UpdateState();
    }

    /// <summary>
    /// Runs when the screen is fully black. It moves the avatar, the AI friend and the avatar's pet
    /// to the portal position, then schedules the fade back after the delay in args[2]. It stops if
    /// the fade object is gone.
    /// </summary>
    private void OnITweenFadeToEnd(object[] args)
    {
        GameObject obj = args[0] as GameObject;
        if (obj == null)
        {
            return;
        }
        float delayTime = (float)args[2];
        Vector3 pos = (Vector3)args[3];
        SingletonObject<Avatar>.GetInst().SetPosition(pos, true);
        SingletonObject<AIFriend>.GetInst().SetPosition(pos, true);
        SingletonObject<Avatar>.GetInst().MyPet.SetPosition(pos, true);

        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(delayTime, OnUnityCallBack, args);
    }

    /// <summary>
    /// Fades the object back to transparent over args[1] seconds and passes the same args on to
    /// OnITweenComplete.
    /// </summary>
    private void OnUnityCallBack(object[] args)
    {
        GameObject obj = args[0] as GameObject;
        if (obj == null)
        {
            return;
        }
        float fadeTime = (float)args[1];
        SingletonObject<WeatherCommon>.GetInst().AlphaFadeTo(obj, fadeTime, 0.0f, false, OnITweenComplete, args);
    }

    /// <summary>
    /// Destroys the fade object, which ends the portal sequence.
    /// </summary>
    private void OnITweenComplete(object[] args)
    {
        GameObject obj = args[0] as GameObject;
        if (obj)
        {
            GameObject.Destroy(obj);
        }
    }
}
