/*
 * Builds and runs a four-tab exchange window, where each tab is a CDynamicComponent filled with
 * UnionToolComponent tiles and one shared price icon and balance label show the currency of the
 * selected tab. AddEvent binds the widgets and click handlers, and it must run before Open,
 * because Open uses every bound field. Open clears all four containers, fills them from the union
 * goods list and from the static pub-shop table split by each entry's type, and then selects the
 * tab named by its argument. CheckIfOpen locks tabs whose conditions fail, and the checkbox
 * handlers and RefreshMyPub re-read the matching player currency.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;

class UnionShopMediator : BaseMediator
{
    CCheckbox m_cbxJiuGuan;

    CCheckbox m_cbxShop;

    CCheckbox m_cbxPvpShop;

    CCheckbox m_cbxSmeltShop;

    CLabel m_labMyDiamond;

    CDynamicComponent m_cdyUnionShop;

    CDynamicComponent m_cdyUnionJiuguan;

    CDynamicComponent m_cdyPvpShop;

    CDynamicComponent m_cdySmeltShop;

    CButton m_btnClose;

    CSprite m_spPriceIcon;

    /// <summary>
    /// Found through the transform parent of the jiuguan container rather than by element name, and
    /// reset after every tab switch so a new list starts scrolled to the top.
    /// </summary>
    UIScrollView m_scrollView;

    /// <summary>
    /// Tiles of the union shop tab, filled by Open and emptied by Open and onCloseClick.
    /// </summary>
    List<UnionToolComponent> m_ShopComponentList = new List<UnionToolComponent>();

    /// <summary>
    /// Tiles of the jiuguan tab, kept in the same way as m_ShopComponentList.
    /// </summary>
    List<UnionToolComponent> m_BarComponentList = new List<UnionToolComponent>();

    protected override void AddEvent()
    {
        base.AddEvent();
        m_labMyDiamond = panel.GetElementBase("(Label)mydimond") as CLabel;
        m_cdyUnionShop = panel.GetElementBase("(DynamicComponent)shop") as CDynamicComponent;
        m_cdyUnionJiuguan = panel.GetElementBase("(DynamicComponent)duihuan") as CDynamicComponent;
        m_cdyPvpShop = panel.GetElementBase("(DynamicComponent)pvpshop") as CDynamicComponent;
        m_cdySmeltShop = panel.GetElementBase("(DynamicComponent)ronglianshop") as CDynamicComponent;
        m_btnClose = panel.GetElementBase("(Button)closeshop") as CButton;
        m_btnClose.SetClickDelegate(onCloseClick);
        m_spPriceIcon = panel.GetElementBase("(Sprite)priceicon") as CSprite;
        // m_cdyUnionJiuguan must be assigned before this line, because the scroll view is looked
        // up on its parent transform.
        m_scrollView = m_cdyUnionJiuguan.ElementObj.transform.parent.GetComponent<UIScrollView>();
        m_cbxJiuGuan = panel.GetElementBase("(Toggle)jgdh") as CCheckbox;
        m_cbxShop = panel.GetElementBase("(Toggle)sd") as CCheckbox;
        m_cbxPvpShop = panel.GetElementBase("(Toggle)pvpshop") as CCheckbox;
        m_cbxSmeltShop = panel.GetElementBase("(Toggle)ronglianshop") as CCheckbox;
        m_cbxShop.SetClickDelegate(onShopClick);
        m_cbxJiuGuan.SetClickDelegate(onJiuGuanClick);
        m_cbxPvpShop.SetClickDelegate(onPvpShopClick);
        m_cbxSmeltShop.SetClickDelegate(onSmeltClick);
    }

    /// <summary>
    /// type picks the tab selected on open: 1 union shop, 2 jiuguan, 3 pvp, 4 smelt. Any other
    /// value checks no tab and leaves the icon and balance label as they were.
    /// </summary>
    public void Open(int type = 1)
    {
        base.Open();
        // Emptying every container first keeps a reopen from stacking a second set of tiles on top
        // of the previous ones.
        m_cdyUnionShop.ClearItem();
        m_cdyUnionJiuguan.ClearItem();
        m_cdyPvpShop.ClearItem();
        m_cdySmeltShop.ClearItem();
        m_ShopComponentList.Clear();
        m_BarComponentList.Clear();
        // Union goods become type 1 tiles, so their price is compared against uiContribution.
        List<CPubShopLoader> ShopLoaderList = SingletonObject<UnionManager>.GetInst().GetUnionShopGoods();
        for (int nIndex = 0; nIndex < ShopLoaderList.Count; ++nIndex)
        {
            UnionToolComponent component = new UnionToolComponent(m_cdyUnionShop, ShopLoaderList[nIndex], nIndex, 1);
            m_ShopComponentList.Add(component);
        }

        // From here the same list object serves as scratch storage for each later tab, and it is
        // cleared before each refill.
        ShopLoaderList.Clear();
        // Type ranges split this table: below 100 goes to the jiuguan tab, 101 to 199 to the pvp
        // tab, and 309 to 312 to the smelt tab. Any other type, such as 100 or 250, lands in no
        // tab.
        Dictionary<uint, CPubShopLoader> Pubshoplist = SingletonObject<CStaticDownload<CPubShopLoader>>.GetInst().GetDict();
        foreach (var item in Pubshoplist)
        {
            if (item.Value.type < 100)
            {
                ShopLoaderList.Add(item.Value);
            }
        }

        for (int nIndex = 0; nIndex < ShopLoaderList.Count; ++nIndex)
        {
            // The index only sets the grid slot of the tile inside its container, so it restarts
            // at 0 for each tab.
            UnionToolComponent component = new UnionToolComponent(m_cdyUnionJiuguan, ShopLoaderList[nIndex], nIndex, 2);
            m_BarComponentList.Add(component);
        }
        ShopLoaderList.Clear();

        foreach (var item in Pubshoplist)
        {
            if (item.Value.type > 100 && item.Value.type < 200)
            {
                ShopLoaderList.Add(item.Value);
            }
        }
        for (int nIndex = 0; nIndex < ShopLoaderList.Count; ++nIndex)
        {
            UnionToolComponent component = new UnionToolComponent(m_cdyPvpShop, ShopLoaderList[nIndex], nIndex, 3);
        }
        ShopLoaderList.Clear();

        // The job is read once here and compared against each smelt entry below.
        uint Profession = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob;
        foreach (var item in Pubshoplist)
        {
            if (item.Value.type > 300)
            {
                // Each smelt type from 309 to 312 is paired with exactly one uiPlayerJob value.
                // For example, a type 310 entry is kept only when the job equals 11000002, so a
                // player sees only the entries matching their job.
                switch (item.Value.type)
                {
                    case 309:
                        if (Profession == 11000001)
                        {
                            ShopLoaderList.Add(item.Value);
                        }
                        break;
                    case 310:
                        if (Profession == 11000002)
                        {
                            ShopLoaderList.Add(item.Value);
                        }
                        break;
                    case 311:
                        if (Profession == 11000003)
                        {
                            ShopLoaderList.Add(item.Value);
                        }
                        break;
                    case 312:
                        if (Profession == 11000004)
                        {
                            ShopLoaderList.Add(item.Value);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        for (int nIndex = 0; nIndex < ShopLoaderList.Count; ++nIndex)
        {
            UnionToolComponent component = new UnionToolComponent(m_cdySmeltShop, ShopLoaderList[nIndex], nIndex, 4);
        }
        // The tab is checked and enabled before CheckIfOpen runs, so a locked tab is then
        // unchecked again. For example, Open(1) with uiUnionId 0 leaves the shop tab unchecked and
        // disabled, while the icon and balance still show contribution.
        if (type == 1)
        {
            m_cbxShop.Enable = true;
            m_cbxShop.IsChecked = true;
            CheckIfOpen();
            m_spPriceIcon.MySprite.spriteName = "41900112";
            m_labMyDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiContribution.ToString();
        }
        else if (type == 2)
        {
            m_cbxJiuGuan.Enable = true;
            m_cbxJiuGuan.IsChecked = true;
            CheckIfOpen();
            m_spPriceIcon.MySprite.spriteName = "41900106";
            m_labMyDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPubIntegral.ToString();
        }
        else if (type == 3)
        {
            m_cbxPvpShop.Enable = true;
            m_cbxPvpShop.IsChecked = true;
            CheckIfOpen();
            m_spPriceIcon.MySprite.spriteName = "41900105";
            m_labMyDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPvpIntegral.ToString();
        }
        else if (type == 4)
        {
            m_cbxSmeltShop.Enable = true;
            m_cbxSmeltShop.IsChecked = true;
            CheckIfOpen();
            m_spPriceIcon.MySprite.spriteName = "41900108";
            m_labMyDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiSmeltExp.ToString();
        }

        // Runs after the tiles are built, so the view snaps back to the top of the new content.
        m_scrollView.ResetPosition();
    }

    /// <summary>
    /// Unchecks and disables a tab when its condition fails: the union shop needs a nonzero
    /// uiUnionId, jiuguan needs OpenManager id 12002 and pvp needs id 12003. The smelt tab is not
    /// touched here, and a tab that passes is left as it is rather than re-enabled.
    /// </summary>
    public void CheckIfOpen()
    {
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiUnionId == 0)
        {
            m_cbxShop.IsChecked = false;
            m_cbxShop.Enable = false;
        }
        if (!SingletonObject<OpenManager>.GetInst().CheckOpen(12002))
        {
            m_cbxJiuGuan.IsChecked = false;
            m_cbxJiuGuan.Enable = false;
        }
        if (!SingletonObject<OpenManager>.GetInst().CheckOpen(12003))
        {
            m_cbxPvpShop.IsChecked = false;
            m_cbxPvpShop.Enable = false;
        }
    }

    /// <summary>
    /// Closes the window and drops the shop and jiuguan tiles along with their lists.
    /// </summary>
    void onCloseClick(CButton source = null)
    {
        base.Close();
        m_cdyUnionShop.ClearItem();
        m_cdyUnionJiuguan.ClearItem();
        m_ShopComponentList.Clear();
        m_BarComponentList.Clear();
    }

    /// <summary>
    /// A disabled tab returns early, so clicking a locked tab changes neither the icon nor the
    /// balance.
    /// </summary>
    void onShopClick(CCheckbox source)
    {
        if (!source.Enable)
            return;

        m_scrollView.ResetPosition();
        m_spPriceIcon.MySprite.spriteName = "41900112";
        m_labMyDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiContribution.ToString();
    }

    void onJiuGuanClick(CCheckbox source)
    {
        if (!source.Enable)
            return;

        m_scrollView.ResetPosition();
        m_spPriceIcon.MySprite.spriteName = "41900106";
        m_labMyDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPubIntegral.ToString();
    }

    void onPvpShopClick(CCheckbox source)
    {
        if (!source.Enable)
            return;

        m_scrollView.ResetPosition();
        m_spPriceIcon.MySprite.spriteName = "41900105";
        m_labMyDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPvpIntegral.ToString();
    }

    void onSmeltClick(CCheckbox source)
    {
        if (!source.Enable)
            return;

        m_scrollView.ResetPosition();
        m_spPriceIcon.MySprite.spriteName = "41900108";
        m_labMyDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiSmeltExp.ToString();
    }

    /// <summary>
    /// Re-reads the balance for whichever tab is checked, testing jiuguan first, then shop, pvp and
    /// smelt. If no tab is checked, the icon and label stay unchanged.
    /// </summary>
    public void RefreshMyPub()
    {
        if (m_cbxJiuGuan.IsChecked)
        {
            m_spPriceIcon.MySprite.spriteName = "41900106";
            m_labMyDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPubIntegral.ToString();
        }
        else if (m_cbxShop.IsChecked)
        {
            m_spPriceIcon.MySprite.spriteName = "41900112";
            m_labMyDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiContribution.ToString();
        }
        else if (m_cbxPvpShop.IsChecked)
        {
            m_spPriceIcon.MySprite.spriteName = "41900105";
            m_labMyDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPvpIntegral.ToString();

        }
        else if (m_cbxSmeltShop.IsChecked)
        {
            m_spPriceIcon.MySprite.spriteName = "41900108";
            m_labMyDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiSmeltExp.ToString();
        }

    }
}
