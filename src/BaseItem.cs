using Network;
using Protocol;
using System.Collections.Generic;
using XLua;

/// <summary>
/// One bag of the player's pack. ItemManager registers the item messages once and hands every
/// slot the server reports to the bag it belongs to, through UpdataList.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class BaseItem
{
    private List<PackItemInfo> m_itemList = new List<PackItemInfo>();

    public BaseItem()
    {
    }

    /// <summary>
    /// The bag's stacks, one per occupied slot.
    /// </summary>
    public List<PackItemInfo> ItemList
    {
        get { return m_itemList; }
    }

    /// <summary>
    /// ItemManager calls this for every bag. A bag's items reach it through ItemManager; a bag
    /// with requests of its own (equipment, relics) registers their answers here.
    /// </summary>
    public virtual void RegisteMessages(NetworkClient pClient)
    {
    }

    /// <summary>
    /// Puts the stack into its slot, replacing what the slot held; a stack of 0 empties the slot.
    /// </summary>
    public virtual void UpdataList(PackItemInfo itemInfo)
    {
        int pos = m_itemList.FindIndex(p => p.uiIndex == itemInfo.uiIndex);
        if (itemInfo.uiItemNum == 0 || itemInfo.uiItemId == 0)
        {
            if (pos >= 0)
            {
                m_itemList.RemoveAt(pos);
            }
        }
        else if (pos >= 0)
        {
            m_itemList[pos] = itemInfo;
        }
        else
        {
            m_itemList.Add(itemInfo);
        }
    }

    public void RemoveItem(ushort index)
    {
        m_itemList.RemoveAll(p => p.uiIndex == index);
    }

    public void Clear()
    {
        m_itemList.Clear();
    }

    public uint GetItemNum(uint itemId)
    {
        uint num = 0;
        for (int i = 0; i < m_itemList.Count; i++)
        {
            if (m_itemList[i].uiItemId == itemId)
            {
                num += m_itemList[i].uiItemNum;
            }
        }
        return num;
    }
}
