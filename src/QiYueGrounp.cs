/*
 * Builds one four-slot row of QiYueComponent items inside a dynamic component. The constructor
 * adds a panel and places it 200 units below the previous row. It fills slots from the
 * dictionary's key and value pairs in enumeration order, then fills the remaining slots with 0 and
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XLua;

class QiYueGrounp
{
    BuddiesLevelUpMediator levelUpMediator;
    CDynamicComponent dynamicCom;
    CPanel dyPanel;

    // 界面
    Dictionary<UInt32, UInt32> lineItem;
    public QiYueComponent[] itemList;
    public int index;
    public int count = 4;

    public QiYueGrounp(BuddiesLevelUpMediator mediator, CDynamicComponent dynamic, Dictionary<UInt32, UInt32> lineItem, int kind, string itemName = "component_qyitem")
    {
        levelUpMediator = mediator;
        itemList = new QiYueComponent[count];
        dynamicCom = dynamic;
        this.lineItem = lineItem;
        dyPanel = dynamic.AddItem(itemName, true);
        // Row n sits at y = -(n-1)*200, so the first row is at 0 and the third at -400.
        dyPanel.LocalPosition = new Vector3(0, (-(dynamic.GetList().Count - 1) * 200.0f), 0);

        // Slots are numbered from 1, and the dictionary must hold at most four pairs to fit the
        // array.
        for (int i = 0; i < lineItem.Count; ++i)
        {
            itemList[i] = new QiYueComponent(this.dyPanel, this.levelUpMediator, i + 1, lineItem.Keys.ElementAt(i), lineItem.Values.ElementAt(i), kind);
        }
        for (int i = lineItem.Count; i < 4; ++i)
        {
            itemList[i] = new QiYueComponent(this.dyPanel, this.levelUpMediator, i + 1, 0, 0, kind);
        }
    }
}
