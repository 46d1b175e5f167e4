/*
 * Drives the union hall tab: AddEvent caches the labels, buttons and two pop-up groups from the
 * panel, and InitPanel fills them from the union manager's current union data, the guild level
 * table and the player's own info. The declaration pop-up sends manifesto edits through the union
 * manager and stays open until ChangeDeclarationSuccess or its close button hides it;
 * RefreshDeclaration writes new text to the hall label. The donation pop-up sends coin or diamond
 * donation requests. InitPanel and SetChangeDeclarationActive return at once while the union
 * mediator is closed.
 */
using UnityEngine;

class UnionDaTingMediator
{
    BaseMediator m_parentMediator;

    CButton m_btnRank;
    CButton m_btnEnterStation;
    CButton m_btnChangeDeclaration;
    CButton m_btnDevoteFinance;

    CSprite m_spUnionIcon;
    CLabel m_labUnionName;
    CLabel m_labUnionFight;
    CLabel m_labMember;
    CLabel m_labChairmanName;
    CLabel m_labViceChairmanName;
    CLabel m_labLeftLeader;
    CLabel m_labRightLeader;
    CLabel m_labUnionDeclaration;
    CLabel m_labUnionLevel;

    CLabel m_labFinancePrecent;
    CProgressBar m_proFinanceBar;

    /// <summary>
    /// Parent object of the declaration input, shown and hidden as the edit pop-up.
    /// </summary>
    GameObject m_declarationObj;
    CButton m_btnChange;
    CButton m_btnCloseDeclarationObj;
    CInput m_inputDeclaration;

    /// <summary>
    /// Parent object of the donation close button, shown and hidden as the donation pop-up.
    /// </summary>
    GameObject m_devoteObj;
    CLabel m_labMyDevote; //我当前的公会贡献
    CLabel m_labTodayDevote;  //今日贡献
    CLabel m_labCanDevote;
    CLabel m_labCoin;
    CLabel m_labDiamond;
    CLabel m_labDevoteTimes;
    CButton m_btnDovoteCoin;
    CButton m_btnDovoteDiamond;
    CButton m_btnCloseDevoteObj;

    public void AddEvent(BaseMediator baseMediator, CPanel panel)
    {
        m_parentMediator = baseMediator;

        m_btnRank = panel.GetElementBase("(Button)phb") as CButton;
        m_btnRank.SetClickDelegate(OnRankClick);

        m_btnEnterStation = panel.GetElementBase("(Button)jrzd") as CButton;
        m_btnEnterStation.SetClickDelegate(OnEnterStationClick);

        m_btnChangeDeclaration = panel.GetElementBase("(Button)xgxy") as CButton;
        m_btnChangeDeclaration.SetClickDelegate(OnChangeDeclarationClick);

        m_btnDevoteFinance = panel.GetElementBase("(Button)jxzj") as CButton;
        m_btnDevoteFinance.SetClickDelegate(OnDevoteClick);

        m_spUnionIcon = panel.GetElementBase("(Sprite)ghtb") as CSprite;
        m_labUnionName = panel.GetElementBase("(Label)ghmc") as CLabel;
        m_labUnionFight = panel.GetElementBase("(Label)zhandouli") as CLabel;
        m_labMember = panel.GetElementBase("(Label)cynum") as CLabel;
        m_labChairmanName = panel.GetElementBase("(Label)huizhangname") as CLabel;
        m_labViceChairmanName = panel.GetElementBase("(Label)fuhuizhang") as CLabel;
        m_labLeftLeader = panel.GetElementBase("(Label)zuotongling") as CLabel;
        m_labRightLeader = panel.GetElementBase("(Label)youtongling") as CLabel;
        m_labUnionDeclaration = panel.GetElementBase("(Label)xuanyan") as CLabel;
        m_labUnionLevel = panel.GetElementBase("(Label)gonghuilv") as CLabel;
        m_labFinancePrecent = panel.GetElementBase("(Label)ghzjprecent") as CLabel;
        m_proFinanceBar = panel.GetElementBase("(ProgressBar)ghzj") as CProgressBar;

        m_btnChange = panel.GetElementBase("(Button)xiugai") as CButton;
        m_btnChange.SetClickDelegate(OnChangeClick);
        m_btnCloseDeclarationObj = panel.GetElementBase("(Button)closexuanyan") as CButton;
        m_btnCloseDeclarationObj.SetClickDelegate(OnCloseDeclarationClick);
        m_inputDeclaration = panel.GetElementBase("(Input)xiugaixuanyan") as CInput;
        // The pop-up root is taken as the input's parent, so the input must remain a direct child
        // of that group in the panel layout.
        m_declarationObj = m_inputDeclaration.ElementObj.transform.parent.gameObject;

        m_labMyDevote = panel.GetElementBase("(Label)wdgx") as CLabel;
        m_labTodayDevote = panel.GetElementBase("(Label)jrgx") as CLabel;
        m_labCanDevote = panel.GetElementBase("(Label)kygx") as CLabel;
        m_labCoin = panel.GetElementBase("(Label)cyjb") as CLabel;
        m_labDiamond = panel.GetElementBase("(Label)cyzs") as CLabel;
        m_labDevoteTimes = panel.GetElementBase("(Label)jxcs") as CLabel;
        m_btnDovoteCoin = panel.GetElementBase("(Button)jxjb") as CButton;
        m_btnDovoteCoin.SetClickDelegate(OnDevoteCoinClick);
        m_btnDovoteDiamond = panel.GetElementBase("(Button)jxzs") as CButton;
        m_btnDovoteDiamond.SetClickDelegate(OnDevoteDiamondClick);
        m_btnCloseDevoteObj = panel.GetElementBase("(Button)closegongxian") as CButton;
        m_btnCloseDevoteObj.SetClickDelegate(OnCloseDovoteClick);
        // Same parent lookup as above: the close button must remain a direct child of the donation
        // group.
        m_devoteObj = m_btnCloseDevoteObj.ElementObj.transform.parent.gameObject;
    }

