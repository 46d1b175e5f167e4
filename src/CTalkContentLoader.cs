/*
 * Wraps one talk-content row, returning its id, NPC id, remark and text from columns 0 to 3
 * through the base typed getters, each paired with its own backing field.
 */
using XLua;

[LuaCallCSharp, Hotfix]
public class CTalkContentLoader : CBaseLoader
{
    #region private member

    /// <summary>
    /// 聊天唯一ID
    /// </summary>
    private uint m_ID;
    /// <summary>
    /// npc的ID
    /// </summary>
    private int m_npcID;

    /// <summary>
    /// 备注
    /// </summary>
    private string m_remark;

    /// <summary>
    /// 文本
    /// </summary>
    private string m_talkText;

    #endregion

    #region public method  

    public uint GetID()
    {
        return GetUInt32(ref m_ID, list[0]);
    }

    public int GetNpcID()
    {
        // Signed, unlike GetID, because column 1 is read with GetInt32.
        return GetInt32(ref m_npcID, list[1]);
    }
    public string GetRemark()
    {
        return GetString(ref m_remark, list[2]);
    }
    public string GetTalkText()
    {
        return GetString(ref m_talkText, list[3]);
    }

    #endregion
}
