/*
 * Exposes one row of a skin table: skin ID, model path, activation tip, name, effect ID and
 * normal-attack ID. It also holds a three-level property list parsed once from column 2. That
 * column is split on '*', each piece on '$', and each of those on '~'.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using XLua;

class CSkinLoader : CBaseLoader
{
    private uint m_skinId;
    private string m_skinModelPath;
    private string m_activeTip;
    private string m_skinName;
    /// <summary>
    /// Outer level per '*' segment, middle level per '$' entry, inner level the '~' numbers. It
    /// stays empty until skinProperty is first read.
    /// </summary>
    List<List<List<uint>>> m_skinProperty = new List<List<List<uint>>>();
    private uint m_skinEffectId;
    private uint m_skinNormalAttackID;


    public uint GetSkinId()
    {
        return GetUInt32(ref m_skinId, list[0]);
    }
    public string SkinModelPath
    {
        get { return GetString(ref m_skinModelPath, list[1]); }
    }
    public List<List<List<uint>>> skinProperty
    {
        get
        {
            // Returns the parsed instance after the first parse that yields segments. If the
            // column yields none, it is split again on every read.
            if (m_skinProperty.Count != 0)
            {
                return m_skinProperty;
            }
            List<string> tmp = new List<string>();
            // Example: "1~10$2~20*1~15" gives [[[1,10],[2,20]],[[1,15]]].
            TransStrToStringList(tmp, list[2], '*');
            foreach (var level in tmp)
            {
                List<string> tempe = new List<string>();
                // Fresh lists per segment are needed because m_skinProperty keeps references to
                // them.
                List<List<uint>> tmpUintArray = new List<List<uint>>();
                TransStrToStringList(tempe, level, '$');
                foreach (var item in tempe)
                {
                    List<uint> itemlist = new List<uint>();
                    TransStrToUintList(itemlist, item, '~');
                    tmpUintArray.Add(itemlist);
                }
                m_skinProperty.Add(tmpUintArray);
            }
            return m_skinProperty;
        }
    }
    public string ActiveTip
    {
        get { return GetString(ref m_activeTip, list[3]); }
    }
    public string SkinName
    {
        get { return GetString(ref m_skinName, list[4]); }
    }
    public uint GetSkinEffectId()
    {
        return GetUInt32(ref m_skinEffectId, list[5]);
    }
    public uint GetSkinNormalAttackID()
    {
        return GetUInt32(ref m_skinNormalAttackID, list[6]);
    }
}
