/*
 * Reads an extra AI rule from entries 2 to 6: a condition byte with its string argument, an event
 * type byte cast to eExtraAIEvent with its argument, and a repeat flag.
 */
using XLua;

[LuaCallCSharp, Hotfix]
public class CExtraAILoader : CBaseLoader
{
    byte m_condition;
    string m_arg;
    byte m_eventType;
    string m_eventArg;
    bool m_bRepeat;

    public byte GetCondition()
    {
        return GetByte(ref m_condition, list[2]);
    }
    public string GetArg()
    {
        return GetString(ref m_arg, list[3]);
    }
    public eExtraAIEvent GetEventType()
    {
        return (eExtraAIEvent)GetByte(ref m_eventType, list[4]);
    }
    public string GetEventArg()
    {
        return GetString(ref m_eventArg, list[5]);
    }
    public bool IsRepeat()
    {
        return GetBoolean(ref m_bRepeat, list[6]);
    }
}
