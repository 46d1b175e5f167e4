/*
 * Shows the cost and the result of raising one partner's star, and sends that request.
 * SetBuddyEvolveInfo reads the partner's static row, fills the need icons, counts, star labels and
 * max levels, then opens the panel. The evolve button sends a star-up for the stored partner, so
 * SetBuddyEvolveInfo must have run first.
 */
using UnityEngine;
using XLua;
[Hotfix(HotfixFlag.Stateless)]
class EvolveBuddiesMediator : BaseMediator
{
    CSprite m_NeedItemIcon1;
    CSprite m_NeedItemIcon2;
    CSprite m_TargetItemIcon;
    CSprite m_NeedItemQuality;
    CSprite m_TargetItemQuality;
    CSprite m_NeedItemQualityFloor;
    CSprite m_TargetItemQualityFloor;
    CLabel m_labNeedItemCount1;
    CLabel m_labNeedItemCount2;
    CLabel m_labCurLevel;
    CLabel m_labNextLevel;
    CLabel m_labStar;
    CLabel m_labNextStar;

    CButton m_btnChuZhan;
    CButton m_btnEvolve;
    CButton m_btnClose;

    /// <summary>
    /// Set by SetBuddyEvolveInfo and read by onEvolveClick.
    /// </summary>
    private PartnerSortItem m_Partner = null;

    /// <summary>
    /// Only the evolve and close buttons get handlers.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
        m_NeedItemIcon1 = panel.GetElementBase("(Sprite)itemicon1") as CSprite;
        m_NeedItemIcon2 = panel.GetElementBase("(Sprite)itemicon2") as CSprite;
        m_TargetItemIcon = panel.GetElementBase("(Sprite)itemicon3") as CSprite;
        m_NeedItemQuality = panel.GetElementBase("(Sprite)itemquality1") as CSprite;
        m_TargetItemQuality = panel.GetElementBase("(Sprite)itemquality3") as CSprite;
        m_NeedItemQualityFloor = panel.GetElementBase("(Sprite)itemqualityfloor1") as CSprite;
        m_TargetItemQualityFloor = panel.GetElementBase("(Sprite)itemqualityfloor3") as CSprite;
        m_labNeedItemCount1 = panel.GetElementBase("(Label)itemnumber1") as CLabel;
        m_labNeedItemCount2 = panel.GetElementBase("(Label)itemnumber2") as CLabel;
        m_labCurLevel = panel.GetElementBase("(Label)Label3") as CLabel;
        m_labNextLevel = panel.GetElementBase("(Label)Label4") as CLabel;
        m_labStar = panel.GetElementBase("(Label)itemnumber4") as CLabel;
        m_labNextStar = panel.GetElementBase("(Label)itemnumber3") as CLabel;

        m_btnEvolve = panel.GetElementBase("(Button)autochoose") as CButton;
        m_btnEvolve.SetClickDelegate(onEvolveClick);

        m_btnClose = panel.GetElementBase("(Button)BG") as CButton;
        m_btnClose.SetClickDelegate(CloseWindow);
    }

    void CloseWindow(CButton source)
    {
        Close();
    }
    public override void Close(CButton source = null)
    {
        base.Close(source);
    }

    //从上一级的界面获取数据并传给升品界面
    public void SetBuddyEvolveInfo(PartnerSortItem item)
    {
        m_Partner = item;
        // 使用静态数据查询
        CPartnerLoader staticPartner = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(m_Partner.info.uiPartnerId);
        // evolveCondition is indexed by the current star. Entry 0 holds the item cost and entry 1
        // the gold cost, each in element 1, so at star 2, row 2 gives the costs of reaching star
        // 3.
        uint item1Count = staticPartner.evolveCondition()[(int)item.info.uiStar][0][1];
        uint GoldCount = staticPartner.evolveCondition()[(int)item.info.uiStar][1][1];
        // item1Count is checked against the owned count of the first qiyueid item.
        uint itemid = staticPartner.qiyueid[0];

        // The icon name minus its last character is used for both the needed icon and the target
        // icon.
        m_NeedItemIcon1.SetSprite(staticPartner.GetIcon().Substring(0, staticPartner.GetIcon().Length - 1), false);
        string str1 = "需求:";

        // Uses a green colour tag when the player holds enough and a red one when not. The owned
        // count follows in brackets.
        if (SingletonObject<ItemManager>.GetInst().GetItemNum(itemid, true) >= item1Count)
        {
            str1 = str1 + " [00ff00]" + item1Count + "[-]";
        }
        else
        {
            str1 = str1 + " [ff0000]" + item1Count + "[-]";
        }
        m_labNeedItemCount1.Text = str1 + "(" + SingletonObject<ItemManager>.GetInst().GetItemNum(itemid, true) + ")";

        m_NeedItemQuality.SetSprite(Common.GetYongBingQuality(staticPartner.quality), true);
        // EQUIP_QULITY_ICON is indexed by quality minus one, so quality starts at 1.
        m_NeedItemQualityFloor.SetSprite(DEFINE.EQUIP_QULITY_ICON[staticPartner.quality - 1], false);

        // Star 0 hides the label, and star 2 shows +2.
        if (m_Partner.info.uiStar > 0)
        {
            m_labStar.Text = "+" + m_Partner.info.uiStar;
            m_labStar.SetActive(true);
        }
        else
        {
            m_labStar.SetActive(false);
        }

        m_NeedItemIcon2.SetSprite("41900101", false);

        str1 = "需求:";
        // Gold is checked against the player's uiGoldCoin, using the same green or red rule.
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGoldCoin >= GoldCount)
        {
            str1 += " [00ff00]" + GoldCount + "[-]";
        }
        else
        {
            str1 += " [ff0000]" + GoldCount + "[-]";
        }
        m_labNeedItemCount2.Text = str1 ;

        m_TargetItemIcon.SetSprite(staticPartner.GetIcon().Substring(0, staticPartner.GetIcon().Length - 1), false);
        m_TargetItemQuality.SetSprite(Common.GetYongBingQuality(staticPartner.quality), true);
        m_TargetItemQualityFloor.SetSprite(DEFINE.EQUIP_QULITY_ICON[staticPartner.quality - 1], false);

        m_labNextStar.Text = "+" + (item.info.uiStar + 1);

        // Max level at the current star and at the next one.
        m_labCurLevel.Text = staticPartner.TotalMaxLevel(m_Partner.info.uiStar).ToString();
        m_labNextLevel.Text = staticPartner.TotalMaxLevel(m_Partner.info.uiStar + 1).ToString();

        // Opens only after every field is filled.
        Open();
    }

    private void onEvolveClick(CButton source = null)
    {
        SingletonObject<PartnerManager>.GetInst().OnC2GStarUpPartner(m_Partner.info.uiPartnerId);
    }
}
