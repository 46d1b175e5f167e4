/*
 * Builds one row of the shop list by adding a panel to the dynamic component and creating a
 * GoodsComponent for each id in lineItem, with slots numbered from 1.
 */
using Protocol;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix,LuaCallCSharp]
public class ShopItemComponent
{

    ShopDetailsMediator shopMediator;

    CDynamicComponent dynamicCom;
    /// <summary>
    /// 动态组件的实例.
    /// </summary>
    CPanel dyPanel;

    List<uint> lineItem;
    /// <summary>
    /// 该条目上面包含的单位
    /// </summary>
    public GoodsComponent[] itemList;
    /// <summary>
    /// 条目号
    /// </summary>
    public int index;

    /// <summary>
    /// 条目个数
    /// </summary>
    public int count = 4;
    public ShopItemComponent(ShopDetailsMediator mediator,CDynamicComponent dynamic,List<uint> lineItem, string itemName)
    {
        this.shopMediator = mediator;
        // itemList has count (4) slots, so lineItem may hold at most that many ids.
        this.itemList = new GoodsComponent[this.count];
        this.dynamicCom = dynamic;
        this.lineItem = lineItem;

        this.dyPanel = dynamic.AddItem(itemName, true);

        for (int i = 0; i < lineItem.Count; i++)
        {
            this.itemList[i] = new GoodsComponent(this.dyPanel, mediator,i+1, lineItem[i]);
        }
    }
}
