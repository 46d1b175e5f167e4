/*
 * Keeps the client's copy of the player's items in step with the server, and sends use, sell and
 * synthesis requests. RegisteMessages must run first: it hooks the full list, added items and the
 * three answers, then lets each bag register its own messages. Every reported slot goes through
 * UpdateItem into the bag its index selects, with material-bag slots also copied into
 * TreasureItemManager, and each update marks the merged pack list stale. A use or sale remembers
 * its slot and count, and a success answer takes that count off the local stack until the server
 * reports the slot again.
 */
using Network;
using Protocol;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// The player's pack. The server reports slots; a slot's number tells its bag (slot / 1000, see
/// EnumItemBagRange), and each bag keeps its stacks in its own BaseItem manager.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class ItemManager : SingletonObject<ItemManager>
{
    /// <summary>
    /// This is the merged list of every bag except the worn equipment. It is rebuilt only when the
    /// dirty flag is set, and the same instance is always returned, so holders of it see it cleared
    /// and refilled.
    /// </summary>
    private PackItemInfoVec m_packItemList = new PackItemInfoVec();
    /// <summary>
    /// The flag starts true so that the first call builds the list.
    /// </summary>
    private bool m_packItemListDirty = true;

    // The use or sale waiting for its answer: the slot and how many.
    private ushort m_useIndex;
    /// <summary>
    /// Only one pending use and one pending sale are held. A second request sent before the first
    /// answer overwrites them.
    /// </summary>
    private ushort m_useCount;
    private ushort m_sellIndex;
    private ushort m_sellCount;

    public ItemManager()
    {
    }

    private static BaseItem GetBag(ushort index)
    {
        // The thousands digit of the index picks the bag. For example, 2015 / 1000 = 2 gives
        // NormalItemManager, and any index from 7000 up gives null.
        switch (index / 1000)
        {
            case 0: return SingletonObject<RoleEquipManager>.GetInst();
            case 1: return SingletonObject<EquipItemManager>.GetInst();
            case 2: return SingletonObject<NormalItemManager>.GetInst();
            case 3: return SingletonObject<PetFoodItemManager>.GetInst();
            case 4: return SingletonObject<MountFoodItemManager>.GetInst();
            case 5: return SingletonObject<PartnerCardManager>.GetInst();
            case 6: return SingletonObject<WELRETECItemManager>.GetInst();
        }
        return null;
    }

    private static IEnumerable<BaseItem> Bags()
    {
        // Each bag's first index (0, 1000, ... 6000) is passed to GetBag, so the same seven
        // managers come back in the same order every time.
        for (ushort bag = 0; bag <= 6; bag++)
        {
            yield return GetBag((ushort)(bag * 1000));
        }
    }

    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_SEND_CLIENT_ITEMINFO, SendItemInfo, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIFY_CLIENT_ADD_ITEM, NotifyAddItem, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_USE_ITEM_RESULT, UseItemResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_SELL_ITEM_RESULT, SellItemResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_SYNTHESIS_RESULT, SynthesisResult, true);
        // Each bag hooks its own messages after the manager's five handlers.
        foreach (BaseItem bag in Bags())
        {
            bag.RegisteMessages(pClient);
        }
    }

    /// <summary>
    /// Puts a slot as the server reports it into its bag.
    /// </summary>
    public void UpdateItem(PackItemInfo itemInfo)
    {
        BaseItem bag = GetBag(itemInfo.uiIndex);
        if (bag == null)
        {
            MyLog.LogError("Error: no bag for pack index " + itemInfo.uiIndex);
            return;
        }
        bag.UpdataList(itemInfo);
        // Slots in the material bag are mirrored into TreasureItemManager as well, so the two stay
        // in step.
        if (bag is NormalItemManager)
        {
            SingletonObject<TreasureItemManager>.GetInst().UpdataList(itemInfo);
        }
        // Every update marks the merged list stale, so the next GetPackItemList call rebuilds it.
        ItemsChanged();
    }

    public void ItemsChanged()
    {
        m_packItemListDirty = true;
    }

    /// <summary>
    /// How many of the item the player has: in the material bag, or with bAllBag in every bag
    /// but the worn equipment.
    /// </summary>
    public uint GetItemNum(uint itemId, bool bAllBag = false)
    {
        // By default only the material bag is counted.
        if (!bAllBag)
        {
            return SingletonObject<NormalItemManager>.GetInst().GetItemNum(itemId);
        }
        uint num = 0;
        // For example, 3 in the equipment bag and 2 in the material bag give 5. Worn pieces are
        // skipped.
        foreach (BaseItem bag in Bags())
        {
            if (!(bag is RoleEquipManager))
            {
                num += bag.GetItemNum(itemId);
            }
        }
        return num;
    }

    public List<PackItemInfo> GetNormalItemList()
    {
        return SingletonObject<NormalItemManager>.GetInst().ItemList;
    }

    /// <summary>
    /// Every stack in the bags, the worn equipment left out.
    /// </summary>
    public PackItemInfoVec GetPackItemList()
    {
        if (m_packItemListDirty)
        {
            m_packItemList.Clear();
            foreach (BaseItem bag in Bags())
            {
                if (!(bag is RoleEquipManager))
                {
                    m_packItemList.AddRange(bag.ItemList);
                }
            }
            m_packItemListDirty = false;
        }
        return m_packItemList;
    }

    public List<PackItemInfo> GetRoleEquipList()
    {
        return SingletonObject<RoleEquipManager>.GetInst().ItemList;
    }

    /// <summary>
    /// The equipment bag, with bWithRoleEquip also the worn pieces.
    /// </summary>
    public List<PackItemInfo> GetEquipItemList(bool bWithRoleEquip)
    {
        // The bag's list is copied, so adding worn pieces never changes the bag itself. Worn
        // pieces come after the bag's own stacks.
        List<PackItemInfo> list = new List<PackItemInfo>(SingletonObject<EquipItemManager>.GetInst().ItemList);
        if (bWithRoleEquip)
        {
            list.AddRange(GetRoleEquipList());
        }
        return list;
    }

    public void UseItem(uint itemId, ushort index, ushort count)
    {
        // The slot must be in the merged list, hold the same item id, and the count must be
        // nonzero, or nothing is sent. Worn slots are never in that list, so they are always
        // refused.
        PackItemInfo item = GetPackItemList().Find(p => p.uiIndex == index);
        if (item == null || item.uiItemId != itemId || count == 0)
        {
            MyLog.LogError("Error: no item " + itemId + " at pack index " + index);
            return;
        }
        // UseItemResult reads these back and takes the count off once the answer names this slot.
        m_useIndex = index;
        m_useCount = count;
        C2GReqUseItem msg = new C2GReqUseItem();
        msg.uiPackIndex = index;
        msg.uiCount = count;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_GAME_USE_ITEM, (ushort)ProCG.GAME_ACK_CLIENT_USE_ITEM_RESULT, msg);
    }

    public void SellItem(ushort index, ushort count)
    {
        // A zero count sends nothing. The slot itself is not checked here.
        if (count == 0)
        {
            return;
        }
        m_sellIndex = index;
        m_sellCount = count;
        C2GReqSellItem msg = new C2GReqSellItem();
        msg.uiPackIndex = index;
        msg.uiCount = count;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_GAME_SELL_ITEM, (ushort)ProCG.GAME_ACK_CLIENT_SELL_ITEM_RESULT, msg);
    }

    /// <summary>
    /// Makes count of the item from its materials; with useDiamond the server makes up missing
    /// materials with diamonds.
    /// </summary>
    public void HechengItem(uint itemId, uint count, bool useDiamond)
    {
        C2GReqSynthesis msg = new C2GReqSynthesis();
        msg.uiId = itemId;
        msg.uiCount = count;
        // The diamond choice travels as a single byte: 1 means use diamonds, 0 means don't.
        msg.uiDiamond = useDiamond ? (byte)1 : (byte)0;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_SYNTHESIS, (ushort)ProCG.GAME_ACK_CLIENT_SYNTHESIS_RESULT, msg);
    }

    /// <summary>
    /// Takes count from the slot's stack; the server's later report of the slot, if any, sets it
    /// as it is.
    /// </summary>
    private void TakeFromSlot(ushort index, ushort count)
    {
        // The slot is looked up in the merged list, so a worn slot is not found and nothing
        // changes.
        PackItemInfo item = GetPackItemList().Find(p => p.uiIndex == index);
        if (item == null)
        {
            return;
        }
        // A new record goes through UpdateItem, so the bag, TreasureItemManager and the dirty flag
        // all follow. The count stops at zero: taking 3 from 5 leaves 2, and taking 7 from 5
        // leaves 0.
        PackItemInfo rest = new PackItemInfo();
        rest.uiIndex = item.uiIndex;
        rest.uiItemId = item.uiItemId;
        rest.uiItemNum = item.uiItemNum > count ? item.uiItemNum - count : 0;
        rest.uiBaseAtt = item.uiBaseAtt;
        rest.uiRandAtt = item.uiRandAtt;
        UpdateItem(rest);
    }

    private void SendItemInfo(BinaryReader br)
    {
        G2CSendItemInfo msg = new G2CSendItemInfo();
        msg.Read(br);
        // A full list replaces everything: all seven bags and the treasure manager are emptied
        // before the slots are put back.
        foreach (BaseItem bag in Bags())
        {
            bag.Clear();
        }
        SingletonObject<TreasureItemManager>.GetInst().Clear();
        UpdateItems(msg.sItemInfoVec);
    }

    private void NotifyAddItem(BinaryReader br)
    {
        G2CNotifyAddItem msg = new G2CNotifyAddItem();
        msg.Read(br);
        UpdateItems(msg.sItemInfoVec);
    }

    private void UpdateItems(PackItemInfoVec items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            UpdateItem(items[i]);
        }
        // The worn weapon and clothes are the player's model.
        stHomeAvatarInfo avatar = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo();
        // The avatar's current ids are the starting point, so a weapon or clothes slot missing
        // from the worn list keeps its old id.
        uint weapon = avatar.uiWeaponID, clothes = avatar.uiClothesID;
        foreach (PackItemInfo worn in GetRoleEquipList())
        {
            if (worn.uiIndex == (ushort)eChaarcterEquipType.Weapon) weapon = worn.uiItemId;
            else if (worn.uiIndex == (ushort)eChaarcterEquipType.Clothes) clothes = worn.uiItemId;
        }
        SingletonObject<CPlayer>.GetInst().SetWeaponClothesID(weapon, clothes);
        // This runs after every full list and every added-items notice.
        SingletonObject<EquipItemManager>.GetInst().SetEquipNewTip();
    }

    private void UseItemResult(BinaryReader br)
    {
        G2CUseItemResult msg = new G2CUseItemResult();
        msg.Read(br);
        // On failure, the error text shows in red and the stack is left as it was.
        if (msg.uiResult != (ushort)EnumItemErr.ItemErr_Success)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
            return;
        }
        // Only an answer naming the remembered slot changes the stack, but on success an open
        // popup is refreshed either way.
        if (msg.uiIndex == m_useIndex)
        {
            TakeFromSlot(m_useIndex, m_useCount);
        }
        ItemPopMediator pop = SingletonObject<ItemPopMediator>.GetInst();
        if (pop.IsOpen)
        {
            pop.Refresh();
        }
    }

    private void SellItemResult(BinaryReader br)
    {
        G2CErrorResult msg = new G2CErrorResult();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumErrorType.EnumErrorType_Success)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
            return;
        }
        // The answer carries only a result code, so the count taken off is the sale remembered in
        // SellItem.
        TakeFromSlot(m_sellIndex, m_sellCount);
        SingletonObject<ItemPopMediator>.GetInst().SellComplete();
    }

    private void SynthesisResult(BinaryReader br)
    {
        G2CErrorResult msg = new G2CErrorResult();
        msg.Read(br);
        SmeltMediator smelt = SingletonObject<SmeltMediator>.GetInst();
        // The answer has three outcomes. Success and synthesis failure go to the smelt panel, and
        // any other code shows as red text.
        if (msg.uiResult == (ushort)EnumErrorType.EnumErrorType_Success)
        {
            smelt.Sucess();
        }
        else if (msg.uiResult == (ushort)EnumErrorType.EnumErrorType_SynthesisFailed)
        {
            smelt.Failed();
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
        }
    }
}
