/*
 * Runs the climbing tower shop window. Open blurs the UI camera, asks the server for the shop
 * through ClimbTowerManager and takes the player's item list. InitItem rebuilds one
 * ClimbTowerShopItemComponent per entry of the manager's pvpShopList and shows the balance, the
 * summed quantity of item 41900106. A restock is confirmed through a popup and costs more as the
 * refresh count grows. Close resets the scroll position, re-enables touch, removes the cards,
 * releases loaded partners and ends the blur.
 */
using System;
using System.Collections.Generic;
using Protocol;

using UnityEngine;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class ClimbTowerShopMediator : BaseMediator
{
    ClimbTowerManager m_climbtowerManager = null;
    /// <summary>
    /// Set from outside this class; entry i decides whether the card built from shop entry i may be
    /// bought.
    /// </summary>
    private bool[] m_isAllowBuy;

    public bool[] isAllowBuy
    {
        get { return m_isAllowBuy; }
        set { m_isAllowBuy = value; }
    }

    List<ShopElement> m_shopItemList;
    CPlayer m_cplayer;

    PartnerLoading[] m_animationPartnerLoading = null;
    CUITexture[] m_cuAnimationPartner = null;

    CLabel m_labItemNumber;
    CButton m_btnRefresh;
    CButton m_btnBack;

    CDynamicComponent m_cdynamicItemList;
    /// <summary>
    /// Each card reads this list to work out the balance; Open replaces it with the list from
    /// ItemManager.
    /// </summary>
    List<PackItemInfo> m_normalItemList = new List<PackItemInfo>();

    UIScrollView m_scrollView = null;

    public List<PackItemInfo> normalItemList
    {
        get { return m_normalItemList; }
        set { m_normalItemList = value; }
    }

    UnityEngine.Camera imageCamera;

    protected override void AddEvent()
    {
        base.AddEvent();

        m_cdynamicItemList = panel.GetElementBase("(DynamicComponent)itemlist") as CDynamicComponent;
        m_labItemNumber = panel.GetElementBase("(Label)rongyuzhengnum") as CLabel;
        m_btnBack = panel.GetElementBase("(Button)fanhui") as CButton;
        m_btnBack.SetClickDelegate(Close);
        m_btnRefresh = panel.GetElementBase("(Button)refresh") as CButton;
        m_btnRefresh.SetClickDelegate(onRefreshTowerShop);

        m_scrollView = panel.ElementObj.transform.FindChild("center/climbtoweritemlist").gameObject.GetComponent<UIScrollView>();

        GameObject rootObj = panel.GetUIPanel.root.gameObject;
        float clipWidth = 0.0f;
        AnchorCamera anchorCamera = rootObj.transform.FindChild("UICamera").GetComponent<AnchorCamera>();
        if (anchorCamera != null)
        {
            Vector3 fullScale = anchorCamera.GetFullScreenScale();
            //局部坐标
            fullScale = anchorCamera.WorldScaleToLoaclScale(panel.GetUIPanel.transform.parent, fullScale);
            clipWidth = fullScale.x;

            UIPanel towerlist_uiPanel = panel.ElementObj.transform.FindChild("center/climbtoweritemlist").gameObject.GetComponent<UIPanel>();

            // The list is clipped to the full screen width in the panel's local space, less 64, at
            // a height of 602.6, and the grid starts 101 right of the left clip edge. For a local
            // width of 1280 the clip is 1216 wide and the grid x is -608 + 101 = -507.
            clipWidth -= 64;
            towerlist_uiPanel.baseClipRegion = new Vector4(0, 0, clipWidth, 602.6f);
            towerlist_uiPanel.clipSoftness = new Vector2(10, 1);

            cdynamicItemList.CDynamicUIGrid.transform.localPosition = new Vector3(-clipWidth / 2 + 101f, 134.0f, 0.0f);


        }
        // The blur camera is looked up by its scene path, so that object must exist when the
        // window is built.
        imageCamera= GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<Camera>(); 
    }

    public override void Open()
    {
        base.Open();
        m_climbtowerManager = SingletonObject<ClimbTowerManager>.GetInst();
        m_cplayer = SingletonObject<CPlayer>.GetInst();
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(imageCamera,eImageEffect.FastBlur, 8);//设置后效相机
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1,3,0.25f);
        // No cards are built here; InitItem builds them from the manager's pvpShopList and opens
        // the window itself if it is not open yet.
        m_climbtowerManager.OnC2GOpenTowerShop(m_cplayer.GetHomeAvatarInfo().m_llAccountID);
        m_normalItemList=SingletonObject<ItemManager>.GetInst().GetNormalItemList();
    }

    public override void Close(CButton source = null)
    {
        // Teardown runs before base.Close: touch input is re-enabled, cards are removed and
        // partner textures reset, then the blur effect is closed and released.
        m_scrollView.ResetPosition();
        EasyTouch.SetEnabled(true);
        cdynamicItemList.ClearItem();
        ReleaseAllAvatar();
        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();//关闭后效
        SingletonObject<ImageEffectManager>.GetInst().Release();
        base.Close(source);
    }

    private void ReleaseAllAvatar()
    {
        if (m_animationPartnerLoading != null)
        {
            // Loaders are released and their entries nulled; textures are only reset, so their
            // array entries stay.
            for (int i = 0, lengtch = m_animationPartnerLoading.Length; i < lengtch; i++)
            {
                if (m_animationPartnerLoading[i] != null)
                {
                    m_animationPartnerLoading[i].Release(eObjectDestroyType.Memory);
                    m_animationPartnerLoading[i] = null;
                }
            }
        }

        if (m_cuAnimationPartner != null)
        {
            for (int i = 0, lengtch = m_cuAnimationPartner.Length; i < lengtch; i++)
            {
                if (m_cuAnimationPartner[i] != null)
                {
                    m_cuAnimationPartner[i].ResetTexture();
                }
            }
        }
    }

    void onRefreshTowerShop(CButton source = null)
    {
        int consume = 0;
        // The cost depends on the upcoming refresh count. The first three refreshes cost 10 each;
        // after that the cost is 50 times the count divided by 3, rounded up. For example, the 4th
        // to 6th cost 100 and the 7th costs 150.
        int consumeCurTime = m_climbtowerManager.pvpRefreshTimes + 1;
        if (consumeCurTime <= 3)
        {
            consume = 10;
        }
        else
        {
            consume = 50 * Mathf.CeilToInt(consumeCurTime / 3f);
        }

        string info = CGUITextLoader.GetTextS(9945009U, consume);
        SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(info, PopFrameType.okCancelButton, onRefreshPVP);
    }

    /// <summary>
    /// Repeats the cost formula of onRefreshTowerShop, which it must match, and checks the cost
    /// against the balance after confirmation: the 2nd refresh needs 10 and the 5th needs 100.
    /// </summary>
    void onRefreshPVP()
    {
        string strNo = CGUITextLoader.GetText(9945008U);
        int money = GetRemainPvpMoney();
        // A null item list gives the same red tip as too small a balance.
        if (normalItemList != null)
        {
            int consume = 0;
            int consumeCurTime = m_climbtowerManager.pvpRefreshTimes + 1;
            if (consumeCurTime <= 3)
            {
                consume = 10;
            }
            else
            {
                consume = 50 * Mathf.CeilToInt(consumeCurTime / 3f);
            }           

            if (consume <= money)
            {
                m_climbtowerManager.OnC2GRefreshTowerShop(m_cplayer.GetHomeAvatarInfo().m_llAccountID);
            }
            else
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(strNo, Color.red);
            }
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(strNo, Color.red);
        }
    }

    private int GetRemainPvpMoney()
    {
        int money = 0;
        if (normalItemList != null)
        {
            for (int i = 0, length = normalItemList.Count; i < length; i++)
            {
                if (normalItemList[i].uiItemId == 41900106U)
                {
                    money += (int)normalItemList[i].uiItemNum;
                }
            }
        }
        else
        {
            money = 0;
        }

        return money;
    }

    public void InitItem()
    {
        if (!isOpen)
        {
            Open();
        }

        cdynamicItemList.ClearItem();
        ReleaseAllAvatar();
        // The shop list is copied, so entries later added to or removed from pvpShopList do not
        // change the built cards. Each card gets its position i and uses it to read isAllowBuy.
        m_shopItemList = new List<ShopElement>(m_climbtowerManager.pvpShopList);
        int length = m_shopItemList.Count;

        // On each rebuild, the old partner entries are released first and the arrays are then
        // resized to the shop list.
        m_animationPartnerLoading = new PartnerLoading[length];
        m_cuAnimationPartner = new CUITexture[length];

        for (int i = 0; i < length; i++)
        {
            ClimbTowerShopItemComponent comoPvpShopItem = new ClimbTowerShopItemComponent(this, m_shopItemList[i], i);
            comoPvpShopItem.SetItemInfo();
        }

        // Repositioning once, after all cards are added, lays out the whole grid.
        cdynamicItemList.RepositionNow(true);
        m_labItemNumber.Text = GetRemainPvpMoney().ToString();
    }

    public void SetItemValue()
    {
        m_labItemNumber.Text = GetRemainPvpMoney().ToString();
    }

    public void ReSetPosition()
    {
        m_scrollView.ResetPosition();
    }

    public CDynamicComponent cdynamicItemList
    {
        get { return m_cdynamicItemList; }
    }

}
