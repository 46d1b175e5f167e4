/*
 * Exposes one row of a skill effect table, read from columns 1 to 6. It holds an effect type cast
 * to eAvatarEffect, '~'-separated extra arguments, delay and duration floats, a transfer flag and
 * a path.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CSkillEffectLoader : CBaseLoader
{
    private byte m_effectType;
    private List<string> m_list = new List<string>();
    private float m_delayTime;
    private float m_lastTime;
    private bool m_transfer;
    private string m_path;
    
    public eAvatarEffect GetEffectType()
    {
        // Column 0 is not read here, and the byte is cast without a range check.
        return (eAvatarEffect)GetByte(ref m_effectType, list[1]);
    }
    public List<string> GetExtraArgToSingleList(){
        return TransStrToStringList(m_list, list[2], '~');
    }
    public float GetDelayTime()
    {
        return GetSingle(ref m_delayTime, list[3]); 
    }
    public float GetLastTime()
    {
        return GetSingle(ref m_lastTime, list[4]); 
    }
    public bool GetTransfer()
    {
        return GetBoolean(ref m_transfer,list[5]);
    }
    public string GetPath()
    {
        return GetString(ref m_path,list[6]);
    }
}
