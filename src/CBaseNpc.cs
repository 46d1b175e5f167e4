using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit of a battle scene: the player, enemies, partners, pets, souls, monsters. It loads its
/// model and weapons, keeps its attribute card, HP, buffs and auras, plays actions through its
/// action state, moves, turns, casts skills from the skill table (action, hit timing, range, effects,
/// scripts), takes damage by the cards of attacker and target, and dies; its AI drives it while it
/// is in trusteeship.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CBaseNpc
{
    /// <summary>
    /// The action state of a unit: which eActionState it is in.
    /// </summary>
    public class CStateMgr
    {
        private eActionState m_currState = eActionState.Idle;

        public eActionState GetCurrActState()
        {
            return m_currState;
        }

        /// <summary>
        /// Back to the first state, as after a revive.
        /// </summary>
        public void Reuse()
        {
            m_currState = eActionState.Idle;
        }

        public void SetState(eActionState state)
        {
            m_currState = state;
        }
    }

    /// <summary>
    /// A skill being cast: its rows, when each hit lands and when the cast is over.
    /// </summary>
    protected class CSkillCast
    {
        public CSkillLoader skill;
        public CSkillupInfo skillupInfo;
        public CActionLoader action;
        public List<float> hitTimes = new List<float>();
        public int nextHit;
        public float elapsed;
        public float duration;
        public List<CBaseNpc> targets = new List<CBaseNpc>();
    }

    /// <summary>
    /// An aura this unit gives off (aura table row).
    /// </summary>
    protected class CAura
    {
        public CAuraLoader info;
        public float leftTime;
        public float intervalLeft;
        public uint sponsorEffect;
    }

    /// <summary>
    /// An aura attribute that reaches this unit, until its time runs out.
    /// </summary>
    protected class CAuraAttr
    {
        public uint attrID;
        public float leftTime;
    }

    protected const float DEFAULT_JUDGE_RADIUS = 2.5f;
    protected const float DEFAULT_RADIUS = 0.5f;
    protected const float BODY_HEIGHT = 2f;
    protected const float DEAD_FADE_DELAY = 1.5f;
    protected const float DEAD_FADE_TIME = 1f;
    protected const float BEHIT_TIME = 0.4f;
    protected const float ROLL_DISTANCE = 4f;
    protected const float COMBO_WINDOW = 1f;

    #region members

    protected BattleScene m_pBattleScene;
    protected uint m_uiIndex;
    protected uint m_uiNpcType;
    protected ushort m_wLevel = 1;
    protected eNpcSort m_npcSort;
    protected eNpcGroup m_npcGroup;
    protected eNpcUnitsType m_unitsType;
    protected string m_npcTag = DEFINE.UNTAGGED_OBJECT_TAG;
    protected CNpcBaseLoader m_pNpcInfo;

    protected stCharacterCard m_pOriginCard;
    protected stCharacterCard m_pCard;
    protected int m_nHp;
    protected int m_nLockHPValue;
    protected uint m_uiWeaponID;
    protected bool m_bTrusteeship;

    protected CObject m_pNpcObj;
    protected CObject m_pLeftWeaponObject;
    protected CObject m_pRightWeaponObject;
    protected Transform m_myTrans;
    protected CAnimator m_pAnimator;
    protected CharacterController m_pCharacterController;
    protected GameObject m_shadow;
    protected GameObject m_directPoint;
    protected CPanel m_pHpPanel;
    protected bool m_bWantHpPanel;
    protected Vector3 m_bornPosition;
    protected Vector3 m_baseScale = Vector3.one;
    protected bool m_bPendingPosition;
    protected bool m_bScaled;
    protected Quaternion m_bornRotation = Quaternion.identity;

    protected Material[] m_materials;
    protected int m_materiaslCount;
    protected string m_material0Name = string.Empty;
    protected string m_currShaderName = string.Empty;
    protected Material m_mat;
    protected Material m_mat1;
    protected Material m_soulMat;
    protected Material m_addMaterial;
    protected SkinnedMeshRenderer[] m_smr;
    protected float m_alphaVertexAlpha = 1f;
    protected float m_alphaVertexSpeed = 1f;
    protected eLiveState m_liveState = eLiveState.NONE;

    protected CStateMgr m_stateMgr = new CStateMgr();
    protected CNpcAI m_pAI;
    protected CBuffManager m_buffManager;
    protected List<CAura> m_auraList = new List<CAura>();
    protected List<CAuraAttr> m_auraAttrList = new List<CAuraAttr>();

    protected CBaseNpc m_currTarget;
    protected Transform m_followTrans;
    protected List<CBaseNpc> m_targetList = new List<CBaseNpc>();
    protected List<uint> m_allyList = new List<uint>();
    protected List<CBaseNpc> m_rangeNpcList = new List<CBaseNpc>();

    protected bool m_bInPlatform;
    protected bool m_bPausedCheck;
    protected bool m_bPausedMove;
    protected bool m_bPause;
    protected bool m_bCanMove = true;
    protected bool m_bCanTurn = true;
    protected bool m_bApplyCharacterCtrl = true;
    protected bool m_bApplyRootMotion;
    protected bool m_bShow = true;
    protected float m_fRadius = DEFAULT_RADIUS;

    protected bool m_bMoving;
    protected bool m_bRunning;
    protected Vector3 m_destPosition;
    protected float m_fStateLeft = -1f;
    protected float m_fRollLeft;

    protected Dictionary<uint, CSkillupInfo> m_skillDict = new Dictionary<uint, CSkillupInfo>();
    protected Dictionary<uint, float> m_skillCDEnd = new Dictionary<uint, float>();
    protected CSkillCast m_cast;
    protected uint m_uiDefaultSkillID;
    protected uint m_uiComboNextSkill;
    protected float m_fComboEnd;

    protected bool m_bNpcDead;
    protected float m_fDeadTime;
    protected bool m_bFading;
    protected bool m_bRemoved;

    #endregion

    public CBaseNpc()
    {
        m_buffManager = new CBuffManager(this);
    }

    #region properties

    public uint Index
    {
        get { return m_uiIndex; }
    }

    public eNpcSort NpcSort
    {
        get { return m_npcSort; }
    }

    public eNpcGroup NpcGroup
    {
        get { return m_npcGroup; }
    }

    public eNpcUnitsType UnitsType
    {
        get { return m_unitsType; }
    }

    public string NpcTag
    {
        get { return m_npcTag; }
    }

    public BattleScene BattleScene
    {
        get { return m_pBattleScene; }
    }

    public CNpcAI AI
    {
        get { return m_pAI; }
    }

    public float CharacterRadius
    {
        get { return m_fRadius; }
    }

    public CharacterController NpcCollider
    {
        get { return m_pCharacterController; }
    }

    public bool InPlatform
    {
        get { return m_bInPlatform; }
    }

    public CBaseNpc CurrTarget
    {
        get
        {
            if (m_currTarget != null && m_currTarget.IsDead())
            {
                m_currTarget = null;
                m_followTrans = null;
            }
            return m_currTarget;
        }
        set
        {
            m_currTarget = value;
            m_followTrans = value != null ? value.GetTransform() : null;
        }
    }

    public bool CanMove
    {
        get { return m_bCanMove; }
        set { m_bCanMove = value; }
    }

    public bool CanTurn
    {
        get { return m_bCanTurn; }
        set { m_bCanTurn = value; }
    }

    public bool ApplyCharacterCtrl
    {
        set
        {
            m_bApplyCharacterCtrl = value;
            if (m_pCharacterController != null)
            {
                m_pCharacterController.enabled = value;
            }
        }
    }

    public bool ApplyRootMotion
    {
        set
        {
            m_bApplyRootMotion = value;
            if (m_pAnimator != null)
            {
                m_pAnimator.ApplyRoot = value;
            }
        }
    }

    public ushort NpcLevel
    {
        get { return m_wLevel; }
        set { m_wLevel = value; }
    }

    public uint WeaponID
    {
        get { return m_uiWeaponID; }
        set { m_uiWeaponID = value; }
    }

    /// <summary>
    /// While true the unit's AI acts for it.
    /// </summary>
    public bool Trusteeship
    {
        get { return m_bTrusteeship; }
        set
        {
            m_bTrusteeship = value;
            if (!value && m_bMoving && m_pAI != null)
            {
                StopMove();
            }
        }
    }

    /// <summary>
    /// HP never falls below this value while it is above 0 (the unit cannot die).
    /// </summary>
    public int LockHPValue
    {
        get { return m_nLockHPValue; }
        set { m_nLockHPValue = value; }
    }

    public stCharacterCard CharacterCard
    {
        get { return m_pCard; }
        set { m_pCard = value; }
    }

    public Material[] Materials
    {
        get { return m_materials; }
        set
        {
            m_materials = value;
            m_materiaslCount = value != null ? value.Length : 0;
            if (m_materiaslCount > 0 && value[0] != null && value[0].shader != null)
            {
                m_material0Name = value[0].shader.name;
            }
        }
    }

    public SkinnedMeshRenderer SkinnedRenderer
    {
        get { return (m_smr != null && m_smr.Length > 0) ? m_smr[0] : null; }
    }

    public virtual bool CanBeGrab
    {
        get { return !IsInvincibility() && !IsDead(); }
    }

    public virtual float PlayActionTime
    {
        get { return m_pAnimator != null ? m_pAnimator.ActionTime : -1f; }
    }

    /// <summary>
    /// The normal attack to use now: the next part of the attack chain while the chain is open,
    /// else the chain's first part.
    /// </summary>
    public uint DefaultSkillID
    {
        get
        {
            if (m_uiComboNextSkill != 0 && TimerEx.CurTime <= m_fComboEnd)
            {
                return m_uiComboNextSkill;
            }
            return m_uiDefaultSkillID;
        }
    }

    #endregion

    #region init and load

    /// <summary>
    /// False when the unit's type is in no table; nothing is created then.
    /// </summary>
    public virtual bool Init(BattleScene battlescene, uint index, uint npcType, ushort wLevel, eNpcSort sort, Vector3 position, Quaternion rotation, string tag)
    {
        m_pBattleScene = battlescene;
        m_uiIndex = index;
        m_uiNpcType = npcType;
        m_wLevel = wLevel == 0 ? (ushort)1 : wLevel;
        m_npcSort = sort;
        m_npcTag = string.IsNullOrEmpty(tag) ? DEFINE.UNTAGGED_OBJECT_TAG : tag;
        m_bornPosition = position;
        m_bornRotation = rotation;
        m_bPendingPosition = false;
        ResetRuntime();

        if (m_pNpcInfo == null)
        {
            MyLog.LogError("CBaseNpc.Init: no table row for npc " + npcType);
            return false;
        }

        InitCharacterCard(m_wLevel);
        m_pCard = m_pOriginCard;
        m_buffManager.AddAttributes(ref m_pCard, m_pOriginCard);
        if (m_nHp <= 0 || m_nHp > m_pCard.nMaxHp)
        {
            m_nHp = m_pCard.nMaxHp;
        }

        m_pAI = new CNpcAI(this);
        LoadAI();
        CreateNpc(position, rotation);
        return true;
    }

    private void ResetRuntime()
    {
        m_stateMgr.Reuse();
        m_buffManager.ClearAllBuff();
        m_auraList.Clear();
        m_auraAttrList.Clear();
        m_skillDict.Clear();
        m_skillCDEnd.Clear();
        m_targetList.Clear();
        m_allyList.Clear();
        m_rangeNpcList.Clear();
        m_currTarget = null;
        m_followTrans = null;
        m_cast = null;
        m_bNpcDead = false;
        m_bFading = false;
        m_bRemoved = false;
        m_bMoving = false;
        m_bPause = false;
        m_bPausedCheck = false;
        m_bPausedMove = false;
        m_bShow = true;
        m_fStateLeft = -1f;
        m_liveState = eLiveState.NONE;
        m_alphaVertexAlpha = 1f;
    }

    /// <summary>
    /// Fills the unit's own card from its table row at its level, unless a card was given (players
    /// come with the card the server sent).
    /// </summary>
    protected virtual void InitCharacterCard(ushort wLevel)
    {
        if (m_pOriginCard.nMaxHp <= 0 && m_pNpcInfo != null)
        {
            stCharacterCard card = new stCharacterCard();
            card.nMaxHp = (int)LevelValue(m_pNpcInfo.GetHp(), wLevel);
            card.nAttack = (int)LevelValue(m_pNpcInfo.GetAttack(), wLevel);
            card.nDefence = (int)LevelValue(m_pNpcInfo.GetDefence(), wLevel);
            card.nHitRate = (int)LevelValue(m_pNpcInfo.GetHitRate(), wLevel);
            card.nDodge = (int)LevelValue(m_pNpcInfo.GetDodge(), wLevel);
            card.nBingo = (int)LevelValue(m_pNpcInfo.GetBingo(), wLevel);
            // The soul table holds no magic, tenacity or base attributes (CSoulsLoader has none).
            if (!(m_pNpcInfo is CSoulsLoader))
            {
                card.fMagicAttack = (int)LevelValue(m_pNpcInfo.GetMagicAttack(), wLevel);
                card.fMagicDefence = (int)LevelValue(m_pNpcInfo.GetMagicDefence(), wLevel);
                card.fTenaticy = LevelValue(m_pNpcInfo.GetTenaticy(), wLevel);
                card.fStrenth = LevelValue(m_pNpcInfo.GetSTR(), wLevel);
                card.fIntel = LevelValue(m_pNpcInfo.GetIntel(), wLevel);
                card.fPhysique = LevelValue(m_pNpcInfo.GetPhysique(), wLevel);
                card.fSpirit = LevelValue(m_pNpcInfo.GetSpirit(), wLevel);
            }
            card.fMoveSpeed = m_pNpcInfo.GetMoveSpeed();
            card.fWalkSpeed = card.fMoveSpeed / 1.5f;
            if (card.nMaxHp <= 0)
            {
                card.nMaxHp = 1;
            }
            m_pOriginCard = card;
        }
        if (m_pOriginCard.fWalkSpeed <= 0f)
        {
            m_pOriginCard.fWalkSpeed = m_pOriginCard.fMoveSpeed / 1.5f;
        }
    }

    /// <summary>
    /// A stat column gives "base~growth" (value = base * growth^(level-1), as partner stats are
    /// grown), one value for every level, or just one value.
    /// </summary>
    protected static float LevelValue(List<float> values, ushort wLevel)
    {
        if (values == null || values.Count == 0)
        {
            return 0f;
        }
        if (values.Count == 1)
        {
            return values[0];
        }
        if (values.Count == 2)
        {
            return values[0] * Mathf.Pow(values[1] <= 0f ? 1f : values[1], Mathf.Max(0, wLevel - 1));
        }
        return values[Mathf.Clamp(wLevel - 1, 0, values.Count - 1)];
    }

    /// <summary>
    /// Recomputes the card from the unit's own card and its buffs and auras; HP keeps its share of
    /// the maximum.
    /// </summary>
    public void UpdateCharacterCard()
    {
        int oldMax = m_pCard.nMaxHp;
        stCharacterCard card = m_pOriginCard;
        m_buffManager.AddAttributes(ref card, m_pOriginCard);
        for (int i = 0; i < m_auraAttrList.Count; i++)
        {
            CAttrLoader attr = SingletonObject<CStaticDownload<CAttrLoader>>.GetInst().GetStaticInfo(m_auraAttrList[i].attrID);
            CBuffManager.ApplyAttr(attr, 1f, ref card, m_pOriginCard);
        }
        if (card.nMaxHp <= 0)
        {
            card.nMaxHp = 1;
        }
        m_pCard = card;
        if (oldMax > 0 && card.nMaxHp != oldMax && m_nHp > 0)
        {
            m_nHp = Mathf.Clamp(Mathf.RoundToInt((float)m_nHp * card.nMaxHp / oldMax), 1, card.nMaxHp);
        }
        else if (m_nHp > card.nMaxHp)
        {
            m_nHp = card.nMaxHp;
        }
        RrefeshHPComponent();
    }

    protected virtual void LoadAI()
    {
        if (m_pAI == null)
        {
            m_pAI = new CNpcAI(this);
        }
        m_pAI.SetAI(0, null, null);
    }

    /// <summary>
    /// Loads the unit's model (monsters by their model row).
    /// </summary>
    protected virtual void CreateNpc(Vector3 position, Quaternion rotation)
    {
        CMonsterLoader monsterLoader = m_pNpcInfo as CMonsterLoader;
        if (monsterLoader == null)
        {
            return;
        }
        m_pNpcObj = new CObject(monsterLoader.GetPath());
        m_pNpcObj.Layer = DEFINE.MONSTER_LAYER;
        m_pNpcObj.Name = m_uiIndex.ToString();
        m_pNpcObj.CallBack = new ObjectCallback(this.LoadNpcCompleted);
        m_pNpcObj.IsMemoryFactory = true;
        m_pNpcObj.ObjectType = eObjectType.Npc;
        m_pNpcObj.BornPosition = position;
        m_pNpcObj.BornRotation = rotation;
        m_pNpcObj.LoadObject();
    }

    protected virtual void LoadNpcCompleted(GameObject o, params object[] args)
    {
        if (null == o)
        {
            return;
        }
        m_myTrans = o.transform;
        if (m_bPendingPosition)
        {
            m_bPendingPosition = false;
            m_myTrans.position = m_bornPosition;
        }
        o.name = m_uiIndex.ToString();
        o.tag = m_npcTag;
        InitModel(o);
        m_baseScale = m_myTrans.localScale;
        m_bScaled = false;
        o.SetActive(m_bShow);

        LoadWeapons();
        CreateShadow();
        CreateHpComponent();

        // materials of the body, for fades and shader changes
        if (m_npcSort != eNpcSort.Pet)
        {
            m_smr = o.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (m_smr != null && m_smr.Length > 0)
            {
                Materials = m_smr[0].materials;
                m_currShaderName = m_material0Name;
            }
        }

        OnBuffChanged();
        EnterState(m_stateMgr.GetCurrActState());
        if (m_pNpcInfo != null && m_pNpcInfo.GetBirthActID() != 0)
        {
            // the birth action plays first, then the unit takes up its state again
            PlayActionByID(m_pNpcInfo.GetBirthActID(), false);
        }
    }

    protected virtual void InitModel(GameObject o)
    {
        m_pCharacterController = o.GetComponent<CharacterController>();
        if (m_pCharacterController != null)
        {
            m_pCharacterController.enabled = m_bApplyCharacterCtrl;
        }
        CharacterCollider cc = o.GetComponent<CharacterCollider>();
        if (cc == null)
        {
            cc = o.AddComponent<CharacterCollider>();
        }
        cc.pNpc = this;

        Animator animator = o.GetComponent<Animator>();
        if (animator != null && m_pAnimator == null && !(this is BaseBattlePlayer) && !(this is Soul))
        {
            BuildAnimator(animator);
        }
    }

    /// <summary>
    /// Copies the controller of a loaded controller prefab onto the model's Animator.
    /// </summary>
    protected virtual void LoadAnimatorCtrl(string interim, Object asset)
    {
        GameObject prefab = asset as GameObject;
        if (prefab == null || m_myTrans == null)
        {
            return;
        }
        Animator source = prefab.GetComponent<Animator>();
        if (source == null)
        {
            Debug.LogError(" can not find animator source: " + prefab.name);
            return;
        }
        Animator target = m_myTrans.GetComponent<Animator>();
        if (target == null)
        {
            target = m_myTrans.gameObject.AddComponent<Animator>();
            target.runtimeAnimatorController = source.runtimeAnimatorController;
            target.avatar = source.avatar;
        }
        BuildAnimator(target);
    }

    public void BuildAnimator(Animator animator)
    {
        if (animator == null)
        {
            return;
        }
        animator.applyRootMotion = m_bApplyRootMotion;
        m_pAnimator = new CAnimator(animator);
        if (m_bPause || m_bPausedMove || IsFrost())
        {
            m_pAnimator.Pause(true);
        }
        if (IsDead())
        {
            m_pAnimator.PlayAction(GetDeadActionName(), 1f, false);
        }
        else
        {
            EnterState(m_stateMgr.GetCurrActState());
        }
    }

    private void LoadWeapons()
    {
        uint weaponID = m_uiWeaponID;
        CMonsterLoader monsterLoader = m_pNpcInfo as CMonsterLoader;
        if (weaponID == 0 && monsterLoader != null)
        {
            weaponID = monsterLoader.GetWeaponID();
        }
        if (weaponID == 0)
        {
            return;
        }
        CEquipLoader weaponLoader = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(weaponID);
        if (weaponLoader == null)
        {
            return;
        }
        List<string> paths = weaponLoader.GetPath();
        // path entries 0 and 1 are the left and right weapon models; "0" means none
        // the weapon objects are kept before loading: the load may call back at once
        if (paths.Count > 0 && !string.IsNullOrEmpty(paths[0]) && paths[0] != "0")
        {
            m_pLeftWeaponObject = NewWeapon(paths[0], LoadLeftWeaponCompleted);
            m_pLeftWeaponObject.LoadObject();
        }
        if (paths.Count > 1 && !string.IsNullOrEmpty(paths[1]) && paths[1] != "0")
        {
            m_pRightWeaponObject = NewWeapon(paths[1], LoadRightWeaponCompleted);
            m_pRightWeaponObject.LoadObject();
        }
    }

    private CObject NewWeapon(string path, ObjectCallback callback)
    {
        CObject weapon = new CObject(path);
        weapon.Layer = m_myTrans != null ? m_myTrans.gameObject.layer : 0;
        weapon.Name = path;
        weapon.CallBack = callback;
        weapon.IsMemoryFactory = true;
        weapon.ObjectType = eObjectType.Weapon;
        return weapon;
    }

    protected virtual void LoadLeftWeaponCompleted(GameObject o, params object[] args)
    {
        m_mat = AttachWeapon(o, m_pLeftWeaponObject, "Bip01_Prop2");
    }

    protected virtual void LoadRightWeaponCompleted(GameObject o, params object[] args)
    {
        m_mat1 = AttachWeapon(o, m_pRightWeaponObject, "Bip01_Prop1");
    }

    private Material AttachWeapon(GameObject o, CObject weapon, string boneName)
    {
        if (o == null)
        {
            return null;
        }
        if (m_myTrans == null)
        {
            if (weapon != null)
            {
                weapon.DestroyGameObject(eObjectDestroyType.Memory);
            }
            return null;
        }
        Transform bone = Common.GetBone(m_myTrans, boneName);
        o.transform.parent = bone != null ? bone : m_myTrans;
        o.transform.localPosition = Vector3.zero;
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = Vector3.one;
        o.SetActive(true);
        Renderer renderer = o.GetComponentInChildren<Renderer>();
        return renderer != null ? renderer.material : null;
    }

    private void CreateShadow()
    {
        if (m_shadow != null || m_myTrans == null || m_npcSort == eNpcSort.Soul)
        {
            return;
        }
        // a blob under the unit, used where the device casts no real shadows
        m_shadow = new GameObject("shadow");
        m_shadow.AddComponent<MeshRenderer>();
        m_shadow.transform.parent = m_myTrans;
        m_shadow.transform.localPosition = new Vector3(0f, 0.05f, 0f);
        m_shadow.transform.localRotation = Quaternion.identity;
        m_shadow.transform.localScale = Vector3.one * (m_fRadius * 2f);
        m_shadow.SetActive(!ClientMain.IsSupportShadowRunTime);
    }

    #endregion

    #region transform

    public CObject GetObject()
    {
        return m_pNpcObj;
    }

    public Transform GetTransform()
    {
        return m_myTrans;
    }

    public Vector3 GetPosition()
    {
        return m_myTrans != null ? m_myTrans.position : m_bornPosition;
    }

    public void SetPosition(Vector3 position, bool bStop = true)
    {
        if (m_myTrans == null)
        {
            // placed before the model is in: it is put there when it arrives
            m_bornPosition = position;
            m_bPendingPosition = true;
            return;
        }
        m_myTrans.position = position;
        if (bStop)
        {
            StopMove();
        }
    }

    public void SetFollowTransform(Transform trans)
    {
        m_followTrans = trans;
    }

    /// <summary>
    /// Turns to face the direction (on the ground plane).
    /// </summary>
    public void UpdateTurn(Vector3 direction, bool bImmediately = true, bool bForce = false)
    {
        if (m_myTrans == null || (!m_bCanTurn && !bForce))
        {
            return;
        }
        direction.y = 0f;
        if (direction.sqrMagnitude < 0.0001f)
        {
            return;
        }
        m_myTrans.rotation = Quaternion.LookRotation(direction.normalized);
    }

    public void SetDestPosition(Vector3 position, bool bRun = true)
    {
        if (IsDead() || !m_bCanMove)
        {
            return;
        }
        m_destPosition = position;
        m_bMoving = true;
        m_bRunning = bRun;
        eActionState state = GetCurrActState();
        eActionState moveState = bRun ? eActionState.Run : eActionState.Walk;
        if ((state == eActionState.Idle || state == eActionState.Walk || state == eActionState.Run) && state != moveState)
        {
            EnterState(moveState);
        }
    }

    public void StopMove()
    {
        m_bMoving = false;
        eActionState state = GetCurrActState();
        if (state == eActionState.Walk || state == eActionState.Run)
        {
            EnterState(eActionState.Idle);
        }
    }

    public bool IsMoving()
    {
        return m_bMoving;
    }

    public float GetMoveSpeed(bool bRun)
    {
        float speed = bRun ? m_pCard.fMoveSpeed : m_pCard.fWalkSpeed;
        if (speed <= 0f)
        {
            speed = bRun ? 5f : 2.5f;
        }
        return Mathf.Max(0f, speed * (1f + m_buffManager.GetSpeedChange()));
    }

    public virtual void SimpleMove(Vector3 dir, float speed)
    {
        if (m_myTrans == null)
        {
            return;
        }
        Vector3 step = dir.normalized * speed * TimerEx.DeltaTime;
        if (m_pCharacterController != null && m_pCharacterController.enabled)
        {
            m_pCharacterController.Move(step);
        }
        else
        {
            m_myTrans.position += step;
        }
    }

    private void UpdateMove()
    {
        if (!m_bMoving || m_myTrans == null)
        {
            return;
        }
        if (!CanAct() || !m_bCanMove || IsStun())
        {
            return;
        }
        eActionState state = GetCurrActState();
        if (state != eActionState.Walk && state != eActionState.Run && state != eActionState.Idle)
        {
            return;
        }
        Vector3 delta = m_destPosition - m_myTrans.position;
        delta.y = 0f;
        float speed = GetMoveSpeed(m_bRunning);
        float step = speed * TimerEx.DeltaTime;
        if (delta.magnitude <= Mathf.Max(0.05f, step))
        {
            Vector3 p = m_destPosition;
            p.y = m_myTrans.position.y;
            m_myTrans.position = p;
            StopMove();
            return;
        }
        UpdateTurn(delta, true, false);
        SimpleMove(delta, speed);
    }

    #endregion

    #region state and actions

    public eActionState GetCurrActState()
    {
        return m_stateMgr.GetCurrActState();
    }

    /// <summary>
    /// True while the unit is free to take a new order (idle or moving).
    /// </summary>
    public bool NotInAction()
    {
        if (IsDead() || !CanAct() || IsStun() || IsFrost())
        {
            return false;
        }
        eActionState state = GetCurrActState();
        return state == eActionState.Idle || state == eActionState.Walk || state == eActionState.Run
            || state == eActionState.IdelInHome;
    }

    public virtual void EnterState(eActionState state)
    {
        if (IsDead() && state != eActionState.Resurrect)
        {
            return;
        }
        eActionState prev = m_stateMgr.GetCurrActState();
        if ((prev == eActionState.Attack || prev == eActionState.Skill) && state != eActionState.Attack && state != eActionState.Skill)
        {
            m_cast = null;
        }
        m_stateMgr.SetState(state);
        m_fStateLeft = -1f;

        switch (state)
        {
            case eActionState.Idle:
            case eActionState.IdelInHome:
                m_bMoving = false;
                PlayAction(stStateData.GetActionName(eActionState.Idle), 1f, true, null, null);
                break;
            case eActionState.Walk:
            case eActionState.Run:
                PlayAction(stStateData.GetActionName(state), 1f, true, null, null);
                break;
            case eActionState.Attack:
            case eActionState.Skill:
                if (m_cast != null && m_cast.action != null)
                {
                    float speed = m_cast.action.GetSpeed() > 0f ? m_cast.action.GetSpeed() : 1f;
                    PlayAction(m_cast.action.GetActionName(), speed, false, null, null);
                }
                else
                {
                    PlayAction(stStateData.GetActionName(state), 1f, false, null, null);
                }
                break;
            case eActionState.Behit:
                m_bMoving = false;
                PlayAction("hit", 1f, false, null, null);
                m_fStateLeft = BEHIT_TIME;
                break;
            case eActionState.Roll:
                m_bMoving = false;
                PlayAction(stStateData.GetActionName(state), 1f, false, null, null);
                m_fRollLeft = StateTime();
                m_fStateLeft = m_fRollLeft;
                break;
            default:
                m_bMoving = false;
                PlayAction(stStateData.GetActionName(state), 1f, false, null, null);
                m_fStateLeft = StateTime();
                break;
        }
    }

    private float StateTime()
    {
        float t = PlayActionTime;
        return t > 0f ? t : CAnimator.DefaultClipLength;
    }

    public void LeaveState(eActionState state)
    {
        if (GetCurrActState() == state)
        {
            EnterState(eActionState.Idle);
        }
    }

    /// <summary>
    /// A one-shot state is over: summoning hands on to the soul, every other state goes back to
    /// idle.
    /// </summary>
    private void OnStateTimeUp(eActionState state)
    {
        if (state == eActionState.SoulSummon && this is BaseBattlePlayer)
        {
            ((BaseBattlePlayer)this).Summon();
            return;
        }
        EnterState(eActionState.Idle);
    }

    public virtual void PlayAction(string actionName, float fSpeed = 1, bool bRepeat = false, PlayOnceFinised playCallBack = null, object[] parms = null)
    {
        if (m_pAnimator != null)
        {
            m_pAnimator.PlayAction(actionName, fSpeed, bRepeat, playCallBack, parms);
        }
    }

    protected void PlayActionByID(uint actionID, bool bRepeat)
    {
        CActionLoader action = SingletonObject<CStaticDownload<CActionLoader>>.GetInst().GetStaticInfo(actionID);
        if (action != null && m_pAnimator != null)
        {
            m_pAnimator.PlayAction(action.GetActionName(), action.GetSpeed() > 0f ? action.GetSpeed() : 1f, bRepeat,
                bRepeat ? null : new PlayOnceFinised(OnOneShotActionFinished), null);
            PlayActionEffects(action);
        }
    }

    private void OnOneShotActionFinished(object[] parms)
    {
        if (!IsDead())
        {
            EnterState(GetCurrActState());
        }
    }

    private string GetDeadActionName()
    {
        if (m_pNpcInfo != null && m_pNpcInfo.GetDeadActID() != 0)
        {
            CActionLoader action = SingletonObject<CStaticDownload<CActionLoader>>.GetInst().GetStaticInfo(m_pNpcInfo.GetDeadActID());
            if (action != null)
            {
                return action.GetActionName();
            }
        }
        return "dead";
    }

    protected virtual GameObject GetEffectBindObject()
    {
        return m_myTrans != null ? m_myTrans.gameObject : null;
    }

    public GameObject GetEffectObject()
    {
        return GetEffectBindObject();
    }

    public virtual eNpcBehaviour CheckNpcBehaviour()
    {
        if (IsDead() || !CanAct() || IsStun() || IsFrost())
        {
            return eNpcBehaviour.None;
        }
        return eNpcBehaviour.Attack;
    }

    public void ShowNpc(bool bShow)
    {
        m_bShow = bShow;
        if (m_myTrans != null)
        {
            m_myTrans.gameObject.SetActive(bShow);
        }
        HpComponentEnable(bShow);
    }

    public bool IsHide()
    {
        return !m_bShow || m_buffManager.IsHide();
    }

    /// <summary>
    /// Pauses everything of the unit (actions, buffs, AI), as when the game is paused.
    /// </summary>
    public void Pause(bool bPause)
    {
        m_bPause = bPause;
        m_buffManager.Pause(bPause);
        if (m_pAnimator != null)
        {
            m_pAnimator.Pause(bPause || IsFrost());
        }
    }

    /// <summary>
    /// Holds the unit still (no AI, no moves, no new actions), as during a story or before an
    /// arena fight starts.
    /// </summary>
    public void PauseNpc(bool bPause)
    {
        m_bPausedCheck = bPause;
        m_bPausedMove = bPause;
        if (bPause)
        {
            m_bMoving = false;
            if (!IsDead())
            {
                EnterState(eActionState.Idle);
            }
        }
        if (m_pAnimator != null)
        {
            m_pAnimator.Pause(bPause || m_bPause || IsFrost());
        }
    }

    protected bool CanAct()
    {
        return !m_bPause && !m_bPausedCheck && !m_bPausedMove
            && (m_pBattleScene == null || !m_pBattleScene.IsGameOver());
    }

    #endregion

    #region update

    public virtual void Update()
    {
        if (m_bRemoved)
        {
            return;
        }
        float dt = TimerEx.DeltaTime;

        if (m_liveState == eLiveState.Fade)
        {
            ChangeAlphaVertexColor(false);
        }
        else if (m_liveState == eLiveState.Grow)
        {
            ChangeAlphaVertexColor(true);
        }

        if (m_bPause)
        {
            return;
        }
        if (m_pAnimator != null)
        {
            m_pAnimator.Update();
        }

        if (m_bNpcDead)
        {
            UpdateDead(dt);
            return;
        }

        m_buffManager.Update();
        if (IsDead())
        {
            return;
        }
        UpdateAuras(dt);

        if (m_fStateLeft > 0f)
        {
            eActionState state = GetCurrActState();
            if (state == eActionState.Roll && m_myTrans != null && m_fRollLeft > 0f)
            {
                SimpleMove(m_myTrans.forward, ROLL_DISTANCE / m_fRollLeft);
            }
            m_fStateLeft -= dt;
            if (m_fStateLeft <= 0f)
            {
                m_fStateLeft = -1f;
                OnStateTimeUp(state);
            }
        }

        if (m_bWantHpPanel)
        {
            CreateHpComponent();
        }
        UpdateCast(dt);
        UpdateMove();
        if (m_pAI != null && m_bTrusteeship && CanAct())
        {
            m_pAI.Update();
        }
        UpdateHpPanelPosition();
    }

    private void UpdateDead(float dt)
    {
        UpdateHpPanelPosition();
        if (!RemovesWhenDead())
        {
            return;
        }
        m_fDeadTime += dt;
        if (!m_bFading && m_fDeadTime >= DEAD_FADE_DELAY)
        {
            m_bFading = true;
            SetAlphaVertexColorOff(DEAD_FADE_TIME);
        }
        if (m_fDeadTime >= DEAD_FADE_DELAY + DEAD_FADE_TIME && !m_bRemoved)
        {
            RemoveNpc();
        }
    }

    /// <summary>
    /// Whether the dead unit leaves the field after fading (monsters do; players stay to be
    /// revived).
    /// </summary>
    protected virtual bool RemovesWhenDead()
    {
        return false;
    }

    #endregion

    #region HP and death

    public int GetHp()
    {
        return m_nHp;
    }

    public int GetMaxHp()
    {
        return m_pCard.nMaxHp;
    }

    public void SetHp(int hp)
    {
        m_nHp = Mathf.Clamp(hp, 0, m_pCard.nMaxHp);
        if (m_nHp > 0 && m_bNpcDead)
        {
            Revive();
        }
        RrefeshHPComponent();
    }

    /// <summary>
    /// Heals (positive) or hurts (negative) the unit, shows the number, and kills it at 0 HP.
    /// </summary>
    public void AddHp(int nHp, bool bCritical = false)
    {
        if (nHp == 0)
        {
            return;
        }
        if (nHp < 0 && (IsDead() || IsInvincibility()))
        {
            return;
        }
        int old = m_nHp;
        m_nHp = Mathf.Clamp(m_nHp + nHp, 0, Mathf.Max(1, m_pCard.nMaxHp));
        if (nHp < 0 && m_nLockHPValue > 0 && m_nHp < m_nLockHPValue)
        {
            m_nHp = Mathf.Min(old, m_nLockHPValue);
        }
        if (m_nHp > 0 && m_bNpcDead)
        {
            Revive();
        }
        RrefeshHPComponent();
        if (m_nHp <= 0 && !m_bNpcDead)
        {
            NpcDead(true);
        }
        ShowFlyword(m_nHp - old, bCritical);
    }

    /// <summary>
    /// The number over the unit. Only while the number screen is up; a failure to draw it never
    /// stops the fight.
    /// </summary>
    private void ShowFlyword(int change, bool bCritical)
    {
        if (change == 0 || m_myTrans == null || m_pBattleScene == null || m_pBattleScene.IsSimulation)
        {
            return;
        }
        FlywordMediator mediator = SingletonObject<FlywordMediator>.GetInst();
        if (!mediator.IsOpen)
        {
            return;
        }
        try
        {
            mediator.CreateFlyword(change, bCritical, this);
        }
        catch (System.Exception e)
        {
            MyLog.LogError("flyword of npc " + m_uiIndex + " failed: " + e.Message);
        }
    }

    private void Revive()
    {
        m_bNpcDead = false;
        m_bFading = false;
        m_fDeadTime = 0f;
        m_liveState = eLiveState.NONE;
        m_alphaVertexAlpha = 1f;
    }

    public virtual bool IsDead()
    {
        return m_nHp <= 0;
    }

    public bool IsInvincibility()
    {
        return m_buffManager.IsInvincibility();
    }

    public bool IsStun()
    {
        return m_buffManager.IsStun();
    }

    public bool IsFrost()
    {
        return m_buffManager.IsFrost();
    }

    public bool IsChest()
    {
        return m_pNpcInfo != null && m_pNpcInfo.GetSort() == eNpcSortType.Chest;
    }

    /// <summary>
    /// The unit dies. bNaturalDeath: it fell in the fight (its death counts for triggers and win
    /// or lose conditions); false when the game takes it off the field, as when the battle ends.
    /// </summary>
    public virtual void NpcDead(bool bNaturalDeath = false)
    {
        if (m_bNpcDead)
        {
            return;
        }
        m_bNpcDead = true;
        m_nHp = 0;
        m_fDeadTime = 0f;
        m_cast = null;
        m_bMoving = false;
        m_currTarget = null;
        m_followTrans = null;
        m_buffManager.ClearAllBuff();
        ClearAllAura();
        RemoveHpPanel();
        if (m_pAnimator != null)
        {
            m_pAnimator.Pause(false);
            m_pAnimator.PlayAction(GetDeadActionName(), 1f, false);
        }
        if (m_pBattleScene != null)
        {
            m_pBattleScene.LoseTarget(this);
        }
        if (m_pAI != null)
        {
            m_pAI.OnDead();
        }
        if (bNaturalDeath)
        {
            OnNaturalDeath();
        }
    }

    /// <summary>
    /// What the death of this unit means to the battle.
    /// </summary>
    protected virtual void OnNaturalDeath()
    {
    }

    /// <summary>
    /// Takes the dead unit off the field: its effects and bar go; the scene entry is dropped by the
    /// kinds that leave the scene.
    /// </summary>
    public virtual void RemoveNpc()
    {
        m_bRemoved = true;
        RemoveHpPanel();
        if (m_myTrans != null)
        {
            SingletonObject<CParticleManager>.GetInst().DestoryEffectOnNpcDead(m_myTrans.gameObject);
        }
    }

    #endregion

    #region HP bar

    /// <summary>
    /// Gives the unit its HP bar (monsters, partners, friends and the enemy player have one); the
    /// bar comes once the bar screen is up.
    /// </summary>
    public void CreateHpComponent()
    {
        m_bWantHpPanel = false;
        if (m_pHpPanel != null || m_myTrans == null || IsDead())
        {
            return;
        }
        if (m_pBattleScene != null && m_pBattleScene.IsSimulation)
        {
            return;
        }
        HpFrameMediator mediator = SingletonObject<HpFrameMediator>.GetInst();
        if (!mediator.IsOpen || mediator.panel == null)
        {
            m_bWantHpPanel = true;
            return;
        }
        switch (m_npcSort)
        {
            case eNpcSort.Monster:
                if (m_pNpcInfo != null)
                {
                    m_pHpPanel = mediator.AddHpFrame(m_pNpcInfo.GetSort());
                }
                break;
            case eNpcSort.AIFriend:
            case eNpcSort.AIPartner:
            case eNpcSort.AIEnemyPartner:
            case eNpcSort.EnermyAvatar:
                m_pHpPanel = mediator.AddHpFrame(m_npcSort);
                break;
        }
        RrefeshHPComponent();
    }

    public void RemoveHpPanel()
    {
        m_bWantHpPanel = false;
        if (m_pHpPanel == null)
        {
            return;
        }
        SingletonObject<HpFrameMediator>.GetInst().RemoveItem(m_pHpPanel);
        m_pHpPanel = null;
    }

    public void HpComponentEnable(bool bEnable)
    {
        if (m_pHpPanel != null)
        {
            m_pHpPanel.SetActive(bEnable);
        }
    }

    public virtual void RrefeshHPComponent()
    {
        if (m_pHpPanel != null)
        {
            CProgressBar bar = m_pHpPanel.GetElementBase("(ProgressBar)blood") as CProgressBar;
            if (bar != null)
            {
                bar.SetValue(m_pCard.nMaxHp > 0 ? (float)m_nHp / m_pCard.nMaxHp : 0f);
            }
        }
    }

    private void UpdateHpPanelPosition()
    {
        if (m_pHpPanel != null && m_myTrans != null)
        {
            SingletonObject<HpFrameMediator>.GetInst().UpdatePosition(m_pHpPanel, m_myTrans.position + Vector3.up * BODY_HEIGHT);
        }
    }

    #endregion

    #region buffs and auras

    public CBuffManager GetBuffManager()
    {
        return m_buffManager;
    }

    public void AddBuff(uint buffID, CSkillupInfo skillupInfo = null)
    {
        if (IsDead())
        {
            return;
        }
        m_buffManager.AddBuff(buffID, skillupInfo);
    }

    public void DelBuff(uint buffID)
    {
        m_buffManager.DelBuff(buffID);
    }

    public void ClearAllBuff()
    {
        m_buffManager.ClearAllBuff();
    }

    /// <summary>
    /// Buffs came or went: card, size and frozen pose follow them.
    /// </summary>
    public void OnBuffChanged()
    {
        UpdateCharacterCard();
        if (m_myTrans != null)
        {
            // size changes scale the model from the size it was loaded at
            float size = 1f + m_buffManager.GetSizeChange() / 100f;
            CMonsterLoader monsterLoader = m_pNpcInfo as CMonsterLoader;
            if (monsterLoader != null && monsterLoader.GetChangeSize() > 0f)
            {
                size *= monsterLoader.GetChangeSize();
            }
            if (size != 1f || m_bScaled)
            {
                m_myTrans.localScale = m_baseScale * Mathf.Max(0.1f, size);
                m_bScaled = size != 1f;
            }
        }
        if (m_pAnimator != null)
        {
            m_pAnimator.Pause(m_bPause || m_bPausedMove || IsFrost());
        }
        if (IsStun() || IsFrost())
        {
            m_bMoving = false;
        }
    }

    public void AddAura(uint auraID)
    {
        CAuraLoader info = SingletonObject<CStaticDownload<CAuraLoader>>.GetInst().GetStaticInfo(auraID);
        if (info == null || IsDead())
        {
            return;
        }
        CAura aura = new CAura();
        aura.info = info;
        aura.leftTime = info.GetDuration() > 0f ? info.GetDuration() : -1f;
        aura.intervalLeft = 0f;
        GameObject bindObj = GetEffectBindObject();
        if (info.GetSponsorParticleID() != 0 && bindObj != null)
        {
            aura.sponsorEffect = SingletonObject<CParticleManager>.GetInst().CreateBindEffect(info.GetSponsorParticleID(), bindObj, true);
        }
        m_auraList.Add(aura);
    }

    public void ClearAllAura()
    {
        for (int i = 0; i < m_auraList.Count; i++)
        {
            if (m_auraList[i].sponsorEffect != 0)
            {
                SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(m_auraList[i].sponsorEffect);
            }
        }
        m_auraList.Clear();
        if (m_auraAttrList.Count > 0)
        {
            m_auraAttrList.Clear();
            UpdateCharacterCard();
        }
    }

    /// <summary>
    /// An aura reaches this unit for a while: its attribute row counts on the unit's card.
    /// </summary>
    public void ApplyAuraAttr(uint attrID, float time, uint effectID)
    {
        for (int i = 0; i < m_auraAttrList.Count; i++)
        {
            if (m_auraAttrList[i].attrID == attrID)
            {
                m_auraAttrList[i].leftTime = time;
                return;
            }
        }
        CAuraAttr a = new CAuraAttr();
        a.attrID = attrID;
        a.leftTime = time;
        m_auraAttrList.Add(a);
        GameObject bindObj = GetEffectBindObject();
        if (effectID != 0 && bindObj != null)
        {
            SingletonObject<CParticleManager>.GetInst().CreateBindEffect(effectID, bindObj, true);
        }
        UpdateCharacterCard();
    }

    private void UpdateAuras(float dt)
    {
        bool bChanged = false;
        for (int i = m_auraAttrList.Count - 1; i >= 0; i--)
        {
            m_auraAttrList[i].leftTime -= dt;
            if (m_auraAttrList[i].leftTime <= 0f)
            {
                m_auraAttrList.RemoveAt(i);
                bChanged = true;
            }
        }
        if (bChanged)
        {
            UpdateCharacterCard();
        }
        if (m_auraList.Count == 0 || m_pBattleScene == null)
        {
            return;
        }
        for (int i = m_auraList.Count - 1; i >= 0; i--)
        {
            CAura aura = m_auraList[i];
            if (aura.leftTime > 0f)
            {
                aura.leftTime -= dt;
                if (aura.leftTime <= 0f)
                {
                    if (aura.sponsorEffect != 0)
                    {
                        SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(aura.sponsorEffect);
                    }
                    m_auraList.RemoveAt(i);
                    continue;
                }
            }
            aura.intervalLeft -= dt;
            if (aura.intervalLeft > 0f)
            {
                continue;
            }
            float interval = aura.info.GetInterval() > 0f ? aura.info.GetInterval() : 1f;
            aura.intervalLeft = interval;
            // affect type 0 reaches the own side, any other the other sides
            bool bOwnSide = (byte)aura.info.GetAffectType() == 0;
            float range = aura.info.GetAuraRange();
            foreach (CBaseNpc npc in new List<CBaseNpc>(m_pBattleScene.GetNpcDict().Values))
            {
                if (npc.IsDead() || npc.NpcSort == eNpcSort.Pet || npc.NpcSort == eNpcSort.Soul)
                {
                    continue;
                }
                if ((npc.NpcGroup == m_npcGroup) != bOwnSide)
                {
                    continue;
                }
                if (Common.Get2DVecter3Length(npc.GetPosition(), GetPosition()) > range)
                {
                    continue;
                }
                npc.ApplyAuraAttr(aura.info.GetAttributeID(), interval + 0.1f, aura.info.GetEffecterParticleID());
            }
        }
    }

    #endregion

    #region skills

    /// <summary>
    /// Gives the unit a skill: an active skill (skill table id) it can cast, or a passive upgrade
    /// (skill-up id, with its upgrade info) whose buffs it wears.
    /// </summary>
    public void AddSkill(uint uiSkillID, CSkillupInfo skillupInfo, int pos)
    {
        CSkillLoader skill = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(uiSkillID);
        if (skill != null)
        {
            m_skillDict[uiSkillID] = skillupInfo;
            return;
        }
        CSkillUpLoader up = skillupInfo != null ? skillupInfo.skilluploader : null;
        if (up == null)
        {
            return;
        }
        List<List<uint>> buffs = up.GetBuffList();
        for (int i = 0; i < buffs.Count; i++)
        {
            for (int j = 0; j < buffs[i].Count; j++)
            {
                if (buffs[i][j] != 0)
                {
                    AddBuff(buffs[i][j], skillupInfo);
                }
            }
        }
    }

    public Dictionary<uint, CSkillupInfo> GetSkillDict()
    {
        return m_skillDict;
    }

    public bool IsInCD(uint skillID)
    {
        float end;
        return m_skillCDEnd.TryGetValue(skillID, out end) && end > TimerEx.CurTime;
    }

    public float GetSkillCDLeft(uint skillID)
    {
        float end;
        if (m_skillCDEnd.TryGetValue(skillID, out end))
        {
            return Mathf.Max(0f, end - TimerEx.CurTime);
        }
        return 0f;
    }

    public Dictionary<uint, float> GetSkillCD()
    {
        Dictionary<uint, float> cds = new Dictionary<uint, float>();
        foreach (KeyValuePair<uint, float> kvp in m_skillCDEnd)
        {
            float left = kvp.Value - TimerEx.CurTime;
            if (left > 0f)
            {
                cds[kvp.Key] = left;
            }
        }
        return cds;
    }

    public virtual void SetSkillCD(uint skillID, float cd)
    {
        m_skillCDEnd[skillID] = TimerEx.CurTime + cd;
    }

    public eCommandReply Command(eCommandType type, UseSkillCommandArg arg)
    {
        switch (type)
        {
            case eCommandType.UseSkill:
                if (arg == null)
                {
                    return eCommandReply.YouFuckOff;
                }
                return UseSkill(arg.m_uiSkillID, arg.m_targetList, arg.m_bForce);
            case eCommandType.RunTo:
                if (CurrTarget != null)
                {
                    SetDestPosition(CurrTarget.GetPosition(), true);
                    return eCommandReply.YesSir;
                }
                return eCommandReply.ICantDoThatYet;
            case eCommandType.Turning:
                if (CurrTarget != null)
                {
                    UpdateTurn(CurrTarget.GetPosition() - GetPosition(), true, false);
                    return eCommandReply.YesSir;
                }
                return eCommandReply.ICantDoThatYet;
        }
        return eCommandReply.YouFuckOff;
    }

    /// <summary>
    /// Whether the unit may start this skill now: alive, free to act, not busy, off cooldown and
    /// able to pay its cost.
    /// </summary>
    public virtual bool CanUseSkill(CSkillLoader skill, bool bForce)
    {
        if (skill == null || IsDead())
        {
            return false;
        }
        if (bForce)
        {
            return true;
        }
        if (!CanAct() || IsStun() || IsFrost())
        {
            return false;
        }
        eActionState state = GetCurrActState();
        if (state != eActionState.Idle && state != eActionState.Walk && state != eActionState.Run
            && state != eActionState.Behit && !IsComboNext(skill))
        {
            return false;
        }
        if (IsInCD(skill.GetKey()))
        {
            return false;
        }
        return HasCost(skill);
    }

    /// <summary>
    /// A later part of a skill chain may follow the running part once its hits have landed.
    /// </summary>
    private bool IsComboNext(CSkillLoader skill)
    {
        if (m_cast == null || !skill.IsContinuous || m_cast.nextHit < m_cast.hitTimes.Count)
        {
            return false;
        }
        return m_cast.skill.GetNextSkill().Contains(skill.GetKey());
    }

    protected virtual bool HasCost(CSkillLoader skill)
    {
        return true;
    }

    protected virtual void PayCost(CSkillLoader skill)
    {
    }

    protected virtual eCommandReply UseSkill(uint skillID, List<CBaseNpc> targets, bool bForce)
    {
        CSkillLoader skill = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(skillID);
        if (!CanUseSkill(skill, bForce))
        {
            return eCommandReply.ICantDoThatYet;
        }
        CSkillupInfo up = null;
        m_skillDict.TryGetValue(skillID, out up);
        PayCost(skill);

        CSkillCast cast = new CSkillCast();
        cast.skill = skill;
        cast.skillupInfo = up;
        cast.action = SingletonObject<CStaticDownload<CActionLoader>>.GetInst().GetStaticInfo(skill.GetAttackID());
        if (targets == null || targets.Count == 0)
        {
            eNpcBehaviour behaviour = eNpcBehaviour.None;
            targets = GetTargets(skillID, ref behaviour, eEffectRangeType.JudgeType);
        }
        cast.targets.AddRange(targets);
        m_targetList.Clear();
        m_targetList.AddRange(targets);
        if (cast.targets.Count > 0 && cast.targets[0] != null)
        {
            CurrTarget = cast.targets[0];
            UpdateTurn(cast.targets[0].GetPosition() - GetPosition(), true, false);
        }

        float speed = 1f;
        if (cast.action != null)
        {
            speed = cast.action.GetSpeed() > 0f ? cast.action.GetSpeed() : 1f;
            List<float> delays = cast.action.GetBehitPointDelay();
            for (int i = 0; i < delays.Count; i++)
            {
                cast.hitTimes.Add(delays[i] / speed);
            }
        }
        if (cast.hitTimes.Count == 0)
        {
            cast.hitTimes.Add(0.3f / speed);
        }
        cast.hitTimes.Sort();
        float lastHit = cast.hitTimes[cast.hitTimes.Count - 1];
        cast.duration = Mathf.Max(lastHit + 0.2f, Mathf.Max(skill.GetlastTime(), CAnimator.DefaultClipLength / speed));

        float cd = skill.GetCD();
        if (cd > 0f)
        {
            SetSkillCD(skillID, cd);
        }

        // a chained skill opens the chain to its next part until a moment after it ends
        if (skill.IsContinuous)
        {
            m_uiComboNextSkill = skill.GetRandomNextSkill();
            m_fComboEnd = TimerEx.CurTime + cast.duration + COMBO_WINDOW;
        }
        else
        {
            m_uiComboNextSkill = 0;
        }

        m_bMoving = false;
        m_cast = cast;
        EnterState(skill.GetSkillType() == eSkillType.AttackType ? eActionState.Attack : eActionState.Skill);
        m_cast = cast;
        if (cast.action != null)
        {
            PlayActionEffects(cast.action);
            List<uint> sounds = cast.action.GetSounds();
            for (int i = 0; i < sounds.Count; i++)
            {
                CreateSound(sounds[i]);
            }
            List<uint> cameras = cast.action.GetSelfCameraIDs();
            if (this is Avatar && m_pBattleScene != null && !m_pBattleScene.IsSimulation)
            {
                for (int i = 0; i < cameras.Count; i++)
                {
                    SingletonObject<CCamera>.GetInst().SetCameraEffect(cameras[i], null, null);
                }
            }
        }
        PlaySkillSound();
        List<uint> selfScripts = skill.GetSelfScripts();
        for (int i = 0; i < selfScripts.Count; i++)
        {
            if (selfScripts[i] != 0)
            {
                ScriptManager.RequestScript(selfScripts[i], this, up, 0, skillID);
            }
        }
        OnSkillUsed(skill);
        return eCommandReply.YesSir;
    }

    protected virtual void OnSkillUsed(CSkillLoader skill)
    {
    }

    private void UpdateCast(float dt)
    {
        CSkillCast cast = m_cast;
        if (cast == null)
        {
            return;
        }
        eActionState state = GetCurrActState();
        if (state != eActionState.Attack && state != eActionState.Skill)
        {
            m_cast = null;
            return;
        }
        cast.elapsed += dt;
        while (m_cast == cast && cast.nextHit < cast.hitTimes.Count && cast.elapsed >= cast.hitTimes[cast.nextHit])
        {
            cast.nextHit++;
            DoSkillHit(cast);
        }
        if (m_cast == cast && cast.elapsed >= cast.duration)
        {
            m_cast = null;
            OnCastFinished(cast.skill);
            if (GetCurrActState() == state)
            {
                EnterState(eActionState.Idle);
            }
        }
    }

    protected virtual void OnCastFinished(CSkillLoader skill)
    {
    }

    /// <summary>
    /// One hit of a skill: a flying skill launches its missile (damage when it arrives), any other
    /// skill strikes whoever stands in its hurt range.
    /// </summary>
    private void DoSkillHit(CSkillCast cast)
    {
        eSkillRange range = cast.skill.GetSkillRange();
        if ((range == eSkillRange.FlyParticleSingle || range == eSkillRange.FlyParticleAoe) && LaunchFlyParticle(cast))
        {
            return;
        }
        eNpcBehaviour behaviour = eNpcBehaviour.None;
        List<CBaseNpc> hurt = GetTargets(cast.skill.GetKey(), ref behaviour, eEffectRangeType.HurtType);
        for (int i = 0; i < hurt.Count; i++)
        {
            HitTarget(hurt[i], cast.skill, cast.skillupInfo, cast.action);
        }
    }

    /// <summary>
    /// Applies a skill's hit at once, without casting it (buff ticks, script hits).
    /// </summary>
    public void CastSkillEffect(uint skillID, CSkillupInfo skillupInfo)
    {
        CSkillLoader skill = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(skillID);
        if (skill == null || IsDead())
        {
            return;
        }
        eNpcBehaviour behaviour = eNpcBehaviour.None;
        List<CBaseNpc> hurt = GetTargets(skillID, ref behaviour, eEffectRangeType.HurtType);
        CActionLoader action = SingletonObject<CStaticDownload<CActionLoader>>.GetInst().GetStaticInfo(skill.GetAttackID());
        for (int i = 0; i < hurt.Count; i++)
        {
            HitTarget(hurt[i], skill, skillupInfo, action);
        }
    }

    private bool LaunchFlyParticle(CSkillCast cast)
    {
        if (cast.action == null || m_myTrans == null)
        {
            return false;
        }
        CParticleHitInfo hitInfo = new CParticleHitInfo(cast.skill.GetKey(), OnParticleHit);
        bool bSimulation = m_pBattleScene != null && m_pBattleScene.IsSimulation;
        List<uint> effects = cast.action.GetFixedEffects();
        bool bLaunched = false;
        for (int i = 0; i < effects.Count; i++)
        {
            CParticleLoader pInfo = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(effects[i]);
            if (pInfo == null)
            {
                continue;
            }
            eParticleType sort = pInfo.GetParticleSort();
            CBaseNpc target = cast.targets.Count > 0 ? cast.targets[0] : CurrTarget;
            if (sort == eParticleType.Chase_Normal || sort == eParticleType.Chase_PopUp || sort == eParticleType.Chase_PopUp_NoRepeat)
            {
                uint index = SingletonObject<CParticleManager>.GetInst().CreateChaseParticle(effects[i], m_myTrans, hitInfo, bSimulation);
                if (index != 0)
                {
                    m_flyTargets[index] = target;
                    bLaunched = true;
                }
            }
            else if (sort == eParticleType.NonChase_Penetration || sort == eParticleType.NonChase_Explosion || sort == eParticleType.NonChase_Archery)
            {
                Vector3 dst = target != null ? target.GetPosition() : GetPosition() + m_myTrans.forward * 10f;
                uint index = SingletonObject<CParticleManager>.GetInst().CreateNonChaselParticle(effects[i], m_myTrans, dst, hitInfo, bSimulation);
                if (index != 0)
                {
                    m_flyTargets[index] = target;
                    bLaunched = true;
                }
            }
        }
        return bLaunched;
    }

    private Dictionary<uint, CBaseNpc> m_flyTargets = new Dictionary<uint, CBaseNpc>();

    /// <summary>
    /// A missile of this unit reports: while still looking (CheckState) it is sent after its
    /// target; on arrival the unit it reached is hit.
    /// </summary>
    private void OnParticleHit(uint particleIndex, uint uid, uint skillLoaderKey, eChaseState state)
    {
        CParticle particle = SingletonObject<CParticleManager>.GetInst().GetParticle(particleIndex);
        CBaseNpc target;
        m_flyTargets.TryGetValue(particleIndex, out target);
        if (state == eChaseState.CheckState)
        {
            CChaseFlyParticle chase = particle as CChaseFlyParticle;
            if (chase != null && target != null && !target.IsDead() && target.GetTransform() != null)
            {
                chase.DestinationTrans = target.GetTransform();
                chase.ChaseState = eChaseState.ChaseState;
            }
            else if (particle != null && (target == null || target.IsDead()))
            {
                m_flyTargets.Remove(particleIndex);
                particle.Destory();
            }
            return;
        }
        CBaseNpc hit = m_pBattleScene != null ? m_pBattleScene.GetNpc(uid) : null;
        CSkillLoader skill = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(skillLoaderKey);
        if (!(particle is CChaseFlyParticle))
        {
            // a straight missile reports every unit it reaches and ends by itself
            if (hit != null && skill != null && !IsDead())
            {
                CSkillupInfo upInfo = null;
                m_skillDict.TryGetValue(skillLoaderKey, out upInfo);
                HitTarget(hit, skill, upInfo, SingletonObject<CStaticDownload<CActionLoader>>.GetInst().GetStaticInfo(skill.GetAttackID()));
            }
            return;
        }
        if (hit != null && skill != null && !IsDead())
        {
            CSkillupInfo up = null;
            m_skillDict.TryGetValue(skillLoaderKey, out up);
            CActionLoader action = SingletonObject<CStaticDownload<CActionLoader>>.GetInst().GetStaticInfo(skill.GetAttackID());
            if (skill.GetSkillRange() == eSkillRange.FlyParticleAoe)
            {
                float radius = RangeArg(skill.GetRangeArgs(), 0, 2f);
                foreach (CBaseNpc npc in new List<CBaseNpc>(m_pBattleScene.GetNpcDict().Values))
                {
                    if (IsEnemy(npc) && Common.Get2DVecter3Length(npc.GetPosition(), hit.GetPosition()) <= radius)
                    {
                        HitTarget(npc, skill, up, action);
                    }
                }
            }
            else
            {
                HitTarget(hit, skill, up, action);
            }
        }
        m_flyTargets.Remove(particleIndex);
        if (particle != null)
        {
            particle.Destory();
        }
    }

    /// <summary>
    /// Plays the effects of an action row on this unit: bound, ground and camera effects.
    /// </summary>
    protected void PlayActionEffects(CActionLoader action)
    {
        GameObject bindObj = GetEffectBindObject();
        if (bindObj == null || (m_pBattleScene != null && m_pBattleScene.IsSimulation))
        {
            return;
        }
        List<uint> effects = new List<uint>(action.GetFixedEffects());
        if (action.GetRandomEffects().Count > 0)
        {
            effects.Add(action.GetRandomEffect());
        }
        CParticleManager manager = SingletonObject<CParticleManager>.GetInst();
        for (int i = 0; i < effects.Count; i++)
        {
            CParticleLoader pInfo = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(effects[i]);
            if (pInfo == null)
            {
                continue;
            }
            switch (pInfo.GetParticleSort())
            {
                case eParticleType.BodyBind:
                    manager.CreateBindEffect(effects[i], bindObj);
                    break;
                case eParticleType.GroundSpecified:
                    manager.CreateGroundEffect(effects[i], m_myTrans.position, m_myTrans.rotation.eulerAngles);
                    break;
                case eParticleType.GroundChase:
                    manager.CreateGroundEffect(effects[i], m_myTrans);
                    break;
                case eParticleType.Camera:
                    manager.CreateCameraEffect(effects[i]);
                    break;
                case eParticleType.Hook:
                    manager.CreateHookEffect(effects[i], bindObj);
                    break;
            }
        }
    }

    #endregion

    #region targets and damage

    public bool IsEnemy(CBaseNpc npc)
    {
        if (npc == null || npc == this || npc.IsDead())
        {
            return false;
        }
        if (npc.NpcSort == eNpcSort.Pet || npc.NpcSort == eNpcSort.Soul || npc.NpcSort == eNpcSort.Mechanism)
        {
            return false;
        }
        return npc.NpcGroup != m_npcGroup && npc.NpcGroup != eNpcGroup.Neutral && npc.NpcGroup != eNpcGroup.GameStory
            && m_npcGroup != eNpcGroup.Neutral && m_npcGroup != eNpcGroup.GameStory;
    }

    protected static float RangeArg(List<double> args, int index, float def)
    {
        return (args != null && args.Count > index && args[index] > 0) ? (float)args[index] : def;
    }

    protected static float RangeArg(List<float> args, int index, float def)
    {
        return (args != null && args.Count > index && args[index] > 0f) ? args[index] : def;
    }

    /// <summary>
    /// The enemies a skill reaches. JudgeType: who it should be aimed at (in its judge range, the
    /// nearest first); behaviour tells Attack when someone is in reach, Chase when the nearest enemy
    /// is further away, None when there is nobody. HurtType: who its hit strikes, by its range
    /// shape (range args: radius or length, then angle in degrees or width).
    /// </summary>
    public List<CBaseNpc> GetTargets(uint skillID, ref eNpcBehaviour behaviour, eEffectRangeType rangeType)
    {
        List<CBaseNpc> result = new List<CBaseNpc>();
        behaviour = eNpcBehaviour.None;
        CSkillLoader skill = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(skillID);
        if (skill == null || m_pBattleScene == null || m_myTrans == null)
        {
            return result;
        }
        Vector3 pos = GetPosition();
        Vector3 forward = m_myTrans.forward;
        List<CBaseNpc> enemies = new List<CBaseNpc>();
        foreach (CBaseNpc npc in m_pBattleScene.GetNpcDict().Values)
        {
            if (IsEnemy(npc) && !npc.IsHide() && npc.GetTransform() != null)
            {
                enemies.Add(npc);
            }
        }
        enemies.Sort((a, b) => Common.Get2DVecter3Length(pos, a.GetPosition()).CompareTo(Common.Get2DVecter3Length(pos, b.GetPosition())));

        if (rangeType == eEffectRangeType.JudgeType)
        {
            List<float> judge = skill.GetJudgeArgs();
            float radius = RangeArg(judge, 0, DEFAULT_JUDGE_RADIUS);
            for (int i = 0; i < enemies.Count; i++)
            {
                float dist = Common.Get2DVecter3Length(pos, enemies[i].GetPosition()) - enemies[i].CharacterRadius;
                if (dist <= radius)
                {
                    result.Add(enemies[i]);
                }
            }
            if (result.Count > 0)
            {
                behaviour = eNpcBehaviour.Attack;
            }
            else if (enemies.Count > 0)
            {
                behaviour = eNpcBehaviour.Chase;
            }
            return result;
        }

        List<double> args = skill.GetRangeArgs();
        CBaseNpc main = CurrTarget;
        switch (skill.GetSkillRange())
        {
            case eSkillRange.Rect:
                {
                    float length = RangeArg(args, 0, DEFAULT_JUDGE_RADIUS);
                    float width = RangeArg(args, 1, 1.5f);
                    for (int i = 0; i < enemies.Count; i++)
                    {
                        Vector3 d = enemies[i].GetPosition() - pos;
                        d.y = 0f;
                        float ahead = Vector3.Dot(d, forward);
                        float side = (d - forward * ahead).magnitude;
                        if (ahead >= -enemies[i].CharacterRadius && ahead <= length + enemies[i].CharacterRadius && side <= width / 2f + enemies[i].CharacterRadius)
                        {
                            result.Add(enemies[i]);
                        }
                    }
                }
                break;
            case eSkillRange.MagicCircle:
            case eSkillRange.RandomCircle:
            case eSkillRange.TargetCircle:
                {
                    float radius = RangeArg(args, 0, DEFAULT_JUDGE_RADIUS);
                    Vector3 center = (skill.GetSkillRange() == eSkillRange.TargetCircle && main != null) ? main.GetPosition() : pos;
                    for (int i = 0; i < enemies.Count; i++)
                    {
                        if (Common.Get2DVecter3Length(center, enemies[i].GetPosition()) - enemies[i].CharacterRadius <= radius)
                        {
                            result.Add(enemies[i]);
                        }
                    }
                }
                break;
            case eSkillRange.SingleTaget:
            case eSkillRange.CurrentTarget:
            case eSkillRange.FlyParticleSingle:
                {
                    float radius = RangeArg(args, 0, DEFAULT_JUDGE_RADIUS * 4f);
                    CBaseNpc one = (main != null && enemies.Contains(main)) ? main : (enemies.Count > 0 ? enemies[0] : null);
                    if (one != null && Common.Get2DVecter3Length(pos, one.GetPosition()) - one.CharacterRadius <= radius)
                    {
                        result.Add(one);
                    }
                }
                break;
            case eSkillRange.RemoveBind:
                break;
            default:
                {
                    // arcs (and skills without a shape): radius and full opening angle
                    float radius = RangeArg(args, 0, DEFAULT_JUDGE_RADIUS);
                    float angle = RangeArg(args, 1, 360f);
                    for (int i = 0; i < enemies.Count; i++)
                    {
                        Vector3 d = enemies[i].GetPosition() - pos;
                        d.y = 0f;
                        if (d.magnitude - enemies[i].CharacterRadius > radius)
                        {
                            continue;
                        }
                        if (angle < 360f && d.sqrMagnitude > 0.0001f && Vector3.Angle(d, forward) > angle / 2f)
                        {
                            continue;
                        }
                        result.Add(enemies[i]);
                    }
                }
                break;
        }
        if (result.Count > 0)
        {
            behaviour = eNpcBehaviour.Attack;
        }
        return result;
    }

    /// <summary>
    /// A skill of this unit strikes the target: dodge, damage by both cards, life steal and
    /// reflection, the target's reaction and the skill's target scripts.
    /// </summary>
    public void HitTarget(CBaseNpc target, CSkillLoader skill, CSkillupInfo skillupInfo, CActionLoader action)
    {
        if (target == null || skill == null || target.IsDead() || !IsEnemy(target))
        {
            return;
        }
        bool bCritical;
        int damage = CalcDamage(target, skill, skillupInfo, out bCritical);
        if (damage < 0)
        {
            // dodged
            if (m_pBattleScene != null && !m_pBattleScene.IsSimulation && SingletonObject<FlywordMediator>.GetInst().IsOpen)
            {
                try
                {
                    SingletonObject<FlywordMediator>.GetInst().CreateWordType(target.GetPosition(),
                        target is Avatar ? FlyWordType.RoleDodgeWord : FlyWordType.MonsterDodgeWord);
                }
                catch (System.Exception e)
                {
                    MyLog.LogError("dodge word failed: " + e.Message);
                }
            }
            return;
        }
        target.OnBeHit(this, damage, bCritical, action);

        float steal = Rate(m_pCard.fLifeSteal) + m_buffManager.GetLifeSteal();
        if (steal > 0f && !IsDead())
        {
            AddHp(Mathf.Max(1, Mathf.RoundToInt(damage * steal)), false);
        }
        float reflex = Rate(target.m_pCard.fDamageReflex);
        if (reflex > 0f && !IsDead())
        {
            AddHp(-Mathf.Max(1, Mathf.RoundToInt(damage * reflex)), false);
        }
        OnHitTarget(target);

        List<uint> scripts = skill.GetTargetScripts();
        for (int i = 0; i < scripts.Count; i++)
        {
            if (scripts[i] != 0 && !target.IsDead())
            {
                ScriptManager.RequestScript(scripts[i], target, skillupInfo, 0, skill.GetKey());
            }
        }
    }

    protected virtual void OnHitTarget(CBaseNpc target)
    {
    }

    /// <summary>
    /// Rates on cards come as fractions or, as the server sends them, in ten-thousandths.
    /// </summary>
    public static float Rate(float value)
    {
        return value > 100f ? value / 10000f : value;
    }

    /// <summary>
    /// The damage of one hit, or -1 when the target dodges it.
    /// Dodge chance: dodge / (dodge + hit rate + 100) plus the dodge bonus less the hit bonus, at
    /// most 75 %. Crit chance: crit / (crit + tenacity + 100) plus the crit bonus, at most 75 %.
    /// Damage: attack² / (attack + defence), physical and magic alike, times the skill's share of
    /// attack (its attribute row's damage: "flat~share in ten-thousandths", raised by the skill's
    /// upgrade), plus its flat part; times the crit damage (1.5 if the card has none) on a crit;
    /// raised by the attacker's damage promotion, lowered by the target's damage reduction and its
    /// buffs' absorption; at least 1.
    /// </summary>
    public int CalcDamage(CBaseNpc target, CSkillLoader skill, CSkillupInfo skillupInfo, out bool bCritical)
    {
        bCritical = false;
        stCharacterCard a = m_pCard;
        stCharacterCard t = target.m_pCard;
        System.Random rand = BattleScene.BattleRand;

        float dodge = (t.nDodge > 0 ? (float)t.nDodge / (t.nDodge + Mathf.Max(0, a.nHitRate) + 100f) : 0f)
            + Rate(t.fDodgeAddition) - Rate(a.fHitRateAddition);
        dodge = Mathf.Clamp(dodge, 0f, 0.75f);
        if (dodge > 0f && rand.NextDouble() < dodge)
        {
            return -1;
        }

        float physical = a.nAttack > 0 ? (float)a.nAttack * a.nAttack / (a.nAttack + Mathf.Max(0, t.nDefence)) : 0f;
        float magic = a.fMagicAttack > 0 ? (float)a.fMagicAttack * a.fMagicAttack / (a.fMagicAttack + Mathf.Max(0, t.fMagicDefence)) : 0f;

        float share = 1f;
        float flat = 0f;
        if (skill != null && skill.GetAttrID() != 0)
        {
            CAttrLoader attr = SingletonObject<CStaticDownload<CAttrLoader>>.GetInst().GetStaticInfo(skill.GetAttrID());
            if (attr != null)
            {
                List<int> dmg = attr.GetDamageList();
                if (dmg.Count > 0)
                {
                    flat = dmg[0];
                }
                if (dmg.Count > 1)
                {
                    share = dmg[1] / 10000f;
                }
            }
        }
        if (skillupInfo != null && skillupInfo.skilluploader != null)
        {
            share *= 1f + skillupInfo.GetAttrPromotion();
        }
        float damage = (physical + magic) * share + flat;

        float crit = (a.nBingo > 0 ? (float)a.nBingo / (a.nBingo + Mathf.Max(0f, t.fTenaticy) + 100f) : 0f) + Rate(a.fBingoAddition);
        crit = Mathf.Clamp(crit, 0f, 0.75f);
        if (crit > 0f && rand.NextDouble() < crit)
        {
            bCritical = true;
            float multiple = Rate(a.fBingoDamage);
            damage *= multiple > 1f ? multiple : 1.5f;
        }

        damage *= 1f + Rate(a.fDamagePromote);
        damage *= 1f - Mathf.Clamp01(Rate(t.fDamageReduce));
        damage *= 1f - target.GetBuffManager().GetDamageAbsorb();
        return Mathf.Max(1, Mathf.RoundToInt(damage));
    }

    /// <summary>
    /// This unit is struck: it takes the damage, flinches (unless overlord, or busy with a skill),
    /// is pushed back by the action's displacement, and remembers who struck it.
    /// </summary>
    public virtual void OnBeHit(CBaseNpc attacker, int damage, bool bCritical, CActionLoader action)
    {
        if (IsDead())
        {
            return;
        }
        if (attacker != null && CurrTarget == null)
        {
            CurrTarget = attacker;
        }
        if (m_pAI != null)
        {
            m_pAI.OnBeHit(attacker, damage);
        }
        PlayBehitSound();
        AddHp(-damage, bCritical);
        if (IsDead())
        {
            return;
        }
        eActionState state = GetCurrActState();
        bool bBusy = state == eActionState.Skill || state == eActionState.Roll || state == eActionState.BeginSoul
            || state == eActionState.SoulSummon || state == eActionState.EndSoul || state == eActionState.Resurrect;
        if (!m_buffManager.IsOverlord() && !bBusy && m_bCanMove && m_npcSort != eNpcSort.Mechanism)
        {
            EnterState(eActionState.Behit);
            if (action != null && action.GetDisplacement() > 0f && attacker != null && m_myTrans != null)
            {
                Vector3 away = GetPosition() - attacker.GetPosition();
                away.y = 0f;
                if (away.sqrMagnitude > 0.0001f)
                {
                    SetPosition(GetPosition() + away.normalized * action.GetDisplacement(), false);
                }
            }
        }
    }

    public virtual CNpcBaseLoader GetNpcLoader()
    {
        return m_pNpcInfo;
    }

    public virtual void PlayBehitSound()
    {
        if (m_pNpcInfo != null && m_pNpcInfo.GetBehitSoundID() != 0)
        {
            CreateSound(m_pNpcInfo.GetBehitSoundID());
        }
    }

    public virtual void PlaySkillSound()
    {
    }

    public void CreateSound(uint soundID)
    {
        if (soundID == 0 || m_myTrans == null || (m_pBattleScene != null && m_pBattleScene.IsSimulation))
        {
            return;
        }
        SingletonObject<CMusicManager>.GetInst().CreateSound(m_myTrans.gameObject, soundID);
    }

    #endregion

    #region range

    public List<CBaseNpc> GetRangeNpcList()
    {
        return m_rangeNpcList;
    }

    /// <summary>
    /// Keeps the list of units this one has met (within its AI's guard radius).
    /// </summary>
    public void CheckNpcRange(CBaseNpc other)
    {
        if (other == null || other == this)
        {
            return;
        }
        float radius = m_pAI != null ? m_pAI.GuardRadius : DEFAULT_JUDGE_RADIUS * 4f;
        if (Common.Get2DVecter3Length(GetPosition(), other.GetPosition()) <= radius)
        {
            if (!m_rangeNpcList.Contains(other))
            {
                m_rangeNpcList.Add(other);
            }
        }
        else
        {
            m_rangeNpcList.Remove(other);
        }
    }

    #endregion

    #region scripts

    public bool isCheckScriptValue(CScriptLoader pScriptInfo)
    {
        switch ((eScriptCheckType)pScriptInfo.GetType())
        {
            case eScriptCheckType.NPC_HP_PERCENT:
                return ScriptManager.bCheckAttribute(m_nHp, pScriptInfo, m_pCard.nMaxHp > 0 ? (float)m_nHp / m_pCard.nMaxHp : 0f);
            case eScriptCheckType.NPC_HP:
                return ScriptManager.bCheckAttribute(m_nHp, pScriptInfo);
            case eScriptCheckType.NPC_ENEMY_AREA:
                return ScriptManager.bCheckArea(this, pScriptInfo);
            case eScriptCheckType.NPC_ENEMY_DIRECTION:
                return ScriptManager.bCheckDirection(this, pScriptInfo);
            case eScriptCheckType.NOT_CHECKED:
                return true;
        }
        MyLog.LogError("isCheckScriptValue can't find scriptType: " + pScriptInfo.GetType());
        return false;
    }

    /// <summary>
    /// Runs the action of a script row on this unit (the true or false action by the check).
    /// Values: an id, or for the "other" actions "arg~scriptID" (delay in seconds, chance in
    /// percent, count).
    /// </summary>
    public void DoScriptResult(CScriptLoader pScriptInfo, bool bCheckValue, CSkillupInfo pSkillupInfo, int nDoScriptCount, uint uiSkillLoaderKey)
    {
        ushort action = bCheckValue ? pScriptInfo.GetTrueAction() : pScriptInfo.GetFalseAction();
        string value = bCheckValue ? pScriptInfo.GetTrueValue() : pScriptInfo.GetFalseValue();
        if (action == 0)
        {
            return;
        }
        uint id = MyConvert_Convert.ToUInt32(value);
        switch ((eScriptAction)action)
        {
            case eScriptAction.NPC_AddAura:
                AddAura(id);
                break;
            case eScriptAction.NPC_AddAlly:
                SummonAlly(id, pSkillupInfo);
                break;
            case eScriptAction.NPC_UseSkill:
                Command(eCommandType.UseSkill, new UseSkillCommandArg(id, null, true));
                break;
            case eScriptAction.NPC_ChangeMaterial:
                {
                    uint index = SingletonObject<CParticleManager>.GetInst().CreateChangeMaterial(id, this);
                    CChangeMaterialParticle particle = SingletonObject<CParticleManager>.GetInst().GetParticle(index) as CChangeMaterialParticle;
                    if (particle != null)
                    {
                        particle.StartPlay();
                    }
                }
                break;
            case eScriptAction.NPC_AddBuff:
                AddBuff(id, pSkillupInfo);
                break;
            case eScriptAction.NPC_DelBuff:
                DelBuff(id);
                break;
            case eScriptAction.NPC_SkillHit:
            case eScriptAction.NPC_SkillHitResult:
                CastSkillEffect(id, pSkillupInfo);
                break;
            case eScriptAction.NPC_PlayEffectAtMouse:
                if (m_myTrans != null)
                {
                    SingletonObject<CParticleManager>.GetInst().CreateGroundEffect(id, m_myTrans.position, m_myTrans.rotation.eulerAngles);
                }
                break;
            case eScriptAction.NPC_SkillBreak:
                if (m_cast != null)
                {
                    m_cast = null;
                    EnterState(eActionState.Idle);
                }
                break;
            case eScriptAction.NPC_IgoneCollider:
                ApplyCharacterCtrl = id == 0;
                break;
            case eScriptAction.NPC_Stealth:
                ShowNpc(id == 0);
                break;
            case eScriptAction.NPC_AttriDamage:
                {
                    CAttrLoader attr = SingletonObject<CStaticDownload<CAttrLoader>>.GetInst().GetStaticInfo(id);
                    if (attr != null)
                    {
                        int hp = Mathf.RoundToInt(CBuffManager.Part(attr.GetHPList(), m_pCard.nMaxHp));
                        AddHp(hp, false);
                    }
                }
                break;
            case eScriptAction.NPC_AddHP_Percent:
                AddHp(Mathf.RoundToInt(m_pCard.nMaxHp * MyConvert_Convert.ToSingle(value) / 100f), false);
                break;
            case eScriptAction.NPC_AddHP_Value:
                AddHp(MyConvert_Convert.ToInt32(value), false);
                break;
            case eScriptAction.Trigger_ActiveTrigger:
                SingletonObject<TriggerManager>.GetInst().ActiveTrigger(id);
                break;
            case eScriptAction.Trigger_CloseTrigger:
                SingletonObject<TriggerManager>.GetInst().CloseTrigger(id);
                break;
            case eScriptAction.Trigger_Success:
                if (m_pBattleScene != null)
                {
                    m_pBattleScene.GameOver(true, true);
                }
                break;
            case eScriptAction.Trigger_Failed:
                if (m_pBattleScene != null)
                {
                    m_pBattleScene.GameOver(true, false);
                }
                break;
            case eScriptAction.Other_DelayDoScript:
            case eScriptAction.Other_ProbabilityDoScript:
            case eScriptAction.Other_CountDoScript:
                DoFollowScript((eScriptAction)action, value, pSkillupInfo, nDoScriptCount, uiSkillLoaderKey);
                break;
            default:
                MyLog.LogError("DoScriptResult can't find script action: " + action);
                break;
        }
    }

    private void DoFollowScript(eScriptAction action, string value, CSkillupInfo pSkillupInfo, int nDoScriptCount, uint uiSkillLoaderKey)
    {
        string[] parts = value.Split('~');
        if (parts.Length < 2)
        {
            MyLog.LogError("DoScriptResult: " + action + " needs arg~scriptID, got " + value);
            return;
        }
        float arg = MyConvert_Convert.ToSingle(parts[0]);
        uint scriptID = MyConvert_Convert.ToUInt32(parts[1]);
        switch (action)
        {
            case eScriptAction.Other_DelayDoScript:
                SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(arg, (object[] args) =>
                {
                    if (!IsDead())
                    {
                        ScriptManager.RequestScript(scriptID, this, pSkillupInfo, nDoScriptCount, uiSkillLoaderKey);
                    }
                });
                break;
            case eScriptAction.Other_ProbabilityDoScript:
                if (BattleScene.BattleRand.NextDouble() * 100.0 < arg)
                {
                    ScriptManager.RequestScript(scriptID, this, pSkillupInfo, nDoScriptCount, uiSkillLoaderKey);
                }
                break;
            case eScriptAction.Other_CountDoScript:
                if (nDoScriptCount < (int)arg)
                {
                    ScriptManager.RequestScript(scriptID, this, pSkillupInfo, nDoScriptCount + 1, uiSkillLoaderKey);
                }
                break;
        }
    }

    /// <summary>
    /// Calls up a monster on this unit's side next to it; it follows this unit.
    /// </summary>
    private void SummonAlly(uint monsterID, CSkillupInfo skillupInfo)
    {
        if (m_pBattleScene == null || m_myTrans == null)
        {
            return;
        }
        Vector3 position = GetPosition() + m_myTrans.forward * (m_fRadius + 1f);
        if (m_pCharacterController != null)
        {
            position = m_pBattleScene.SummonPosition(GetPosition(), m_fRadius, false, this, m_pCharacterController, m_unitsType == eNpcUnitsType.Air, 1f);
        }
        Monster ally = m_pBattleScene.CreateMonster(monsterID, m_wLevel, position, m_myTrans.rotation, string.Empty, this, skillupInfo);
        if (ally != null)
        {
            m_allyList.Add(ally.Index);
        }
    }

    #endregion

    #region look

    public void SetFootEffect(bool bShow)
    {
        if (m_directPoint != null)
        {
            m_directPoint.SetActive(bShow);
        }
        if (m_shadow != null)
        {
            m_shadow.SetActive(bShow && !ClientMain.IsSupportShadowRunTime);
        }
    }

    /// <summary>
    /// The unit's collider: the controller it moves with and its radius (0 keeps the current one).
    /// </summary>
    public void SetCollider(CharacterController controller, float fRadius, bool bEnable)
    {
        m_pCharacterController = controller;
        if (fRadius > 0f)
        {
            m_fRadius = fRadius;
        }
        if (controller != null)
        {
            controller.enabled = bEnable && m_bApplyCharacterCtrl;
        }
    }

    /// <summary>
    /// Starts fading the unit out over time seconds.
    /// </summary>
    public virtual void SetAlphaVertexColorOff(float time)
    {
        m_liveState = eLiveState.Fade;
        m_alphaVertexSpeed = 1f / (time <= 0f ? float.Epsilon : time);
        SetFootEffect(false);
        HpComponentEnable(false);
    }

    public virtual void SetAlphaVertexColorOn(float time)
    {
        m_liveState = eLiveState.Grow;
        m_alphaVertexSpeed = 1f / (time <= 0f ? float.Epsilon : time);
        SetFootEffect(true);
    }

    protected virtual void ChangeAlphaVertexColor(bool add)
    {
        float step = m_alphaVertexSpeed * Timer.GetTimeForDateTime(TimerEx.DeltaTime);
        m_alphaVertexAlpha = Mathf.Clamp01(m_alphaVertexAlpha + (add ? step : -step));
        for (int i = 0; i < m_materiaslCount; i++)
        {
            if (m_materials[i] != null && m_materials[i].HasProperty("_AlphaCon"))
            {
                m_materials[i].SetFloat("_AlphaCon", m_alphaVertexAlpha);
            }
        }
        if ((add && m_alphaVertexAlpha >= 1f) || (!add && m_alphaVertexAlpha <= 0f))
        {
            m_liveState = eLiveState.NONE;
        }
    }

    /// <summary>
    /// restore: the body's own materials; otherwise one more material (DynamicShader's by index)
    /// laid over them.
    /// </summary>
    public virtual void AddMaterials(bool restore = true, int index = 0)
    {
        if (m_smr == null || m_smr.Length == 0)
        {
            return;
        }
        if (restore)
        {
            m_smr[0].materials = m_materials;
            return;
        }
        Material mat = DynamicShader.GetMaterials(index);
        if (mat == null)
        {
            return;
        }
        m_addMaterial = mat;
        Material[] mats = new Material[m_materiaslCount + 1];
        for (int i = 0; i < m_materiaslCount; i++)
        {
            mats[i] = m_materials[i];
        }
        mats[m_materiaslCount] = mat;
        m_smr[0].materials = mats;
    }

    #endregion

    #region release

    public virtual void Release(eObjectDestroyType type)
    {
        RemoveHpPanel();
        m_buffManager.ClearAllBuff();
        ClearAllAura();
        m_flyTargets.Clear();
        m_cast = null;
        m_bMoving = false;
        m_currTarget = null;
        m_followTrans = null;
        if (m_shadow != null)
        {
            Object.Destroy(m_shadow);
            m_shadow = null;
        }
        if (m_pLeftWeaponObject != null)
        {
            m_pLeftWeaponObject.DestroyGameObject(type);
            m_pLeftWeaponObject = null;
        }
        if (m_pRightWeaponObject != null)
        {
            m_pRightWeaponObject.DestroyGameObject(type);
            m_pRightWeaponObject = null;
        }
        if (m_pNpcObj != null)
        {
            m_pNpcObj.DestroyGameObject(type);
            m_pNpcObj = null;
        }
        m_myTrans = null;
        m_pAnimator = null;
        m_pCharacterController = null;
        m_smr = null;
        m_materials = null;
        m_materiaslCount = 0;
        m_mat = null;
        m_mat1 = null;
        m_pOriginCard = new stCharacterCard();
        m_nHp = 0;
        m_nLockHPValue = 0;
        m_pNpcInfo = null;
        m_bRemoved = true;
    }

    #endregion
}
