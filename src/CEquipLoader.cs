/*
 * Reads an equipment row on top of CItemBaseLoader, overriding the base item getters for name,
 * show name, quality, level, atlas, icon, path and collect ID with this table's list entries.
 * Scalars go through base helpers with a backing field each. Text ID groups and intensify costs
 * are built once from '$' groups of '~' values. The three price overrides return 0 whatever the
 * row holds.
 */
using System.Collections.Generic;
using XLua;

[LuaCallCSharp, Hotfix]
public class CEquipLoader : CItemBaseLoader
{

    private static Dictionary<string, CEquipLoader> m_dropEquipDict = new Dictionary<string, CEquipLoader>();
    protected string m_sName;
    protected string m_showName;
    byte m_byType;
    byte m_byJobLimit;
    byte byQualityLevel;
    uint nextEquipID;
    uint textID;
    uint repeatCount;
    uint m_limitLevel;
    string m_TuJiCeng;
    private List<string> tmpList = new List<string>();
    protected List<string> m_texturePath = new List<string>();
    protected string m_sPicDescribe;
    protected string m_sPicAtlas;
    protected string m_sDescribe;
    protected uint m_getcollectID;
    public override string GetName()
    {
        return GetString(ref m_sName, list[1]);
    }
    public override string GetShowName()
    {
        return GetString(ref m_showName, list[2]);
    }
    public byte GetEquipType()
    {
        return GetByte(ref m_byType, list[3]);
    }
    public byte GetJobLimit()
    {
        return GetByte(ref m_byJobLimit, list[4]);
    }
    /// <summary>
    /// m_byQuality, m_byLevel, m_atlasPath, m_sIcon and m_sPath aren't declared in this class, so
    /// they come from the base class.
    /// </summary>
    public override byte GetQuality()
    {
        return GetByte(ref m_byQuality, list[5]);
    }
    public byte GetQualityLevel()
    {
        return GetByte(ref byQualityLevel, list[6]);
    }
    public override byte GetLevel()
    {
        return GetByte(ref m_byLevel, list[7]);
    }
    public uint GetNextEquipID()
    {
        return GetUInt32(ref nextEquipID, list[8]);
    }
    public uint GetTextID()
    {
        return GetUInt32(ref textID, list[9]);
    }
    /// <summary>
    /// GetTextID also reads entry 9, as a single uint. Here the same entry is split on '$' and then
    /// '~', and the result is kept once it is non-empty.
    /// </summary>
    private List<List<uint>> textID1 = new List<List<uint>>();
    public List<List<uint>> GettextID1()
    {
        if (textID1.Count == 0)
        {
            tmpList.Clear();
            TransStrToStringList(tmpList, list[9], '$');
            foreach (string behavior in tmpList)
            {
                List<uint> values = new List<uint>();
                TransStrToUintList(values, behavior, '~');
                textID1.Add(values);
            }
        }
        return textID1;
    }
    public uint GetRepeatCount()
    {
        return GetUInt32(ref repeatCount, list[10]);
    }
    private List<List<uint>> intensifyUse = new List<List<uint>>();

    public List<List<uint>> GetIntensifyUse()
    {
        if (intensifyUse.Count == 0)
        {
           // This local tmpList hides the field of the same name, so this parse leaves the shared
           // field list untouched.
           List<string> tmpList = new List<string>();
            TransStrToStringList(tmpList, list[11], '$');
            foreach (string behavior in tmpList)
            {
                List<uint> values = new List<uint>();
                TransStrToUintList(values, behavior, '~');
                intensifyUse.Add(values);
            }
        }
        return intensifyUse;

    }
    public uint limitLevel
    {
        get { return GetUInt32(ref m_limitLevel, list[12]); }
    }
    /// <summary>
    /// TuJiCeng and GetAtlasPath both read entry 13, each into its own backing field.
    /// </summary>
    public string TuJiCeng
    {
        get { return GetString(ref m_TuJiCeng, list[13]); }
    }
    public override string GetAtlasPath()
    {
        return GetString(ref m_atlasPath, list[13]);
    }
    public override string GetIcon()
    {
        return GetString(ref m_sIcon, list[14]);
    }
    public override List<string> GetPath()
    {
        return TransStrToStringList(m_sPath, list[15], '$');
    }
    public List<string> GetTexturePath()
    {
        return TransStrToStringList(m_texturePath, list[16], '$');
    }
    public string GetPicDescribe()
    {
        return GetString(ref m_sPicDescribe, list[19]);
    }
    /// <summary>
    /// Entries 17, 18 and 19 back the description, picture atlas and picture description. Entry 18
    /// also feeds GetColletID, read as a uint.
    /// </summary>
    public string GetPicAtlas()
    {
        return GetString(ref m_sPicAtlas, list[18]);
    }
    public string GetDescribe()
    {
        return GetString(ref m_sDescribe, list[17]);
    }

    public override uint GetColletID()
    {
        return GetUInt32(ref m_getcollectID, list[18]);
    }
    /// <summary>
    /// Buy, sell and diamond prices are fixed at 0 for equipment, regardless of the row.
    /// </summary>
    public override int GetBuyPrice()
    {
        return 0;
    }
    public override int GetSellPrice()
    {
        return 0;
    }
    public override int GetBuyDiamondPrice()
    {
        return 0;
    }
}