    public void InitPanel()
    {
        // Callers need not check whether the window is open; this returns before touching any
        // widget.
        if (!SingletonObject<UnionMediator>.GetInst().IsOpen)
        {
            return;
        }
        // Rank and station buttons are hidden on every fill; their click handlers have empty
        // bodies.
        m_btnRank.SetActive(false);
        m_btnEnterStation.SetActive(false);
        if (SingletonObject<UnionManager>.GetInst().CurrentUnionData == null)
        {
            Debug.LogError("CurrentUnionData is null");
        }
        // Icon and member cap both come from the guild level table row for the union's level; the
        // member label reads current over cap, for example 18/30.
        m_spUnionIcon.SetSprite(SingletonObject<CStaticDownload<CGuildLoader>>.GetInst().GetStaticInfo(SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiLv).Icon);
        m_labUnionName.Text = SingletonObject<UnionManager>.GetInst().CurrentUnionData.strName;
        m_labUnionFight.Text = SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiFight.ToString();
        m_labMember.Text = SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiMemberNum.ToString() + "/" + SingletonObject<CStaticDownload<CGuildLoader>>.GetInst().GetStaticInfo(SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiLv).MaxMember;
        // The four officer names and the manifesto each fall back to the same placeholder text
        // when empty.
        if (string.IsNullOrEmpty(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strChairmanName))
        {
            m_labChairmanName.Text = CGUITextLoader.GetText(9999275);
        }
        else
        {
            m_labChairmanName.Text = Common.SetPlayerName(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strChairmanName);
        }

        if (string.IsNullOrEmpty(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strViceChairmanName))
        {
            m_labViceChairmanName.Text = CGUITextLoader.GetText(9999275);
        }
        else
        {
            m_labViceChairmanName.Text = Common.SetPlayerName(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strViceChairmanName);
        }

        if (string.IsNullOrEmpty(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strLeftLeadName))
        {
            m_labLeftLeader.Text = CGUITextLoader.GetText(9999275);
        }
        else
        {
            m_labLeftLeader.Text = Common.SetPlayerName(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strLeftLeadName);
        }

        if (string.IsNullOrEmpty(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strRightLeadName))
        {
            m_labRightLeader.Text = CGUITextLoader.GetText(9999275);
        }
        else
        {
            m_labRightLeader.Text = Common.SetPlayerName(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strRightLeadName);
        }

        if (string.IsNullOrEmpty(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strManifesto))
        {
            m_labUnionDeclaration.Text = CGUITextLoader.GetText(9999275);
        }
        else
        {
            m_labUnionDeclaration.Text = SingletonObject<UnionManager>.GetInst().CurrentUnionData.strManifesto;
        }

        m_labUnionLevel.Text = SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiLv.ToString();
        // GuildExp of the level row is the denominator: with 250 contribution and 1000 GuildExp
        // the bar is set to 0.25 and the label reads 250/1000.
        float maxContriPercent = SingletonObject<CStaticDownload<CGuildLoader>>.GetInst().GetStaticInfo(SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiLv).GuildExp;
        // Casting the numerator to float keeps the division from truncating to 0.
        m_proFinanceBar.SetValue((float)SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiContribution / maxContriPercent);
        m_labFinancePrecent.Text = SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiContribution.ToString() + "/" + maxContriPercent;
        // Remaining donations are 10 minus the player's count so far; after 3 donations the label
        // shows 7.
        m_labDevoteTimes.Text = (10 - SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiContributionCount).ToString();
        m_labTodayDevote.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiTodayContribution.ToString();
        m_labCanDevote.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiContribution.ToString();
        // Without the player's own member record, the personal contribution label keeps its
        // previous text.
        if (SingletonObject<UnionManager>.GetInst().MyUnionData != null)
        {
            m_labMyDevote.Text = SingletonObject<UnionManager>.GetInst().MyUnionData.uiContribution.ToString();
        }
        m_labCoin.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGoldCoin.ToString();
        m_labDiamond.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiDiamond.ToString();


     }

