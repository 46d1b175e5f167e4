using Protocol;
using System.Collections.Generic;
using XLua;

/// <summary>
/// The stacks of the material bag that can be used (opened, eaten...): what the use popup shows.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class TreasureItemManager : BaseItem
{
    public TreasureItemManager() : base() { }

    public List<PackItemInfo> GetList()
    {
        return ItemList;
    }

    public override void UpdataList(PackItemInfo itemInfo)
    {
        CItemLoader loader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(itemInfo.uiItemId);
        if (loader != null && loader.IsCanUse())
        {
            base.UpdataList(itemInfo);
        }
        else
        {
            // The slot now holds something else, or nothing.
            RemoveItem(itemInfo.uiIndex);
        }
    }
}
