/*
 * Reads one UI effect row: its remark, effect type, effect path, bink position, bullet time and
 * transition time from columns 1 to 6, each through a base typed getter with its own backing
 * field; column 0 is not read by this class.
 */
using XLua;

[LuaCallCSharp, Hotfix]
public class CUIEffectLoader : CBaseLoader
{
    #region
    /// <summary>
    /// Starts as string.Empty, as binkDot does, while effectRemark starts as null.
    /// </summary>
    private string effectPath = string.Empty;

    private string effectRemark;

    /// <summary>
    /// 表示效果类型
    /// </summary>
    private int effectType;

    /// <summary>
    /// ui突然变亮截屏到放下来所需要的时间
    /// </summary>
    private int bullteTime;

    /// <summary>
    /// 变亮变暗切换时间
    /// </summary>
    private float m_time;

    /// <summary>
    /// 确定bink点的位置
    /// </summary>
    private string binkDot = string.Empty;
    #endregion

    #region 接口
    public string EffectRemark
    {
        get { return GetString(ref effectRemark, list[1]); }
    }

    /// <summary>
    /// 表示效果特效类型
    /// </summary>
    public int EffectType
    {
        get { return GetInt32(ref effectType, list[2]); }
    }

    /// <summary>
    /// 特效
    /// </summary>
    public string EffectPath
    {
        get { return GetString(ref effectPath, list[3]); }
    }

    public string BinkDot
    {
        get { return GetString(ref binkDot, list[4]); }
    }

    public int BullteTime
    {
        // Column 5 as an int, while the transition time in column 6 is read as a float.
        get { return GetInt32(ref bullteTime, list[5]); }
    }

    /// <summary>
    /// 设置变亮变灰之间的过度时间
    /// </summary>
    public float time
    {
        get { return GetSingle(ref m_time, list[6]); }
    }
    #endregion
}
