/*
 * Holds the gold-buy diamond price for each buy-count index and, per instance, a map from each
 * price to the index just past its last entry in Diamond.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp,Hotfix]
public class ShopDataTable
{
    public static int[] Diamond =
    {
        10,10,
        20,20,20,20,
        40,40,40,40,
        60,60,60,60,
        80,80,80,80,
        100,100,100,100,100,100,100,100,100,100,100,100,
        200
    };
    int[] tempDiamond =
{
        10,20,40,60,80,100,200
    };
    /// <summary>
    /// Pairs with tempDiamond by position; for example, 20 fills indices 2 to 5 of Diamond, so it
    /// maps to 6.
    /// </summary>
    int[] tempMaxTimes =
    {
        2,6,10,14,18,30,31
    };
    Dictionary<int, int> m_diamondMultiTimes = new Dictionary<int, int>();

    public Dictionary<int, int> diamondMultiTimes
    {
        get { return m_diamondMultiTimes; }
        set { m_diamondMultiTimes = value; }
    }
    public ShopDataTable()
    {
        for (int i = 0,iCount = tempDiamond.Length; i < iCount; i++)
        {
            if (!m_diamondMultiTimes.ContainsKey(tempDiamond[i]))
            {
                m_diamondMultiTimes.Add(tempDiamond[i], tempMaxTimes[i]);
            }
        }
    }
}
