/*
 * Runs the confirm popup for using or selling one pack entry. OpenSell stores the entry and shows
 * either the sell or the use button group. It then fills the name, count, icon and quality frame
 * from static data, and the buttons send requests to ItemManager. Refresh rereads the entry by its
 * pack index after the pack changes. SellComplete reports the gold gained by comparing the
 * player's current gold with the amount saved when a sell button was pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using XLua;

[Hotfix][LuaCallCSharp]
public class ItemPopMediator : BaseMediator
{
    CButton useButton;
    CButton useallButton;
    CButton sellButton;
    CButton sellallButton;
    CButton closeButton;

    CLabel itemName;
    CLabel itemNumber;
    CSprite itemIcon;
    CSprite itemFrame;//品质框

    public GameObject sellObject;
    public GameObject useObject;

    public eItemType itemType;
    public PackItemInfo m_PackInfo;
    /// <summary>
    /// Gold held when a sell button was pressed; SellComplete then overwrites it with the gain.
    /// </summary>
    uint awardGold = 0;
    public override void Open()
    {
        base.Open();
    }

    public void OpenSell(bool sell, PackItemInfo pack)
    {                         
        base.Open();
        m_PackInfo = pack;
        sellObject.SetActive(sell);
        useObject.SetActive(!sell);
        SetItemInfo();
        // During the first home guide, the use button becomes the guided target with OnUseClick as
        // its click.
        if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))     
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(useButton.ElementObj, OnUseClick), this, false,false,1);
    }

    protected override void AddEvent()
    {
        base.AddEvent();

        useButton = panel.GetElementBase("(Button)use1") as CButton;
        useallButton = panel.GetElementBase("(Button)useall") as CButton;
        sellButton = panel.GetElementBase("(Button)sell1") as CButton;
        sellallButton = panel.GetElementBase("(Button)sellall") as CButton;
        closeButton = panel.GetElementBase("(Button)close") as CButton;

        itemName = panel.GetElementBase("(Label)itemname1") as CLabel;
        itemIcon = panel.GetElementBase("(Sprite)itemicon1") as CSprite;
        itemFrame = panel.GetElementBase("(Sprite)itemqualityfloor1") as CSprite;
        itemNumber = panel.GetElementBase("(Label)itemnumber1") as CLabel;

        // The parents of the sell and use buttons are the groups OpenSell toggles, so the buttons
        // in each group appear or hide together.
        sellObject = sellButton.ElementObj.transform.parent.gameObject;
        useObject = useButton.ElementObj.transform.parent.gameObject;

        closeButton.SetClickDelegate(OnCloseClick);

        //全屏关闭
        closeButton.SetFullScreenButton();

        useButton.SetClickDelegate(OnUseClick);
        useallButton.SetClickDelegate(OnUseAllClick);
        sellButton.SetClickDelegate(OnSellClick);
        sellallButton.SetClickDelegate(OnSellAllClick);
    }

    public void Refresh()
    {
        if (m_PackInfo != null)
        {
            List<PackItemInfo> list = SingletonObject<TreasureItemManager>.GetInst().GetList();
            foreach(PackItemInfo pack in list)
            {
                // Entries are matched by pack slot index, not by item id. When none matches, the
                // old entry and display stay as they are.
                if(m_PackInfo.uiIndex==pack.uiIndex)
                {
                    m_PackInfo = pack;
                    SetItemInfo();
                    break;
                }
            }
        }
    }

    public void SellComplete()
    {
        stPlayerInfo playertemp = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        // The gain is current gold minus the snapshot: 500 before the sale and 800 now gives 300,
        // which is shown as a reward entry with a fixed id.
        awardGold = playertemp.uiGoldCoin - awardGold;
        if (awardGold > 0)
        {
            List<ShowReward> list = new List<ShowReward>();
            ShowReward temp=new ShowReward();
            temp.id=41900101;
            temp.count=awardGold;
            list.Add(temp);
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(list, PopFrameType.rewards);
        }
    }

    private void SetItemInfo()
    {
        //物品信息
        CItemBaseLoader itemBaseLoader = null;
        int sellPrice = 0;
        itemNumber.Text = m_PackInfo.uiItemNum.ToString();

        // Same leading-digit rule as the pack slots: 3 reads the parts table and 4 reads the item
        // table.
        uint nType = m_PackInfo.uiItemId/ 10000000;

        if (nType == 3)// 装备类型
        {
            if (itemBaseLoader == null)
            {
                itemBaseLoader = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(m_PackInfo.uiItemId);
                if (itemBaseLoader != null)
                {
                    sellPrice = itemBaseLoader.GetSellPrice();
                    itemType = eItemType.EquipItem;

                }
            }
        }
        else if (nType == 4)//物品类型
        {
            itemBaseLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(m_PackInfo.uiItemId);
            if (itemBaseLoader != null)
            {
                CItemLoader itemLoader = itemBaseLoader as CItemLoader;
                itemType = (eItemType)itemLoader.GetSort();
                sellPrice = itemBaseLoader.GetSellPrice();
            }
        }
        // Without static data the count label is already updated, but the name, icon and frame
        // keep their previous values.
        if (itemBaseLoader == null)
            return;
        itemName.Text = itemBaseLoader.GetItemColorName();
        string iconName = "equip_necklace_0";
        iconName = (itemBaseLoader.GetIcon() == "0" || itemBaseLoader.GetIcon() == string.Empty) ? "equip_necklace_0" : itemBaseLoader.GetIcon();
        if (itemBaseLoader is CItemLoader)
        {
            // Sort 7 appends "b" to the icon name. Sort 8 swaps every 's' character for 'b'
            // anywhere in the name, not only in a suffix.
            if ((itemBaseLoader as CItemLoader).GetSort() == 7)
            {
                iconName = iconName + "b";
            }
            else if ((itemBaseLoader as CItemLoader).GetSort() == 8)
            {
                iconName = iconName.Replace('s', 'b');
            }
        }
        else
        {
        }
        itemIcon.SetSprite(iconName);

        itemFrame.SetSprite(Common.GetQualityFrame(itemBaseLoader.GetQuality()));
    }
    void OnCloseClick(CButton button)
    {
        if (button == null) return;
        Close();
    }
    void OnUseClick(CButton button)
    {
        if (m_PackInfo != null)
        {
            // The popup closes before the request only when a single item is left; otherwise it
            // stays open so Refresh can show the new count.
            if (m_PackInfo.uiItemNum == 1)
                Close();

            SingletonObject<ItemManager>.GetInst().UseItem(m_PackInfo.uiItemId, m_PackInfo.uiIndex,1);
        }
    }
    void OnUseAllClick(CButton button) {
        if (button == null) return;
        if (m_PackInfo != null)
        {
            // The whole stack is used at once, with its count cast to ushort for the request.
            SingletonObject<ItemManager>.GetInst().UseItem(m_PackInfo.uiItemId, m_PackInfo.uiIndex, (ushort)m_PackInfo.uiItemNum);
            Close();
        }
    }

    void OnSellClick(CButton button)
    {
        if (button == null) return;
        if (m_PackInfo != null)
        {
            stPlayerInfo playertemp = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
            // The snapshot is taken before the request so SellComplete can work out the gold the
            // sale brought in.
            awardGold = playertemp.uiGoldCoin;

            if (m_PackInfo.uiItemNum == 1)
                Close();
            SingletonObject<ItemManager>.GetInst().SellItem(m_PackInfo.uiIndex,1);
        }
    }
    void OnSellAllClick(CButton button) {
        if (button == null) return;
        if (m_PackInfo != null)
        {
            stPlayerInfo playertemp = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
            awardGold = playertemp.uiGoldCoin;

            SingletonObject<ItemManager>.GetInst().SellItem(m_PackInfo.uiIndex,(ushort)m_PackInfo.uiItemNum);
            Close();
        }
    }

}
