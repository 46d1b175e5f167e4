/*
 * Drives the moor screen. AddEvent binds the level list, award popup, refresh button,
 * remaining-times label and vigor display. Open reads the player's vigor and battle state and
 * builds the level rows. MoorLevelComponent rows read and write costNubmer and selectIndex and
 * call CheckVigor. InitAwardItem rebuilds the level rows, then shows the award popup filled with
 * MoorAwardComponent rows. Close and RefreshMediator both clear the two dynamic lists, and
 * RefreshMediator rebuilds the level rows afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
[XLua.Hotfix(XLua.HotfixFlag.Stateless), XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class MoorMediator : CommonMediator
{

    private CPlayer m_cplayer;
    private UIScrollNumber VigorUiScroll;
    private uint m_costNumber;
    private int m_selectIndex;
    private CLabel powerValue;
    private CButton addPowerButton;
    private CDynamicComponent m_cdyLevel;
    public CDynamicComponent cdyLevel
    {
        get
        {
            return m_cdyLevel;
        }
        set
        {
            m_cdyLevel = value;
        }

    }
    private CDynamicComponent m_cdyAward;
    public CDynamicComponent cdyAward
    {
        get
        {
            return m_cdyAward;
        }
        set
        {
            m_cdyAward = value;
        }
    }
    private CButton m_btnRefresh;
    private CLabel m_labRemianTimes;
    private UIScrollView m_svLevel;
    private CSprite m_sprRefreshBG;
    private GameObject m_objAward;
    private CButton m_btnOk;
    private UIPanel m_plLevel;
    private UIPanel m_plAward;
    private UIPanel m_plAwardInfo;

    /// <summary>
    /// Cost of the level last clicked, set by MoorLevelComponent.onStartBattle from the scene
    /// table.
    /// </summary>
    public uint costNubmer
    {
        get
        {
            return m_costNumber;
        }
        set
        {
            m_costNumber = value;
        }
    }

    /// <summary>
    /// Index of the highlighted level row, written by MoorLevelComponent while the rows are built.
    /// </summary>
    public int selectIndex
    {
        get
        {
            return m_selectIndex;
        }
        set
        {
            m_selectIndex = value;
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        m_btnRefresh = panel.GetElementBase("(Button)refreshtimes") as CButton;
        m_btnRefresh.SetClickDelegate(onRefreshTimes);

        m_cdyAward = panel.GetElementBase("(DynamicComponent)moorawardlist") as CDynamicComponent;
        m_cdyLevel = panel.GetElementBase("(DynamicComponent)levellist") as CDynamicComponent;
        // With hideInactive off, the grid keeps laying out inactive children as well.
        m_cdyLevel.CDynamicUIGrid.hideInactive = false;
        m_labRemianTimes = panel.GetElementBase("(Label)remainnum") as CLabel;
        m_svLevel = m_cdyLevel.ElementObj.transform.parent.GetComponent<UIScrollView>();
        m_sprRefreshBG = panel.GetElementBase("(Sprite)background") as CSprite;
        powerValue = panel.GetElementBase("(Label)tili") as CLabel;

        m_objAward = panel.ElementObj.transform.FindChild("center/award").gameObject;
        m_plAwardInfo = m_objAward.transform.FindChild("awardlist").gameObject.GetComponent<UIPanel>();
        // The award popup starts hidden; only InitAwardItem shows it.
        m_objAward.SetActive(false);

        m_btnOk = panel.GetElementBase("(Button)ok") as CButton;
        m_plAward = m_objAward.GetComponent<UIPanel>();

        GameObject objLevel = panel.ElementObj.transform.FindChild("center/levellist").gameObject;
        m_plLevel = objLevel.GetComponent<UIPanel>();

        m_btnOk.SetClickDelegate(OnGetAward);

        // The vigor label may be absent; when it exists but has no UIScrollNumber, one is added so
        // that SetPower can animate the value.
        if (null != powerValue)
        {
            VigorUiScroll = powerValue.ElementObj.GetComponent<UIScrollNumber>();
            if (null == VigorUiScroll)
            {
                VigorUiScroll = powerValue.ElementObj.AddComponent<UIScrollNumber>();
            }
        }

        addPowerButton = panel.GetElementBase("(Button)jiatili") as CButton;
        if (null != addPowerButton)
        {
            addPowerButton.SetClickDelegate(OnAddPowerClick);
        }

        if (null != powerValue)
        {
            powerValue.Text = "0/0";
        }
    }

    /// <summary>
    /// Closes the award popup: it clears the rows, hides the popup and sets the panel depth back to
    /// 0, with the inner list kept 5 above it.
    /// </summary>
    void OnGetAward(CButton source = null)
    {
        m_cdyAward.ClearItem();
        m_objAward.SetActive(false);
        m_plAward.depth = 0;
        m_plAwardInfo.depth = m_plAward.depth + 5;
    }

    public override void Open()
    {
        base.Open();
        m_cplayer = SingletonObject<CPlayer>.GetInst();
        SingletonObject<ShopManager>.GetInst().baseMediator = this;
        powerValue.Text = m_cplayer.GetPlayerInfo().uiCurVigor + "/" + m_cplayer.GetPlayerInfo().uiMaxVigor;
        SetPower(m_cplayer.GetPlayerInfo().uiCurVigor);
        InitItem();
    }

    public override void Close(CButton source = null)
    {
        if (m_svLevel != null)
        {
            m_svLevel.ResetPosition();
        }

        if (cdyLevel != null)
        {
            cdyLevel.ClearItem();
        }

        if (cdyAward != null)
        {
            cdyAward.ClearItem();
        }

        m_objAward.SetActive(false);
        OpenHomeBasePanel();
        base.Close(source);
    }

    /// <summary>
    /// Builds ten rows, two per level, so five levels in all. Each row gets the player's battle id
    /// (13000001 when the player has none) and the finish flag, and works out the rest from its
    /// index.
    /// </summary>
    void InitItem()
    {
        int leveNum = 10;
        uint currentBattleID = m_cplayer.GetPlayerInfo().uiWildBattleID;
        if (currentBattleID == 0)
        {
            currentBattleID = 13000001;
        }
        for(int index=0; index<leveNum; index++)
        {
           MoorLevelComponent levelComponent = new MoorLevelComponent(this, index, currentBattleID, m_cplayer.GetPlayerInfo().bIsFinishBattle);
        }
        m_cdyLevel.RepositionNow(true);
        // The refresh background is grayed when there is no battle id, when the first level is
        // current, or when no restart times remain. The gray does not block clicks; onRefreshTimes
        // makes its own checks.
        if (m_cplayer.GetPlayerInfo().uiWildBattleID == 0 || m_cplayer.GetPlayerInfo().uiWildBattleID == 13000001 || m_cplayer.GetPlayerInfo().uiRestartBattleTimes == 0)
        {
            m_sprRefreshBG.SetGrayscale(true);
        }
        else
        {
            m_sprRefreshBG.SetGrayscale(false);
        }

        ShowRemainNumber(m_cplayer.GetPlayerInfo().uiRestartBattleTimes);
    }

    /// <summary>
    /// Shows zero remaining times in red and any other count in a light color, using NGUI color
    /// tags closed by [-].
    /// </summary>
    public void ShowRemainNumber(uint num)
    {
        uint checknum = num;
        string updatenum = string.Empty; 
        if(checknum == 0)
        {
            updatenum = "[FF0000]" + checknum + "[-]"; 
        }
        else
        {
            updatenum = "[F0FFFF]" + checknum + "[-]";
        }
        m_labRemianTimes.Text = updatenum;
    }

    /// <summary>
    /// RefreshMediator runs first and also clears the award container, so earlier awards are
    /// dropped. The award panel sits 2 above the level panel and its inner list 5 above that; for a
    /// level depth of 10 these are 12 and 17.
    /// </summary>
    public void InitAwardItem(List<MoorAwardItem> awardlist)
    {
        // 打开界面
        RefreshMediator();
        m_objAward.SetActive(true);
        m_plAward.depth = m_plLevel.depth + 2;
        m_plAwardInfo.depth = m_plAward.depth + 5;
        int awardNum = awardlist.Count;
        for(int index=0; index<awardNum; index++)
        {
            MoorAwardComponent awardComponent = new MoorAwardComponent(this, awardlist[index]);
        }
        m_cdyAward.RepositionNow(true);
    }

    /// <summary>
    /// Asks MoorManager for a restart only when a battle id is set and restart times remain.
    /// </summary>
    void onRefreshTimes(CButton source = null)
    {
        // 当前是否有上次没有通关的关卡
        if (m_cplayer.GetPlayerInfo().uiWildBattleID != 0)
        {
            if (m_cplayer.GetPlayerInfo().uiRestartBattleTimes != 0)
            {
                SingletonObject<MoorManager>.GetInst().OnRefreshChanglle();
            }
        }
    }

    public void RefreshMediator()
    {
        if (m_svLevel != null)
        {
            m_svLevel.ResetPosition();
        }
        m_cdyLevel.ClearItem();
        m_cdyAward.ClearItem();
        InitItem();
    }

    /// <summary>
    /// Animates the label with UIScrollNumber when current and max vigor are both below 65535.
    /// Otherwise it writes the StrHelper.ToNumber text with no animation.
    /// </summary>
    void SetPower(ushort power)
    {
        if (power <= 0)
        {
            power = 0;
        }

        if (null != powerValue)
        {
            if (playerInfo.uiCurVigor < 65535 && m_cplayer.GetPlayerInfo().uiMaxVigor < 65535)
            {
                VigorUiScroll.StartScroll(m_cplayer.GetPlayerInfo().uiCurVigor, m_cplayer.GetPlayerInfo().uiMaxVigor);
            }
            else
            {
                powerValue.Text = StrHelper.ToNumber(m_cplayer.GetPlayerInfo().uiCurVigor) + "/" + StrHelper.ToNumber(m_cplayer.GetPlayerInfo().uiMaxVigor);
            }
        }
    }
    public void RefreshVigor()
    {
        powerValue.Text = m_cplayer.GetPlayerInfo().uiCurVigor + "/" + m_cplayer.GetPlayerInfo().uiMaxVigor;
    }

    /// <summary>
    /// Returns true when current vigor covers the cost. Otherwise it opens an OK/Cancel pop-up with
    /// GUI text 9937017 and OnBuyVigor as its callback, and returns false.
    /// </summary>
    public bool CheckVigor(uint vigornum)
    {
        if (m_cplayer.GetPlayerInfo().uiCurVigor >= vigornum)
        {
            return true;
        }
        else
        {
            string strBuf = CGUITextLoader.GetText(9937017);
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(strBuf, PopFrameType.okCancelButton, OnBuyVigor);
            return false;
        }
    }

    void OnBuyVigor()
    {
        OpenShopDetailsMediator(this, eShopKind.Vigor);
    }

}
