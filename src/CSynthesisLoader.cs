/*
 * Reads one row of the synthesis table: the produced item with its count and chance, the required
 * items, coin, diamonds, success chance and description, each from a fixed column of the inherited
 * list. Scalars go through the base typed getters, while '~' and '$' cells are split into uint
 * lists, with needInfo built once into its field and reused afterwards.
 */
using Protocol;
using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// 合成表数据类
/// </summary>
[LuaCallCSharp, Hotfix]
public class CSynthesisLoader : CBaseLoader
{
    #region  private member
    /// <summary>
    /// 合成列表ID
    /// </summary>
    private uint m_id;

    /// <summary>
    /// 产出物品类型，这个类型看表TipDefine,ItemChar
    /// </summary>
    private byte m_type;

    /// <summary>
    /// 合成产出的物品ID和物品数量以及产出物品的产出几率:物品ID~物品数量~机率
    /// </summary>
    private List<uint> m_exchangeInfo = new List<uint>();

    /// <summary>
    /// key:交换ID（物品ID）value:合成的可产出ID[可以理解为一个id只能合成一件物品,这里缓存下来的话比较好运算]
    /// </summary>
    private Dictionary<uint, uint> m_ExchangeID = new Dictionary<uint, uint>();

    /// <summary>
    /// 所需要信息1,需要的物品或者等级，格式:ItemID~GridID~num$(没有GridID，给的道具在任意格子都可以用)
    /// type为1时必定在背包,为2时必定在装备栏
    /// </summary>
    private List<List<uint>> m_needInfo = new List<List<uint>>();

    /// <summary>
    /// 所需要信息2,需要的物品或者等级，格式:GridID~num(和type同样的类型，相应的GridID上有num个需要的物品)
    /// </summary>
    private List<uint> m_needCoin = new List<uint>();

    /// <summary>
    /// 成功几率
    /// </summary>
    private uint m_successchange;

    /// <summary>
    /// 所需要钻石
    /// </summary>
    private List<uint> m_needDiamond = new List<uint>();

    /// <summary>
    /// 描述
    /// </summary>
    private string m_description;
    #endregion

    #region public propertys

    /// <summary>
    /// 合成列表ID
    /// </summary>
    public uint id
    {
        get { return GetUInt32(ref m_id, list[0]); }
    }

    /// <summary>
    /// 类型
    /// </summary>
    public byte type
    {
        get { return GetByte(ref m_type, list[1]); }
    }

    /// <summary>
    /// 合成产出的物品ID和物品数量以及产出物品的产出几率:物品ID~物品数量~机率
    /// </summary>
    public List<uint> exchanageInfo
    {
        // Column 2 split on '~' into one flat list, so for a cell such as "3001~1~5000" the item
        // id, count and chance sit at indices 0, 1 and 2.
        get { return TransStrToUintList(m_exchangeInfo, list[2], '~'); }
    }

    /// <summary>
    /// 所需要信息1
    /// </summary>
    public List<List<uint>> needInfo
    {
        get
        {
            // Empty means not parsed yet, so a column 3 that yields no entries is parsed again on
            // every call.
            if (m_needInfo.Count != 0)
            {
                return m_needInfo;
            }

            var tmpStringList = new List<string>();
            // One '$' entry per required item, each split on '~', e.g. "2001~3~1$2002~0~2" gives
            // [[2001,3,1],[2002,0,2]].
            TransStrToStringList(tmpStringList, list[3], '$');
            foreach (string element in tmpStringList)
            {
                var tmpList = new List<uint>();
                TransStrToUintList(tmpList, element, '~');
                m_needInfo.Add(tmpList);
            }
            return m_needInfo;
        }
    }

    /// <summary>
    /// 所需要信息2
    /// </summary>
    public List<uint> needCoin
    {
        // Column 4 split on '~' into a flat list, the same way as exchanageInfo.
        get { return TransStrToUintList(m_needCoin, list[4], '~'); }
    }

    /// <summary>
    /// 所需要的钻石
    /// </summary>
    public List<uint> needDiamond
    {
        // Column 6: diamonds come after the success chance in column 5, although this property is
        // declared before it.
        get { return TransStrToUintList(m_needDiamond, list[6], '~'); }
    }

    /// <summary>
    /// 成功几率
    /// </summary>
    public uint successchange
    {
        get { return GetUInt32(ref m_successchange, list[5]); }
    }

    /// <summary>
    /// 描述
    /// </summary>
    public string Description
    {
        // Column 7, the last column this class reads.
        get { return GetString(ref m_description, list[7]); }
    }

    #endregion
}
