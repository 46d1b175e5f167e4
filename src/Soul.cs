/*
 * Attaches a soul model to a player's "BP_Soul" bone and runs it there as an NPC that cannot move
 * or turn on its own. InitSoul looks up the soul and skin data, calls the base Init and adds
 * passive skills. CreateNpc starts an asynchronous model load. Its callback, LoadNpcCompleted,
 * parents the model to the bone, swaps matching shaders and then loads a "_ctrl" asset. That
 * asset's callback, LoadAnimatorCtrl, sets up the Animator and, for type 1, binds the soul to
 * AIFriend. Update keeps the local offset fixed and caches the master and self transforms until
 * both are found.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class Soul : CBaseNpc
{
    public CAnimator m_Animator;

    /// <summary>
    /// Default type until InitSoul overwrites it with the pet ID.
    /// </summary>
    uint m_uiNpcType = DEFINE.SOUL_NPCTYPE_ID;
    private CSoulsLoader m_pSoulLoader;
    private CSkinLoader m_skinloader;
    private bool m_initDone;
    Timer m_effectOffTimer = new Timer();

    CharacterController m_characterController;


    eSoulOccasion m_petOccasion;

    BaseBattlePlayer m_masterNpc;

    Transform m_selfTransform;
    Transform m_masterTransform;
    /// <summary>
    /// Chooses the host in LoadNpcCompleted: 1 means AIFriend, and 0 or any other value means
    /// Avatar.
    /// </summary>
    int m_type;

    public uint NpcType
    {
        get { return m_uiNpcType; }
        set { m_uiNpcType = value; }
    }

    /// <summary>
    /// Becomes true once InitSoul finds soul data, and Update does nothing until then.
    /// </summary>
    public bool IsValid
    {
        get
        {
            if (m_pSoulLoader == null)
                return false;

            return true;
        }
    }

    public BaseBattlePlayer MyMaster
    {
        get { return m_masterNpc; }
        // Contains keeps the master from being added to m_rangeNpcList twice when the setter runs
        // again.
        set {
            m_masterNpc = value;
            if (!m_rangeNpcList.Contains(m_masterNpc))
            {
                m_rangeNpcList.Add(m_masterNpc);
            }            
        }
    }

    /// <summary>
    /// If the skin ID has no data, this returns before any flags are set. If the soul ID has no
    /// data, Init and the skill setup are skipped.
    /// </summary>
    public void InitSoul(BattleScene battlescene, uint index, uint uiPetID, ushort wLevel, Vector3 position, eSoulOccasion occasion, uint soulSkinId,int type=0)
    {
        m_type = type;
        m_petOccasion = occasion;
        m_uiNpcType = uiPetID;
        m_pSoulLoader = SingletonObject<CStaticDownload<CSoulsLoader>>.GetInst().GetStaticInfo(m_uiNpcType);
        m_skinloader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(soulSkinId);
        if (m_skinloader == null)
            return;

        // The soul's position comes from the host bone, so it never moves or turns by itself.
        CanMove = false;
        CanTurn = false;

        if (null != m_pSoulLoader)
        {
            m_pNpcInfo = m_pSoulLoader;
            Init(battlescene, index, NpcType, wLevel, eNpcSort.Soul, position, Quaternion.identity, "Untagged");

            // Each passive skill from SoulManager is added at its level, and entries with no
            // upgrade data are skipped silently.
            List<Protocol.PetPassiveSkill> skill = SingletonObject<SoulManager>.GetInst().CurPassiveSkill;
            foreach (Protocol.PetPassiveSkill item in skill)
            {
                CSkillUpLoader skillUpInfo = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(item.uiSkillId);
                if (null != skillUpInfo)
                {
                    CSkillupInfo skill_info = new CSkillupInfo((ushort)item.uiSkillLv, skillUpInfo);
                    AddSkill(item.uiSkillId, skill_info, 0);
                }
            }
        }
    }

    /// <summary>
    /// The normal attack comes from the skin data, not the soul data.
    /// </summary>
    public uint GetSkillID()
    {
        return m_skinloader.GetSkinNormalAttackID();
    }

    public uint GetEffect()
    {
        return m_pSoulLoader.soulsEffect;
    }

    protected override void CreateNpc(Vector3 position, Quaternion rotation)
    {
        string path = m_skinloader.SkinModelPath;

        m_pNpcObj = new CObject(path);
        m_pNpcObj.Layer = (int)eLayerMask.Soul;
        m_pNpcObj.Name = m_uiIndex.ToString();
        // The callback is set before LoadObject so that completion is always routed to
        // LoadNpcCompleted.
        m_pNpcObj.CallBack = LoadNpcCompleted;
        m_pNpcObj.IsMemoryFactory = true;
        m_pNpcObj.ObjectType = eObjectType.Soul;
        m_pNpcObj.BornPosition = position;
        m_pNpcObj.BornRotation = rotation;
        m_pNpcObj.LoadObject();
    }

    protected override void LoadNpcCompleted(GameObject o, params object[] args)
    {
        if (null == o)
            return;

        // Starting with Avatar makes any m_type other than 0 or 1 fall back to the local player.
        BaseBattlePlayer player = SingletonObject<Avatar>.GetInst();
        if (m_type == 0)
        {
            player = SingletonObject<Avatar>.GetInst();
        }
        else if (m_type == 1)
        {
            player = SingletonObject<AIFriend>.GetInst();
        }
        if (null == player)
            return;

        // If the host or its bone is missing, the attach is abandoned and the base completion
        // never runs.
        Transform bone = Common.GetBone(player.GetTransform(), "BP_Soul");
        if (null == bone)
            return;
        o.transform.forward = player.GetTransform().forward;
        o.transform.parent = bone;
        // Offset and 0.3 scale are relative to the bone, and InitModel and Update apply the same
        // offset again.
        o.transform.localPosition = new Vector3(0.4f, 0.8f, -0.4f);
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = Vector3.one * 0.3f;

        SoulRotate soulrotate = o.GetComponent<SoulRotate>();
        if (soulrotate != null)
        {
            soulrotate.enabled = false;
        }

        //设置shader
        MeshRenderer[] meshRenderers = o.GetComponentsInChildren<MeshRenderer>();
        // Only materials already using this shader are reassigned and given the preset values, and
        // the others are left as they are. Reading .material gives each renderer its own material
        // instance.
        if (meshRenderers.Length > 0)
        {
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                if (meshRenderers[i].material.shader.name.Equals("MyMobile/XRayAndBackLightVertex"))
                {
                    ChangeShaderToXRayAndBackLightVertex(meshRenderers[i].material, true);
                }
            }
        }

        SkinnedMeshRenderer[] smoothMeshRenderers = o.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (smoothMeshRenderers.Length > 0)
        {
            for (int i = 0; i < smoothMeshRenderers.Length; i++)
            {
                if (smoothMeshRenderers[i].material.shader.name.Equals("MyMobile/XRayAndBackLightVertex"))
                {
                    ChangeShaderToXRayAndBackLightVertex(smoothMeshRenderers[i].material, true);
                }
            }
        }

        // The base completion runs only after the model is parented, scaled and shaded.
        base.LoadNpcCompleted(o, args);

        string reaPath = m_skinloader.SkinModelPath;
        // Replace changes every occurrence, so "x_model" becomes "x_ctrl".
        reaPath = reaPath.Replace("_model", "_ctrl");
        LoadHelp.LoadObject(string.Empty, reaPath, ThreadPriority.Normal, LoadAnimatorCtrl, false);

        ApplyCharacterCtrl = false;
    }



    protected override void LoadAnimatorCtrl(string interim, Object asset)
    {
        // The loaded asset is cast directly, so it must be a GameObject.
        GameObject prefabs = (GameObject)asset;
        Animator animator = prefabs.GetComponent<Animator>();
        if (animator == null)
        {
            Debug.LogError(" can not find animator source: " + prefabs.name);
            return;
        }
        GameObject nSource = GetObject().gameCObject;
        
        // The controller and avatar are copied only when the model has no Animator, and an
        // existing Animator is kept unchanged.
        Animator targetAnimator = nSource.GetComponent<Animator>();
        if(targetAnimator==null)
        {
            targetAnimator = nSource.gameObject.AddComponent<Animator>();
            targetAnimator.runtimeAnimatorController = animator.runtimeAnimatorController;
            targetAnimator.avatar = animator.avatar;
        }

        // Adds FixingBP_Buff only when it is missing, so it is never added twice.
        FixingBP_Buff fixbuff = nSource.GetComponent<FixingBP_Buff>();
        if(fixbuff==null)
        {
            nSource.AddComponent<FixingBP_Buff>();
        }

        ApplyRootMotion = false;       
        m_Animator = new CAnimator(targetAnimator);
        GetObject().gameCObject.transform.LookAt(m_myTrans);
        // Disabling the controller keeps the physics from fighting the bone parenting.
        CharacterController ctrl = GetObject().gameCObject.transform.GetComponent<CharacterController>();
        if (ctrl != null)
        {
            ctrl.enabled = false;
        }

        // The AIFriend binding waits until the animator exists, so the bound soul is fully set up.
        if (m_type == 1)
        {
            AIFriend espPlayer = SingletonObject<AIFriend>.GetInst();
            if (espPlayer != null)
            {
                espPlayer.BindSoul(this);
            }
        }
    }

    protected override void InitModel(GameObject o)
    {
        base.InitModel(o);
        // The controller is disabled before it is passed to SetCollider.
        m_characterController = o.GetComponent<CharacterController>();
        if (m_characterController != null)
        {
            m_characterController.enabled = false;
            SetCollider(m_characterController, 0, true);
        }

        // This setting is global and turns off collisions between every Soul-layer and
        // PlayerNpc-layer object, not just this one.
        Physics.IgnoreLayerCollision((int)eLayerMask.Soul, (int)eLayerMask.PlayerNpc, true);
        o.transform.localPosition = new Vector3(0.4f, 0.8f, -0.4f);
    }

    public override void Update()
    {
        if (IsValid)
        {
            base.Update();

            if (GetTransform() != null)
            {
                // Exact float comparison means any drift in y resets the whole offset, while drift
                // in x or z alone is left uncorrected.
                if (GetTransform().localPosition.y != 0.8f)
                {
                    GetTransform().localPosition = new Vector3(0.4f, 0.8f, -0.4f);
                }
            }

            // Until m_initDone is set, each frame tries to cache the missing transforms and
            // returns early.
            if (!m_initDone)
            {
                if (m_masterNpc != null && m_selfTransform == null)
                {
                    m_masterTransform = m_masterNpc.GetTransform();
                }

                if (m_selfTransform == null)
                {
                    m_selfTransform = GetTransform();
                }
                if (m_masterNpc != null && m_selfTransform != null && m_masterTransform != null)
                {
                    m_initDone = true;
                }
                return;
            }
        }
    }

    public override void Release(eObjectDestroyType type)
    {
        base.Release(type);
        // Clearing the flag makes the transform caching run again after reuse, though the cached
        // transforms keep their old values.
        m_initDone = false;
    }

    public override bool IsDead()
    {
        // Souls are never treated as dead.
        return false;
    }


    protected void ChangeShaderValueColor_XRayAndBackLightVertex(Material mat, eXRayAndBackLightVertexShaderName name, Color color)
    {
        if (mat != null)
        {
            // The shader property name is the enum member's name, for example _BlendColor.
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

    /// <summary>
    /// With a null material the shader swap is skipped, and the value setters skip it too.
    /// </summary>
    protected void ChangeShaderToXRayAndBackLightVertex(Material mat, bool resetValue)
    {
        if (mat != null)
        {
            mat.shader = DynamicShader.GetShader("MyMobile/XRayAndBackLightVertex");
        }
        // Resetting writes the preset blend colour (0, 1, 0.835, 1), a blend of 0.65, a power of
        // 18 and an outline of 0.001.
        if (resetValue)
        {
            ChangeShaderValueColor_XRayAndBackLightVertex(mat, eXRayAndBackLightVertexShaderName._BlendColor
                , new Color(0.0f, 1f, 0.835f, 1f));
            ChangeShaderValueFloat_XRayAndBackLightVertex(mat, eXRayAndBackLightVertexShaderName._BlendVal, 0.65f);
            ChangeShaderValueFloat_XRayAndBackLightVertex(mat, eXRayAndBackLightVertexShaderName._BlendPower, 18);
            ChangeShaderValueFloat_XRayAndBackLightVertex(mat, eXRayAndBackLightVertexShaderName._Outline, 0.001f);

        }
    }
}
