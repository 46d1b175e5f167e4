/*
 * Item container for one category: registration and list updates pass straight to the base, and it
 * adds a descending-id ordering of its items.
 */
using Network;
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class MountFoodItemManager : BaseItem
{
    public MountFoodItemManager() : base() { }
    public override void RegisteMessages(NetworkClient pClient)
    {
        base.RegisteMessages(pClient);
    }
    public override void UpdataList(PackItemInfo itemInfo)
    {
        base.UpdataList(itemInfo);
    }

    public List<PackItemInfo> GetSortList()
    {
        List<PackItemInfo> list = ItemList;
        // Comparing b to a sorts in descending order, e.g. ids 3, 7, 5 become 7, 5, 3.
        list.Sort((a, b) => { return b.uiItemId.CompareTo(a.uiItemId); });
        
        return list;
    }
}
