/*
 * Builds and drives one item card in the climbing tower shop. The constructor clones a card into
 * the shop mediator's list, binds its widgets and shows price, count and the sold-out mark;
 * SetItemInfo then fills in name, icon and frame from static item data. Tapping the card checks
 * the mediator's isAllowBuy flag for this card's index and asks for confirmation. OnBuyItem then
 * compares the price with the player's held quantity of item 41900106 and sends the purchase,
 * after which Refresh marks the card sold out and updates the mediator's balance label.
 */
using System;
using System.Collections.Generic;
using Protocol;

using UnityEngine;


[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class ClimbTowerShopItemComponent
{
    private ClimbTowerShopMediator m_climbShop;
    ShopElement shopElement = null;
    CPanel panel;

    CButton m_btnBuyItem;
    CLabel m_labNumber;
    GameObject m_saleFinishObj;
    GameObject m_equipObj;
    GameObject m_itemObj;
    GameObject m_partnerObj;
    CLabel m_labCos;
    GameObject m_isSaleFinished;

    int m_index;

    CLabel m_labItemName;
    CSprite m_sprItemCardBg;
    CSprite m_sprItemIcon;
    CSprite m_sprPartnerIcon;

    /// <summary>
    /// Frames are picked at index quality minus 1, so quality must be 1 to 5: quality 1 gives the
    /// copper frame and 5 the purple one.
    /// </summary>
    string[] m_cardSpriteName = new string[] { 
        "floor_card_copper2",
      "floor_card_silver2",
      "floor_card_darkgold2",
      "floor_card_gold2",
		"floor_card_purple2"
    };

    public ClimbTowerShopItemComponent(ClimbTowerShopMediator mediator, ShopElement shopelement, int index)
    {
        m_climbShop = mediator;
        // m_index is this card's position in the mediator's shop list and selects its entry in
        // isAllowBuy.
        m_index = index;

        panel = m_climbShop.cdynamicItemList.AddItem("(Button)componentpvpshopitem", true);

        m_btnBuyItem = panel.GetElementBase("(Button)componentpvpshopitem") as CButton;
        m_btnBuyItem.SetClickDelegate(onBuyPVPShopItem);
        m_labNumber = panel.GetElementBase("(Label)number") as CLabel;
        // The other and partner sub-objects start hidden; SetItemInfo shows one of them.
        m_itemObj = panel.ElementObj.transform.FindChild("item/(Button)viewitem/other").gameObject;
        m_itemObj.SetActive(false);
        m_partnerObj = panel.ElementObj.transform.FindChild("item/(Button)viewitem/partner").gameObject;
        m_partnerObj.SetActive(false);
        m_labCos = panel.GetElementBase("(Label)price") as CLabel;
        m_isSaleFinished = panel.ElementObj.transform.FindChild("issale").gameObject;
        m_isSaleFinished.SetActive(false);

        m_labItemName = panel.GetElementBase("(Label)itemname") as CLabel;
        m_sprItemCardBg = panel.GetElementBase("(Sprite)itemflame") as CSprite;
        m_sprItemIcon = panel.GetElementBase("(Sprite)itemicon") as CSprite;
        m_sprPartnerIcon = panel.GetElementBase("(Sprite)itemfloor2") as CSprite;

        shopElement = shopelement;
        m_labCos.Text = shopelement.uiPrice.ToString();
        m_labNumber.Text = "x" + shopelement.uiItemNum.ToString();
        // A remaining count of zero shows the sold-out mark as soon as the card is built.
        if (shopelement.uiItemNum == 0U)
        {
            m_isSaleFinished.SetActive(true);
        }
        else
        {
            m_isSaleFinished.SetActive(false);
        }
    }

    void onBuyPVPShopItem(CButton source = null)
    {
        // isAllowBuy must hold at least as many entries as the shop list, since this card's index
        // is read from it directly.
        if (!m_climbShop.isAllowBuy[m_index])
        {
            string strMsg = CGUITextLoader.GetText(9949003U);
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(strMsg, Color.red);
            return;
        }

        List<PackItemInfo> todayPvpChallengAwardList = m_climbShop.normalItemList;
        int sendNum = 0;
        string strNo = CGUITextLoader.GetText(9945008U);
        // A null item list shows the same red tip as a failed purchase. Otherwise the confirmation
        // popup opens and OnBuyItem runs on OK; the price is checked only after confirmation.
        if (todayPvpChallengAwardList != null)
        {
            for (int i = 0, length = todayPvpChallengAwardList.Count; i < length; i++)
            {
                if (todayPvpChallengAwardList[i].uiItemId == 41900106U)
                {
                    sendNum += (int)todayPvpChallengAwardList[i].uiItemNum;
                }
            }

            string info = CGUITextLoader.GetTextS(9945011U, shopElement.uiPrice, string.Empty);
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(info, PopFrameType.okCancelButton, OnBuyItem);
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(strNo, Color.red);
        }
    }

    void OnBuyItem()
    {
        List<PackItemInfo> todayPvpChallengAwardList = m_climbShop.normalItemList;
        int sendNum = 0;
        string strNo = CGUITextLoader.GetText(9945008U);
        if (todayPvpChallengAwardList != null)
        {
            // The balance is the summed quantity of every stack with item ID 41900106, so split
            // stacks count together: stacks of 30 and 25 give 55, enough for a price of 55 but not
            // 56.
            for (int i = 0, length = todayPvpChallengAwardList.Count; i < length; i++)
            {
                if (todayPvpChallengAwardList[i].uiItemId == 41900106U)
                {
                    sendNum += (int)todayPvpChallengAwardList[i].uiItemNum;
                }
            }
        }

        if (shopElement.uiPrice <= sendNum)
        {
            CPlayer cplayer = SingletonObject<CPlayer>.GetInst();
            // The request carries the entry's whole remaining count. Assigning towerBuyFinished
            // replaces any earlier handler, so only the card bought last is refreshed when the
            // manager fires it.
            SingletonObject<ClimbTowerManager>.GetInst().OnC2GBuyTowerShop(cplayer.GetHomeAvatarInfo().m_llAccountID, shopElement.uiIndex, shopElement.uiItemID, shopElement.uiItemNum);
            SingletonObject<ClimbTowerManager>.GetInst().towerBuyFinished = Refresh;
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(strNo, Color.red);
        }
    }

    public void SetItemInfo()
    {
        if (shopElement != null)
        {
            uint itemID = shopElement.uiItemID;
            if (itemID == 0)
            {
                MyLog.LogError("item id is zero!");
                return;
            }

            // The category comes from the ID's decimal digits, tested in order. An ID starting
            // with 3 uses equipment data; one starting with 46 uses partner data and leaves the
            // frame alone; all others use item data.
            if (itemID.ToString().StartsWith("3"))     //装备
            {
                m_partnerObj.SetActive(false);
                m_itemObj.SetActive(true);
                CEquipLoader itemLoader = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(itemID);
                uint quality = itemLoader.GetQuality();

                m_labItemName.Text = itemLoader.GetShowName();
                m_sprItemIcon.SetSprite(itemLoader.GetIcon(), false);
                m_sprItemCardBg.SetSprite(m_cardSpriteName[quality - 1], false);
            }
            else if (itemID.ToString().StartsWith("46"))//魂将
            {
                m_partnerObj.SetActive(true);
                m_itemObj.SetActive(false);
                CItemLoader itemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(itemID);
                if (itemLoader!=null)
                {
                    m_labItemName.Text = itemLoader.GetShowName();
                    m_sprItemIcon.SetSprite(itemLoader.GetIcon(), false);
                }
            }
            else
            {
                m_partnerObj.SetActive(false);
                m_itemObj.SetActive(true);
                CItemLoader itemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(itemID);
                uint quality = itemLoader.GetQuality();

                m_labItemName.Text = itemLoader.GetShowName();
                m_sprItemIcon.SetSprite(itemLoader.GetIcon(), false);
                m_sprItemCardBg.SetSprite(m_cardSpriteName[quality - 1], false);
                m_sprItemCardBg.SetSprite(m_cardSpriteName[quality - 1], false);
            }
        }
    }

    public void Refresh()
    {
        // Refresh zeroes the count and shows the sold-out mark, then has the mediator recount the
        // balance label.
        shopElement.uiItemNum = 0;
        m_isSaleFinished.SetActive(true);
        m_climbShop.SetItemValue();
    }
}
