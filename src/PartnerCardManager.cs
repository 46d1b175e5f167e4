/*
 * Item container for one category whose message registration and list updates defer unchanged to
 * the base class.
 */
using Network;
using Protocol;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class PartnerCardManager : BaseItem
{
    public PartnerCardManager() : base() { }
    public override void RegisteMessages(NetworkClient pClient)
    {
        base.RegisteMessages(pClient);
    }
    public override void UpdataList(PackItemInfo itemInfo)
    {
        base.UpdataList(itemInfo);
    }

}
