using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit of the monster table: enemies that triggers spawn, summoned allies, escorted carriages,
/// mechanisms and chests. Its side, kind, model and AI come from its row; summoned units fight on
/// their summoner's side. When it falls, the triggers and the win and lose conditions hear of it,
/// and it fades away.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class Monster : CBaseNpc
{
    private string m_bornArea = string.Empty;
    private CBaseNpc m_summonerNpc;
    private CSkillupInfo m_allySkillupInfo;

    public string BornArea
    {
        get { return m_bornArea; }
        set { m_bornArea = value ?? string.Empty; }
    }

    public CBaseNpc SummonerNpc
    {
        get { return m_summonerNpc; }
        set { m_summonerNpc = value; }
    }

    public CSkillupInfo AllySkillupInfo
    {
        get { return m_allySkillupInfo; }
        set { m_allySkillupInfo = value; }
    }

    public CMonsterLoader MonsterLoader
    {
        get { return m_pNpcInfo as CMonsterLoader; }
    }

    public override bool Init(BattleScene battlescene, uint index, uint npcType, ushort wLevel, eNpcSort sort, Vector3 position, Quaternion rotation, string tag)
    {
        CMonsterLoader loader = SingletonObject<CStaticDownload<CMonsterLoader>>.GetInst().GetStaticInfo(npcType);
        if (loader == null)
        {
            MyLog.LogError("CreateMonster: monster " + npcType + " is not in the monster table");
            return false;
        }
        // the model, kind of movement and animations come from the model row
        if (SingletonObject<CStaticDownload<CMonsterModelLoader>>.GetInst().GetStaticInfo(loader.GetModelLoaderKey()) == null)
        {
            MyLog.LogError("CreateMonster: monster " + npcType + " has no model row " + loader.GetModelLoaderKey());
            return false;
        }
        m_pNpcInfo = loader;
        m_pOriginCard = new stCharacterCard();
        m_nHp = 0;
        m_npcGroup = m_summonerNpc != null ? m_summonerNpc.NpcGroup : loader.GetNpcGroup();
        m_unitsType = loader.GetUnitsType();
        if (wLevel == 0 && loader.GetLevel() > 0)
        {
            wLevel = (ushort)loader.GetLevel();
        }
        switch (loader.GetSort())
        {
            case eNpcSortType.Mechanism:
                sort = eNpcSort.Mechanism;
                break;
            case eNpcSortType.Ally:
                sort = eNpcSort.Ally;
                break;
            default:
                sort = m_summonerNpc != null && m_npcGroup != eNpcGroup.Evil ? eNpcSort.Ally : eNpcSort.Monster;
                break;
        }
        bool bInit = base.Init(battlescene, index, npcType, wLevel, sort, position, rotation, tag);
        if (!bInit)
        {
            battlescene.RemoveCreateMonsterFailsIndex(index, this);
        }
        return bInit;
    }

    protected override void LoadAI()
    {
        base.LoadAI();
        CMonsterLoader loader = MonsterLoader;
        Dictionary<uint, CSkillupInfo> skills = new Dictionary<uint, CSkillupInfo>();
        List<uint> skillList = loader.GetSkilllist();
        for (int i = 0; i < skillList.Count; i++)
        {
            if (skillList[i] != 0 && !skills.ContainsKey(skillList[i]))
            {
                skills.Add(skillList[i], m_allySkillupInfo);
            }
        }
        m_pAI.SetAI(loader.GetBaseAI(), loader.GetAIex(), skills);
        if (skillList.Count > 0)
        {
            m_uiDefaultSkillID = skillList[0];
        }
    }

    protected override void LoadNpcCompleted(GameObject o, params object[] args)
    {
        base.LoadNpcCompleted(o, args);
        if (o == null || m_pAnimator != null)
        {
            return;
        }
        // a model without its own controller takes the one beside it ("x_model" -> "x_ctrl")
        string path = MonsterLoader.GetPath();
        if (!string.IsNullOrEmpty(path) && path.Contains("_model"))
        {
            LoadHelp.LoadObject(string.Empty, path.Replace("_model", "_ctrl"), ThreadPriority.Normal, LoadAnimatorCtrl);
        }
    }

    protected override bool RemovesWhenDead()
    {
        return !IsChest();
    }

    protected override void OnNaturalDeath()
    {
        if (m_pBattleScene == null)
        {
            return;
        }
        // the dead unit's id reaches the triggers and the win and lose conditions (kills,
        // a protected unit, a boss)
        SingletonObject<TriggerManager>.GetInst().NpcDead(m_uiNpcType);
    }

    public override void RemoveNpc()
    {
        base.RemoveNpc();
        if (m_pBattleScene != null && !IsChest())
        {
            m_pBattleScene.RemoveNpc(m_uiIndex);
        }
        if (m_myTrans != null && m_myTrans.gameObject.activeSelf)
        {
            m_myTrans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Dresses the body in another material (for a material-change effect).
    /// </summary>
    public void ChangeToMaterial(Material material)
    {
        SkinnedMeshRenderer smr = SkinnedRenderer;
        if (smr == null || material == null)
        {
            return;
        }
        smr.materials = new Material[] { material };
    }

    public void RestoreChangeMaterialParticleMaterial()
    {
        SkinnedMeshRenderer smr = SkinnedRenderer;
        if (smr != null && m_materials != null)
        {
            smr.materials = m_materials;
        }
    }

    public override void Release(eObjectDestroyType type)
    {
        base.Release(type);
        m_summonerNpc = null;
        m_allySkillupInfo = null;
    }
}
