/*
 * Exposes a boss row's name, hp, level, class, monster ID and map ID from list entries 1–4, 6 and
 * 7, each read through a CBaseLoader helper into its backing field. Entries 0 and 5 aren't read
 * here.
 */
using XLua;

[LuaCallCSharp, Hotfix]
public class CBossInfoLoader :CBaseLoader
{    
    public string m_sBossName;
    uint m_ulBossHp=0;
    string m_sBossLevel;
    uint m_uiBossClass=0;
    uint m_uiMonsterId = 0;
    uint m_uiMapId = 0;

    public string GetBossName()
    {        
        return GetString(ref m_sBossName, list[1]);
    }
    public uint GetBossHp()
    {
        return GetUInt32(ref m_ulBossHp, list[2]);
    }
    public string GetBossLevel()
    {
        return GetString(ref m_sBossLevel, list[3]);
    }
    public uint GetBossClass()
    {
        return GetUInt32(ref m_uiBossClass, list[4]);
    }    
    public uint GetMonsterId()
    {
        return GetUInt32(ref m_uiMonsterId, list[6]);
    }
    public uint GetMapId()
    {
        return GetUInt32(ref m_uiMapId, list[7]);
    }   
}
