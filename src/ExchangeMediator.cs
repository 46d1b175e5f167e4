/*
 * Exchange dialog where the player picks how many of an item to buy, paying in one of four
 * balances chosen by m_type. InitPanel has to follow AddEvent, since it writes the bound labels
 * and stores the price, limit, item id and type. The quantity m_num moves through the plus, minus,
 * min and max buttons and their hold repeats. It is kept at zero or more, within what the balance
 * covers, and within m_limitNum only when m_maxCount is nonzero. OK checks again and sends the
 * exchange through ClimbTowerManager. RefreshLeftTimes reloads the limit and resets the quantity
 * to zero.
 */
using UnityEngine;


/// <summary>
/// 兑换界面
/// </summary>
class ExchangeMediator : BaseMediator
{
    private CLabel m_labToolName;

    private CLabel m_labToolNum;

    private CLabel m_labToolTotalPrice;

    private CLabel m_labPrice;

    private CLabel m_labToolDes;

    private CLabel m_labLeftTimes;

    private CButton m_btnAddNum;

    private CButton m_btnDecreaseNum;

    private CButton m_btnCancel;

    private CButton m_btnOk;

    private CButton m_btnClose;

    private CButton m_btnMin;

    private CButton m_btnMax;

    private CSprite m_spPriceIcon1;

    private CSprite m_spPriceIcon2;

    private CSprite m_spToolIcon;

    /// <summary>
    /// Source of the updated remaining limit, queried by RefreshLeftTimes.
    /// </summary>
    private UnionToolComponent m_unionToolComponent;

    /// <summary>
    /// Chosen quantity. InitPanel sets it to 1, and minus or Min can bring it to 0.
    /// </summary>
    private uint m_num;

    /// <summary>
    /// Remaining exchange count, enforced only while m_maxCount is nonzero.
    /// </summary>
    private uint m_limitNum;

    private uint m_price;

    private uint m_itemId;

    /// <summary>
    /// Zero means unlimited: the left-times row is hidden, limit checks are skipped and
    /// RefreshLeftTimes returns at once.
    /// </summary>
    private int m_maxCount;

    /// <summary>
    /// Values 1 to 4 pick the balance in GetSelfDiamond and the shortage tip in OnOKClick.
    /// </summary>
    private uint m_type;

    private GameObject m_tipObj;

