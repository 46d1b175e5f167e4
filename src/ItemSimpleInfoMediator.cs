/*
 * Shows the detail panel for one item id, opened from a pack slot click. SetItemInfo loads the
 * id's static data and opens the panel if needed. It hides both attribute groups, then fills the
 * shared header (name, icon, quality frame, stars) and one body for the type: a description for
 * ordinary and gem items, or attribute lines and a level for equipment. It also decides which of
 * the use and sell buttons appear and where they sit. The use and sell buttons pass the stored
 * pack entry to ItemPopMediator. Close puts the info block back at its default position after
 * SetPosition has moved it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using XLua;

[Hotfix][LuaCallCSharp]
public class ItemSimpleInfoMediator : BaseMediator
{
    CButton lookSimpleButton;
    CButton useButton;
    CButton hechengButton;//合成
    CButton sellButton;

    CLabel itemName;             
    GameObject itemSellPriceObj;
    CLabel itemSellPrice;          //价格    
    CSprite itemIcon;              //图标

    CSprite itemSuiPianFrame;//碎片框
    CSprite itemQuality;//品质
    CSprite itemFrame;//品质框
    /// <summary>
    /// Five star sprites, found as "star1" to "star5"; SetStars shows the first n of them.
    /// </summary>
    CSprite[] m_Stars = new CSprite[5];//品质星星
    CLabel itemAttribute;          //简略描述 
    CLabel attributeName;          //描述名字
    CLabel attributeValue;         //描述内容
    CLabel itemLevel;              //等级             

    public GameObject multiObject;
    public GameObject simpleAttribute;
    public GameObject itemInfoObject;
    public uint itemID;
    public eItemType itemType;
    public PackItemInfo m_PackInfo;

    public override void Open()
    {
        base.Open();

        // During the first home guide the use button becomes the guided target. At guide step 8 an
        // extra hint icon, with text from the text table, is placed at a fixed position.
        if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))
        {
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(useButton.ElementObj, OnUseClick), this, false,false,1);
            if (SingletonObject<BattleGuideManager>.GetInst().CurStep == 8)
            {
                SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999344),new Vector3(-770,-264,0));
            }
            Debug.Log("step"+SingletonObject<BattleGuideManager>.GetInst().CurStep);
        }
    }
    protected override void AddEvent()
    {
        base.AddEvent();
        lookSimpleButton = panel.GetElementBase("(Button)details") as CButton;
        useButton = panel.GetElementBase("(Button)use") as CButton;
        hechengButton = panel.GetElementBase("(Button)hecheng") as CButton;
        sellButton = panel.GetElementBase("(Button)sell") as CButton;

        itemName = panel.GetElementBase("(Label)itemname") as CLabel;                  
        itemIcon = panel.GetElementBase("(Sprite)itemicon") as CSprite;    

        itemSuiPianFrame = panel.GetElementBase("(Sprite)itemsuipianfloor") as CSprite;  
        itemQuality = panel.GetElementBase("(Sprite)itemquality") as CSprite;  
        itemFrame = panel.GetElementBase("(Sprite)itemqualityfloor") as CSprite;      
        itemSellPrice = panel.GetElementBase("(Label)sellprice") as CLabel; 
        // Label parents serve as group roots: the price group, the short description group, the
        // attribute group and the whole info block are toggled or moved through them.
        itemSellPriceObj = itemSellPrice.ElementObj.transform.parent.gameObject;
        itemAttribute = panel.GetElementBase("(Label)itemattribute") as CLabel; 
        simpleAttribute = itemAttribute.ElementObj.transform.parent.gameObject;
        attributeName = panel.GetElementBase("(Label)attribute")as CLabel;              
        attributeValue = panel.GetElementBase("(Label)attributevaule")as CLabel;        
        itemLevel = panel.GetElementBase("(Label)level")as CLabel;         
        multiObject = attributeName.ElementObj.transform.parent.gameObject;
        itemInfoObject = itemName.ElementObj.transform.parent.gameObject;
        for (int i = 0; i < 5; i++)
        {
            m_Stars[i] = panel.GetElementBase("(Sprite)star" + (i + 1)) as CSprite;   
        }

        lookSimpleButton.SetClickDelegate(OnLookClick);
        useButton.SetClickDelegate(OnUseClick);
        sellButton.SetClickDelegate(OnSellClick);
        hechengButton.SetClickDelegate(OnHechengClick);

        // The compose button starts hidden, and every type branch in SetItemInfo keeps it hidden.
        hechengButton.SetActive(false);
    }

    public override void Update()
    {
        base.Update();

    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();

    }
    public override void Close(CButton source = null)
    {
        if (IsOpen)
        {
            base.Close(source);
            //恢复默认位置
            itemInfoObject.transform.localPosition = new Vector3(460,153);
        }
    }

    /// <summary>
    /// Opens the panel only when static data is found; without it, nothing is shown.
    /// </summary>
    public void SetItemInfo(uint itemID,PackItemInfo info=null,bool openClose=false)
    {
        // Both fields are overwritten before the lookup. Even when no data is found and the panel
        // is not filled, the use and sell handlers act on this id and entry.
        m_PackInfo = info;
        this.itemID = itemID;
        //物品信息
        CItemBaseLoader itemBaseLoader = null;
        int sellPrice = 0;

        // 30000123 gives 3 and reads the parts table; 42000301 gives 4 and reads the item table.
        // Any other leading digit leaves the loader null, and the method returns before opening.
        uint nType = itemID / 10000000;
        CItemLoader itemLoader = null;

        if (nType == 3)// 装备类型
        {
            if (itemBaseLoader == null)
            {
                itemBaseLoader = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(itemID);
                if (itemBaseLoader != null)
                {
                    sellPrice = itemBaseLoader.GetSellPrice();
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
                itemType = (eItemType)itemLoader.GetSort();
                sellPrice = itemBaseLoader.GetSellPrice();
            }
        }
        if (itemBaseLoader == null)
            return;
        if (!IsOpen)
            Open();

        // Both attribute groups are hidden first, so only the body chosen below is visible.
        ActiveAll(false);

        itemName.Text = itemBaseLoader.GetItemColorName();
        string iconName = "equip_necklace_0";
        iconName = (itemBaseLoader.GetIcon() == "0" || itemBaseLoader.GetIcon() == string.Empty) ? "equip_necklace_0" : itemBaseLoader.GetIcon();
        if (itemBaseLoader is CItemLoader)
        {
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
        itemIcon.SetSprite(iconName, true);
                                         
        itemFrame.SetSprite(Common.GetQualityFrame(itemBaseLoader.GetQuality()));
        // The quality gem sprite is set for every type but shown only for equipment in the switch
        // below.
        itemQuality.SetSprite(Common.GetQualityBaoShi(itemBaseLoader.GetQuality()));

        itemQuality.SetActive(false);
        itemSuiPianFrame.SetActive(false);
        // Stars are cleared first. Fragments and contract items then show as many stars as their
        // quality; other types show none.
        SetStars(0);
        switch (itemType)
        {
            case eItemType.SuipianItem:
                {
                    itemSuiPianFrame.SetActive(true);
                    SetStars(itemBaseLoader.GetQuality());
                    break;
                }
            case eItemType.YongbingqiyueItem:
                {
                    SetStars(itemBaseLoader.GetQuality());
                    break;
                }
            case eItemType.EquipItem:
                {
                    itemQuality.SetActive(true);
                    break;
                }
        }                                    

        // The listed non-equipment types share the description body, and their use button follows
        // the table's usable flag. Equipment hides the use button, and gems always show it.
        switch (itemType)
        {
            case eItemType.ConsumeItem:
            case eItemType.BoxItem:
            case eItemType.JinjieItem:
            case eItemType.YongbingqiyueItem:
            case eItemType.SuipianItem:
                {
                    SetConsumeItem(itemBaseLoader);
                    hechengButton.SetActive(false);
                    useButton.SetActive(false);
                    CItemLoader load = (itemBaseLoader as CItemLoader);
                    useButton.SetActive(load.IsCanUse());
                    break;
                }
            case eItemType.EquipItem:
                {
                    hechengButton.SetActive(false);
                    useButton.SetActive(false);

                    SetEquipItem(itemBaseLoader,info);
                    break;
                }
            case eItemType.DiamoneItem:
                {
                    hechengButton.SetActive(false);
                    useButton.SetActive(true);
                    SetDiamoneItem(itemBaseLoader);
                    break;
                }
        }

        // A price of 0 hides the sell button; any other price is written into the price label.
        if (sellPrice==0)
        {
            sellButton.SetActive(false);
        }
        else
        {
            sellButton.SetActive(true);
            itemSellPrice.Text = sellPrice.ToString();
            // The price group shifts left 3.5 units per digit: a price of 120 has 3 digits, giving
            // x = 35 - 10.5 = 24.5.
            itemSellPriceObj.transform.localPosition = new Vector3(35 - sellPrice.ToString().Length * 3.5f,0);
        }
        // Checked after the type switch, because that switch decides whether the use button is
        // visible.
        if (useButton.IsActive())
            sellButton.LocalPosition = new Vector3(0, -375f, 0);
        else
            sellButton.LocalPosition = new Vector3(0, -304.1f, 0);
    }
                 
                      
    /// <summary>
    /// Shows the first index stars and hides the rest, so 3 shows star1 to star3 and hides star4
    /// and star5. index must be 0 to 5, since a larger value reads past the five sprites.
    /// </summary>
    void SetStars(int index)
    {
        for (int i = 0; i < index; i++)
        {
            m_Stars[i].SetActive(true);
        }
        for (int i = index; i < 5; i++)
        {
            m_Stars[i].SetActive(false);
        }
    }
    //显示普通类物品
    public void SetConsumeItem(CItemBaseLoader itemBaseLoader)
    {
        CItemLoader load = itemBaseLoader as CItemLoader;
        if (load == null)
            return;

        simpleAttribute.SetActive(true);
        //简略描述
        itemAttribute.Text = CGUITextLoader.GetText(load.GetDescribeID());
    }
    //显示装备类
    public void SetEquipItem(CItemBaseLoader itemBaseLoader,PackItemInfo info)
    {
        // Without pack info no attributes are shown, because the values are read from the pack
        // entry, not the static data.
        if (info == null) return;
        CPartsLoader parts = itemBaseLoader as CPartsLoader;
        if (parts == null)
            return;

        //显示属性
        multiObject.SetActive(true);
        // Equipment shows the attribute group and hides the details button.
        lookSimpleButton.SetActive(false);

        string names = String.Empty;
        string values = String.Empty;

        // Base attributes come first, then random ones. Each becomes one line in the names label
        // and one line in the values label.
        foreach (TrebleValue p in info.uiBaseAtt)
        {
            // An entry whose v1 is 0 is skipped entirely.
            if (p.v1 == 0)
                continue;
            // A separator is added only when text already exists, so the first line has no leading
            // newline.
            if (!string.IsNullOrEmpty(names))
                names += "\n";
            if(!string.IsNullOrEmpty(values))
                values+= "\n";
            
            // v2 selects the attribute name from the text table; a code outside the listed ones
            // adds no name.
            switch (p.v2)
            {
                case 1:
                    {
                        names += CGUITextLoader.GetText(9999154);
                        break;
                    }
                case 5:
                    {
                        names += CGUITextLoader.GetText(9999155);
                        break;
                    }
                case 7:
                    {
                        names += CGUITextLoader.GetText(9999156);
                        break;
                    }
                case 21:
                    {
                        names += CGUITextLoader.GetText(9999157);
                        break;
                    }
                case 22:
                    {
                        names += CGUITextLoader.GetText(9999158);
                        break;
                    }
                case 23:
                    {
                        names += CGUITextLoader.GetText(9999159);
                        break;
                    }
                case 24:
                    {
                        names += CGUITextLoader.GetText(9999160);
                        break;
                    }
                case 25:
                    {
                        names += CGUITextLoader.GetText(9999161);
                        break;
                    }
            }
            values += p.v3;
            // A v1 of 1 shows the number plain, and any other nonzero v1 adds a percent sign: v1 2
            // with v3 15 shows "15%".
            if (p.v1 == 1)
                continue;
            else
                values += "%";
        }
        // Random attributes follow the same skip, separator, name and percent rules as the base
        // loop.
        foreach (TrebleValue p in info.uiRandAtt)
        {
            if (p.v1 == 0)
                continue;

            if (!string.IsNullOrEmpty(names))
                names += "\n";
            if (!string.IsNullOrEmpty(values))
                values += "\n";
            switch (p.v2)
            {
                case 1:
                    {
                        names += CGUITextLoader.GetText(9999154);
                        break;
                    }
                case 5:
                    {
                        names += CGUITextLoader.GetText(9999155);
                        break;
                    }
                case 7:
                    {
                        names += CGUITextLoader.GetText(9999156);
                        break;
                    }
                case 21:
                    {
                        names += CGUITextLoader.GetText(9999157);
                        break;
                    }
                case 22:
                    {
                        names += CGUITextLoader.GetText(9999158);
                        break;
                    }
                case 23:
                    {
                        names += CGUITextLoader.GetText(9999159);
                        break;
                    }
                case 24:
                    {
                        names += CGUITextLoader.GetText(9999160);
                        break;
                    }
                case 25:
                    {
                        names += CGUITextLoader.GetText(9999161);
                        break;
                    }
            }
            values += p.v3;
            if (p.v1 == 1)
                continue;
            else
                values += "%";
        }
        //获得等级
        itemLevel.Text = parts.GetUseLevel().ToString();

        attributeName.Text = names;
        attributeValue.Text = values;
    }
    //显示宝石类
    public void SetDiamoneItem(CItemBaseLoader itemBaseLoader) {
        CItemLoader load = itemBaseLoader as CItemLoader;
        if (load == null)
        {
        }

        simpleAttribute.SetActive(true);
        //简略描述
        itemAttribute.Text = CGUITextLoader.GetText(load.GetDescribeID());

        // Gem items show only the short description; the attribute group and the details button
        // are hidden.
        multiObject.SetActive(false);
        lookSimpleButton.SetActive(false);
    }

    public void SetPosition(Vector3 vPos)
    {
        if (itemInfoObject != null)
        {
            itemInfoObject.transform.localPosition = vPos;
        }
    }

    void ActiveAll(bool bActive)
    {
        // Called with false from SetItemInfo; each body method then turns back on the group it
        // needs.
        simpleAttribute.SetActive(bActive);
        multiObject.SetActive(bActive);
    }

    void OnCloseClick(CButton button)
    {
        if (button == null) return;
        Close();
    }

    void OnLookClick(CButton button)
    {
        if (button == null) return;
        // An empty id is ignored.
        if (itemID == 0)
            return;

        if (itemID == 42000301 || itemID==43000301)
        {
            //点击的是铜钱和经验货币，不管
            return;
        }
    }

    void OnUseClick(CButton button)
    {
        if (itemID == 0)
        return;
        if (m_PackInfo != null)
        {
            // Opens the popup in use mode for the stored pack entry; nothing happens for an id of
            // 0 or without an entry.
            SingletonObject<ItemPopMediator>.GetInst().OpenSell(false, m_PackInfo);
        }
    }
    void OnSellClick(CButton button)
    {
        if (button == null) return;
        if (itemID == 0)
            return;
        if (m_PackInfo != null)
        {
            // Opens the same popup in sell mode, which shows its sell buttons.
            SingletonObject<ItemPopMediator>.GetInst().OpenSell(true, m_PackInfo);
        }
    }
    void OnHechengClick(CButton button)
    {
        if (button == null) return;
        if (itemID == 0)
            return;
    }
}
