using UnityEngine;

/// <summary>
/// The opposing player of arena, plunder and wasteland fights, fought by its AI. Its death wins
/// the battle (KillEnemyAvatar).
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class EnemyAvatar : BaseBattlePlayer
{
    public static EnemyAvatar GetInst()
    {
        return SingletonObject<EnemyAvatar>.GetInst();
    }

    protected override void LoadAI()
    {
        base.LoadAI();
        if (m_pPlayerLoader != null && m_pPlayerLoader.GetNormalSkill() != 0)
        {
            m_uiDefaultSkillID = m_pPlayerLoader.GetNormalSkill();
            AddSkill(m_uiDefaultSkillID, null, 0);
            m_pAI.RefreshSkills();
        }
    }

    protected override void OnNaturalDeath()
    {
        if (m_pBattleScene != null)
        {
            m_pBattleScene.UpdateWinProcess(eBattleWinCondition.KillEnemyAvatar, "1");
        }
    }
}