    protected override void AddEvent()
    {
        base.AddEvent();

        m_labToolName = panel.GetElementBase("(Label)buyitemname") as CLabel;
        m_labToolNum = panel.GetElementBase("(Label)itemnumber") as CLabel;
        m_labToolTotalPrice = panel.GetElementBase("(Label)totalprice") as CLabel;
        m_labPrice = panel.GetElementBase("(Label)price") as CLabel;
        m_labToolDes = panel.GetElementBase("(Label)tooldes") as CLabel;
        m_labLeftTimes = panel.GetElementBase("(Label)duihuannum") as CLabel;
        // Uses the label's parent so the whole left-times row can be hidden.
        m_tipObj = m_labLeftTimes.ElementObj.transform.parent.gameObject;
        m_btnAddNum = panel.GetElementBase("(Button)addnumber") as CButton;
        m_btnAddNum.SetClickDelegate(OnAddClick);
        m_btnAddNum.SetDurationPressDelegate(OnHoldAddNumber);
        m_btnAddNum.IntervalTime = 0.2f;
        // The decrease button gets the same press and interval times, so both steppers repeat at
        // the same pace.
        m_btnAddNum.PressTime = 0.3f;

        m_btnDecreaseNum = panel.GetElementBase("(Button)decreasenumber") as CButton;
        m_btnDecreaseNum.SetClickDelegate(OnDecreaseClick);
        m_btnDecreaseNum.SetDurationPressDelegate(OnHoldDecreaseNumber);
        m_btnDecreaseNum.IntervalTime = 0.2f;
        m_btnDecreaseNum.PressTime = 0.3f;

        m_btnCancel = panel.GetElementBase("(Button)msg_cancel") as CButton;
        m_btnCancel.SetClickDelegate(OnCancleClick);

        m_btnOk = panel.GetElementBase("(Button)msg_ok") as CButton;
        m_btnOk.SetClickDelegate(OnOKClick);
        
        m_btnMin = panel.GetElementBase("(Button)min") as CButton;
        m_btnMin.SetClickDelegate(OnMinClick);
        
        m_btnMax = panel.GetElementBase("(Button)max") as CButton;
        m_btnMax.SetClickDelegate(OnMaxClick);
        
        m_spPriceIcon1 = panel.GetElementBase("(Sprite)priceIcon1") as CSprite;
        m_spPriceIcon2 = panel.GetElementBase("(Sprite)priceIcon2") as CSprite;
        m_spToolIcon = panel.GetElementBase("(Sprite)buyitemicon") as CSprite;

        m_btnClose = panel.GetElementBase("(Button)close") as CButton;
        m_btnClose.SetClickDelegate(OnCloseClick);
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    public void InitPanel(UnionToolComponent component, string toolName, string toolDes, uint price, uint limitNum, string priceIcon, string toolIcon, uint itemId,int maxCount,uint type)
    {
        m_unionToolComponent = component;

        m_labToolName.Text = toolName;
        m_labToolDes.Text = toolDes;

        m_price = price;
        m_labPrice.Text = price.ToString();

        // Starts at 1 whether or not it is affordable; OnOKClick checks the cost later.
        m_num = 1;
        m_labToolNum.Text = m_num.ToString();

        // For example, a price of 30 shows a total of 30 at quantity 1.
        m_labToolTotalPrice.Text = (m_num * m_price).ToString();

        m_limitNum = limitNum;
        m_labLeftTimes.Text = m_limitNum.ToString();

        m_spPriceIcon1.spriteName = priceIcon;
        m_spPriceIcon2.spriteName = priceIcon;

        m_spToolIcon.spriteName = toolIcon;

        m_itemId = itemId;

        m_maxCount = maxCount;

        m_type = type;

        if (m_maxCount == 0)
        {
            m_tipObj.SetActive(false);
        }
        else
        {
            m_tipObj.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="source"></param>
    private void OnCloseClick(CButton source = null)
    {
        Close();
    }

    private void OnCancleClick(CButton source = null)
    {
        Close();
    }

    private void OnOKClick(CButton source = null)
    {
        // A quantity of zero is ignored without a tip.
        if (m_num == 0)
        {
            return;
        }

        // The limit is enforced only when the item has a count cap.
        if (m_num > m_limitNum && m_maxCount != 0)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999336u), Color.red);

            return;
        }

        // For example, 3 at 30 costs 90, which fails against a balance of 80. A type outside 1 to
        // 4 has a balance of 0, so any positive cost returns here without a tip.
        if (m_num * m_price > GetSelfDiamond())
        {
            if (m_type == 1)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999330u), Color.red);
            }
            else if (m_type == 2)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999331u), Color.red);
            }
            else if (m_type == 3)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999329u), Color.red);
            }
            else if (m_type == 4)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999332u), Color.red);
            }
            
            return;
        }

        // Sends the request and leaves the dialog open.
        SingletonObject<ClimbTowerManager>.GetInst().OnC2GDuihuan(m_itemId, m_num);
    }

    private void OnMaxClick(CButton source = null)
    {
        uint value = this.GetSelfDiamond();

        // Integer division rounds down. For example, a balance of 95 at price 30 gives 3, and a
        // limit of 2 then cuts it to 2. The result can be 0.
        m_num = value / m_price;

        if (m_maxCount != 0)
        {
            m_num = m_num > m_limitNum ? m_limitNum : m_num;
        }
        
        m_labToolNum.Text = m_num.ToString();

        m_labToolTotalPrice.Text = (m_num * m_price).ToString();
    }


    private void OnMinClick(CButton source = null)
    {
        // Min goes to 0, not 1, so OK does nothing until the quantity is raised.
        m_num = 0;

        m_labToolNum.Text = m_num.ToString();

        m_labToolTotalPrice.Text = (m_num * m_price).ToString();
    }

    /// <summary>
    /// 获取自己钻石
    /// </summary>
    private uint GetSelfDiamond()
    {
        // Any type other than 1 to 4 keeps this balance at 0.
        uint value = 0;
        if (m_type == 1)
        {
            value = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiContribution;
        }
        if (m_type == 2)
        {
            value = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPubIntegral;
        }
        if (m_type == 3)
        {
            value = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPvpIntegral;
        }
        if (m_type == 4)
        {
            value = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiSmeltExp;
        }
        return value;
    }


    /// <summary>
    ///  增加按钮
    /// </summary>
    /// <param name="source"></param>
    private void OnAddClick(CButton source = null)
    {
        // Checks the limit first, then the cost of one more. For example, at quantity 3, price 30
        // and balance 100, the next step costs 120, so the quantity stays at 3.
        if (m_num >= m_limitNum&&m_maxCount!=0)
        {
            return;
        }

        uint value = this.GetSelfDiamond();
        if ((m_num + 1) * m_price > value)
        {
            return;
        }

        m_num++;

        m_labToolNum.Text = m_num.ToString();

        m_labToolTotalPrice.Text = (m_num * m_price).ToString();
    }

    /// <summary>
    /// Applies the same limit and cost checks as OnAddClick on every repeat; the pressed flag isn't
    /// read.
    /// </summary>
    private void OnHoldAddNumber(CButton source, bool pressed)
    {
        if (m_num >= m_limitNum && m_maxCount != 0)
        {
            return;
        }

        uint value = this.GetSelfDiamond();
        if ((m_num + 1) * m_price > value)
        {
            return;
        }

        m_num++;

        m_labToolNum.Text = m_num.ToString();

        m_labToolTotalPrice.Text = (m_num * m_price).ToString();
    }

    /// <summary>
    /// 减按钮
    /// </summary>
    /// <param name="source"></param>
    private void OnDecreaseClick(CButton source = null)
    {
        // m_num is unsigned, so this guard keeps it from wrapping past zero.
        if (m_num == 0)
        {
            return;
        }

        m_num--;

        m_labToolNum.Text = m_num.ToString();

        m_labToolTotalPrice.Text = (m_num * m_price).ToString();
    }

    /// <summary>
    /// Applies the same zero guard as OnDecreaseClick on every repeat.
    /// </summary>
    private void OnHoldDecreaseNumber(CButton source, bool pressed)
    {
        if (m_num == 0)
        {
            return;
        }

        m_num--;

        m_labToolNum.Text = m_num.ToString();

        m_labToolTotalPrice.Text = (m_num * m_price).ToString();
    }

    public void RefreshLeftTimes()
    {
        if (m_maxCount == 0)
        {
            return;
        }

        // Takes the new remaining count from the component and clears the chosen quantity, both
        // the field and its labels.
        uint value = m_unionToolComponent.RefreshLimitNum();

        m_labLeftTimes.Text = value.ToString();

        m_num = 0;

        m_limitNum = value;

        m_labToolNum.Text = "0";

        m_labToolTotalPrice.Text = "0";
    }
}
