/*
 * Shows one entry of the arena shop inside the mediator's dynamic list and handles buying it. A
 * click first checks the mediator's isAllowBuy flag for this entry's index and then opens a
 * confirmation popup. Confirming recounts the player's items with ID 41900105 against the price,
 * sends the buy request through ArenaManager and registers Refresh as the finish callback. Refresh
 * marks the entry sold out and updates the mediator's total label. SetItemInfo must be called
 * separately to fill the name, icon and card background.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class ArenaPVPShopComponent
{
    /// <summary>
    /// Indexed by quality − 1 in SetItemInfo, so qualities 1 to 5 map to these five backgrounds in
    /// order.
    /// </summary>
    private string[] m_cardSpriteName = { "floor_card_copper2", "floor_card_silver2", "floor_card_darkgold2", "floor_card_gold2", "floor_card_purple2" };

    private ArenaPVPShopMediator m_areanShop = null ;

    private Protocol.ShopElement shopElement;

    private CPanel panel;

    private CButton m_btnBuyItem;

    private CLabel m_labNumber;

    private GameObject m_itemObj;
    private GameObject m_partnerObj;

    private CLabel m_labCos;

    private GameObject m_isSaleFinished;

    /// <summary>
    /// Position of this entry in the mediator's isAllowBuy array.
    /// </summary>
    private int m_index;

    private CLabel m_labItemName;
    private CSprite m_sprItemCardBg;
    private CSprite m_sprItemIcon;
    private CSprite m_sprPartnerIcon;

    public ArenaPVPShopComponent( ArenaPVPShopMediator mediator, Protocol.ShopElement shopelement,int index )
    {
        m_areanShop = mediator;
        m_index = index;
        // Adds a new element to the mediator's dynamic list; every lookup below is relative to
        // this panel.
        panel = this.m_areanShop.cdynamicItemList.AddItem( "(Button)componentpvpshopitem", true );

        m_btnBuyItem = ( CButton )panel.GetElementBase( "(Button)componentpvpshopitem" );
        m_btnBuyItem.SetClickDelegate( onBuyPVPShopItem );

        m_labNumber = ( CLabel )panel.GetElementBase( "(Label)number" );

        // Both icon views start hidden until SetItemInfo picks one according to the item ID.
        m_itemObj = this.panel.ElementObj.transform.FindChild( "item/(Button)viewitem/other" ).gameObject;
        m_itemObj.SetActive( false );
        m_partnerObj = this.panel.ElementObj.transform.FindChild("item/(Button)viewitem/partner").gameObject;
        m_partnerObj.SetActive(false);

        m_labCos = (CLabel)panel.GetElementBase( "(Label)price" );

        m_isSaleFinished = this.panel.ElementObj.transform.FindChild( "issale" ).gameObject;
        m_isSaleFinished.SetActive( false );

        m_labItemName = (CLabel)panel.GetElementBase("(Label)itemname");
        m_sprItemCardBg = (CSprite)panel.GetElementBase("(Sprite)itemflame");
        m_sprItemIcon = (CSprite)panel.GetElementBase("(Sprite)itemicon");
        m_sprPartnerIcon = (CSprite)panel.GetElementBase("(Sprite)itemfloor2");

        shopElement = shopelement;

        //成本
        m_labCos.Text = shopelement.uiPrice.ToString();

        // The count is shown with an "x" prefix, so 3 becomes "x3". A count of 0 shows the
        // sold-out marker instead of hiding it.
        m_labNumber.Text = "x" + shopelement.uiItemNum.ToString();

        //数量
        if ( shopelement.uiItemNum == 0 )
        {
            m_isSaleFinished.SetActive( true );
        }
        else 
        {
            m_isSaleFinished.SetActive( false );
        }
    }

    /// <summary>
    /// The popup is blocked only when this entry is not allowed or the item list is null. The price
    /// check against the player's items happens later, in OnBuyItem.
    /// </summary>
    private void onBuyPVPShopItem( CButton source = null )
    {
        // isAllowBuy is owned by the mediator, and its length must cover m_index or this lookup
        // throws.
        if (m_areanShop.isAllowBuy[m_index] == false )
        {
            string notEnoughItem = CGUITextLoader.GetText( 9949003 );
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip( notEnoughItem, Color.red );
            return;
        }

        List<Protocol.PackItemInfo> packItemInfoList = m_areanShop.normalItemList;
        int packHave = 0;

        string notEnoughItem1 = CGUITextLoader.GetText( 9949002 );
        
        if(packItemInfoList != null)
        {
            for( int i =0 ; i < packItemInfoList.Count; i ++ )
            {
               if(packItemInfoList[i].uiItemId == 41900105 )
               {
                    packHave += (int)packItemInfoList[i].uiItemNum;
               }
            }

           // Formats text 9949005 with the price and an empty second argument, and passes
           // OnBuyItem as the confirm callback.
           string text = CGUITextLoader.GetTextS(9949005,new object[]{shopElement.uiPrice, string.Empty});
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(text, PopFrameType.okCancelButton , OnBuyItem );
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip( notEnoughItem1, Color.red );
        }
    }

    /// <summary>
    /// Recounts the items at confirmation time, so any change to the list while the popup was open
    /// is taken into account.
    /// </summary>
    private void OnBuyItem()
    {

        List<Protocol.PackItemInfo> packItemInfoList = m_areanShop.normalItemList;
        int packHave = 0;

        string notEnoughItem = CGUITextLoader.GetText( 9949002 );
        
        if(packItemInfoList != null)
        {
            // Adds up every stack with ID 41900105. For example, stacks of 30 and 25 give packHave
            // 55, and a null list leaves it at 0 so every non-zero price fails.
            for( int i =0 ; i < packItemInfoList.Count; i ++)
            {
                if (packItemInfoList[i].uiItemId == 41900105 )
                {
                    packHave += (int)packItemInfoList[i].uiItemNum;
                }
            }
        }
            
         
            if ( shopElement.uiPrice <= packHave   )
            {
                CPlayer cplayer = SingletonObject<CPlayer>.GetInst();
                // Sends the account ID together with this entry's shop index, item ID and count.
                SingletonObject<ArenaManager>.GetInst().OnC2GBuyPvpShop(cplayer.GetHomeAvatarInfo().m_llAccountID, shopElement.uiIndex, shopElement.uiItemID, shopElement.uiItemNum);
                // Plain assignment replaces any earlier handler, so only the most recently
                // confirmed entry gets refreshed when the purchase finishes.
                SingletonObject<ArenaManager>.GetInst().arenaBuyFinished = Refresh;
            }
            else
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip( notEnoughItem, Color.red );
            }
    }
    

    /// <summary>
    /// Chooses the display from the decimal form of the item ID. IDs starting with "3" use the
    /// equipment table, IDs starting with "46" use the item table with the partner view and no
    /// background, and every other ID uses the item table with a quality background. An ID of 0
    /// logs an error and changes nothing.
    /// </summary>
    public void SetItemInfo()
    {
        if (shopElement != null )
        {
            uint itemType = shopElement.uiItemID;
            if (itemType == 0)
            {
                MyLog.LogError("item id is zero!");
                return;
            }
            //装备
            if (itemType.ToString().StartsWith("3"))
            {
                m_partnerObj.SetActive(false);
                m_itemObj.SetActive(true);

                CEquipLoader cequipLoader = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(itemType);
                uint qua = cequipLoader.GetQuality();
                m_labItemName.Text = cequipLoader.GetShowName();
                m_sprItemIcon.SetSprite(cequipLoader.GetIcon(), false);
                // Equipment quality selects the card background; quality 1 gives the first sprite
                // name.
                m_sprItemCardBg.SetSprite(m_cardSpriteName[qua - 1], false);
            }
            //伙伴
            else if (itemType.ToString().StartsWith("46"))
            {
                m_partnerObj.SetActive(true);
                m_itemObj.SetActive(false);

                // The partner branch sets only the name and icon; the card background keeps
                // whatever sprite it had.
                CItemLoader cpartnerLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(itemType);
                m_labItemName.Text = cpartnerLoader.GetShowName();
                m_sprItemIcon.SetSprite(cpartnerLoader.GetIcon(), false);
            }
                //道具
            else
            {
                m_partnerObj.SetActive(false);
                m_itemObj.SetActive(true);

                CItemLoader citemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(itemType);
                uint qua = citemLoader.GetQuality();
                m_labItemName.Text = citemLoader.GetShowName();
                m_sprItemIcon.SetSprite(citemLoader.GetIcon(), false);
                m_sprItemCardBg.SetSprite(m_cardSpriteName[qua - 1], false);
                m_sprItemCardBg.SetSprite(m_cardSpriteName[qua - 1], false);
            }
        }
    }

    /// <summary>
    /// Changes the ShopElement given to the constructor in place, so later checks see a count of 0.
    /// It then shows the sold-out marker and makes the mediator recount its total label.
    /// </summary>
    public void  Refresh( )
    {
        shopElement.uiItemNum = 0;
        this.m_isSaleFinished.SetActive( true );
        this.m_areanShop.SetItemValue();
    }
}
