/*
 * Builds one reward row in a mail's reward grid. The constructor looks the item id up in the item
 * table, then in the equipment table, adds a button row showing icon and count, and wires a click
 * that opens the item detail popup for the stored id.
 */
using UnityEngine;
using XLua;
using Protocol;


[LuaCallCSharp]
[Hotfix]
public class AwardItemComponent
{
    public MailPopupMediator partnerMediator;
    public CDynamicComponent dynamicPanel;
    public uint itemID;

    public AwardItemComponent(CDynamicComponent dynamic,MailItemInfo mailItem, bool isEquip=false)
    {
        // When neither table knows the id, the constructor returns before touching the grid, so no
        // row is added and itemID stays 0.
        CItemBaseLoader iteminfo = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(mailItem.uiItemId);
		if (iteminfo == null)
		{
			iteminfo = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(mailItem.uiItemId);
			if (iteminfo == null)
			{
				return;
			}

			isEquip = true;
		}
		itemID = mailItem.uiItemId;
        dynamicPanel = dynamic;
        CPanel panel = dynamicPanel.AddItem("(Button)AwardItem", true);
        CButton awardItemButton = panel.GetElementBase("(Button)AwardItem") as CButton;
        CLabel awardItemNumber = panel.GetElementBase("(Label)awarditemnumber") as CLabel;
        CSprite awardItemIcon = panel.GetElementBase("(Sprite)awarditemicon") as CSprite;
        awardItemButton.SetClickDelegate(OnAwardItemClick);

        
       
            // A count of 3 shows as "X3".
            awardItemNumber.Text = "X" + mailItem.uiItemNum.ToString();
            if (isEquip)
            {
                awardItemIcon.MySprite.spriteName = iteminfo.GetIcon();
            }
            else
            {
                awardItemIcon.MySprite.spriteName = iteminfo.GetIcon();
            }
            
          
       
    }
    void OnAwardItemClick(CButton button)
    {
        if (button == null)
        {
            return;
        }

        // Uses the itemID saved by the constructor and places the detail popup 150 units above
        // centre.
        ItemSimpleInfoMediator mediator = SingletonObject<ItemSimpleInfoMediator>.GetInst();
        mediator.SetItemInfo(itemID);
        mediator.SetPosition(new Vector3(0, 150, 0));
    }
}
