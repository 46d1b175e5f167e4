/*
 * Holds one trigger condition: its kind, its raw string arguments, the first argument as a number
 * for non-region kinds, and a completion flag set by BaseTrigger's handlers. A None condition
 * starts already completed.
 */
using System.Collections.Generic;
using XLua;


[Hotfix]
[LuaCallCSharp]
public class CTriggerCondition
{
    public eTriggerCondition m_eCondition;
    public List<string> m_sArg;
    public int m_nArg;
    public bool m_bCompleted;

    public CTriggerCondition(eTriggerCondition condition, List<string> arg)
    {
        m_eCondition = condition;
        m_sArg = arg;
        if (m_eCondition == eTriggerCondition.None)
        {
            m_bCompleted = true;
        }
        else
        {
            m_bCompleted = false;
        }
        if (condition != eTriggerCondition.EnterRegion &&
            condition != eTriggerCondition.ExitRegion && m_sArg.Count > 0)
        {
            m_nArg = MyConvert_Convert.ToInt32(m_sArg[0]);
        }
    }
}
