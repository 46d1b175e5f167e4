/*
 * Builds one row of pack slots on a dynamic list. The constructor adds a "component_item" panel
 * and wraps each slot in an ItemElement fed from the matching row entry. SetItemInfo swaps in new
 * row data and ResetItemInfo empties every slot.
 */
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using XLua;

[Hotfix][LuaCallCSharp]
public class ItemCompoent
{
    PackMediator packMediator;
    CDynamicComponent dynamicCom;
    CPanel dyPanel;
    List<PackItemInfo> lineItem;
    public ItemElement[] itemList;
    public int index = 0; // 位于的行数索引
    /// <summary>
    /// Slot count for the row. itemList is sized from it, so every row list passed in needs at
    /// least this many entries or the index lookups throw.
    /// </summary>
    public int count = 5;
    public ItemCompoent(PackMediator mediator,CDynamicComponent dynamic, List<PackItemInfo> lineItem)
    {
        this.packMediator = mediator;
        this.itemList = new ItemElement[count]; ;
        this.dynamicCom = dynamic;
        this.lineItem = lineItem;
        dyPanel = dynamic.AddItem("component_item");
        for (int i = 0; i < itemList.Length; i++)
        {
            // Slots are numbered from 1, so element 0 binds to controls ending in "1", such as
            // "(Toggle)item1".
            this.itemList[i] = new ItemElement(dyPanel, lineItem[i], i + 1);
            itemList[i].SetItemElement(this.lineItem[i].uiItemId);
        }
    }
    public void SetItemInfo(List<PackItemInfo> lineItem,float time = 0)
    {
        if (itemList == null) return;
        this.lineItem = lineItem;
        // lineItem is replaced at once, but the slots keep their old display until the callback
        // runs DelayItemInfo after time seconds.
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(time, DelayItemInfo);
    }
    void DelayComponent(params object[] args)
    {
        dyPanel = dynamicCom.AddItem("component_item");
        packMediator.itemComponentList.Add(this);
        dynamicCom.RepositionNow();

        for (int i = 0; i < itemList.Length; i++)
        {
            this.itemList[i] = new ItemElement(dyPanel, lineItem[i], i + 1);
            itemList[i].SetItemElement(this.lineItem[i].uiItemId, lineItem[i]);
        }
    }
    void DelayItemInfo(params object[] args)
    {
        for (int i = 0; i < itemList.Length; i++)
        {
            itemList[i].SetItemElement(this.lineItem[i].uiItemId, lineItem[i]);
        }
    }
    public void SetPosition(Vector3 p)
    {
        if (dyPanel == null) return;
        dyPanel.ElementObj.transform.localPosition = p;
    }
    public Vector3 GetPosition()
    {
        if (dyPanel == null) return Vector3.zero;
        return dyPanel.ElementObj.transform.localPosition;
    }
    public Transform GetTransform()
    {
        // Unlike the two position methods this has no dyPanel check, so a panel must already have
        // been added.
        return dyPanel.ElementObj.transform;
    }
    public void ResetItemInfo(){
        for (int i = 0; i < itemList.Length; i++)
        {
            itemList[i].ResetItem();
        }
    }
}
