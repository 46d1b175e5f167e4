/*
 * Runs the arena shop window. AddEvent binds the widgets, and Open blurs the UI camera, asks
 * ArenaManager to open the shop for this account and takes the current normal item list. InitItem
 * opens the window if needed, then rebuilds the list from CPubShopLoader entries whose type is
 * between 101 and 200, ten per DuihuanCompoent page, and updates the total label. Shop components
 * reach back through cdynamicItemList, isAllowBuy, normalItemList and SetItemValue. Close undoes
 * the scroll, list, touch and blur state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class ArenaPVPShopMediator : BaseMediator
{
    private ArenaManager m_arenaManager;

    /// <summary>
    /// Written from outside and read by each shop component at its own index, so its length must
    /// match the number of shop entries.
    /// </summary>
    private bool[] m_isAllowBuy;
    public bool[] isAllowBuy
    {
        get { return this.m_isAllowBuy; }
        set { this.m_isAllowBuy = value; }
    }

    private List<Protocol.ShopElement> m_shopItemList;

    /// <summary>
    /// GetRemainPvpMoney sums over this list, and each shop component reads it when buying.
    /// </summary>
    private List<Protocol.PackItemInfo> m_normalItemList = new List<Protocol.PackItemInfo>();

    public List<Protocol.PackItemInfo> normalItemList
    {
        get { return this.m_normalItemList; }
        set { this.m_normalItemList = value; }
    }

    private CPlayer m_cplayer;

    private CLabel m_labItemNumber;

    public Dictionary<uint, CPubShopLoader > loaderdic;

    private CButton m_btnBack;

    private CDynamicComponent m_cdynamicItemList;

    /// <summary>
    /// Holds the pages built by InitItem; both InitItem and Close clear it.
    /// </summary>
    private List<DuihuanCompoent> pveComponents = new List<DuihuanCompoent>();

    private UIScrollView m_scrollView;

    private Camera imageCamera;

    public ArenaPVPShopMediator( )
    {

    }

    protected override void AddEvent()
    {
        base.AddEvent();
        m_cdynamicItemList = ( CDynamicComponent )panel.GetElementBase( "(DynamicComponent)duihuancardlist" );
        m_labItemNumber = ( CLabel )panel.GetElementBase( "(Label)rongyulabel" );

        m_btnBack = ( CButton )panel.GetElementBase( "(Button)fanhui" );
        m_btnBack.SetClickDelegate( this.Close );

        m_scrollView = panel.ElementObj.transform.FindChild("center/duihuancards").gameObject.GetComponent<UIScrollView>();

        // Looks up the UI camera by its hierarchy path; Open applies the blur to this camera.
        imageCamera = GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<Camera>();

    }

    public override void Open()
    {
        base.Open();

        // Blur is set up on every open and released in Close, so Open and Close must be paired.
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(this.imageCamera, eImageEffect.FastBlur, 8);

        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3f, 0.25f);

        m_arenaManager = SingletonObject<ArenaManager>.GetInst();

        m_cplayer = SingletonObject<CPlayer>.GetInst();

        m_arenaManager.OnC2GOpenPvpShop( m_cplayer.GetHomeAvatarInfo().m_llAccountID );

        // Replaces the list bound by the field initializer, so item counts reflect what
        // ItemManager returns at open time.
        m_normalItemList = SingletonObject<ItemManager>.GetInst().GetNormalItemList();
    }

    /// <summary>
    /// Resets the scroll view and re-enables EasyTouch, then clears the dynamic list before the
    /// base close. The image effect is released after the base close.
    /// </summary>
    public override void Close(CButton source = null)
    {
        m_scrollView.ResetPosition();
        EasyTouch.SetEnabled(true);
        //清空动态列表
        cdynamicItemList.ClearItem();

        base.Close(source);

        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();
        pveComponents.Clear();
    }

    /// <summary>
    /// Sums uiItemNum over every entry with ID 41900105 and returns 0 for a null list.
    /// </summary>
    private int GetRemainPvpMoney()
    {
        int packHave = 0;
        if (normalItemList!= null)
        {
            for (int i = 0; i < normalItemList.Count; i++)
            {
                if (normalItemList[i].uiItemId == 41900105)
                {
                    packHave += (int)normalItemList[i].uiItemNum;
                }
            }
        }
        else
        {
            packHave = 0;
        }

        return packHave;
    }

    /// <summary>
    /// Rebuilding starts by clearing the dynamic list and the page list, so calling this again
    /// replaces the pages instead of adding to them.
    /// </summary>
    public void InitItem()
    {
        if (!this.isOpen)
        {
            this.Open();
        }
        cdynamicItemList.ClearItem();
        this.pveComponents.Clear();

       this.loaderdic= SingletonObject<CStaticDownload<CPubShopLoader>>.GetInst().GetDict();


       List<uint> keyList = new List<uint>();
       foreach (KeyValuePair<uint, CPubShopLoader> lo in loaderdic)
       {
           // The lower bound is exclusive and the upper bound inclusive: type 100 is skipped and
           // 200 is kept.
           if (lo.Value.type > 100 && lo.Value.type <= 200)
           {
               keyList.Add(lo.Key);
           }
       }

       // With 23 matching keys this is ceil(2.3) = 3 pages, holding 10, 10 and 3 entries; the
       // inner loop breaks once the index reaches the key count.
       int num = Mathf.CeilToInt(keyList.Count / 10f);
       List<CPubShopLoader> loaderList = new List<CPubShopLoader>();

       DuihuanCompoent pveComponent ;
       for ( int i = 0; i < num; i ++ )
       {
           loaderList = new List<CPubShopLoader>();
           for ( int j = 0; j < 10; j ++ )
           {
               if (i * 10 + j >= keyList.Count)
               {
                   break;
               }
               loaderList.Add(this.loaderdic[keyList[i * 10 + j]]);
           }

           // Each page receives this mediator, the dynamic list and its own loader slice.
           pveComponent = new DuihuanCompoent(this, m_cdynamicItemList, loaderList);
           pveComponents.Add(pveComponent);
       }

       m_cdynamicItemList.RepositionNow( true );
       SetItemValue();
       

    }

    /// <summary>
    /// Shows the current sum of ID 41900105 items as text.
    /// </summary>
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
