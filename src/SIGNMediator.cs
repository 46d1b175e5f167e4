/*
 * Runs a monthly sign-in panel with a calendar grid, seven cumulative reward rows, up to three
 * rewards for one day, a code input and a sign button with three states. AddEvent reads the server
 * date and binds elements. Open blurs the scene, builds the rows and 42 day cells, places the
 * month's days from its first weekday, reads the count and VIP limit, then calls RefreshRili.
 * RefreshRili derives TodaySign and nextTrapday from SignManager.monthData and sets the button's
 * localize key, which SignToday reads to choose a request. SignSuccess refreshes after a reply,
 * and Close clears what Open built.
 */
using System.Collections.Generic;
using System;
using XLua;

using UnityEngine;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class SIGNMediator : BaseMediator
{
    #region 成员变量
    private CButton BtnSign;
    private CButton close;

    private CButton BtnDuihuan;
    private CSprite[] MeiRiIcons = new CSprite[3];
    private CLabel[] MeiRiNums = new CLabel[3];
    private GameObject[] MeiRiObjs = new GameObject[3];
    private CDynamicComponent riliDynamic;
    private CDynamicComponent leijiDynamic;
    private List<DayComponent> riliPanelComponents = new List<DayComponent>();
    private List<LeiJiRewardComponent> leijiPanelComponents = new List<LeiJiRewardComponent>();

    private uint[] m_meiriJL = new uint[3];
    private CSprite[] m_spFrame = new CSprite[3];
    private Camera imageCamera;
    private CInput m_ipSearch;
    private CCheckbox achieveTabButton;
    /// <summary>
    /// Server date read once in AddEvent. Every day comparison uses its Day, and the calendar uses
    /// its month.
    /// </summary>
    private DateTime severTime;
    /// <summary>
    /// Limit taken from the VIP table's buqian value; it keeps its previous value when no VIP entry
    /// exists.
    /// </summary>
    private uint CouldTrapTime;
    private uint m_vipExp;
    private uint m_vipNextExp;
    private int dayinMonth;
    /// <summary>
    /// Read from uiTrapMonthSignCount in Open, and again in SignSuccess when isTrap is set.
    /// </summary>
    private int trapNum;
    /// <summary>
    /// First zero-valued day before today met while iterating monthData, or 0 when there is none.
    /// </summary>
    private uint nextTrapday;
    private bool isTrap;
    private bool TodaySign;

    private GameObject m_rewardTipObj;
    private CSprite m_icon;
    private CLabel m_name;
    private CLabel m_des;
    private CLabel m_level;
    #endregion

    #region 生命周期
    protected override void AddEvent()
    {
        base.AddEvent();
        severTime = SingletonObject<SignManager>.GetInst().GetDateTime(SingletonBehaviour<ClientMain>.GetInst().GetLongTime());
        // Days in the server month, for example 29 for a leap-year February; this bounds the cells
        // filled in Open.
        dayinMonth = DateTime.DaysInMonth(severTime.Year, severTime.Month);
        riliDynamic = panel.GetElementBase("(DynamicComponent)rili") as CDynamicComponent;
        leijiDynamic = panel.GetElementBase("(DynamicComponent)ljRewards") as CDynamicComponent;
        close = panel.GetElementBase("(Button)close") as CButton;
        BtnSign = panel.GetElementBase("(Button)sign") as CButton;


        imageCamera = GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<Camera>();

        BtnDuihuan = panel.GetElementBase("(Button)duihuan") as CButton;
        BtnSign.SetClickDelegate(SignToday);
        BtnDuihuan.SetClickDelegate(Duihuan);
        close.SetClickDelegate(Close);

        achieveTabButton = panel.GetElementBase("(Toggle)meiyueQD") as CCheckbox;

        m_ipSearch = panel.GetElementBase("(Input)searchcontent") as CInput;
        UIInput ip = m_ipSearch.ElementObj.GetComponent<UIInput>();
        ip.defaultText = string.Empty;

        for (int i = 0; i < 3; i++)
        {
            MeiRiIcons[i] = panel.GetElementBase("(Sprite)meiriIcon" + (i + 1)) as CSprite;
            MeiRiNums[i] = panel.GetElementBase("(Label)meirinum" + (i + 1)) as CLabel;
            MeiRiObjs[i] = MeiRiNums[i].ElementObj.transform.parent.gameObject;
        }

        GetAllSignNum();

        // The reward tip draws at depth 10000, above the panel, and stays hidden until a reward
        // frame is pressed.
        m_rewardTipObj = panel.FindChild("bottom/BG/meiriJL/Equipped");
        m_rewardTipObj.GetComponent<UIPanel>().depth = 10000;
        m_rewardTipObj.SetActive(false);
        for (int i = 0; i < 3;i++ )
        {
            m_spFrame[i] = panel.GetElementBase("(Sprite)reward1frame"+(i+1).ToString()) as CSprite;
            UIEventListener.Get(m_spFrame[i].ElementObj).onPress = OnRewardPress;
        }

        m_icon = panel.GetElementBase("(Sprite)Icon") as CSprite;
        m_name = panel.GetElementBase("(Label)Ename") as CLabel;
        m_des = panel.GetElementBase("(Label)des") as CLabel;
        m_level = panel.GetElementBase("(Label)Level2") as CLabel;
        m_level.SetActive(false);
    }

    void OnRewardPress(GameObject o,bool bPress)
    {
        // The frame index is the last character of the pressed object's name, which must be a
        // digit from 1 to 3. For 2 the tip shows m_meiriJL[1] and moves to x 108, y 190, and each
        // frame shifts it 100 units. The tip shows on press and hides on release.
        int idx = int.Parse(o.name.Substring(o.name.Length-1,1));
        SetRewardTip(m_meiriJL[idx-1]);
        m_rewardTipObj.transform.localPosition = new Vector3(8 + 100*(idx - 1),190);
        if(bPress)           
        {
             m_rewardTipObj.SetActive(true);
        }
        else
        {
            m_rewardTipObj.SetActive(false); 
        }
    }

    void SetRewardTip(uint itemId)
    {
        CItemLoader itemTable = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(itemId);
        m_icon.spriteName = itemTable.GetIcon();
        m_des.Text = CGUITextLoader.GetText(itemTable.GetDescribeID());
        m_name.Text = itemTable.GetItemColorName();
    }

    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        return new KeyValuePair<GameObject, ClickDelegate>(close.ElementObj, Close);
    }

    public override void Open()
    {
        base.Open();

        // The blur created on the UI camera here is removed in Close.
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(imageCamera, eImageEffect.FastBlur, 8);
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3f, 0.25f);

        achieveTabButton.IsChecked = true;

        // Open appends 7 rows and 42 cells every time, and Close clears both lists, so indices 0
        // to 6 and 0 to 41 keep matching the items.
        for (int i = 0; i < 7; i++)
        {
            LeiJiRewardComponent comp = new LeiJiRewardComponent(leijiDynamic, i);
            leijiPanelComponents.Add(comp);
        }
        for (int i = 0; i < (6*7); i++)
        {
            DayComponent comp = new DayComponent(riliDynamic);
            riliPanelComponents.Add(comp);
        }

        riliDynamic.CDynamicUIGrid.repositionNow = true;
        riliDynamic.CDynamicUIGrid.Reposition();
        

        // The weekday of the first of the month, with Sunday as 0, is day 1's cell. If the first
        // is a Wednesday (3), day 1 goes to cell 3 and day 31 to cell 33, inside the 42 cells.
        int firstDayinWeek = (int)severTime.AddDays(1 - severTime.Day).DayOfWeek;

        for (int i = firstDayinWeek; i < dayinMonth + firstDayinWeek; i++)
        {
            riliPanelComponents[i].SetDayComponent(i + 1 - firstDayinWeek, severTime.Day);
        }

        trapNum = (int)SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiTrapMonthSignCount;

        TodayRewords((uint)severTime.Day);

        // vipLevel fills m_vipExp and m_vipNextExp by reference and returns the level used as the
        // VIP table key.
        CVIPLoader vipInfo = SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetStaticInfo(SingletonObject<CPlayer>.GetInst().vipLevel(ref  m_vipExp, ref m_vipNextExp));
        if (vipInfo != null)
        {
            CouldTrapTime = vipInfo.buqian;
        }
        RefreshRili();
        setLJlabel();

        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.FuLi)
        {
            KeyValuePair<GameObject, ClickDelegate> pair = new KeyValuePair<GameObject, ClickDelegate>(BtnSign.ElementObj, SignToday);
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(pair, this, false, false, 1);
        }
        
    }
    /// <summary>
    /// Counts monthData entries with a non-zero value; LeijiRewords compares this count with a
    /// row's day requirement.
    /// </summary>
    public int GetAllSignNum()
    {
        int num = 0;
        foreach (var item in SingletonObject<SignManager>.GetInst().monthData)
        {
            if (item.Value != 0)
            {
                num++;
            }
        }
        return num;
    }


    #endregion
    #region 逻辑功能方法
    /// <summary>
    /// 设置日历面板状态
    /// </summary>
    void RefreshRili()
    {
        // Today counts as signed only when its value is exactly 1.
        nextTrapday = 0;
        TodaySign = false;
        foreach (DayComponent item in riliPanelComponents) { item.Refresh(); }
        foreach (var item in SingletonObject<SignManager>.GetInst().monthData)
        {
            if (item.Key == severTime.Day && item.Value == 1)
            {
                TodaySign = true;
            }
            if (item.Value == 0 && item.Key < severTime.Day && nextTrapday == 0)
            {
                nextTrapday = item.Key;
            }
        }
        // The button takes one of three states. Signed today with no count left disables it with
        // the qiandao key, and not signed today shows qiandao. Signed today with count left after
        // day 1 switches it to buqian and shows nextTrapday's rewards; for example, a limit of 2
        // with a count of 1 on day 5 gives buqian.
        if (TodaySign && (CouldTrapTime <= trapNum))
        {
            BtnSign.Enabled = false;
            BtnSign.MySprite.spriteName = "anniu01";
            BtnSign.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "qiandao";
            BtnSign.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
        }
        else if (TodaySign == false)
        {
            BtnSign.MySprite.spriteName = "anniu01";
            BtnSign.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "qiandao";
            BtnSign.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
        }

        if ((CouldTrapTime > trapNum) && TodaySign && (severTime.Day > 1))
        {
            BtnSign.MySprite.spriteName = "anniu05";
            BtnSign.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "buqian";
            BtnSign.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
            if (nextTrapday != 0)
            {
                TodayRewords(nextTrapday);
            }
        }
    }
    /// <summary>
    /// 签到今天的奖励
    /// </summary>
    void TodayRewords(uint day)
    {
        // Entries are keyed by 10000 plus the day, so day 7 reads 10007. Each reward holds an item
        // id at [0] and a count at [1]. The entry must exist and hold at most three rewards; any
        // unused slots are hidden.
        uint state = 10000 + day;
        CSevenLoader sevenLoader = SingletonObject<CStaticDownload<CSevenLoader>>.GetInst().GetStaticInfo(state);
        for (int i = 0; i < sevenLoader.GerewardID().Count; i++)
        {
            MeiRiObjs[i].SetActive(true);
            CItemLoader itemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(sevenLoader.GerewardID()[i][0]);
            MeiRiIcons[i].SetSprite(itemLoader.GetIcon(), false);
            MeiRiNums[i].Text = sevenLoader.GerewardID()[i][1].ToString();

            m_meiriJL[i] = sevenLoader.GerewardID()[i][0];
        }
        for (int i = sevenLoader.GerewardID().Count; i < 3; i++)
        {
            MeiRiObjs[i].SetActive(false);
        }
    }

    /// <summary>
    /// Fills reward children from child index 3 on, then disables localization on the status label
    /// so its text can be set. The text is green when total signed days reach LJday, otherwise red
    /// with the days left; LJday 7 with 4 signed shows 3.
    /// </summary>
    void LeijiRewords(uint LeijiID, Transform thisItem, int LJday)
    {
        CSevenLoader sevenLoader = SingletonObject<CStaticDownload<CSevenLoader>>.GetInst().GetStaticInfo(LeijiID);
        for (int j = 0; j < sevenLoader.GerewardID().Count; j++)
        {
            thisItem.GetChild(3 + j).gameObject.SetActive(true);
            CItemLoader itemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(sevenLoader.GerewardID()[j][0]);
            thisItem.FindChild("reward" + (j + 1)).FindChild("icon").GetComponent<UISprite>().spriteName = itemLoader.GetIcon();
            thisItem.FindChild("reward" + (j + 1)).FindChild("num").GetComponent<UILabel>().text = (string)("" + sevenLoader.GerewardID()[j][1]);
        }

        Transform hadget = thisItem.FindChild("hadget");
        UILocalize loc = hadget.GetComponent<UILocalize>();
        if (loc != null)
            loc.enabled = false;
        if (GetAllSignNum() >= LJday)
        {
            hadget.GetComponent<UILabel>().text = CGUITextLoader.GetText(9999198);
            hadget.GetComponent<UILabel>().color = Color.green;
        }
        else
        {
            hadget.GetComponent<UILabel>().text = CGUITextLoader.GetText(9999199) + (LJday - GetAllSignNum()) + CGUITextLoader.GetText(9999200);
            hadget.GetComponent<UILabel>().color = Color.red;
        }
    }


    /// <summary>
    /// 兑换
    /// </summary>
    void Duihuan(CButton btn = null)
    {
        SingletonObject<SignManager>.GetInst().GiftCodeRequest(m_ipSearch.Text);
    }

    void SignToday(CButton btn = null)
    {
        isTrap = false;
        // The localize key set by RefreshRili picks the path. Under buqian, a confirm pop-up that
        // runs Buqian appears only when the count is below the limit and an earlier unsigned day
        // exists; every other case shows a red tip. Any other key sends the plain month request.
        // The pop-up shows the remaining count, for example 2 for a limit of 3 and a count of 1.
        if (BtnSign.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key == "buqian")
        {
            if (CouldTrapTime > trapNum)
            {
                if (nextTrapday != 0 && nextTrapday < severTime.Day)
                {
                    string content = CGUITextLoader.GetText(9999201) + "\r\n" + CGUITextLoader.GetText(9999202) + (CouldTrapTime - trapNum) + CGUITextLoader.GetText(9999203);
                    SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(content, PopFrameType.okCancelButton, Buqian);
                }
                else
                {
                    SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999204), Color.red);
                }
            }
            else
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999205), Color.red);
            }
        }
        else
        {
            SingletonObject<SignManager>.GetInst().TheMonthRequest();
        }
    }

    void Buqian()
    {

        // Needs at least 50 diamonds. With fewer, a shop pop-up leading to OnBuyDiamond replaces
        // the request.
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiDiamond < 50)
        {
            string content = CGUITextLoader.GetText(9937014);

            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(content, PopFrameType.shopingButton,
                OnBuyDiamond);
            return;
        }

        {
            // isTrap is set before the request so that SignSuccess re-reads the count.
            isTrap = true;
            SingletonObject<SignManager>.GetInst().TheMonthTrapRequest();
        }
    }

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

    public void SignSuccess()
    {
        if (isTrap)
        {
            trapNum = (int)SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiTrapMonthSignCount;
        }
        RefreshRili();
        GetAllSignNum();
        setLJlabel();
    }

    private void setLJlabel()
    {
        for (int i = 0; i < 7; i++)
        {
            leijiPanelComponents[i].RefreshHasGet();
        }
    }

    #endregion
    public override void Close(CButton source = null)
    {
        // Removes the blur and empties both containers and lists, so the next Open rebuilds them
        // from nothing.
        base.Close(source);
        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();

        leijiDynamic.ClearItem();
        leijiPanelComponents.Clear();
        riliDynamic.ClearItem();
        riliPanelComponents.Clear();
    }
}
