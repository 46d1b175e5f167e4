/*
 * Lets the player pick gem quantities on three vertical scroll wheels and buy them with diamonds.
 * AddEvent binds the panel elements, gives each wheel a BuyGemScrollView and reads a per-gem price
 * for each of the three gem ids from the shop table. Open then fills every wheel with one item per
 * BuyValue and recenters it. When a wheel settles on a new item, its callback maps the item's
 * height to a quantity and refreshes the total label. OnBuyClick sends one purchase request after
 * a diamond check, and OnExit closes the panel and empties the wheels so the next Open refills
 * them.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;

#endregion

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class BuyGemMediator : BaseMediator
{
    #region BuyValue Enum

    /// <summary>
    /// Quantities offered on each wheel. Open adds them in Enum.GetValues order, which is ascending
    /// here, so slot 0 is 0, slot 1 is 1, slot 2 is 5 and slot 8 is 5000. The callbacks index
    /// mBuyValueList by slot, so reordering or adding members changes what each slot buys. Every
    /// value must fit the ushort that OnBuyClick sends.
    /// </summary>
    private enum BuyValue
    {
        buyValue1 = 0,
        buyValue2 = 1,
        buyValue3 = 5,
        buyValue4 = 10,
        buyValue5 = 50,
        buyValue6 = 100,
        buyValue7 = 500,
        buyValue8 = 1000,
        buyValue9 = 5000,
    } ;

    #endregion

    private const uint blueGemId = 84000004; //蓝宝石id

    private const uint greenGemId = 84000005; //绿宝石id

    private const uint redGemId = 84000003; //红宝石id

    private CButton mBuy;

    private CLabel mBuyValue;

    private CButton mBluedrag;

    private CDynamicComponent mComponentBlue;

    private CDynamicComponent mComponentGreen;

    private CDynamicComponent mComponentRed;

    private CButton mGreendrag;

    private CButton mReddrag;
    private CButton mExit;
    private GameObject mBlue;
    private GameObject mGreen;
    private GameObject mRed;

    private BuyGemScrollView mBlueScrollView;
    private BuyGemScrollView mGreenScrollView;
    private BuyGemScrollView mRedScrollView;
    /// <summary>
    /// Quantity centered on each wheel. It is 0 until that wheel's callback first fires, and also
    /// while the wheel rests on slot 0.
    /// </summary>
    private int mBlueValue;
    private int mGreenValue;
    private int mRedValue;

    /// <summary>
    /// Holds the quantities in the same order as each wheel's items, so a slot index from a change
    /// callback maps straight to a quantity.
    /// </summary>
    private List<BuyValue> mBuyValueList = new List<BuyValue>();

    /// <summary>
    /// Per-gem diamond prices set in AddEvent and multiplied by the selected quantity.
    /// </summary>
    private int blueGemPrice = 0;
    private int greenGemPrice = 0;
    private int redGemPrice = 0;

    //Mediator 生命周期-------------------------------------------------------------------------
    protected override void AddEvent()
    {
        base.AddEvent();

        mBuy = panel.GetElementBase("(Button)buy") as CButton;
        mBuyValue = panel.GetElementBase("(Label)addnum") as CLabel;
        mComponentBlue = panel.GetElementBase("(DynamicComponent)blue") as CDynamicComponent;
        mComponentGreen = panel.GetElementBase("(DynamicComponent)green") as CDynamicComponent;
        mComponentRed = panel.GetElementBase("(DynamicComponent)red") as CDynamicComponent;
        mBluedrag = panel.GetElementBase("(Button)bluedrag") as CButton;
        mGreendrag = panel.GetElementBase("(Button)greendrag") as CButton;
        mReddrag = panel.GetElementBase("(Button)redrag") as CButton;
        mExit = panel.GetElementBase("(Button)exit") as CButton;

        mExit.SetClickDelegate(OnExit);
        mBuy.SetClickDelegate(OnBuyClick);

        mBlue = panel.FindChild("blue");
        mGreen = panel.FindChild("green");
        mRed = panel.FindChild("red");

        // Reuses a BuyGemScrollView already on the object or adds one. Green and red repeat the
        // same setup.
        mBlueScrollView = mBlue.GetComponent<BuyGemScrollView>();

        if (mBlueScrollView == null)
        {
            mBlueScrollView = mBlue.AddComponent<BuyGemScrollView>();
        }
        mBlueScrollView.movement = UIScrollView.Movement.Vertical;
        // The scroll view scans this container's children to find the item nearest the center.
        mBlueScrollView.DynamicComponent = mComponentBlue.ElementObj.transform;
        mBlueScrollView.mChangeValueCallBack = BlueChangeValueCallBack;

        mGreenScrollView = mGreen.GetComponent<BuyGemScrollView>();
        if (mGreenScrollView == null)
        {
            mGreenScrollView = mGreen.AddComponent<BuyGemScrollView>();
        }
        mGreenScrollView.movement = UIScrollView.Movement.Vertical;
        mGreenScrollView.DynamicComponent = mComponentGreen.ElementObj.transform;
        mGreenScrollView.mChangeValueCallBack = GreenChangeValueCallBack;

        mRedScrollView = mRed.GetComponent<BuyGemScrollView>();
        if (mRedScrollView == null)
        {
            mRedScrollView = mRed.AddComponent<BuyGemScrollView>();
        }

        mRedScrollView.movement = UIScrollView.Movement.Vertical;
        mRedScrollView.DynamicComponent = mComponentRed.ElementObj.transform;
        mRedScrollView.mChangeValueCallBack = RedChangeValueCallBack;

        // Each shop entry holds a bundle price and a bundle size, and integer division gives the
        // price of one gem. For example, 100 for 10 gems gives 10, and 100 for 3 gives 33. The
        // entry must exist and its number must be non-zero.
        CShopLoader shopBlue = null;
        shopBlue = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(blueGemId);
        blueGemPrice = shopBlue.price / (int)shopBlue.number;
        shopBlue = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(greenGemId);
        greenGemPrice = shopBlue.price / (int)shopBlue.number;
        shopBlue = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(redGemId);
        redGemPrice = shopBlue.price / (int)shopBlue.number;
    }

    public override void Open()
    {
        base.Open();

        mExit.SetFullScreenButton();

        // Clearing first keeps mBuyValueList aligned with the newly added items when the panel
        // opens again.
        mBuyValueList.Clear();
        Array vs = Enum.GetValues(typeof (BuyValue));
        foreach (BuyValue i in vs)
        {
            mBuyValueList.Add(i);
            new BuygemComponent(mComponentBlue, (int)i);
            new BuygemComponent(mComponentGreen, (int)i);
            new BuygemComponent(mComponentRed, (int)i);
        }
        // The grid calls the reposition callback after laying out the new items, and that callback
        // recenters the wheel.
        mComponentBlue.CDynamicUIGrid.onReposition = OnBlueReposition;
        mComponentBlue.CDynamicUIGrid.repositionNow = true;

        mComponentGreen.CDynamicUIGrid.onReposition = OnGreenReposition;
        mComponentGreen.CDynamicUIGrid.repositionNow = true;

        mComponentRed.CDynamicUIGrid.onReposition = OnRedReposition;
        mComponentRed.CDynamicUIGrid.repositionNow = true;
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
    }

    //按钮事件--------------------------------------------------------------------------------
    private void OnBuyClick(CButton source)
    {
        // Only one gem kind is bought per click: the first non-zero wheel in blue, green, red
        // order. With every wheel at 0 the price stays 0 and nothing is sent.
        int price = 0;
        uint id = 0;
        int number = 0;

        if(mBlueValue != 0)
        {
            id = blueGemId;
            number = mBlueValue;
            price = blueGemPrice * number;
        }
        else if(mGreenValue != 0)
        {
            id = greenGemId;
            number = mGreenValue;
            price = greenGemPrice * number;
        }
        else if(mRedValue != 0)
        {
            id = redGemId;
            number = mRedValue;
            price = redGemPrice * number;
        }
        if(price > 0 && CheckDiamond(price))
        {
            SingletonObject<ShopManager>.GetInst().OnC2GReqBuyItem(eBuyItemType.Gems, id, (ushort)number);
        }

    }

    /// <summary>
    /// Returns true when the player's diamonds cover the price, so an equal amount passes (200 for
    /// a price of 200). Otherwise it shows a pop-up whose shop button leads to OnBuyDiamond, and
    /// returns false.
    /// </summary>
    public bool CheckDiamond(int price)
    {
        stPlayerInfo info = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        if(price > info.uiDiamond)
        {
            string content = CGUITextLoader.GetText(9937014);

            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(content, PopFrameType.shopingButton,
                OnBuyDiamond);

            return false;
        }
        return true;
    }

    /// <summary>
    /// Points the shop details panel at the diamond shop. If the panel is closed it is opened; if
    /// it is open, its kind is switched and it is rebuilt.
    /// </summary>
    void OnBuyDiamond()
    {
        ShopDetailsMediator shopDetailsMediator = SingletonObject<ShopDetailsMediator>.GetInst();
        if (!shopDetailsMediator.IsOpen)
        {
            shopDetailsMediator.pShopKind = eShopKind.Diamond;
            shopDetailsMediator.pParentMdediator = null;
            shopDetailsMediator.Open();
        }
        else
        {
            if (shopDetailsMediator.pShopKind != eShopKind.Diamond)
            {
                shopDetailsMediator.pShopKind = eShopKind.Diamond;
            }
            shopDetailsMediator.pParentMdediator = null;
            shopDetailsMediator.ReInitPanel();
        }
    }

    /// <summary>
    /// Release runs after Close, so the wheel items and the value list are empty before the next
    /// Open.
    /// </summary>
    private void OnExit(CButton source)
    {
        Close();
        this.Release();
    }

    private void Release()
    {
        mBuyValueList.Clear();
        mComponentBlue.ClearItem();
        mComponentGreen.ClearItem();
        mComponentRed.ClearItem();
    }

    /// <summary>
    /// Recenter snaps the wheel to the child nearest its center. The drag button gets a
    /// CDragScrollView bound to this wheel only when the component is first added, so drags on it
    /// move the wheel. The green and red handlers repeat this.
    /// </summary>
    private void OnBlueReposition()
    {
        UICenterOnChild child = mComponentBlue.ElementObj.GetComponent<UICenterOnChild>();
        if (child == null)
        {
            child = mComponentBlue.ElementObj.AddComponent<UICenterOnChild>();
            child.enabled = true;
        }
        child.Recenter();
        CDragScrollView dragScrollView = mBluedrag.ElementObj.GetComponent<CDragScrollView>();
        if (dragScrollView == null)
        {
            dragScrollView = mBluedrag.ElementObj.AddComponent<CDragScrollView>();
            dragScrollView.scrollView = mBlueScrollView;
        }
    }

    private void OnGreenReposition()
    {
        UICenterOnChild child = mComponentGreen.ElementObj.GetComponent<UICenterOnChild>();
        if (child == null)
        {
            child = mComponentGreen.ElementObj.AddComponent<UICenterOnChild>();
            child.enabled = true;
        }
        child.Recenter();
        CDragScrollView dragScrollView = mGreendrag.ElementObj.GetComponent<CDragScrollView>();
        if (dragScrollView == null)
        {
            dragScrollView = mGreendrag.ElementObj.AddComponent<CDragScrollView>();
            dragScrollView.scrollView = mGreenScrollView;
        }
    }

    private void OnRedReposition()
    {
        UICenterOnChild child = mComponentRed.ElementObj.GetComponent<UICenterOnChild>();
        if (child == null)
        {
            child = mComponentRed.ElementObj.AddComponent<UICenterOnChild>();
            child.enabled = true;
        }
        child.Recenter();
        CDragScrollView dragScrollView = mReddrag.ElementObj.GetComponent<CDragScrollView>();
        if (dragScrollView == null)
        {
            dragScrollView = mReddrag.ElementObj.AddComponent<CDragScrollView>();
            dragScrollView.scrollView = mRedScrollView;
        }
    }

    /// <summary>
    /// Slots are 45 units apart, so the absolute height divided by 45 and truncated gives the slot:
    /// a y of -90 gives slot 2, quantity 5. The total then adds all three wheels at their per-gem
    /// prices, so 5 blue at 10 plus 1 green at 20 shows 70. The slot must lie between 0 and 8.
    /// </summary>
    private void BlueChangeValueCallBack(Transform tf)
    {
        int valueIndex = (int)Mathf.Abs( tf.localPosition.y / 45);
        mBlueValue = (int) mBuyValueList[valueIndex];
        mBuyValue.Text = (mBlueValue * blueGemPrice + mGreenValue * greenGemPrice + mRedValue * redGemPrice).ToString();
    }

    private void GreenChangeValueCallBack(Transform tf)
    {
        int valueIndex = (int)Mathf.Abs(tf.localPosition.y / 45);
        mGreenValue = (int)mBuyValueList[valueIndex];
        mBuyValue.Text = (mBlueValue * blueGemPrice + mGreenValue * greenGemPrice + mRedValue * redGemPrice).ToString();
    }

    private void RedChangeValueCallBack(Transform tf)
    {
        int valueIndex = (int)Mathf.Abs(tf.localPosition.y / 45);
        mRedValue = (int)mBuyValueList[valueIndex];
        mBuyValue.Text = (mBlueValue * blueGemPrice + mGreenValue * greenGemPrice + mRedValue * redGemPrice).ToString();
    }
    public override void Update()
    {
        base.Update();
    }
}
