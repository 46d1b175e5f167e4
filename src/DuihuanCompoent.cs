/*
 * Builds one page of the exchange list: it adds a component_duihuancard item and fills its ten
 * numbered slots (1 to 10) with DuihuanElements; slots beyond the given entries get null and hide
 * themselves.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using XLua;
[Hotfix, LuaCallCSharp]
public class DuihuanCompoent
{
    BaseMediator packMediator;
    CDynamicComponent dynamicCom;
    CPanel dyPanel;
    public DuihuanElement[] itemList;
    List<CPubShopLoader> lineItem;
    public DuihuanCompoent(BaseMediator mediator, CDynamicComponent dynamic, List<CPubShopLoader> list)
    {
        packMediator = mediator;
        dynamicCom = dynamic;
        lineItem = list;
        itemList = new DuihuanElement[10];
        dyPanel = dynamic.AddItem("component_duihuancard", true);
        for (int i = 0; i < itemList.Length; i++)
        {
            if (i >= list.Count)
            {
                itemList[i] = new DuihuanElement(dyPanel, null, i + 1);
            }
            else
            {
                itemList[i] = new DuihuanElement(dyPanel, lineItem[i], i + 1);
                itemList[i].SetItemElement();
            }
        }
        // Pages are laid out 836 units apart by their position in the list; the second page sits
        // at x 836.
        dyPanel.LocalPosition = new Vector3((dynamic.GetList().Count - 1) * 836, 0f, 0f);
    }

    public void SetItemInfo(List<PackItemInfo> lineItem)
    {
    }

  
}
