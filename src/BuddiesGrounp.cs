/*
 * Builds one row of up to four partner slots in a dynamic list and refreshes them together.
 */
using System.Collections.Generic;
using UnityEngine;

class BuddiesGrounp
{
    private ChooseBuddiesMediator shopMediator;
    private CPanel dyPanel;
    public BuddiesComponent[] itemList;
    int count = 4;
    public BuddiesGrounp(ChooseBuddiesMediator mediator, CDynamicComponent dynamic, List<uint> lineItem, int star, string itemName = "component_buddy")
    {
        shopMediator = mediator;
        itemList = new BuddiesComponent[count];
        dyPanel = dynamic.AddItem(itemName, true);
        // Rows stack 240 units apart by list size: once the third row is added the list holds 3,
        // so that row sits at y = -480.
        dyPanel.LocalPosition = new Vector3(0, -(dynamic.GetList().Count - 1) * 240, 0);

        for (int i = 0; i < lineItem.Count; i++)
        {
            itemList[i] = new BuddiesComponent(dyPanel, shopMediator, i + 1, lineItem[i]);
        }
    }

    public void Refresh()
    {
        foreach (BuddiesComponent component in itemList)
        {
            component.Refresh();
        }
    }

  
}
