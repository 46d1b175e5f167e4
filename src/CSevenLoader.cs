/*
 * Reads a day number from column 0 and a nested list of reward IDs from column 2. In the reward
 * column, '$' separates entries and '~' separates the numbers within one.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CSevenLoader : CBaseLoader
{
    private byte signDay;
    private List<string> tmpList = new List<string>();
    private List<List<uint>> rewardID = new List<List<uint>>();

    public byte GetSignDay()
    {
        return GetByte(ref signDay, list[0]);
    }

    public List<List<uint>> GerewardID()
    {
        // The list is parsed once into rewardID and the same instance is returned afterwards. If
        // parsing yields nothing, it reruns on every call.
        if (rewardID.Count != 0)
        {
            return rewardID;
        }
        // A new local list is used here rather than the tmpList field. Example: "5~1$6~2" gives
        // [[5,1],[6,2]].
        List<string> tmpList = new List<string>();
        TransStrToStringList(tmpList, list[2], '$');
        foreach (var item in tmpList)
        {
            List<uint> itemlist = new List<uint>();
            TransStrToUintList(itemlist, item, '~');
            rewardID.Add(itemlist);
        }
        return rewardID;
    }

}
