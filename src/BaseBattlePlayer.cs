/*
 * Runs a battle character on top of CBaseNpc. It loads a model, either from a clothes equip entry
 * or from a partner's model path, plus its animator and weapon materials, and it tracks energy, a
 * combo counter, a bound pet and a bound soul companion. Soul mode is a state chain: BeginSoul
 * checks CanSummonSoul and sets WaitSoul, Summon sets SoulDelay and records the frame, Update
 * calls SummonDelay one frame later to attach the soul and start its duration and cooldown timers,
 * and EndSoul returns to None. PlayAction sends each animation to the soul animator, the body
 * animator or both, depending on that state. InitPlayer must run first, because it resolves the
 * player loader and creates the MP, combo and pet cooldown timers that later calls use.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The XLua attributes let Lua hotfix patches replace this class's methods; Stateless means a patch
/// gets no per-instance Lua state.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class BaseBattlePlayer : CBaseNpc
{
    // 玩家
    protected CPlayerLoader m_pPlayerLoader;

    //魂器
    protected Soul m_myLittleSoul;

    //抉择宠物
    protected Pet m_myPet;

    //是否开启仇人
    protected bool m_bCourageous;

    /// <summary>
    /// Written only through the ClothesID setter. CreateNpc looks this id up in CEquipLoader to
    /// pick the model for players that aren't partners. With no matching entry, no model object is
    /// created at all.
    /// </summary>
    private uint m_uiClothesID;

    // 玩家信息
    private int m_nLayer;

    // 能量值
    protected int m_nMp;

    //下一次目标点
    private Vector3 m_NextPosition = Vector3.zero;

    /// <summary>
    /// Raised by AddCombo and zeroed by ClearCombo and Release. Being a ushort, it wraps back to 0
    /// after 65535 increments.
    /// </summary>
    protected ushort m_wComboNum;

    /// <summary>
    /// Created anew by InitPlayer, so AddCombo needs InitPlayer to have run first.
    /// </summary>
    protected Timer m_ComboTimer;

    /// <summary>
    /// Looked up in InitPlayer by the player loader's key; it is null if the config table has no
    /// such key.
    /// </summary>
    private CPlayerConfig m_pConfigLoader;
    //是否在战斗中使用坐骑
    private bool m_bUseRide;

    //副将
    private CObject m_soulObj;
    /// <summary>
    /// Taken from the soul in BindSoul. Update advances it every frame, and PlayAction plays soul
    /// animations on it.
    /// </summary>
    private CAnimator m_soulAnimator;
    /// <summary>
    /// Loaded in BeginSoul for the chosen soul id. SummonDelay reads its buff list and timings from
    /// it.
    /// </summary>
    private CSoulsLoader m_pSoulLoader;
    /// <summary>
    /// Counts the remaining soul duration. SummonDelay creates it lazily, Update ends the soul when
    /// it expires, and EndSoul releases it and sets it to null.
    /// </summary>
    private Timer m_pSoulTimer;
    /// <summary>
    /// Cooldown started in the same step as the duration timer, so the cooldown counts from the
    /// summon and not from the end of the soul.
    /// </summary>
    private Timer m_pSoulCDTimer;

    /// <summary>
    /// Energy regen clock, set to one second in InitPlayer; each expiry seen in Update adds 4 MP.
    /// </summary>
    private Timer m_pMpTimer = new Timer();

    /// <summary>
    /// Moves None → WaitSoul (BeginSoul) → SoulDelay (Summon) → Soul (SummonDelay) → None
    /// (EndSoul). Any value other than None counts as "in soul" for IsInSoul.
    /// </summary>
    private eSoulState m_soulState;
    /// <summary>
    /// IsDead needs this flag as well as HP ≤ 0. NpcDead sets it, and InitPlayer and Release clear
    /// it.
    /// </summary>
    private bool m_isAvatarDead;

    /// <summary>
    /// Supplies the model and controller paths for AIPartner and AIEnemyPartner instances. Release
    /// sets it to null.
    /// </summary>
    public CPartnerLoader m_pPartnerLoader;

    //不变身元素
    protected CObject m_avatarObj;
    /// <summary>
    /// Assigned only in LoadAnimatorCtrl, so it stays unset when the model already carries an
    /// Animator and BuildAnimator is used instead.
    /// </summary>
    private CAnimator m_avatarAnimator;
    /// <summary>
    /// Both weapon references are kept so that Release can destroy them along with the body.
    /// </summary>
    private CObject m_avatarLeftWeapon;
    private CObject m_avatarRightWeapon;

    /// <summary>
    /// Created once and marked DontDestroyOnLoad, so it survives scene loads and is reused by later
    /// InitPlayer calls.
    /// </summary>
    protected GameObject m_tempCameraAncher;

    /// <summary>
    /// -1 means no summon is pending. Summon stores the current frame here, and Update fires
    /// SummonDelay once Time.frameCount reaches that frame + 1, then resets this to -1.
    /// </summary>
    private  int m_SoulTimeFrameCount = -1;
    /// <summary>
    /// Handle returned by CreateBindEffect for the soul skin effect in the SoulSummon action. The
    /// EndSoul action passes it to AddDestroyParticle.
    /// </summary>
    uint m_SoulEffectIndex;

    private float m_avatarLifePercent = 1f;

    public BaseBattlePlayer()
    {

    }

    #region 
    public Soul MyLittleSoul
    {
        get { return m_myLittleSoul; }
        set { m_myLittleSoul = value; }
    }

    public Pet MyPet
    {
        get { return m_myPet; }
        set { m_myPet = value; }
    }
    /// <summary>
    /// 是否开启仇人。
    /// </summary>
    public bool Courageous
    {
        // The setter adds buff 9008 when set to true and removes it when set to false, on every
        // assignment even if the value is unchanged. Release sets it false, which also removes the
        // buff.
        get { return m_bCourageous; }
        set
        {
            if (value)
            {
                AddBuff(9008, null);
            }
            else
            {
                DelBuff(9008);
            }
            m_bCourageous = value;
        }
    }

    /// <summary>
    /// 是否在战斗中使用坐骑。
    /// </summary>
    public bool UseRide
    {
        get { return m_bUseRide; }
        set { m_bUseRide = value; }
    }

    /// <summary>
    /// Returns 0 until SummonDelay has created the timer, and again after EndSoul sets it to null.
    /// </summary>
    public float SoulSwitchTimeLeft { get { if (m_pSoulTimer == null) { return 0f; } return m_pSoulTimer.GetLeftTime(); } }

    public float SoulCDTimeLeft { get { if (m_pSoulCDTimer == null) { return 0f; } return m_pSoulCDTimer.GetLeftTime(); } }

    //宠物CD时间
    private Timer m_petCDTimer;
    /// <summary>
    /// The pet cooldown timer is created in InitPlayer and started by UsePetSkill.
    /// </summary>
    public float PetCDTimeLeft
    {
        get
        {
            if (m_petCDTimer == null) { return 0f; } return m_petCDTimer.GetLeftTime();
        }
    }

    /// <summary>
    /// Reads the bound pet directly, so BindPet must have been called first.
    /// </summary>
    public float PetCDTime { get {return m_myPet.GetPetSkillCD();} }

    /// <summary>
    /// This is the loader's full fight time. In Arena and Plunder, SummonDelay runs the timer for
    /// half of it, so a value of 20 here means an actual duration of 10 seconds.
    /// </summary>
    public float SoulSwitchCD { get {if (m_pSoulLoader == null) { return 0f; } return m_pSoulLoader.mountsFightTime;} }
    public float SoulCDTime { get { if (m_pSoulLoader == null) { return 0f; } return m_pSoulLoader.soulsCDTime; } }

    /// <summary>
    /// 玩家死亡状态。
    /// </summary>
    public bool AvatarDead
    {
        get { return m_isAvatarDead; }
        set { m_isAvatarDead = value; }
    }
    public float AvatarLifePercent
    {
        set { m_avatarLifePercent = value; }
        get { return m_avatarLifePercent; }
    }

    /// <summary>
    /// OLD:玩家职业。
    /// </summary>
    public eJobType JobType
    {
        get
        {
            // Returns Error until InitPlayer has found a player loader.
            if (m_pPlayerLoader == null)
            {
                return eJobType.Error;
            }
            return m_pPlayerLoader.GetJobType();
        }
    }

    public bool CanSummonSoul
    {
        get
        {
            // Summoning is refused after game over, while checks or movement are paused, and while
            // riding a platform.
            if (m_pBattleScene.IsGameOver() || m_bPausedCheck || m_bPausedMove || m_bInPlatform)
            {
                return false;
            }
            // Only allowed from the None state and before the ride flag is set. InitPlayer sets
            // that flag for Arena and Plunder, so summoning there stays blocked until UseRide is
            // set false.
            if (m_soulState != eSoulState.None || m_bUseRide)
            {
                return false;
            }
            if (IsStun() || IsFrost())
            {
                return false;
            }
            eActionState state = GetCurrActState();
            // Only these five action states can start a summon; every other state, such as a skill
            // or death, returns false.
            if (state == eActionState.Idle || state == eActionState.Walk || state == eActionState.Run || state == eActionState.Attack || state == eActionState.Behit)
            {
                return true;
            }
            return false;
        }
    }
    #endregion

    /// <summary>
    /// OLD:获取玩家数据配置。
    /// </summary>
    /// <returns></returns>
    public CPlayerConfig GetConfigLoader()
    {
        return m_pConfigLoader;
    }

    /// <summary>
    /// OLD:初始化。
    /// </summary>
    /// <param name="battlescene"></param>
    /// <param name="index"></param>
    /// <param name="npcTypeID"></param>
    /// <param name="playerAttr"></param>
    /// <param name="sort"></param>
    /// <param name="position"></param>
    /// <param name="rotation"></param>
    /// <param name="group"></param>
    /// <param name="layer"></param>
    /// <param name="tag"></param>
    public virtual void InitPlayer(BattleScene battlescene, uint index, uint npcTypeID, stCharacterCard playerAttr, eNpcSort sort, Vector3 position, Quaternion rotation, eNpcGroup group, int layer, PartnerSortItem partnerInfo, string tag = "Untagged")
    {
        // If there is no player entry, the error is logged and every later field stays at its
        // previous value.
        m_pPlayerLoader = CStaticDownload<CPlayerLoader>.GetInst().GetStaticInfo(npcTypeID);
        if (m_pPlayerLoader == null) { MyLog.LogError("can't find Player:" + npcTypeID + " in player.txt"); return; }

        m_pNpcInfo = m_pPlayerLoader;
        m_npcGroup = group;
        m_nLayer = layer;

        m_pOriginCard = playerAttr;
        m_pCard = playerAttr;

        // HP and MP both start at the card's maximums, and the MP regen timer starts at one
        // second.
        m_nHp = playerAttr.nMaxHp;
        m_nMp = playerAttr.nMaxMp;
        m_pMpTimer.SetTimer(1f);

        m_NextPosition = Vector3.zero;
        m_unitsType = eNpcUnitsType.Ground;

        m_isAvatarDead = false;
        m_bInPlatform = false;
        AvatarLifePercent = 1f;

        base.Init(battlescene, index, npcTypeID, m_wLevel, sort, position, rotation, tag);

        m_wComboNum = 0;
        m_ComboTimer = new Timer();

        m_pConfigLoader = CStaticDownload<CPlayerConfig>.GetInst().GetStaticInfo(m_pPlayerLoader.GetKey());

        m_bUseRide = false;

        // Arena and Plunder start with the ride flag already set, which makes CanSummonSoul return
        // false and CanUseRide return false from the start.
        if (SingletonObject<BattleScene>.GetInst().BattleType == eBattleType.Arena ||
            SingletonObject<BattleScene>.GetInst().BattleType == eBattleType.Plunder)
        {
            m_bUseRide = true;
        }

        m_soulState = eSoulState.None;

        if(m_tempCameraAncher == null)
        {
            m_tempCameraAncher = new GameObject();
            GameObject.DontDestroyOnLoad(m_tempCameraAncher);
        }

        // The pet cooldown timer survives re-initialisation, so a cooldown still running from an
        // earlier battle keeps counting.
        if (m_petCDTimer == null)
        {
            m_petCDTimer = new Timer();
        }
    }

    /// <summary>
    /// Reaching 0 HP alone isn't death here; m_isAvatarDead must also be set, and NpcDead does
    /// that.
    /// </summary>
    public override bool IsDead()
    {
        return m_nHp <= 0 && m_isAvatarDead;
    }

    /// <summary>
    /// 绑定宠物。
    /// </summary>
    /// <param name="pet"></param>
    public virtual void BindPet(Pet pet)
    {
        // Links both ways: the player holds the pet and the pet holds its master. A null pet
        // throws on the second line.
        this.MyPet = pet;
        pet.MyMaster = this;
    }

    /// <summary>
    /// Caches the soul's object and animator for SummonDelay, EndSoul and PlayAction. Root motion
    /// is turned on for the soul animator.
    /// </summary>
    public virtual void BindSoul(Soul soul)
    {
        this.MyLittleSoul = soul;
        soul.MyMaster = this;
        m_soulObj = soul.GetObject();
        m_soulAnimator = soul.m_Animator;
        if (m_soulAnimator != null)
        {
            m_soulAnimator.ApplyRoot = true;
        }
    }

    /// <summary>
    /// 设置AlphaVertexColorOff
    /// </summary>
    /// <param name="time">渐渐消失时间</param>
    public override void SetAlphaVertexColorOff(float time)
    {
        // The speed is the reciprocal of the fade time; a time of 0.5 gives a speed of 2, so
        // ChangeAlphaVertexColor lowers alpha by 2 × the converted delta each step. A time of 0 or
        // less becomes float.Epsilon to avoid dividing by zero, which makes the speed huge and the
        // fade end on the next step.
        m_liveState = eLiveState.Fade;
        m_alphaVertexSpeed = time <= 0 ? float.Epsilon : time;
        m_alphaVertexSpeed = 1f / m_alphaVertexSpeed;
        SetFootEffect(false);
        HpComponentEnable(false);
        // The switch to the alpha-vertex shader at full alpha happens before the material list is
        // rebuilt, so the list holds materials that already use the fading shader.
        ChangeShaderToAlphaVertex(1);
        GetMaterialsList();
    }

    public override void SetAlphaVertexColorOn(float time)
    {
        // Fading in only restarts the Grow state with the same speed rule. Unlike the fade-out, it
        // doesn't switch shaders or hide the HP bar.
        m_liveState = eLiveState.Grow;
        m_alphaVertexSpeed = time <= 0 ? float.Epsilon : time;
        m_alphaVertexSpeed = 1f / m_alphaVertexSpeed;
        GetMaterialsList();
        SetFootEffect(true);
    }

    /// <summary>
    /// 改变avatar材质Shader,恢复时使用
    /// </summary>
    /// <param name="alpha">0~1</param>
    private void ChangeShaderToAlphaVertex(float alpha)
    {
        // Applies to the first m_materiaslCount body materials and then to each weapon and soul
        // material that exists, recording the shader name so later code knows which shader is
        // active.
        for (int i = 0; i < m_materiaslCount; i++)
        {
            Material material = Materials[i];
            material.shader = DynamicShader.GetShader("MyMobile/Avatar AlphaVertex");
            material.SetFloat("_AlphaCon", alpha);
        }

        if (m_mat != null)
        {
            m_mat.shader = DynamicShader.GetShader("MyMobile/Avatar AlphaVertex");
            m_mat.SetFloat("_AlphaCon", alpha);
        }
        if (m_mat1 != null)
        {
            m_mat1.shader = DynamicShader.GetShader("MyMobile/Avatar AlphaVertex");
            m_mat1.SetFloat("_AlphaCon", alpha);
        }
        if (m_soulMat != null)
        {
            m_soulMat.shader = DynamicShader.GetShader("MyMobile/Avatar AlphaVertex");
            m_soulMat.SetFloat("_AlphaCon", alpha);
        }
        m_currShaderName = "MyMobile/Avatar AlphaVertex";
    }

    /// <summary>
    /// In Arena and Plunder, the HP bar refresh is also pushed to the result screen, using the
    /// enemy slot for EnermyAvatar and the player slot for Avatar. Other sorts and battle types get
    /// only the base refresh.
    /// </summary>
    public override void RrefeshHPComponent()
    {
        base.RrefeshHPComponent();
        if (SingletonObject<BattleScene>.GetInst().BattleType == eBattleType.Arena)
        {
            if (NpcSort == eNpcSort.EnermyAvatar)
            {
                SingletonObject<ArenaResultMediator>.GetInst().SetEnemyHpValue(m_nHp, m_pCard.nMaxHp);
            }
            else if (NpcSort == eNpcSort.Avatar)
            {
                SingletonObject<ArenaResultMediator>.GetInst().SetHPValue(m_nHp, m_pCard.nMaxHp);
            }
        }
        else if (SingletonObject<BattleScene>.GetInst().BattleType == eBattleType.Plunder)
        {
            if (NpcSort == eNpcSort.EnermyAvatar)
            {
                SingletonObject<ArenaResultMediator>.GetInst().SetEnemyHpValue(m_nHp, m_pCard.nMaxHp);
            }
            else if (NpcSort == eNpcSort.Avatar)
            {
                SingletonObject<ArenaResultMediator>.GetInst().SetHPValue(m_nHp, m_pCard.nMaxHp);
            }
        }
    }
    /// <summary>
    /// The CharacterController is enabled and registered as the collider, and any CapsuleCollider
    /// is disabled, so movement and hits go through the controller. A CharacterCollider is added if
    /// missing and pointed back at this player.
    /// </summary>
    protected override void InitModel(GameObject o)
    {
        base.InitModel(o);

        m_pCharacterController = o.GetComponent<CharacterController>();

        if (m_pCharacterController != null)
        {
            m_pCharacterController.enabled = true;

            SetCollider(m_pCharacterController, 0f, true);
        }

        CapsuleCollider capsuleCollider = o.GetComponent<CapsuleCollider>();

        if (capsuleCollider != null)
        {
            capsuleCollider.enabled = false;
        }

        CharacterCollider bmc = o.GetComponent<CharacterCollider>();

        if (null == bmc)
        {
            bmc = o.AddComponent<CharacterCollider>();
        }

        bmc.pNpc = this;
    }

    /// <summary>
    /// 改变当前状态
    /// </summary>
    /// <param name="state"></param>
    private void SetSoulState(eSoulState state)
    {
        m_soulState = state;

        // Any state other than None is reported to the left-button UI as soul mode, but only for
        // the Avatar.
        bool isSoulState = state == eSoulState.None ? false : true;

        if (this is Avatar)
        {
            //主角
            SingletonObject<BattleLeftButtonMediator>.GetInst().EnterSoul(isSoulState);
        }
    }

    /// <summary>
    /// 是否可以使用坐骑（内部逻辑判定）。
    /// </summary>
    /// <returns></returns>
    public bool CanUseRide()
    {
        // True only until a ride or a non-forever soul has been used; InitPlayer sets the flag at
        // the start for Arena and Plunder.
        return !m_bUseRide;
    }

    /// <summary>
    /// Starts a summon: the soul shares the player's card, a flash effect plays, and the soul
    /// loader is chosen. On success the state becomes WaitSoul and the SoulSummon action starts,
    /// whose animation PlayAction handles; Summon must then be called to go on.
    /// </summary>
    public bool BeginSoul(bool forever = false)
    {
        if (CanSummonSoul == false)
            return false;

        m_myLittleSoul.CharacterCard = m_pCard;
        //开始播放“一闪”
        SingletonObject<CParticleManager>.GetInst().CreateBindEffect(11040105, m_myTrans.gameObject, false);

        CBattleSceneLoading sceneLoading = SingletonObject<CBattleSceneLoading>.GetInst();
        uint soulId = 0;
        // The Avatar uses the SoulManager's current soul. EnemyAvatar uses the arena mount in
        // Arena and Plunder and the moor enemy's mount in Wasteland. Otherwise the id stays 0, and
        // the method goes on only if the loader has an entry for 0.
        if (this is Avatar)
        {
            soulId = SingletonObject<SoulManager>.GetInst().CurSoulID;
        }
        else if (this is EnemyAvatar)
        {
            if (sceneLoading.BattleType == eBattleType.Arena || sceneLoading.BattleType == eBattleType.Plunder)
            {
                soulId = SingletonObject<ArenaManager>.GetInst().mountID;
            }
            else if (sceneLoading.BattleType == eBattleType.Wasteland)
            {
                soulId = (uint)SingletonObject<MoorManager>.GetInst().stEnemyDataInfo.uiMountId;
            }
        }
        m_pSoulLoader = CStaticDownload<CSoulsLoader>.GetInst().GetStaticInfo(soulId);
        // The flash effect above has already started, so it plays even when this lookup fails and
        // false is returned.
        if(m_pSoulLoader == null)
        {
            return false;
        }
        // A forever summon leaves the ride flag alone, so a further summon stays possible after
        // this one ends.
        if (forever == false)
        {
            m_bUseRide = true;
        }
        SetSoulState(eSoulState.WaitSoul);

        EnterState(eActionState.SoulSummon);

        return true;
    }
    
    public void Summon()
    {
        // Ignored unless BeginSoul has set WaitSoul, so repeated calls don't restart the delay.
        if (m_soulState != eSoulState.WaitSoul)
        {
            return;
        }
        // Moving to SoulDelay also makes CheckNpcBehaviour return None. For example, if Summon
        // runs on frame 100, Update calls SummonDelay on frame 101 or on the first Update after
        // that.
        SetSoulState(eSoulState.SoulDelay);


        // Sometimes call SummonDelay in the First frame is too early that the Avatar is not turn to the right direction.
        // So call it after several frames 
        m_SoulTimeFrameCount = Time.frameCount;
    }

    //副将替身
    private void SummonDelay()
    {
        // Each guard returns with the state still SoulDelay. It needs a loaded soul object and a
        // "BP_Soul" bone on the player.
        if (m_soulState != eSoulState.SoulDelay)
        {
            return;
        }

        if (m_soulObj == null)
        {
            return;
        }
        
        GameObject soulObj = m_soulObj.GetObj();
        if (null == soulObj)
        {
            return;
        }

        Transform bindTransform = Common.GetBone(m_myTrans, "BP_Soul");
        if (null == bindTransform)
        {
            return;
        }

        //附加被动技能
        List<uint> skillList = m_pSoulLoader.BuffList;
        // The soul's passive buffs are added before UpdateCharacterCard so that the recomputed
        // card includes them.
        for (int i = 0, icnt = skillList.Count; i < icnt; ++i)
        {
            AddBuff(skillList[i], null);
        }

        UpdateCharacterCard(); //需要等属性技能加载完

        // The target is cleared, and the soul is parented to the bone facing the player's way,
        // offset 0.4 along the bone's local x and 1 back along its local z.
        CurrTarget = null;
        soulObj.transform.forward = m_myTrans.forward;
        soulObj.transform.parent = bindTransform;
        soulObj.transform.localPosition = new Vector3(0.4f, 0, -1f);
        soulObj.transform.localRotation = Quaternion.identity;

        // Auto battle is disabled while the soul is active; EndSoul enables it again.
        SingletonObject<AutoBattleMediator>.GetInst().SetForbidActive(true);

        if (m_pSoulTimer == null)
        {
            m_pSoulTimer = new Timer();
        }
        if (m_pSoulCDTimer == null)
        {
            m_pSoulCDTimer = new Timer();
        }
        CBattleSceneLoading battleSceneInst = SingletonObject<CBattleSceneLoading>.GetInst();

        // Arena and Plunder run the soul for half the loader's time; for example, a
        // mountsFightTime of 20 gives 10 seconds. The cooldown timer always gets the full
        // soulsCDTime.
        if (battleSceneInst != null && (battleSceneInst.BattleType == eBattleType.Arena || battleSceneInst.BattleType == eBattleType.Plunder))
        {
            m_pSoulTimer.SetTimer(m_pSoulLoader.mountsFightTime / 2);
        }
        else
        {
            m_pSoulTimer.SetTimer(m_pSoulLoader.mountsFightTime);
        }
        m_pSoulCDTimer.SetTimer(m_pSoulLoader.soulsCDTime);

        SingletonObject<BattleLeftButtonMediator>.GetInst().SetSoulState(eSkillState.SkillCD);

        // Wasteland also adds buff 9008, the same buff Courageous toggles, and EndSoul removes it
        // again in Wasteland.
        if (battleSceneInst.BattleType == eBattleType.Wasteland)
        {
            AddBuff(9008, null);
        }
        SetSoulState(eSoulState.Soul);

        EnterState(eActionState.BeginSoul);
    }

    protected override void InitCharacterCard(ushort wLevel)
    {
        // Walk speed is derived from move speed divided by 1.5; a move speed of 6 gives a walk
        // speed of 4. The arena result screen then gets the current HP for the two avatar sorts.
        base.InitCharacterCard(wLevel);
        m_pOriginCard.fWalkSpeed = m_pOriginCard.fMoveSpeed / 1.5f;
        if (SingletonObject<CBattleSceneLoading>.GetInst().BattleType == eBattleType.Arena)
        {
            if (NpcSort == eNpcSort.EnermyAvatar)
            {
                SingletonObject<ArenaResultMediator>.GetInst().SetEnemyHpValue(m_nHp, m_pCard.nMaxHp);
            }
            else if (NpcSort == eNpcSort.Avatar)
            {
                SingletonObject<ArenaResultMediator>.GetInst().SetHPValue(m_nHp, m_pCard.nMaxHp);
            }
        }
        else if (SingletonObject<CBattleSceneLoading>.GetInst().BattleType == eBattleType.Plunder)
        {
            if (NpcSort == eNpcSort.EnermyAvatar)
            {
                SingletonObject<ArenaResultMediator>.GetInst().SetEnemyHpValue(m_nHp, m_pCard.nMaxHp);
            }
            else if (NpcSort == eNpcSort.Avatar)
            {
                SingletonObject<ArenaResultMediator>.GetInst().SetHPValue(m_nHp, m_pCard.nMaxHp);
            }
        }
    }

    /// <summary>
    /// 是否处于变身状态。
    /// </summary>
    /// <returns></returns>
    public bool IsActurallyInSoul()
    {
        // True only once SummonDelay has finished; IsInSoul also covers the waiting and delay
        // states.
        return m_soulState == eSoulState.Soul;
    }

    /// <summary>
    /// 是否处于变身/切换中。
    /// </summary>
    /// <returns></returns>
    public bool IsInSoul()
    {
        return m_soulState != eSoulState.None;
    }

    /// <summary>
    /// Only enters the EndSoul action, whose animation PlayAction plays; it doesn't change
    /// m_soulState.
    /// </summary>
    void EndSoulState()
    {
        EnterState(eActionState.EndSoul);
    }

    /// <summary>
    /// From any state other than Soul, or with no soul object or transform, it just resets the
    /// state to None. This is how a pending summon is cancelled by death, by entering a platform or
    /// by Release.
    /// </summary>
    public void EndSoul()
    {
        if (m_soulState != eSoulState.Soul || m_soulObj == null || m_soulObj.transform == null)
        {
            SetSoulState(eSoulState.None);
            return;
        }

        SetSoulState(eSoulState.None);
        if (m_soulObj == null)
        {
            return;
        }
        GameObject soulObj = m_soulObj.GetObj();
        if (null == soulObj)
        {
            return;
        }
        // The soul shrinks back to 0.3 scale, and when runtime shadows aren't supported, the
        // player's shadow mesh is shown again.
        soulObj.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        if (!ClientMain.IsSupportShadowRunTime)
        {
            MeshRenderer mr = m_shadow.GetComponent<MeshRenderer>();
            mr.enabled = true;
        }

        // Only the duration timer is dropped; the cooldown timer keeps running, so SoulCDTimeLeft
        // still counts down after the soul ends.
        m_pSoulTimer.Release();
        m_pSoulTimer = null;
        // Buffs and auras are cleared before UpdateCharacterCard, so the card is rebuilt without
        // them.
        ClearAllBuff();
        ClearAllAura();

        UpdateCharacterCard();

        EnterState(eActionState.Idle);
        // The battle scene drops this player as a target, the Wasteland buff is removed, the
        // soul's own object is made active and auto battle is enabled again.
        m_pBattleScene.LoseTarget(this);
        SetSoulState(eSoulState.None);
        m_soulMat = null;

        CBattleSceneLoading battleSceneInst = SingletonObject<CBattleSceneLoading>.GetInst();
        if (battleSceneInst.BattleType == eBattleType.Wasteland)
        {
            DelBuff(9008);
        }

        if (m_myLittleSoul != null)
        {
            m_myLittleSoul.GetTransform().gameObject.SetActive(true);
        }

        SingletonObject<AutoBattleMediator>.GetInst().SetForbidActive(false);
    }

    /// <summary>
    /// 释放宠物技能。
    /// </summary>
    public void UsePetSkill()
    {
        // The pet takes the master's card and is told the master attacked. It is then moved to the
        // Avatar singleton's local position, not this player's, and the pet cooldown starts from
        // the pet's own skill cooldown.
        m_myPet.CharacterCard = m_pCard;
        m_myPet.OnMasterEnterState(this, eActionState.Attack);

        if( null != m_myPet.GetTransform( ) && null != SingletonObject<Avatar>.GetInst( ).GetTransform( ) )
        {
            m_myPet.GetTransform( ).localPosition = SingletonObject<Avatar>.GetInst( ).GetTransform( ).localPosition;
        }

        m_petCDTimer.SetTimer(m_myPet.GetPetSkillCD());
    }

    public uint ClothesID
    {
        // There is no getter; CreateNpc reads the field directly.
        set { m_uiClothesID = value; }
    }

    public override bool CanBeGrab
    {
        get
        {
            // Can't be grabbed while invincible, during any soul state, or when this is an enemy
            // avatar.
            return !IsInvincibility() && !IsInSoul() && NpcSort != eNpcSort.EnermyAvatar;
        }
    }

    protected override void CreateNpc(Vector3 position, Quaternion rotation)
    {
        // Partners load from the partner loader's model path. Every other player loads the first
        // path of its clothes equip and creates nothing if there's no entry or no path. All three
        // branches load asynchronously, with LoadNpcCompleted as the callback.
        if (this is AIPartner)
        {
            string path = m_pPartnerLoader.modelRes;

            m_pNpcObj = new CObject(path);
            m_pNpcObj.Layer = m_nLayer;
            m_pNpcObj.Name = m_uiIndex.ToString();
            m_pNpcObj.CallBack = new ObjectCallback(this.LoadNpcCompleted);
            m_pNpcObj.IsMemoryFactory = true;
            m_pNpcObj.ObjectType = eObjectType.HomeAvatar;
            m_pNpcObj.BornPosition = position;
            m_pNpcObj.BornRotation = rotation;
            m_pNpcObj.LoadObject();
        }
        else if (this is AIEnemyPartner)
        {
            string path = m_pPartnerLoader.modelRes;

            m_pNpcObj = new CObject(path);
            m_pNpcObj.Layer = m_nLayer;
            m_pNpcObj.Name = m_uiIndex.ToString();
            m_pNpcObj.CallBack = new ObjectCallback(this.LoadNpcCompleted);
            m_pNpcObj.IsMemoryFactory = true;
            m_pNpcObj.ObjectType = eObjectType.HomeAvatar;
            m_pNpcObj.BornPosition = position;
            m_pNpcObj.BornRotation = rotation;
            m_pNpcObj.LoadObject();
        }
        else
        {
            CEquipLoader pLoader = CStaticDownload<CEquipLoader>.GetInst().GetStaticInfo(m_uiClothesID);
            if (pLoader == null)
                return;

            List<string> pathList = pLoader.GetPath();
            if (pathList.Count == 0)
                return;

            m_pNpcObj = new CObject(pathList[0]);
            m_pNpcObj.Layer = m_nLayer;
            m_pNpcObj.Name = m_uiIndex.ToString();
            m_pNpcObj.CallBack = new ObjectCallback(this.LoadNpcCompleted);
            m_pNpcObj.IsMemoryFactory = true;
            m_pNpcObj.ObjectType = eObjectType.HomeAvatar;
            m_pNpcObj.BornPosition = position;
            m_pNpcObj.BornRotation = rotation;
            m_pNpcObj.LoadObject();
        }
    }

    protected override void LoadNpcCompleted(GameObject o, params object[] args)
    {
        base.LoadNpcCompleted(o, args);
        string path = string.Empty;

        // Partners derive the controller path by replacing "_model" with "_ctrl" in the model
        // path; other players take the animator path from the player loader.
        if (this is AIPartner)
        {
            string resPath = m_pPartnerLoader.modelRes;
            path = resPath.Replace("_model", "_ctrl");
        }
        else if (this is AIEnemyPartner)
        {
            string resPath = m_pPartnerLoader.modelRes;
            path = resPath.Replace("_model", "_ctrl");
        }
        else
        {
            path = m_pPlayerLoader.GetAmimatorPath();
        }

        Animator animator = m_myTrans.GetComponent<Animator>();

        // With no Animator on the model, the controller is loaded asynchronously and handled in
        // LoadAnimatorCtrl; otherwise the existing Animator is built at once.
        if (null == animator)
        {
            LoadHelp.LoadObject(string.Empty, path, ThreadPriority.Normal, LoadAnimatorCtrl);
        }
        else
        {
            BuildAnimator(animator);
        }

        m_avatarObj = m_pNpcObj;

        // For non-pets, the body materials come from the first SkinnedMeshRenderer. The first
        // material is switched to the X-ray shader with default values, and its name is recorded
        // as the current shader.
        if (m_npcSort != eNpcSort.Pet)
        {
            m_smr = o.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (m_smr != null && m_smr.Length > 0)
            {
                Materials = m_smr[0].materials;

                if (m_materiaslCount > 0)
                {
                    ChangeShaderToXRayAndBackLightVertex(Materials[0], true);
                }
                m_currShaderName = m_material0Name;
            }
        }
    }

    protected override void LoadAnimatorCtrl(string interim, Object asset)
    {
        base.LoadAnimatorCtrl(interim, asset);

        // Runs after base has built the animator from the loaded controller.
        m_avatarAnimator = m_pAnimator;
    }

    protected override void LoadLeftWeaponCompleted(GameObject o, params object[] args)
    {
        base.LoadLeftWeaponCompleted(o, args);

        // Keeps the weapon for Release and gives its material the X-ray shader with default
        // values. The right weapon is handled the same way with m_mat1.
        m_avatarLeftWeapon = m_pLeftWeaponObject;
        
        if (m_mat != null)
        {
            ChangeShaderToXRayAndBackLightVertex(m_mat, true);
        }
    }

    protected override void LoadRightWeaponCompleted(GameObject o, params object[] args)
    {
        base.LoadRightWeaponCompleted(o, args);

        m_avatarRightWeapon = m_pRightWeaponObject;

        if (m_mat1 != null)
        {
            ChangeShaderToXRayAndBackLightVertex(m_mat1, true);
        }
    }

    public override void NpcDead(bool bNaturalDeath)
    {
        // The soul is ended first, then the dead flag is set before base.NpcDead runs, so IsDead
        // is already true during the base handling once HP is 0.
        if (IsInSoul())
        {
            EndSoul();
        }
        m_isAvatarDead = true;
        base.NpcDead(bNaturalDeath);
    }

    public override CNpcBaseLoader GetNpcLoader()
    {
        return m_pPlayerLoader;
    }

    public override void PlayBehitSound()
    {
        uint soundID = 0;

        // Without a player loader, no sound is created; PlaySkillSound follows the same rule.
        if (m_pPlayerLoader == null)
        {
            return;
        }
        soundID = m_pPlayerLoader.GetBehitSoundID();

        CreateSound(soundID);
    }

    public override void PlaySkillSound()
    {
        uint soundID = 0;

        if (m_pPlayerLoader == null)
        {
            return;
        }
        soundID = m_pPlayerLoader.GetSkillSoundID();

        CreateSound(soundID);
    }

    #region PartnerLoader

    public CPartnerLoader PartenrLoader
    {
        get
        {
            return m_pPartnerLoader;
        }
    }
    #endregion

    #region  气力

    /// <summary>
    /// Restarts the MP regen timer, delaying the next +4 gain.
    /// </summary>
    public void ResetMpTimer()
    {
        if (m_pMpTimer != null)
        {
            m_pMpTimer.ResetTimer();
        }
    }

    public int GetMp()
    {
        return m_nMp;
    }

    public void SetMp(int mp)
    {
        // Writes the value with no clamping; AddMp is the clamped path.
        m_nMp = mp;
    }

    public int GetMaxMp()
    {
        return m_pCard.nMaxMp;
    }

    /// <summary>
    /// Ignored after game over. The result is clamped to 0..nMaxMp: with a max of 100, 98 + 4 gives
    /// 100, and 5 − 10 gives 0. Only the Avatar updates the energy UI.
    /// </summary>
    public void AddMp(int nMp)
    {
        if (m_pBattleScene.IsGameOver())
        {
            return;
        }
        m_nMp += nMp;
        if (m_nMp > m_pCard.nMaxMp)
        {
            m_nMp = m_pCard.nMaxMp;
        }
        if (m_nMp < 0)
        {
            m_nMp = 0;
        }

        if (this is Avatar)
        {
            
            SingletonObject<RoleMediator>.GetInst().SetEnergyValue(m_nMp, m_pCard.nMaxMp);
        }
    }

    #endregion

    /// <summary>
    /// The non-direct path calls GameOver(false, false) before reviving. Both paths reuse the state
    /// manager, refill HP to max, rebuild the HP bar and enter the Resurrect state.
    /// </summary>
    public virtual void Resurrect(bool direct = false)
    {
        if (!direct)
        {
            //挑战重试
            m_pBattleScene.GameOver(false,false);
        }
        m_stateMgr.Reuse();
        AddHp(m_pCard.nMaxHp, false);
        CreateHpComponent();
        CurrTarget = null;
        EnterState(eActionState.Resurrect);

        // Non-direct revival casts skill 51990101 on the current target list; direct revival
        // leaves the Resurrect state at once.
        if (!direct)
        {
            Command(eCommandType.UseSkill, new UseSkillCommandArg(51990101, m_targetList, true));
        }
        else
        {
            LeaveState(eActionState.Resurrect);
        }
    }
    /// <summary>
    /// Does nothing without an enabled CharacterController. The direction is normalised and then
    /// scaled by speed and the frame's delta time.
    /// </summary>
    public override void SimpleMove(Vector3 dir, float speed)
    {
        Vector3 direction = dir.normalized * speed;

        if (null != m_pCharacterController && m_pCharacterController.enabled)
        {
            Vector3 position = m_myTrans.position;
            if (UnitsType != eNpcUnitsType.Ground)
            {
                m_pCharacterController.Move(direction * TimerEx.DeltaTime);
            }
            else
            {
                // Ground units are also moved down one unit on every call, which presses them onto
                // the ground.
                m_pCharacterController.Move(direction * TimerEx.DeltaTime - Vector3.up);
            }
            // When there's no input, x and z are put back to their values from before the move, so
            // only the downward snap changes the position.
            if (direction == Vector3.zero)
            {
                m_myTrans.position = new Vector3(position.x, m_myTrans.position.y, position.z); //服务器修正位置问题
            }
        }
    }

    public override void Update()
    {
        base.Update();
        // Handles the frame delay started by Summon. The counter is reset before SummonDelay runs,
        // so SummonDelay runs once per Summon.
        if (m_SoulTimeFrameCount > 0 && Time.frameCount >= m_SoulTimeFrameCount + 1)
        {
            m_SoulTimeFrameCount = -1;
            SummonDelay();
        }

        // The soul animator is advanced by hand on every frame.
        if (m_soulAnimator != null)
         {
            m_soulAnimator.Update();
         }

        // The soul timer isn't checked while on a platform. On expiry, the EndSoul action starts
        // and the timer is released.
        if (!m_bInPlatform)
        {
            if (m_pSoulTimer != null && m_soulState == eSoulState.Soul)
            {
                if (m_pSoulTimer.IsExpired(false))
                {
                    EndSoulState();
                    m_pSoulTimer.Release();
                }
            }
        }

        // While alive and below max, each regen timer expiry adds 4 MP; going from 0 to a max of
        // 100 takes 25 expiries.
        if (m_pMpTimer != null && !IsDead() && m_nMp < m_pCard.nMaxMp && m_pMpTimer.IsExpired(true) == true)
        {
            AddMp(4);
        }
    }

    public virtual void AddCombo()
    {
        // Each hit restarts a 4-second timer.
        m_wComboNum++;
        m_ComboTimer.SetTimer(4);
    }

    public virtual void ClearCombo()
    {
        m_wComboNum = 0;
    }

    #region ACTION

    public override float PlayActionTime
    {
        get
        {
            // In soul mode, Idle and Run report the soul animator's action time and Attack reports
            // the body animator's. A missing animator gives -1, and every other case uses base.
            if (IsInSoul())
            {
                eActionState eCurrActState = m_stateMgr.GetCurrActState();

                if (eActionState.Idle == eCurrActState || eActionState.Run == eCurrActState)
                {
                    return m_soulAnimator != null ? m_soulAnimator.ActionTime : -1;
                }
                else if (eActionState.Attack == eCurrActState)
                {
                    return m_pAnimator != null ? m_pAnimator.ActionTime : -1;
                }
            }

            return base.PlayActionTime;
        }
    }

    public override void PlayAction(string actionName, float fSpeed = 1, bool bRepeat = false, PlayOnceFinised playCallBack = null, object[] parms = null)
    {
        // In soul mode the action state picks the route. Cases ending in break also fall through
        // to base.PlayAction at the end; cases that return skip it, so the body doesn't play
        // actionName.
        eActionState state = m_stateMgr.GetCurrActState();

        if (IsInSoul())
        {
            switch (state)
            {
                case eActionState.Idle:
                case eActionState.Walk:
                {
                    if (m_soulAnimator != null)
                    {
                        // This break leaves the switch, so "hit" is skipped on the soul but base
                        // still plays it on the body.
                        if (actionName == "hit")
                            break;
                        m_soulAnimator.PlayAction(actionName, fSpeed, bRepeat);
                    }
                }
                break;
                case eActionState.SoulSummon:
                {
                    if (m_soulAnimator != null)
                    {
                        // actionName is ignored for the soul, which always plays "up_down" here
                        // and grows to 1.2 scale. The body still plays actionName afterwards.
                        m_soulAnimator.PlayAction("up_down", fSpeed, bRepeat);
                        m_soulObj.GetObj().transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

                        SingletonObject<CParticleManager>.GetInst().CreateBindEffect(16000231, m_myTrans.gameObject, false);

                         //创建魂器附加光效
                        uint effectId = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(SingletonObject<SoulManager>.GetInst().CurSoulSkinID).GetSkinEffectId();
                        // The skin effect binds to the soul bone named in its particle config. Its
                        // handle is stored so that the EndSoul action can remove it.
                        CParticleLoader loader = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(effectId);
                        string bindPoint = loader.GetBindPoint();
                        m_SoulEffectIndex = SingletonObject<CParticleManager>.GetInst().CreateBindEffect(effectId, Common.GetBone(m_soulObj.transform, bindPoint).gameObject, false);

                        // The camera effect runs only if camera config 1078 exists.
                        CCameraLoader pCamLoader = SingletonObject<CStaticDownload<CCameraLoader>>.GetInst().GetStaticInfo(1078);
                        if (null != pCamLoader)
                        {
                            SingletonObject<CCamera>.GetInst().SetCameraEffect(1078, null, null);
                        }
                    }
                }
                break;
                // Nothing plays during BeginSoul, neither on the soul nor on the body.
                case eActionState.BeginSoul:
                {
                    return;
                }
                case eActionState.EndSoul:
                {
                    if (m_soulAnimator != null)
                    {
                        m_soulAnimator.PlayAction(actionName, fSpeed, bRepeat);

                        // The soul shrinks back to 0.3 and its skin effect is queued for removal;
                        // base isn't called.
                        m_soulObj.GetObj().transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                        SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(m_SoulEffectIndex);
                    }
                }
                return;
                case eActionState.Run:
                {
                    if (m_soulAnimator != null)
                    {
                        m_soulAnimator.PlayAction(actionName, fSpeed, bRepeat);
                    }
                }
                break;
                case eActionState.Attack:
                {
                    if (m_soulAnimator != null)
                    {
                        // The job comes from the home avatar info, not from this player's loader.
                        // For job 11000002, the soul plays "attack_04" when "attack_03" is asked
                        // for.
                        uint job = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob;
                        if (job == 11000002 && actionName == "attack_03")
                        {
                            m_soulAnimator.PlayAction("attack_04", fSpeed);
                        }
                        else
                        {
                            m_soulAnimator.PlayAction(actionName, fSpeed);
                        }

                        // Each attack step makes the soul cast its base skill id plus an offset:
                        // 0, 1, 2 or 3 for attack_01 to attack_04. For example, with a skill id of
                        // 5000, "attack_02" casts 5001; for job 11000002, "attack_03" casts 5003.
                        switch (actionName)
                        {
                            case "attack_01":
                            {
                                m_myLittleSoul.Command(eCommandType.UseSkill, new UseSkillCommandArg(m_myLittleSoul.GetSkillID(), null, false));
                            }
                            break;
                            case "attack_02":
                            {
                                m_myLittleSoul.Command(eCommandType.UseSkill, new UseSkillCommandArg(m_myLittleSoul.GetSkillID() + 1, null, false));
                            }
                            break;
                            case "attack_03":
                            {
                                if (job == 11000002)
                                {
                                    m_myLittleSoul.Command(eCommandType.UseSkill, new UseSkillCommandArg(m_myLittleSoul.GetSkillID() + 3, null, false));
                                }
                                else
                                {
                                    m_myLittleSoul.Command(eCommandType.UseSkill, new UseSkillCommandArg(m_myLittleSoul.GetSkillID() + 2, null, false));
                                }
                            }
                            break;
                            case "attack_04":
                            {
                                m_myLittleSoul.Command(eCommandType.UseSkill, new UseSkillCommandArg(m_myLittleSoul.GetSkillID() + 3, null, false));
                            }
                            break;
                        }
                    }
                }
                break;

                case eActionState.Skill:
                {
                    if (m_pAnimator != null)
                    {
                        // The body plays "qicheng" while the soul plays actionName; the return
                        // stops base from playing actionName on the body.
                        m_pAnimator.PlayAction("qicheng");
                    }

                    if (m_soulAnimator != null)
                    {
                        m_soulAnimator.PlayAction(actionName, fSpeed, bRepeat);
                    }
                }
                return;
            }
        }
        else
        {
            // Outside soul mode, Idle, Walk and Run also play on a bound soul's animator, except
            // "hit"; the body always plays through base afterwards.
            switch (state)
            {
                case eActionState.Idle:
                case eActionState.Walk:
                case eActionState.Run:
                {
                    if (m_soulAnimator != null)
                    {
                        if (actionName == "hit")
                            break;
                        m_soulAnimator.PlayAction(actionName, fSpeed, bRepeat);
                    }
                }
                break;
            }
        }

        base.PlayAction(actionName, fSpeed, bRepeat, playCallBack, parms);
    }

    protected override GameObject GetEffectBindObject()
    {
        return base.GetEffectBindObject();
    }

    #endregion


    /// <summary>
    /// 大天使下一次目标点。
    /// </summary>
    public Vector3 NextPosition
    {
        get { return m_NextPosition; }
        set { m_NextPosition = value; }
    }

    public override eNpcBehaviour CheckNpcBehaviour()
    {
        // While waiting for or delaying a summon, no behaviour is chosen, so the character doesn't
        // act before the soul is attached.
        if (m_soulState == eSoulState.WaitSoul || m_soulState == eSoulState.SoulDelay)
        {
            return eNpcBehaviour.None;
        }
        return base.CheckNpcBehaviour();
    }
    

    protected void AddPlatformReceiveMessage(GameObject o)
    {
        // Adds the component only if it's missing, so repeated calls don't stack copies.
        PlatformReceiveMessage pPRM = o.GetComponent<PlatformReceiveMessage>();
        if (null == pPRM)
        {
            o.AddComponent<PlatformReceiveMessage>();
        }
    }

    /// <summary>
    /// 进入电梯
    /// </summary>
    /// <param name="platformObj"></param>
    public void EnterPlatform(GameObject platformObj)
    {
        // The flag is set before EndSoul, and while it stays set, CanSummonSoul is false and the
        // soul timer isn't checked. The player is parented to the platform so it moves with it,
        // and it walks to the platform's centre.
        m_bInPlatform = true;
        if (IsInSoul())
        {
            EndSoul();
        }
        m_myTrans.parent = platformObj.transform;

        // Windows close 0.1 seconds later through the callback manager rather than at once.
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(0.1f, DelayCloseAllWindow);

        SetDestPosition(platformObj.transform.position, false);
        EnterState(eActionState.Walk);
    }

    /// <summary>
    /// 延后关闭所有窗口。
    /// </summary>
    /// <param name="args"></param>
    private void DelayCloseAllWindow(params object[] args)
    {
        SingletonObject<UIManager>.GetInst().CloseAllWnd();
    }

    /// <summary>
    /// 脱离电梯
    /// </summary>
    /// <param name="platformObj"></param>
    public void LeavePlatform(GameObject platformObj)
    {
        // After unparenting and reopening the current window, each ally the battle scene still
        // knows is moved to the player's position; unknown ids are skipped.
        m_bInPlatform = false;
        SingletonObject<UIManager>.GetInst().OpenCurrentWnd();
        m_myTrans.parent = null;
        if (m_allyList.Count > 0)
        {
            for (int i = 0, icnt = m_allyList.Count; i < icnt; i++)
            {
                CBaseNpc npc = m_pBattleScene.GetNpc(m_allyList[i]);
                if (npc != null)
                {
                    npc.SetPosition(m_myTrans.position, true);
                }
            }
        }
    }

    #region Release

    public override void Release(eObjectDestroyType type)
    {
        // Courageous is turned off first, which removes its buff, and any soul state is ended
        // before materials and objects are torn down.
        Courageous = false;
        if (IsInSoul())
        {
            EndSoul();
        }

        // Body, weapon and soul materials are put back on the rim-light shader with a 0.001
        // outline.
        if (m_materiaslCount > 0)
        {
            for (int i = 0; i < m_materiaslCount; i++)
            {
                Materials[i].shader = DynamicShader.GetShader("RimLightSpce");
                Materials[i].SetFloat("_Outline", 0.001f);
            }
        }

        if (m_mat)
        {
            m_mat.shader = DynamicShader.GetShader("RimLightSpce");
            m_mat.SetFloat("_Outline", 0.001f);
        }

        if (m_mat1)
        {
            m_mat1.shader = DynamicShader.GetShader("RimLightSpce");
            m_mat1.SetFloat("_Outline", 0.001f);
        }

        if (m_soulMat)
        {
            m_soulMat.shader = DynamicShader.GetShader("RimLightSpce");
            m_soulMat.SetFloat("_Outline", 0.001f);
        }
        


        #region 副将

        // The soul object and the body and weapon objects are destroyed with the given destroy
        // type, and their references are set to null.
        if (m_soulObj != null)
        {
            m_soulObj.DestroyGameObject(type);
            m_soulObj = null;
        }
        #endregion

        #region 化身

        m_isAvatarDead = false;

        m_pPartnerLoader = null;
        if (m_avatarObj != null)
        {
            m_avatarObj.DestroyGameObject(type);
            m_avatarObj = null;
        }
        m_avatarAnimator = null;

        if (m_avatarLeftWeapon != null)
        {
            m_avatarLeftWeapon.DestroyGameObject(type);
            m_avatarLeftWeapon = null;
        }

        if (m_avatarRightWeapon != null)
        {
            m_avatarRightWeapon.DestroyGameObject(type);
            m_avatarRightWeapon = null;
        }
        #endregion

        // The ride flag, life percent and combo are reset so that a pooled instance starts clean
        // on its next InitPlayer. base.Release runs last.
        m_bUseRide = false;
        AvatarLifePercent = 1f;

        ClearCombo();
        
        base.Release(type);
    }

    #region RemoveNpc

    public override void RemoveNpc()
    {
        base.RemoveNpc();
        // Chests aren't removed from the scene's NPC table here. The object is hidden if it's
        // active.
        if(!IsChest())
            m_pBattleScene.RemoveNpc(m_uiIndex);

        if (m_myTrans.gameObject.activeSelf == true)
        {
            m_myTrans.gameObject.SetActive(false);
        }

        // Body materials go back to the shader named by m_material0Name, and weapons go back to
        // rim light.
        for (int i = 0; i < m_materiaslCount; i++)
        {
            Materials[i].shader = DynamicShader.GetShader(m_material0Name);//低端机是替换的man，这里需要变回去
        }
        if (m_mat)
        {
            m_mat.shader = DynamicShader.GetShader("RimLightSpce");
            m_mat.SetFloat("_Outline", 0.001f);
        }
        if (m_mat1)
        {
            m_mat1.shader = DynamicShader.GetShader("RimLightSpce");
            m_mat1.SetFloat("_Outline", 0.001f);
        }

        // Reassigning the stored body materials drops any extra slot added by AddMaterials.
        if (m_smr != null && m_smr.Length > 0)
        {
            m_smr[0].materials = Materials;
        }
    }
    #endregion

    #endregion

    #region Shader

    protected void ChangeShaderValueColor_XRayAndBackLightVertex(Material mat, eXRayAndBackLightVertexShaderName name, Color color)
    {
        if (mat != null)
        {
            // The enum member's name is used as the shader property name; for example, _BlendColor
            // sets "_BlendColor". A null material is skipped.
            mat.SetColor(name.ToString(), color);
        }
    }

    protected void ChangeShaderValueFloat_XRayAndBackLightVertex(Material mat, eXRayAndBackLightVertexShaderName name, float valus)
    {
        if (mat != null)
        {
            mat.SetFloat(name.ToString(), valus);
        }
    }

    protected void ChangeShaderToXRayAndBackLightVertex(Material mat, bool resetValue)
    {
        // The shader is set only on a non-null material. With resetValue, the default blend
        // colour, blend value, blend power and outline are written, and the helpers skip a null
        // material.
        if (mat != null)
        {
            mat.shader = DynamicShader.GetShader("MyMobile/XRayAndBackLightVertex");
        }

        if (resetValue)
        {
            ChangeShaderValueColor_XRayAndBackLightVertex(mat, eXRayAndBackLightVertexShaderName._BlendColor, new Color(0, 1, 0.835f,1));
            ChangeShaderValueFloat_XRayAndBackLightVertex(mat, eXRayAndBackLightVertexShaderName._BlendVal, 0.65f);
            ChangeShaderValueFloat_XRayAndBackLightVertex(mat, eXRayAndBackLightVertexShaderName._BlendPower, 18f);
            ChangeShaderValueFloat_XRayAndBackLightVertex(mat, eXRayAndBackLightVertexShaderName._Outline, 0.001f);
        }
    }

    protected override void ChangeAlphaVertexColor(bool add)
    {
        // With no body materials, it logs and stops the fade by setting the state to NONE.
        if (m_materiaslCount <= 0)
        {
            Debug.LogError("ChangeAlphaVertexColor " + this.GetType().ToString() + " Path : " + m_pNpcObj.Path + "\t Materials count is 0");
            m_liveState = eLiveState.NONE;
            return;
        }

        // Alpha moves by speed × the converted frame delta and is then clamped to 0..1. With a
        // speed of 2 and a converted delta of 0.3, a fade-out goes 1 → 0.4 → 0, the last value
        // clamped from −0.2.
        if (add)
            m_alphaVertexAlpha += m_alphaVertexSpeed * Timer.GetTimeForDateTime(TimerEx.DeltaTime);
        else
            m_alphaVertexAlpha -= m_alphaVertexSpeed * Timer.GetTimeForDateTime(TimerEx.DeltaTime);

        m_alphaVertexAlpha = Mathf.Clamp01(m_alphaVertexAlpha);

        // Only collected materials that have an _AlphaCon property are changed; the weapon and
        // soul materials are set directly.
        for (int i = 0, count = m_materialsList.Count; i < count; i++)
        {
            Material material = m_materialsList[i];
            if (material != null && material.HasProperty("_AlphaCon"))
            {
                material.SetFloat("_AlphaCon", m_alphaVertexAlpha);
            }
        }

        if (m_mat != null)
        {
            m_mat.SetFloat("_AlphaCon", m_alphaVertexAlpha);
        }

        if (m_mat1 != null)
        {
            m_mat1.SetFloat("_AlphaCon", m_alphaVertexAlpha);
        }

        if (m_soulMat != null)
        {
            m_soulMat.SetFloat("_AlphaCon", m_alphaVertexAlpha);
        }

        // The first two children of the pointer's first child get the same alpha.
        if (m_directPoint != null)
        {
            m_directPoint.transform.GetChild(0).GetChild(0).renderer.material.SetFloat("_AlphaCon", m_alphaVertexAlpha);
            m_directPoint.transform.GetChild(0).GetChild(1).renderer.material.SetFloat("_AlphaCon", m_alphaVertexAlpha);
        }

        // After clamping, alpha % 1 is 0 only at exactly 0 or 1, so this check marks the end of a
        // fade.
        if (m_alphaVertexAlpha % 1 == 0)
        {
            // A finished fade-in restores the X-ray shader on the first body material and on the
            // weapon and soul materials. A finished fade-out only clears the state.
            if (add && m_alphaVertexAlpha == 1)
            {
                m_liveState = eLiveState.NONE;

                if (m_materiaslCount > 0)
                {
                    ChangeShaderToXRayAndBackLightVertex(Materials[0], true);
                }
                if (m_mat)
                {
                    ChangeShaderToXRayAndBackLightVertex(m_mat, true);
                }

                if (m_mat1)
                {
                    ChangeShaderToXRayAndBackLightVertex(m_mat1, true);
                }

                if (m_soulMat)
                {
                    ChangeShaderToXRayAndBackLightVertex(m_soulMat, true);
                }

                m_currShaderName = m_material0Name;
            }
            else if (!add && m_alphaVertexAlpha == 0)
            {
                m_liveState = eLiveState.NONE;
            }
        }
    }

    public override void AddMaterials(bool restore = true, int index = 0)
    {
        // Nothing happens without a SkinnedMeshRenderer. An empty material list is logged, but the
        // method still goes on.
        if (m_smr == null || m_smr.Length <= 0)
        {
            Debug.LogError("AddMaterials Avatar SkinMeshRenderer is null or length is 0");
            return;
        }

        if (m_materiaslCount <= 0)
        {
            Debug.LogError("AddMaterials Avatar Materials count is 0");
        }
        

        // Restore puts the stored body materials back. Otherwise, the material at the given index
        // is appended as an extra slot: with 2 body materials, the renderer gets 3, with the new
        // one at index 2.
        if (restore)
        {
            m_smr[0].materials = Materials;
        }
        else
        {
            Material mat = DynamicShader.GetMaterials(index);
            if (mat == null)
                return;

            m_addMaterial = mat;

            Material[] newMats = new Material[m_materiaslCount + 1];
            for (int i = 0; i < m_materiaslCount; i++)
            {
                newMats[i] = Materials[i];
            }
            newMats[m_materiaslCount] = mat;

            m_smr[0].materials = newMats;
        }
    }

    /// <summary>
    /// Holds the materials that a fade changes; it is rebuilt by GetMaterialsList each time a fade
    /// starts.
    /// </summary>
    private List<Material> m_materialsList = new List<Material>();
    /// <summary>
    /// The body materials are added first, then each child renderer's material. In Unity, reading
    /// renderer.material gives that renderer its own instance, and duplicates are skipped. If the
    /// object isn't loaded, the list stays empty.
    /// </summary>
    private void GetMaterialsList()
    {
        m_materialsList.Clear();
        if (m_pNpcObj == null)
            return;
        
        GameObject npcObj = m_pNpcObj.gameCObject;
        if (npcObj == null)
            return;

        Renderer[] renderers = npcObj.GetComponentsInChildren<Renderer>();
        if (renderers == null)
            return;

        m_materialsList.AddRange(Materials);
            
        for (int i = 0, iMax = renderers.Length; i < iMax; i++)
        {
            Material material = renderers[i].material;
            if (m_materialsList.Contains(material))
                continue;

            m_materialsList.Add(material);
        }
        
    }
    #endregion

}
