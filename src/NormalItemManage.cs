/*
 * Declares an item container that leaves message registration entirely to the base class. It also
 * holds plain data classes for one entry and its holes, where an entry can produce an independent
 * copy of itself.
 */
using Network;
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class NormalItemManager : BaseItem
{
    public NormalItemManager() : base() { }
    public override void RegisteMessages(NetworkClient pClient)
    {
        base.RegisteMessages(pClient);
    }
}

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CReliceHoleInfo
{
    public UInt16 uiType;
    public UInt16 uiLevel;
    public UInt32 uiCurExp;
};

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
//具体的魂装信息
public class CReliceInfo
{
    public UInt32 uiReliceId;
    //激活属性
    public byte bActiveAttr;
    //魂装孔
    public List<CReliceHoleInfo> holeList = new List<CReliceHoleInfo>();

    /// <summary>
    /// Builds a deep copy: each hole becomes a new object with its three fields copied, so edits to
    /// the copy's holes or hole list leave this instance unchanged. An empty hole list gives an
    /// empty new list.
    /// </summary>
    public CReliceInfo Clone()
    {
        CReliceInfo info = new CReliceInfo();
        info.uiReliceId = uiReliceId;
        info.bActiveAttr = bActiveAttr;
        info.holeList = new List<CReliceHoleInfo>();
        for (int i = 0; i < holeList.Count; i++)
        {
            CReliceHoleInfo hole = new CReliceHoleInfo();
            hole.uiType = holeList[i].uiType;
            hole.uiLevel = holeList[i].uiLevel;
            hole.uiCurExp = holeList[i].uiCurExp;
            info.holeList.Add(hole);
        }
        return info;
    }
}
