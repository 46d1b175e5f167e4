/*
 * Reads one tips row: its id, picture path and text from columns 0 to 2 of the inherited list,
 * each through a base typed getter paired with its own backing field.
 */
using Protocol;
using XLua;

/// <summary>
/// tips加载数据类
/// </summary>
[LuaCallCSharp, Hotfix]
public class CTipsLoader : CBaseLoader
{
    #region  private member

    private uint m_id;
    /// <summary>
    /// tips图片地址
    /// </summary>
    private string m_picpath;

    /// <summary>
    /// 文字
    /// </summary>
    private string m_loadtips;
    #endregion

    #region public propertys

    /// <summary>
    /// Tips编号
    /// </summary>
    public uint id
    {
        get { return GetUInt32(ref m_id, list[0]); }
    }

    /// <summary>
    /// tips图片地址
    /// </summary>
    public string picpath
    {
        get { return GetString(ref m_picpath, list[1]); }
    }

    /// <summary>
    /// tips文字
    /// </summary>
    public string loadtips
    {
        get { return GetString(ref m_loadtips, list[2]); }
    }
    #endregion
}
