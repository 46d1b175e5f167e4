/*
 * Shows one required-material slot of the smelt window: an icon, an owned/needed count, a
 * hold-to-view tip and a buy button. SmeltMediator builds four of these and calls SetItem whenever
 * the selected recipe changes. The tip button reports presses back to the mediator, and the add
 * button opens a purchase prompt for the shortfall. Both handlers read the loader and needed count
 * that SetItem stored, so SetItem must run before either button is used.
 */
using UnityEngine;

public class SmeltBaseComponent
{
    private GameObject m_obj;
    private CSprite m_spIcon;
    private CButton m_btnTip;
    private CButton m_btnAdd;
    private CLabel m_lblCount;

    private CItemLoader m_loader;
    private SmeltMediator m_mediator;
    private uint m_need;

    /// <summary>
    /// Element names carry the slot number, so index 1 binds "icon1", "tip1" and so on. The slot
    /// root is the icon's parent object, which SetActive shows or hides as a whole.
    /// </summary>
    public SmeltBaseComponent(CPanel panel,SmeltMediator mediator,int index)
    {
        m_mediator = mediator;
        m_spIcon = panel.GetElementBase("(Sprite)icon" + index) as CSprite;
        m_btnTip = panel.GetElementBase("(Button)tip" + index) as CButton;
        UIEventListener.Get(m_btnTip.ElementObj).onPress += onTipClick;
        m_btnAdd = panel.GetElementBase("(Button)add" + index) as CButton;
        m_btnAdd.SetClickDelegate(OnAddClick);
        m_lblCount = panel.GetElementBase("(Label)itemcount" + index) as CLabel;
        m_obj = m_spIcon.ElementObj.transform.parent.gameObject;
    }

    public void SetItem(uint id,uint count)
    {
        m_loader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(id);
        if(m_loader != null)
        {
            m_spIcon.SetSprite(m_loader.GetIcon(), false);
        }
        uint num = SingletonObject<ItemManager>.GetInst().GetItemNum(id, true);
        m_need = count;
        if (num >= m_need)
        {
            m_lblCount.Text = num + "/" + m_need;
            m_btnAdd.SetActive(false);
        }
        else
        {
            // NGUI color markup paints only the owned count red, so owning 2 of 5 shows a red "2"
            // followed by "/5".
            m_lblCount.Text = "[ff0000]" + num + "[-]/" + m_need;
            // The add button appears only when the player is short and the item id is also a key
            // in the shop table.
            if(ItemInShop(id))
            {
                m_btnAdd.SetActive(true);
            }
            else
            {
                m_btnAdd.SetActive(false);
            }
        }
    }

    bool ItemInShop(uint id)
    {
        return SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetDict().ContainsKey(id);
    }


    public void SetActive(bool active)
    {
        m_obj.SetActive(active);
    }

    private void onTipClick(GameObject go,bool isPressed)
    {
        if (go == null)
            return;

        m_mediator.SetTips(m_loader, isPressed, m_obj.transform.localPosition);
    }

    private void OnAddClick(CButton button)
    {
        ShowBuyWindow();
    }

    private void ShowBuyWindow()
    {
        // The owned count is read again at click time, so items gained in the meantime shrink the
        // shortfall. With 5 needed and 2 owned, confirming buys 3.
        uint neednum = SingletonObject<ItemManager>.GetInst().GetItemNum(m_loader.GetKey(), true);
        if (neednum < m_need)
        {
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(GetWarnTipStrByID(m_loader.GetKey(), m_need - neednum)
                , PopFrameType.shopingButton, () =>
                {
                    SingletonObject<ShopManager>.GetInst().BuyItem(eBuyItemType.Item, m_loader.GetKey(), (ushort)(m_need - neednum));
                });
        }
    }

    private string GetWarnTipStrByID(uint shopid, uint number)
    {
        CShopLoader data = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(shopid);
        CItemLoader item = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(data.itemId);
        string name = item.GetShowName();
        string price = data.price.ToString();
        string coinType = string.Empty;

        coinType = CGUITextLoader.GetText(9937010);

        // Total cost is unit price times quantity, so a price of 20 for 3 items gives "60"
        // followed by the coin text.
        string priceUnit = (int.Parse(price) * number).ToString();
        string priceStr = priceUnit + coinType;

        string unitStr = number + CGUITextLoader.GetText(9999179) + name;
        return CGUITextLoader.GetTextS(9937009, priceStr, unitStr);
    }
}
