/*
 * Builds one exchange tile from the component_ghdhitem template for a CPubShopLoader entry. It
 * resolves the reward as an item or a part, shows icon, name, price in the currency item from
 * exchanageInfo and the remaining purchase count, and shows a detail tip while the icon frame is
 * held. Its type, 1 to 4, selects which player currency is compared against the price. When the
 * tile is affordable and not sold out, a click opens ExchangeMediator with its data, and
 * RefreshLimitNum recomputes the remaining count.
 */
using System;
using Protocol;
using UnityEngine;

class UnionToolComponent
{
    CPanel m_panel;

    CSprite m_spToolIcon;

    CSprite m_spPriceIcon;

    CLabel m_labToolName;

    CLabel m_labPrice;

    CLabel m_labBuyTimes;

    CButton m_btnExchange;

    String m_toolIcon;

    String m_priceIcon;

    String m_toolName;

    String m_toolDes;

    uint m_price;

    uint m_itemId;

    /// <summary>
    /// Tab type from 1 to 4; it chooses the currency field in GetSelfDiamond and the tip text in
    /// OnExchangeClick.
    /// </summary>
    uint m_type;

    /// <summary>
    /// Remaining purchases; it is assigned in the constructor and in RefreshLimitNum.
    /// </summary>
    uint m_limitNum = 40;

    CPubShopLoader m_shopLoader;

    #region Reward
    GameObject m_tipObj;

    GameObject m_rewardTipObj;

    CSprite m_iconFrame;

    CSprite m_icon;

    CLabel m_name;

    CLabel m_des;

    CLabel m_level;
    #endregion

    /// <summary>
    /// index sets the grid slot, and type is kept as m_type.
    /// </summary>
    public UnionToolComponent(CDynamicComponent dynamic, CPubShopLoader loader, int index, uint type)
    {
        m_panel = dynamic.AddItem("component_ghdhitem");
        m_spToolIcon = m_panel.GetElementBase("(Sprite)toolicon") as CSprite;

        m_itemId = loader.id;
        m_shopLoader = loader;
        CItemBaseLoader itemLoader;
        bool IsItem = false;
        // An id whose decimal form starts with 4 is read from the item table; every other id is
        // read from the parts table.
        if (loader.itemId.ToString()[0] == '4')
        {
            IsItem = true;
            itemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(loader.itemId);
        }
        else
        {
            itemLoader = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(loader.itemId);
        }
        m_toolIcon = itemLoader.GetIcon();
        m_spToolIcon.spriteName = m_toolIcon;

        m_spPriceIcon = m_panel.GetElementBase("(Sprite)priceIcon") as CSprite;

        m_iconFrame = m_panel.GetElementBase("(Sprite)iconframe") as CSprite;
        // exchanageInfo[0] is the item id of the currency, shown as its icon, and exchanageInfo[1]
        // below is the price.
        m_priceIcon = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(loader.exchanageInfo[0]).GetIcon();
        m_spPriceIcon.spriteName = m_priceIcon;
        m_labToolName = m_panel.GetElementBase("(Label)toolname") as CLabel;

        if (IsItem)
        {
            m_toolDes = CGUITextLoader.GetText(((CItemLoader)itemLoader).GetDescribeID());
        }
        else
        {
            m_toolDes = ((CPartsLoader)itemLoader).GetDescribe();
        }

        m_toolName = itemLoader.GetShowName();
        m_labToolName.Text = m_toolName;
        m_labPrice = m_panel.GetElementBase("(Label)price") as CLabel;
        m_price = loader.exchanageInfo[1];
        m_labPrice.Text = m_price.ToString();
        m_labBuyTimes = m_panel.GetElementBase("(Label)xiangou") as CLabel;
        m_tipObj = m_labBuyTimes.ElementObj.transform.parent.gameObject;
        // A maxCount of 0 means the tile has no purchase limit, so the limit line is hidden.
        if (loader.maxCount == 0)
        {
            m_tipObj.SetActive(false);
        }
        else
        {
            m_tipObj.SetActive(true);
        }
        uint HaveHad = 0;

        if (SingletonObject<ClimbTowerManager>.GetInst().DuiHuanCount.ContainsKey(m_shopLoader.id))
        {
            HaveHad = SingletonObject<ClimbTowerManager>.GetInst().DuiHuanCount[m_shopLoader.id];
        }

        // The bought count is clamped so the unsigned subtraction cannot wrap. With maxCount 5,
        // two purchases show 3/5, and seven purchases show 0/5.
        if (HaveHad > m_shopLoader.maxCount)
        {
            m_limitNum = 0;
        }
        else
        {
            m_limitNum = m_shopLoader.maxCount - HaveHad;
        }
        m_labBuyTimes.Text =  m_limitNum.ToString() + "/" + loader.maxCount.ToString();

        m_btnExchange = m_panel.GetElementBase("(Button)duihuan") as CButton;
        m_btnExchange.SetClickDelegate(OnExchangeClick);
        m_type = type;
        // Tiles sit in a three-column grid, 345 apart across and 126 down. Index 4 is placed at
        // (345, -126).
        m_panel.LocalPosition = new UnityEngine.Vector3(345 * (index % 3), -126 * (index / 3), 0);

        m_rewardTipObj = m_panel.FindChild("Equipped");
        // A depth of 10000 draws the tip panel above the other panels of the window.
        m_rewardTipObj.GetComponent<UIPanel>().depth = 10000;
        m_rewardTipObj.SetActive(false);
        // NGUI calls onPress with true on press and false on release, so the tip shows only while
        // the frame is held.
        UIEventListener.Get(m_iconFrame.ElementObj).onPress = OnRewardPress;
        m_icon = m_panel.GetElementBase("(Sprite)Icon") as CSprite;
        m_name = m_panel.GetElementBase("(Label)Ename") as CLabel;
        m_des = m_panel.GetElementBase("(Label)des") as CLabel;
        m_level = m_panel.GetElementBase("(Label)Level2") as CLabel;
        m_level.SetActive(false);
    }
    
