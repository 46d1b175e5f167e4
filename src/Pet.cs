/*
 * Sets up a battle pet from its pet row and skin row, then moves it after its master every frame
 * and fires its default skill when told the master is attacking. InitPet must succeed for IsValid
 * to hold; without it, Update does nothing. LoadAI builds the skill set from the pet's skills plus
 * its normal fly skill and picks the default skill. CreateNpc spawns the skin model raised by the
 * fly height, and LoadNpcCompleted scales it and, if no animator is set, loads the "_ctrl"
 * controller prefab. Setting MyMaster also gives the pet the master's group.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pet of a player in battle (pet table row, dressed in a skin). It follows its master, flying
/// at its height; when the master calls it, it casts its skill at the master's enemies. It cannot
/// be hurt.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class Pet : CBaseNpc
{
    private CPetLoader m_pPetLoader;
    private CSkinLoader m_pSkinLoader;
    private BaseBattlePlayer m_master;
    private ePetOccasion m_occasion;
    private bool m_bInitDone;

    public bool IsValid
    {
        // The pet is valid only after both rows were found and Init returned true.
        get { return m_bInitDone && m_pPetLoader != null && m_pSkinLoader != null; }
    }

    public BaseBattlePlayer MyMaster
    {
        get { return m_master; }
        set
        {
            m_master = value;
            if (value != null)
            {
                // A null master leaves the group as it was.
                m_npcGroup = value.NpcGroup;
            }
        }
    }

    public void InitPet(BattleScene battlescene, uint index, uint petID, int level, Vector3 position, ePetOccasion occasion, uint skinID)
    {
        // The flag is reset first, so a failed lookup leaves the pet invalid.
        m_bInitDone = false;
        m_occasion = occasion;
        m_pPetLoader = SingletonObject<CStaticDownload<CPetLoader>>.GetInst().GetStaticInfo(petID);
        m_pSkinLoader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinID);
        if (m_pPetLoader == null || m_pSkinLoader == null)
        {
            return;
        }
        m_pNpcInfo = m_pPetLoader;
        m_unitsType = eNpcUnitsType.Air;
        // Level is at least 1 (0 or -3 both become 1) and is then narrowed to ushort.
        m_bInitDone = Init(battlescene, index, petID, (ushort)Mathf.Max(1, level), eNpcSort.Pet, position, Quaternion.identity, DEFINE.UNTAGGED_OBJECT_TAG);
    }

    protected override void LoadAI()
    {
        base.LoadAI();
        // The dictionary drops duplicate skill ids. Its values stay null.
        Dictionary<uint, CSkillupInfo> skills = new Dictionary<uint, CSkillupInfo>();
        List<uint> petSkills = m_pPetLoader.GetPetSkills();
        for (int i = 0; i < petSkills.Count; i++)
        {
            if (!skills.ContainsKey(petSkills[i]))
            {
                skills.Add(petSkills[i], null);
            }
        }
        uint normal = m_pPetLoader.GetNormalFlySkill();
        if (normal != 0 && !skills.ContainsKey(normal))
        {
            skills.Add(normal, null);
        }
        m_pAI.SetAI(0, null, skills);
        // The default is the first pet skill, or the normal fly skill if there is none. If that is
        // 0, OnMasterEnterState does nothing.
        m_uiDefaultSkillID = petSkills.Count > 0 ? petSkills[0] : normal;
    }

    /// <summary>
    /// Cooldown of the skill the pet casts when called.
    /// </summary>
    public float GetPetSkillCD()
    {
        // The cooldown is 0 when the skill row is missing.
        CSkillLoader skill = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(m_uiDefaultSkillID);
        return skill != null ? skill.GetCD() : 0f;
    }

    /// <summary>
    /// The master attacks (calls the pet): the pet casts its skill at the master's target or the
    /// nearest enemy.
    /// </summary>
    public void OnMasterEnterState(BaseBattlePlayer master, eActionState state)
    {
        // Only the Attack state calls the pet. Every other state is ignored.
        if (state != eActionState.Attack || m_uiDefaultSkillID == 0 || m_myTrans == null)
        {
            return;
        }
        // If the master has a target, the pet takes it over; otherwise the pet keeps its current
        // target.
        if (master != null && master.CurrTarget != null)
        {
            CurrTarget = master.CurrTarget;
        }
        Command(eCommandType.UseSkill, new UseSkillCommandArg(m_uiDefaultSkillID, null, true));
    }

    protected override void CreateNpc(Vector3 position, Quaternion rotation)
    {
        m_pNpcObj = new CObject(m_pSkinLoader.SkinModelPath);
        m_pNpcObj.Layer = DEFINE.PET_LAYER;
        m_pNpcObj.Name = m_uiIndex.ToString();
        m_pNpcObj.CallBack = new ObjectCallback(this.LoadNpcCompleted);
        m_pNpcObj.IsMemoryFactory = true;
        m_pNpcObj.ObjectType = eObjectType.Pet;
        // For example, a position at y 0 with a fly height of 1.5 spawns the pet at y 1.5.
        m_pNpcObj.BornPosition = position + Vector3.up * m_pPetLoader.GetPetFlyHeight();
        m_pNpcObj.BornRotation = rotation;
        m_pNpcObj.LoadObject();
    }

    protected override void LoadNpcCompleted(GameObject o, params object[] args)
    {
        base.LoadNpcCompleted(o, args);
        if (o == null)
        {
            return;
        }
        // The model is scaled only when the row's scale is positive.
        if (m_pPetLoader.GetModleScale() > 0f)
        {
            o.transform.localScale = Vector3.one * m_pPetLoader.GetModleScale();
        }
        CharacterController ctrl = o.GetComponent<CharacterController>();
        if (ctrl != null)
        {
            ctrl.enabled = false;
        }
        // If no animator is set after the base callback, the controller comes from the sibling
        // "_ctrl" prefab.
        if (m_pAnimator == null)
        {
            string path = m_pSkinLoader.SkinModelPath;
            if (!string.IsNullOrEmpty(path) && path.Contains("_model"))
            {
                LoadHelp.LoadObject(string.Empty, path.Replace("_model", "_ctrl"), ThreadPriority.Normal, LoadAnimatorCtrl);
            }
        }
    }

    public override bool IsDead()
    {
        // The pet never counts as dead.
        return false;
    }

    public override void Update()
    {
        if (!IsValid)
        {
            return;
        }
        base.Update();
        FollowMaster();
    }

    /// <summary>
    /// Keeps within its follow radius of the master, flying at its height.
    /// </summary>
    private void FollowMaster()
    {
        // Following pauses while the pet is busy with an action.
        if (m_master == null || m_myTrans == null || m_master.GetTransform() == null || !NotInAction())
        {
            return;
        }
        Vector3 masterPos = m_master.GetPosition();
        // The follow radius falls back to 2 when the row gives zero or less.
        float follow = m_pPetLoader.GetPetFollowRadius() > 0f ? m_pPetLoader.GetPetFollowRadius() : 2f;
        float dist = Common.Get2DVecter3Length(masterPos, GetPosition());
        // With a radius of 2, a pet more than 8 away jumps to the master at fly height. Between 2
        // and 8 away it flies back toward the master, and within 2 it stays where it is.
        if (dist > follow * 4f)
        {
            SetPosition(masterPos + Vector3.up * m_pPetLoader.GetPetFlyHeight(), true);
            return;
        }
        if (dist > follow)
        {
            // The destination is half a radius from the master, on the pet's side of the master,
            // at the master's y plus the fly height.
            Vector3 dest = masterPos + (GetPosition() - masterPos).normalized * (follow * 0.5f);
            dest.y = masterPos.y + m_pPetLoader.GetPetFlyHeight();
            SetDestPosition(dest, true);
        }
    }

    public override void Release(eObjectDestroyType type)
    {
        base.Release(type);
        // The master is cleared and the pet marked invalid, so Update stops.
        m_master = null;
        m_bInitDone = false;
    }
}
