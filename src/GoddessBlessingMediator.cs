/*
 * Lets the player pick one of three blessing tiers before entering a battle, and checks the tier's
 * price plus any helper fee already committed against the player's funds. Each tier click writes a
 * skill id and a use count into the shared UnionManager and sets m_type, then SetUI refreshes the
 * labels and the price from those values. Open resets the choice to tier 1. OnEnterBattleClick
 * passes m_type, the level selected in UnionProtectMediator and UnionManager.HelpPartnerId to the
 * battle request. HelpPartnerMediator's invite confirmation sets that id and the coin or diamond
 * fee before opening this panel.
 */
using UnityEngine;
using System;

class GoddessBlessingMediator : BaseMediator
{
    private CLabel m_labGrade;
    private CLabel m_labTimes;
    private CLabel m_labDes;
    private CLabel m_labCost;
    private CCheckbox m_cbxPrimary;
    private CCheckbox m_cbxMedium;
    private CCheckbox m_cbxSenior;
    private CButton m_btnEnterBattle;
    private CButton m_btnClose;
    private CSprite m_costIcon;
    private GameObject m_costObj;
    /// <summary>
    /// Selected tier, only ever set to 1, 2 or 3 in this class. Tier 1 skips the funds check in
    /// OnEnterBattleClick.
    /// </summary>
    private UInt32 m_type;
    /// <summary>
    /// Price of the selected tier, read together with m_bCoin. SetUI sets it to 0 for tier 1 and
    /// leaves m_bCoin as it was.
    /// </summary>
    private int m_cost;
    /// <summary>
    /// True when m_cost is paid in gold coin, false when it is paid in diamond.
    /// </summary>
    private bool m_bCoin = true;
    public GoddessBlessingMediator()
        : base()
    {

    }

    protected override void AddEvent()
    {
        base.AddEvent();
        m_labGrade = panel.GetElementBase("(Label)grade") as CLabel;
        m_labTimes = panel.GetElementBase("(Label)times") as CLabel;
        m_labDes = panel.GetElementBase("(Label)des") as CLabel;
        m_labCost = panel.GetElementBase("(Label)zhufucost") as CLabel;
        m_cbxPrimary = panel.GetElementBase("(Toggle)cj") as CCheckbox;
        m_cbxPrimary.SetClickDelegate(this.OnPrimaryClick);
        m_cbxMedium = panel.GetElementBase("(Toggle)zj") as CCheckbox;
        m_cbxMedium.SetClickDelegate(this.OnMediumClick);
        m_cbxSenior = panel.GetElementBase("(Toggle)gj") as CCheckbox;
        m_cbxSenior.SetClickDelegate(this.OnSeniorClick);
        m_btnEnterBattle = panel.GetElementBase("(Button)enterbattle") as CButton;
        m_btnClose = panel.GetElementBase("(Button)closenszf") as CButton;
        m_btnClose.SetClickDelegate(this.OnCloseClick);
        m_btnEnterBattle.SetClickDelegate(this.OnEnterBattleClick);
        m_costIcon = panel.GetElementBase("(Sprite)costicon") as CSprite;
        m_costObj = panel.FindChild("center/nszf/costobj");
    }

    public override void Open()
    {
        base.Open();
        // Each open rewrites the shared skill id and use count for tier 1, so a tier chosen before
        // closing is not kept.
        m_cbxPrimary.IsChecked = true;
        SingletonObject<UnionManager>.GetInst().EscortSkillID = 51970101;
        m_type = 1;
        SingletonObject<UnionManager>.GetInst().SkillUseTimes = 3;
        m_costObj.SetActive(false);
        SetUI();
    }

    private void OnCloseClick(CButton source = null)
    {
        Close();
    }

    private void OnEnterBattleClick(CButton source = null)
    {
        bool bCanOper = true;
        if(m_type != 1)
        {
            if (m_bCoin)
            {
                // The helper fee already stored in UnionManager is added to this tier's price.
                // With a 12000 coin helper fee, tier 2 needs at least 42000 coins.
                if ((m_cost + SingletonObject<UnionManager>.GetInst().CostCoin) > SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGoldCoin)
                {
                    bCanOper = false;
                    SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999321), Color.red);
                }
            }
            else
            {
                // Tier 3 case: 20 plus any diamond helper fee must not exceed uiDiamond, or a red
                // tip is shown and no battle is requested.
                if ((m_cost + SingletonObject<UnionManager>.GetInst().CostDiamond) > SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiDiamond)
                {
                    bCanOper = false;
                    SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999320), Color.red);
                }
            }
        }
        if (bCanOper
            )
        {
            // The level key comes from UnionProtectMediator's current level component, which must
            // already have been chosen by a level click.
            SingletonObject<CPlayer>.GetInst().OperBattle(Protocol.EnumBattleOper.EnumBattleOper_Enter, 0, SingletonObject<UnionProtectMediator>.GetInst().CurMagicTowerLevel.Loader.GetKey(), m_type, null, SingletonObject<UnionManager>.GetInst().HelpPartnerId);
        }
    }

    private void OnPrimaryClick(CCheckbox source = null)
    {
        SingletonObject<UnionManager>.GetInst().EscortSkillID = 51970101;
        m_type = 1;
        SingletonObject<UnionManager>.GetInst().SkillUseTimes = 3;
        SetUI();
    }

    private void OnMediumClick(CCheckbox source = null)
    {
        SingletonObject<UnionManager>.GetInst().EscortSkillID = 51970102;
        m_type = 2;
        SingletonObject<UnionManager>.GetInst().SkillUseTimes = 6;
        SetUI();
    }

    private void OnSeniorClick(CCheckbox source = null)
    {
        SingletonObject<UnionManager>.GetInst().EscortSkillID = 51970103;
        m_type = 3;
        SingletonObject<UnionManager>.GetInst().SkillUseTimes = 9;
        SetUI();
    }

    /// <summary>
    /// Builds the panel from UnionManager.EscortSkillID. It returns early while that id is 0, so no
    /// skill lookup is made for a zero id.
    /// </summary>
    private void SetUI()
    {
        if(SingletonObject<UnionManager>.GetInst().EscortSkillID == 0)
        {
            return;
        }
        CSkillLoader cSkillLoader = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(
                SingletonObject<UnionManager>.GetInst().EscortSkillID);
        m_labDes.Text = cSkillLoader.GetDescribe();
        // The three tier blocks are separate ifs on m_type, and only one of them matches for any
        // value this class assigns.
        if(m_type == 1)
        {
            m_costObj.SetActive(false);
            m_labGrade.Text = CGUITextLoader.GetText(9999306);
            m_cost = 0;
        }
        if(m_type == 2)
        {
            m_costObj.SetActive(true);
            m_labGrade.Text = CGUITextLoader.GetText(9999307);
            m_costIcon.spriteName = "41900101";
            // The display text and m_cost are separate literals, so changing a price means editing
            // both.
            m_labCost.Text = "30000";
            m_cost = 30000;
            m_bCoin = true;
        }
        if(m_type == 3)
        {
            m_costObj.SetActive(true);
            m_labGrade.Text = CGUITextLoader.GetText(9999308);
            m_costIcon.spriteName = "41900102";
            m_labCost.Text = "20";
            m_cost = 20;
            m_bCoin = false;
        }
        // The use count shown is the one the tier click has just written to UnionManager.
        m_labTimes.Text = SingletonObject<UnionManager>.GetInst().SkillUseTimes.ToString();
    }
}