    void OnRewardPress(GameObject o, bool bPress)
    {
        SetRewardTip(m_shopLoader.itemId);
        if (bPress == true)
        {
            m_rewardTipObj.SetActive(true);
        }
        else
        {
            m_rewardTipObj.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the tip from m_shopLoader.itemId with the same first-digit split as the constructor,
    /// using the colored name.
    /// </summary>
    void SetRewardTip(uint itemId)
    {
        if (m_shopLoader.itemId.ToString()[0] == '4')
        {
            CItemLoader itemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(m_shopLoader.itemId);
            m_icon.spriteName = itemLoader.GetIcon();
            m_des.Text = CGUITextLoader.GetText(itemLoader.GetDescribeID());
            m_name.Text = itemLoader.GetItemColorName();
        }
        else
        {
            CPartsLoader partLoader = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(m_shopLoader.itemId);
            m_icon.spriteName = partLoader.GetIcon();
            m_des.Text = partLoader.GetDescribe();
            m_name.Text = partLoader.GetItemColorName();
        }
    }

    void OnExchangeClick(CButton source)
    {
        // A tile is blocked when it is sold out, but only if it has a limit. A tile with maxCount
        // 0 is never blocked here.
        if (m_limitNum == 0 && m_shopLoader.maxCount != 0)
            return;

        // Each type shows its own shortage text. The return happens in every case, even for an
        // unknown type.
        if (m_price > GetSelfDiamond())
        {
            if (m_type == 1)
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999330), Color.red);
            else if (m_type == 2)
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999331), Color.red);
            else if (m_type == 3)
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999329), Color.red);
            else if (m_type == 4)
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999332), Color.red);
            return;
        }

        // Open runs before InitPanel, and this tile is passed so the exchange panel can call back
        // into it.
        SingletonObject<ExchangeMediator>.GetInst().Open();
        SingletonObject<ExchangeMediator>.GetInst().InitPanel(this, m_toolName, m_toolDes, m_price, m_limitNum, m_priceIcon, m_toolIcon, m_itemId,(int)m_shopLoader.maxCount,m_type);
    }

    /// <summary>
    /// Returns the player's balance for m_type; any type outside 1 to 4 yields 0.
    /// </summary>
    uint GetSelfDiamond()
    {
        uint SelfHaveItemCount = 0;
        if (m_type == 1)
        {
            SelfHaveItemCount = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiContribution;
        }
        if (m_type == 2)
        {
            SelfHaveItemCount = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPubIntegral;
        }
        if (m_type == 3)
        {
            SelfHaveItemCount = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPvpIntegral;
        }
        if (m_type == 4)
        {
            SelfHaveItemCount = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiSmeltExp;
        }
        return SelfHaveItemCount;
    }

    /// <summary>
    /// Returns 0 for an unlimited tile without touching the label. Otherwise it repeats the
    /// constructor's clamp and label update, and returns the new remaining count.
    /// </summary>
    public uint RefreshLimitNum()
    {
        if (m_shopLoader.maxCount == 0)
            return 0;

        uint HaveHad = 0;
        if (SingletonObject<ClimbTowerManager>.GetInst().DuiHuanCount.ContainsKey(m_shopLoader.id))
        {
            HaveHad = SingletonObject<ClimbTowerManager>.GetInst().DuiHuanCount[m_shopLoader.id];
        }
        if (HaveHad > m_shopLoader.maxCount)
        {
            m_limitNum = 0;
        }
        else
        {
            m_limitNum = m_shopLoader.maxCount - HaveHad;
        }
        m_labBuyTimes.Text = m_limitNum.ToString() + "/" + m_shopLoader.maxCount.ToString();
        return m_limitNum;
    }
}
