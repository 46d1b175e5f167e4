/*
 * Drives the player's fighting partner in battle: when its AI loads, it gathers the partner's
 * active, passive and normal skills into one table for the AI. Each frame it also removes its
 * health bar once the game is over, and moves itself back next to the avatar when the avatar steps
 * off a platform.
 */
using Protocol;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless), LuaCallCSharp(GenFlag.No)]
public class AIPartner : BaseBattlePlayer
{
    /// <summary>
    /// Set while the avatar stands on a platform, and cleared once the partner has been moved back
    /// beside the avatar.
    /// </summary>
    protected bool m_bAvatarLastFrameInPlatform;

    protected override void LoadAI()
    {
        base.LoadAI();
        // Maps skill ID to level data: only passive skills carry a CSkillupInfo, while the active
        // and normal skills carry null. Dictionary.Add throws if the same ID appears twice.
        Dictionary<uint, CSkillupInfo> dictionary = new Dictionary<uint, CSkillupInfo>();
        CPlayer inst = SingletonObject<CPlayer>.GetInst();
        stPartnerinfo partnerInfo = SingletonObject<PartnerManager>.GetInst().GetPartnerInfoma(inst.GetPlayerInfo().uiFightPartnerID);
        // The array holds only the active skill, so the loop runs once, and it adds nothing if no
        // static skill data exists for that ID.
        uint[] numArray = new uint[] { partnerInfo.yb_activeSkillID };
        foreach (uint iSkillID in numArray)
        {
            CSkillLoader staticInfo = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(iSkillID);
            if (staticInfo != null)
            {
                dictionary.Add(iSkillID, null);
            }
        }
        PartnerSortItem partnerInfo2 = SingletonObject<PartnerManager>.GetInst().GetPartnerInfo(inst.GetPlayerInfo().uiFightPartnerID);
        foreach (PetPassiveSkill skill in partnerInfo2.info.passiveSkillList)
        {
            CSkillUpLoader loader = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(skill.uiSkillId);
            if (loader != null)
            {
                CSkillupInfo info = new CSkillupInfo((ushort) skill.uiSkillLv, loader);
                dictionary.Add(skill.uiSkillId, info);
            }
        }
        // Unlike the active and passive skills, the normal skill is added without any static-data
        // check.
        dictionary.Add(partnerInfo.yb_normalSkillID, null);
        // The table is handed over only if an AI object exists; otherwise it is dropped.
        if (this.m_pAI != null)
        {
            this.m_pAI.SetAI(0x3f3, null, dictionary);
        }
    }

    public override void InitPlayer(BattleScene battlescene, uint index, uint npcTypeID, stCharacterCard playerAttr, eNpcSort sort, Vector3 position, Quaternion rotation, eNpcGroup group, int layer, PartnerSortItem partnerInfo, string tag = "AIFriend")
    {
        base.InitPlayer(battlescene, index, npcTypeID, playerAttr, sort, position, rotation, group, layer, partnerInfo, tag);
    }

    public override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.K))
        {
            // Subtracts max HP plus one, so HP ends below zero whatever it was; with max 500, this
            // adds -501.
            this.AddHp(-this.GetMaxHp() - 1, false);
        }
        if ((this.m_pBattleScene != null) && (this.m_pBattleScene.IsGameOver() && (this.m_pHpPanel != null)))
        {
            this.RemoveHpPanel();
        }
        Avatar inst = SingletonObject<Avatar>.GetInst();
        if (inst != null)
        {
            // The move happens only on the first frame after the avatar leaves a platform, when
            // the flag is still true from the frame before.
            if (inst.InPlatform)
            {
                this.m_bAvatarLastFrameInPlatform = true;
            }
            else if (this.m_bAvatarLastFrameInPlatform)
            {
                // The scene picks a free spot near the avatar's position that fits the partner's
                // radius.
                Vector3 position = this.m_pBattleScene.SummonPosition(inst.GetPosition(), this.CharacterRadius, false, inst, inst.NpcCollider, false, 1f);
                this.SetPosition(position, false);
                this.m_bAvatarLastFrameInPlatform = false;
            }
        }
    }
}
