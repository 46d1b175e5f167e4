/*
 * Keeps the equipment bag on the client and runs three exchanges with the server: putting a piece
 * on, strengthening a worn piece and melting bag pieces. Each request method sends a message, and
 * its answer reaches the handler bound in RegisteMessages. That handler reads the answer, updates
 * items through ItemManager or the bag's own RemoveItem, and refreshes whichever mediator is open.
 * Only melting keeps state between request and answer: RongLian stores the sent slots in
 * m_meltingList and SmeltResult removes exactly those. A second melt must therefore wait for the
 * first answer. CPartsLoader static data supplies the equipment type, quality and use level for
 * the lists and the new-equipment tip.
 */
using Network;
using Protocol;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// The equipment bag (slots from 1000): wearing, strengthening and melting ("ronglian") gear.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class EquipItemManager : BaseItem
{
    // The slots sent to be melted, taken out of the bag when the server agrees.
    private List<ushort> m_meltingList = new List<ushort>();

    public EquipItemManager() : base() { }

    public static EquipItemManager GetInst()
    {
        return SingletonObject<EquipItemManager>.GetInst();
    }

    /// <summary>
    /// Each handler is bound to the acknowledgement id that the matching request method names as
    /// its expected reply.
    /// </summary>
    public override void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_EQUIP_ON, EquipOnResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_STRENGTHEN_EQUIP, StrengthenResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_SMELT_EQUIP, SmeltResult, true);
    }

    /// <summary>
    /// The bag's pieces of one equipment type (the slot they are worn in).
    /// </summary>
    public List<PackItemInfo> GetTypeList(byte type)
    {
        // Pieces with no static entry are skipped. The result is a new list in bag order, so
        // changing it does not touch the bag.
        List<PackItemInfo> list = new List<PackItemInfo>();
        for (int i = 0; i < ItemList.Count; i++)
        {
            CPartsLoader loader = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(ItemList[i].uiItemId);
            if (loader != null && loader.GetEquipType() == type)
            {
                list.Add(ItemList[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// The bag's pieces for melting, lowest quality first, then lowest level.
    /// </summary>
    public List<PackItemInfo> GetRongLianSortList()
    {
        // Sorts a copy, so the bag's own order is untouched. A piece with no static entry counts
        // as quality 0 and level 0, so it sorts first.
        List<PackItemInfo> list = new List<PackItemInfo>(ItemList);
        CStaticDownload<CPartsLoader> parts = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst();
        list.Sort((a, b) =>
        {
            CPartsLoader la = parts.GetStaticInfo(a.uiItemId);
            CPartsLoader lb = parts.GetStaticInfo(b.uiItemId);
            int qa = la == null ? 0 : la.GetQuality();
            int qb = lb == null ? 0 : lb.GetQuality();
            if (qa != qb) return qa.CompareTo(qb);
            int va = la == null ? 0 : la.GetUseLevel();
            int vb = lb == null ? 0 : lb.GetUseLevel();
            if (va != vb) return va.CompareTo(vb);
            // The last tie-break on slot index gives a fixed order, because List.Sort is not
            // stable. Example: A (quality 2, level 10), B (1, 30) and C (1, 20) sort as C, B, A.
            return a.uiIndex.CompareTo(b.uiIndex);
        });
        return list;
    }

    public void InstallEquipRequest(ushort index)
    {
        C2GReqEquipOn msg = new C2GReqEquipOn();
        // This is the bag slot of the piece to wear. The server answers with the changed items,
        // which EquipOnResult applies.
        msg.uiPackIndex = index;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_GAME_EQUIP_ON, (ushort)ProCG.GAME_ACK_CLIENT_EQUIP_ON, msg);
    }

    /// <summary>
    /// Strengthens the worn piece of the given type (its slot).
    /// </summary>
    public void StrengthenEquipRequese(byte equipType)
    {
        C2GReqStrengthenEquip msg = new C2GReqStrengthenEquip();
        // The position sent is the equipment type, the same byte that GetEquipType returns.
        msg.uiEquipPos = equipType;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_GAME_STRENGTHEN_EQUIP, (ushort)ProCG.GAME_ACK_CLIENT_STRENGTHEN_EQUIP, msg);
    }

    public void RongLian(List<ushort> indexList)
    {
        // With nothing to melt, the melting screen is reset at once and no message goes out.
        if (indexList == null || indexList.Count == 0)
        {
            SingletonObject<RonglianMediator>.GetInst().Reset();
            return;
        }
        // The list is copied, so later changes to the caller's list do not alter which slots
        // SmeltResult removes.
        m_meltingList = new List<ushort>(indexList);
        C2GReqSmeltEquip msg = new C2GReqSmeltEquip();
        msg.itemIndexVec.AddRange(indexList);
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_GAME_SMELT_EQUIP, (ushort)ProCG.GAME_ACK_CLIENT_SMELT_EQUIP, msg);
    }

    /// <summary>
    /// Lights the equipment tip when the bag holds a piece the player can wear now that is of a
    /// better quality than the one worn in its slot (or fills an empty slot).
    /// </summary>
    public void SetEquipNewTip()
    {
        uint level = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel;
        List<PackItemInfo> worn = SingletonObject<RoleEquipManager>.GetInst().ItemList;
        CStaticDownload<CPartsLoader> parts = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst();
        bool hasBetter = false;
        for (int i = 0; i < ItemList.Count && !hasBetter; i++)
        {
            CPartsLoader loader = parts.GetStaticInfo(ItemList[i].uiItemId);
            // Pieces above the player's level cannot be worn yet, so they never light the tip.
            if (loader == null || loader.GetUseLevel() > level)
            {
                continue;
            }
            // A worn piece is found by matching its uiIndex to the equipment type, so in
            // RoleEquipManager the index is the slot.
            PackItemInfo current = worn.Find(p => p.uiIndex == loader.GetEquipType());
            CPartsLoader currentLoader = current == null ? null : parts.GetStaticInfo(current.uiItemId);
            // An empty slot, or a worn piece with no static entry, always counts as beaten.
            // Otherwise quality must be strictly higher, so an equal piece does not light the tip.
            // The loop stops at the first hit.
            hasBetter = currentLoader == null || loader.GetQuality() > currentLoader.GetQuality();
        }
        SingletonObject<HomeMainMediator>.GetInst().NewEquipTips = hasBetter;
    }

    private void EquipOnResult(BinaryReader br)
    {
        G2CAckEquipOnResult msg = new G2CAckEquipOnResult();
        msg.Read(br);
        // Any nonzero result is an error: it is shown in red and nothing is updated.
        if (msg.uiResult != 0)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
            return;
        }
        ItemManager items = SingletonObject<ItemManager>.GetInst();
        for (int i = 0; i < msg.sItemInfoVec.Count; i++)
        {
            items.UpdateItem(msg.sItemInfoVec[i]);
        }
        // Wearing changes both the bag and the worn set, so the tip is worked out again.
        SetEquipNewTip();
        EquipMainMediator equipMediator = SingletonObject<EquipMainMediator>.GetInst();
        if (equipMediator.IsOpen)
        {
            equipMediator.EquipComplete();
        }
    }

    private void StrengthenResult(BinaryReader br)
    {
        G2CStrengthenEquipResult msg = new G2CStrengthenEquipResult();
        msg.Read(br);
        EquipMainMediator equipMediator = SingletonObject<EquipMainMediator>.GetInst();
        if (msg.uiResult == 0)
        {
            SingletonObject<ItemManager>.GetInst().UpdateItem(msg.sItemInfo);
            if (equipMediator.IsOpen)
            {
                equipMediator.SetIntensifyEquip(msg.sItemInfo.uiIndex);
            }
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
        }
        // This runs after success and failure alike, so the strengthen button is enabled again
        // whatever the answer.
        if (equipMediator.IsOpen)
        {
            equipMediator.SetQHBtnEnable(true);
        }
    }

    private void SmeltResult(BinaryReader br)
    {
        G2CErrorResult msg = new G2CErrorResult();
        msg.Read(br);
        if (msg.uiResult == (ushort)EnumErrorType.EnumErrorType_Success)
        {
            // The slots come from those RongLian saved, because this message carries only a
            // result.
            for (int i = 0; i < m_meltingList.Count; i++)
            {
                RemoveItem(m_meltingList[i]);
            }
            SingletonObject<ItemManager>.GetInst().ItemsChanged();
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
        }
        // The list is cleared on both outcomes: a failed melt leaves the bag as it was, and the
        // next RongLian starts from an empty list.
        m_meltingList.Clear();
        RonglianMediator ronglian = SingletonObject<RonglianMediator>.GetInst();
        if (ronglian.IsOpen)
        {
            ronglian.Reset();
        }
    }
}
