/*
 * Sets up a battle unit that fights beside the player. It is given the friend object tag, and once
 * its AI is loaded it takes its player row's normal skill as its default attack.
 */
using UnityEngine;

/// <summary>
/// A friend (or guild helper) who fights beside the player, driven by its AI.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class AIFriend : BaseBattlePlayer
{
    public void InitPlayer(BattleScene battlescene, uint index, uint npcTypeID, stCharacterCard playerAttr, eNpcSort sort, Vector3 position, Quaternion rotation, eNpcGroup group, int layer)
    {
        InitPlayer(battlescene, index, npcTypeID, playerAttr, sort, position, rotation, group, layer, null, DEFINE.AIFRIEND_OBJECT_TAG);
    }

    protected override void LoadAI()
    {
        base.LoadAI();
        if (m_pPlayerLoader != null && m_pPlayerLoader.GetNormalSkill() != 0)
        {
            // AddSkill has to run before RefreshSkills so that the AI's skill list includes the
            // normal attack; a row whose normal skill is 0 adds nothing.
            m_uiDefaultSkillID = m_pPlayerLoader.GetNormalSkill();
            AddSkill(m_uiDefaultSkillID, null, 0);
            m_pAI.RefreshSkills();
        }
    }
}