    void OnRankClick(CButton source = null)
    {

    }

    void OnEnterStationClick(CButton source = null)
    {

    }

    public void SetChangeDeclarationActive()
    {
        if (!SingletonObject<UnionMediator>.GetInst().IsOpen)
        {
            return;
        }

        // Only a chairman or vice chairman sees the edit button; with no member record loaded, the
        // button keeps its current state.
        if (SingletonObject<UnionManager>.GetInst().MyUnionData != null)
        {
            if (SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty != (uint)CGuildEnum.CHAIRMAN
                && SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty != (uint)CGuildEnum.VICE_CHAIRMAN)
            {
                m_btnChangeDeclaration.SetActive(false);
            }
            else
            {
                m_btnChangeDeclaration.SetActive(true);
            }
        }
    }

    void OnChangeDeclarationClick(CButton source = null)
    {
        // The input is refilled with the current manifesto each time the pop-up opens, so unsent
        // edits are discarded.
        m_declarationObj.SetActive(true);
        m_inputDeclaration.Text = SingletonObject<UnionManager>.GetInst().CurrentUnionData.strManifesto;
    }

    void OnDevoteClick(CButton source = null)
    {
        m_devoteObj.SetActive(true);
    }


    void OnChangeClick(CButton source = null)
    {
        // An empty input is rejected with a tip and no request is sent.
        if (string.IsNullOrEmpty(m_inputDeclaration.Text))
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip("公会宣言不能为空");
            return;
        }
        SingletonObject<UnionManager>.GetInst().RequestModifyManifesto(m_inputDeclaration.Text);
    }

    public void ChangeDeclarationSuccess()
    {
        m_declarationObj.SetActive(false);
    }

    public void RefreshDeclaration(string text)
    {
        // Empty text is logged but still written to the label.
        if (string.IsNullOrEmpty(text))
        {
            Debug.LogError("公会宣言为空");
        }
        m_labUnionDeclaration.Text = text;
    }

    void OnCloseDeclarationClick(CButton source = null)
    {
        m_declarationObj.SetActive(false);
    }

    void OnDevoteCoinClick(CButton source = null)
    {
        // The bool picks the currency: true from the coin button, false from the diamond button.
        SingletonObject<UnionManager>.GetInst().RequestDonor(true);
    }

    void OnDevoteDiamondClick(CButton source = null)
    {
        SingletonObject<UnionManager>.GetInst().RequestDonor(false);
    }

    void OnCloseDovoteClick(CButton source = null)
    {
        m_devoteObj.SetActive(false);
    }

}
