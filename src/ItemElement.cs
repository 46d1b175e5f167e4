/*
 * Drives a single pack slot. The constructor finds the slot's checkbox, icon, quality frame, count
 * and name controls by their index suffix and hides the slot. SetItemElement then fills it from
 * static data, using the table picked by the id's leading digit. Selection is shared through
 * PackMediator.currentItemID: a click stores the id and opens ItemSimpleInfoMediator, and each
 * refresh checks the box only for that stored id. ResetItem blanks the slot so that clicks are
 * ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using XLua;

[Hotfix][LuaCallCSharp]
public class ItemElement
{
    PackMediator packMediator;
    public CPanel dyPanel;
    public CCheckbox itemCheckBox; //checckbox
    public CSprite itemIcon;     //物品图标
    public CLabel itemNumber;    //数量
    public CSprite itemCheckMark;//选中
    public CSprite itemquality;//物品颜色框
    public CLabel itemName;
    public GameObject fullObject;
    public UIDragScrollView packDrag;
    public UIButtonScale buttonScale;
    public UIPlaySound playSound;
    public int index;
    public uint itemID;
    public eItemType itemType;
    public PackItemInfo packItemInfo;
    public ItemElement(CPanel panel,PackItemInfo packItem,int index)
    {
        dyPanel = panel;
        itemID = packItem.uiItemId;
        packItemInfo = packItem;
        this.index = index;
        //初始化
        itemCheckBox = panel.GetElementBase("(Toggle)item" + index) as CCheckbox;
        itemIcon = panel.GetElementBase("(Sprite)itemicon" + index) as CSprite;
        itemCheckMark = panel.GetElementBase("(Sprite)itemcheckmark" + index) as CSprite;
        itemquality = panel.GetElementBase("(Sprite)itemqualityfloor" + index) as CSprite;
        // Scale and sound components are read once here so ElabelToggle can switch them along with
        // the checkbox; either may be absent and is null-checked there.
        buttonScale = itemCheckBox.ElementObj.GetComponent<UIButtonScale>();
        playSound = itemCheckBox.ElementObj.GetComponent<UIPlaySound>();
        itemNumber = panel.GetElementBase("(Label)itemnumber" + index) as CLabel;
        itemName = panel.GetElementBase("(Label)itemname" + index) as CLabel;
        //先屏蔽
        fullObject = itemIcon.ElementObj.transform.parent.gameObject;
        fullObject.SetActive(false);

        itemCheckBox.SetClickDelegate(OnItemClick);
        itemCheckBox.SetStateChange(OnItemChange);
        itemCheckMark.SetAlpha(0);
        itemCheckBox.IsChecked = false;
        // This singleton instance holds currentItemID, which the click handler writes and
        // SetItemElement reads.
        packMediator = SingletonObject<PackMediator>.GetInst();
    }
    public KeyValuePair<GameObject, CheckboxClickDelegate> GetKeyValue()
    {
        // Pairs the checkbox object with this slot's click handler, so a caller can target a click
        // on exactly this slot.
        return new KeyValuePair<GameObject, CheckboxClickDelegate>(itemCheckBox.ElementObj, OnItemClick);
    }
    void DelayElementItem(params object[] args) {
        // Calls back with the stored id and info and no delay, so a deferred refresh runs once
        // instead of scheduling itself again.
        SetItemElement(itemID,packItemInfo);
    }
    public void SetItemElement(uint ID, PackItemInfo packItem = null, float ftime = 0)
    {
        itemID = ID;
        CItemBaseLoader itemBaseLoader = null;
        //根据物品类型找到对应的类型
        uint nType = itemID / 10000000;
        CItemLoader itemLoader = null;
        CPartsLoader parts = null;
        if (packItem == null)
        {
        }
        else
        {
            // Stored before the delay check, so a deferred refresh through DelayElementItem sees
            // this info.
            packItemInfo = packItem;
        }
        if (ftime > 0)
        {
            SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(ftime, DelayElementItem);
            return;
        }
        // The box is checked only when this id is the one last clicked and that id is nonzero, so
        // a reused slot does not take over another item's selection.
        if (itemID != packMediator.currentItemID || packMediator.currentItemID == 0)
        {
            itemCheckMark.SetAlpha(0);
            itemCheckBox.IsChecked = false;
        }
        else if (itemID == packMediator.currentItemID)
        {
            itemCheckBox.IsChecked = true;
        }
        if (packItem == null)
        {
        }
        else
        {
            packItemInfo = packItem;
        }

        if (nType == 3)// 装备类型
        {
            if (itemBaseLoader == null)
            {
                itemBaseLoader = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(itemID);
                if (itemBaseLoader != null) { 
                    parts = itemBaseLoader as CPartsLoader; 
                    itemType = eItemType.EquipItem;
                }
            }
        }
        else if (nType == 4)//物品类型
        {
            itemBaseLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(itemID);
            if (itemBaseLoader != null)
            {
                itemLoader = itemBaseLoader as CItemLoader;
                // Items take their category from the table's sort value cast to eItemType, while
                // parts are set to EquipItem.
                itemType = (eItemType)itemLoader.GetSort();
            }
        }
        if (packItemInfo == null) { MyLog.LogError("the pack info is null " + itemID); }
        //根据类型赋值数量
        uint number = 1;
        // Types not listed keep the default count of 1. The item-table types show the held count
        // only when item-table data was found.
        switch (itemType)
        {
            case eItemType.ConsumeItem:
                {
                    if (itemLoader != null) number = packItemInfo.uiItemNum;
                    break;
                }
            case eItemType.EquipItem:
                {
                    if (parts != null)
                    {
                        // Equipment shows the smaller of the held count and the table's repeat
                        // count: 7 held with a repeat count of 5 shows 5.
                        if(packItemInfo.uiItemNum>parts.GetRepeatCount())
                            number = parts.GetRepeatCount();
                        else
                            number = packItemInfo.uiItemNum;
                    }
                    break;
                }
            case eItemType.DiamoneItem:
                {
                    if (itemLoader != null) number = packItemInfo.uiItemNum;
                    break;
                }
            case eItemType.BoxItem:
                {
                    if (itemLoader != null) number = packItemInfo.uiItemNum;
                    break;
                }
            case eItemType.JinjieItem:
                {
                    if (itemLoader != null) number = packItemInfo.uiItemNum;
                    break;
                }
            case eItemType.YongbingqiyueItem:
                {
                    if (itemLoader != null) number = packItemInfo.uiItemNum;
                    break;
                }
            case eItemType.SuipianItem:
                {
                    if (itemLoader != null) number = packItemInfo.uiItemNum;
                    break;
                }
        }
        itemNumber.Text = "";
        itemNumber.Text = number.ToString();
        packDrag = itemCheckBox.ElementObj.GetComponent<UIDragScrollView>();
        // Adds a drag-scroll component when missing, so dragging on the slot scrolls the
        // surrounding list.
        if(packDrag == null)
            packDrag = itemCheckBox.ElementObj.AddComponent<UIDragScrollView>();
        //显示信息
        if (itemBaseLoader == null)
        {
            fullObject.SetActive(false);
            ElabelToggle(false);
        }
        else
        {
            fullObject.SetActive(true);
            ElabelToggle(true);
            string iconName = "equip_necklace_0";
            // An icon of "0" or empty falls back to the default necklace sprite.
            iconName = (itemBaseLoader.GetIcon() == "0" || itemBaseLoader.GetIcon() == string.Empty) ? "equip_necklace_0" : itemBaseLoader.GetIcon();
            itemIcon.SetSprite(iconName);
            // Quality is 1-based here: quality 1 reads entry 0 of the table, so quality must run
            // from 1 up to the table's length.
            string qulitySpr = DEFINE.EQUIP_QULITY_ICON[itemBaseLoader.GetQuality()- 1];
            itemquality.SetSprite(qulitySpr);
            itemName.Text = itemBaseLoader.GetShowName();
        }
    }
    /// <summary>
    /// 控制本身事件
    /// </summary>
    public void ElabelEvent(bool bEnable)
    {
        if (itemCheckBox != null)
        {
            // Only the collider is switched, so the slot stays visible but stops receiving clicks.
            itemCheckBox.EnalbeCollider = bEnable;
        }
    }
    /// <summary>
    /// 控制显示和隐藏
    /// </summary>
    public void ElabelToggle(bool bEnable)
    {
        if (itemCheckBox != null)
        {
            itemCheckBox.Enable = bEnable;
            // Disabling also clears the checkmark, so a disabled slot shows no selection.
            if (!bEnable) itemCheckMark.SetAlpha(0);
            if (buttonScale != null) buttonScale.enabled = bEnable;
            if (playSound != null) playSound.enabled = bEnable;
        }
    }
    /// <summary>
    /// 重置
    /// </summary>
    public void ResetItem()
    {
        //八位全0代表没东西
        itemID = 0;
        // A zero id makes OnItemClick return early. Hiding the slot root hides the icon, count and
        // name together.
        fullObject.SetActive(false);
    }                              

    private void OnItemClick(CCheckbox chechbox)
    {
        if (itemID == 0) return;
        if (itemCheckMark.GetAlpha() == 0)
        {
        }
        ItemSimpleInfoMediator sm = SingletonObject<ItemSimpleInfoMediator>.GetInst();
        // Opens the detail panel for this slot, then records the selection that later refreshes
        // use to check the box again.
        sm.SetItemInfo(itemID,packItemInfo);
        packMediator.currentItemID = itemID;
    }

    private void OnItemChange(CCheckbox chechbox,bool state)
    {
        if (chechbox == null) return;
        if (!state)
        {
            // Leaving the checked state releases the checkmark's particle effect.
            itemCheckMark.ReleaceParticle();
        }
    }
}
