using System.Collections.Generic;

/// <summary>
/// The argument of a UseSkill command: the skill, the targets chosen for it (null or empty lets the
/// skill pick its own), and whether the skill is forced past the usual checks (cooldown, cost,
/// current action), as the revive skill is.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class UseSkillCommandArg
{
    public uint m_uiSkillID;
    public List<CBaseNpc> m_targetList;
    public bool m_bForce;

    public UseSkillCommandArg(uint uiSkillID, List<CBaseNpc> targetList, bool bForce = false)
    {
        m_uiSkillID = uiSkillID;
        m_targetList = targetList;
        m_bForce = bForce;
    }
}
