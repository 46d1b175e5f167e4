/*
 * Exposes one loaded table row through typed properties over columns 0 to 6. Scalar columns go
 * through CBaseLoader helpers that take the backing field by reference. costInfo and openTime pass
 * a list field of this object, the column text and a '~' separator to CBaseLoader's list
 * converters.
 */
using System.Collections.Generic;
using XLua;


[Hotfix]
[LuaCallCSharp]
public class CUsualLoaer : CBaseLoader
{
    uint m_id;
    string m_desc;
    uint m_limitlevel;
    uint m_questOpen;
    List<uint> m_costInfo = new List<uint>();
    List<float> m_openTime = new List<float>();
    int m_times;

    public uint id
    {
        get
        {
            return GetUInt32(ref m_id, list[0]);
        }
    }
    public string desc
    {
        get
        {
            return GetString(ref m_desc, list[1]);
        }
    }
    public uint limitlevel
    {
        get
        {
            return GetUInt32(ref m_limitlevel, list[2]);
        }
    }

    public uint questOpen
    {
        get
        {
            return GetUInt32(ref m_questOpen, list[3]);
        }
    }
    public int times
    {
        get
        {
            return GetInt32(ref m_times, list[4]);
        }
    }
    /// <summary>
    /// The same list field is passed on every read of column 5.
    /// </summary>
    public List<uint> costInfo
    {
        get
        {
            return TransStrToUintList(m_costInfo, list[5], new char[] { '~' });
        }
    }

    public List<float> openTime
    {
        get
        {
            return TransStrToFloatList(m_openTime, list[6], new char[] { '~' });
        }
    }
}
