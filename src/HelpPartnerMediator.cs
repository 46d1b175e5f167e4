/*
 * Lists union members other than the player as helpers who can be hired for the blessing battle,
 * with each row showing a fee in gold coin or diamond. HelpPartnerMediator.Open clears the helper
 * fee and id in UnionManager, and RefreshUI builds one HelpPartnerComponent for each other member.
 * The fee depends on the member's level relative to the player and on the uiCount stored for that
 * member in UnionManager.EscortDataDic. Confirming an invite writes the fee and the member id to
 * UnionManager, closes this list and opens GoddessBlessingMediator, which reads both when entering
 * battle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class HelpPartnerComponent
{
    private CSprite m_spHeadIcon;
    private CSprite m_spHight;
    private CSprite m_spPriceIcon;

    private CLabel m_labName;
    private CLabel m_labLevel;
    private CLabel m_labFight;
    private CLabel m_labCost;
    private CButton m_drag;
    private CButton m_btnInvite;

    /// <summary>
    /// The fee shown on this row, whether it is charged in gold coin, and the member id handed to
    /// UnionManager on confirmation.
    /// </summary>
    private int m_cost;
    private UInt64 m_playerId;
    private bool m_bCoin = true;

    /// <summary>
    /// Builds one row in the dynamic list at vertical slot index and computes its fee from the
    /// member's level and their escort count.
    /// </summary>
    public HelpPartnerComponent(CDynamicComponent dynamic, int index, Protocol.UnionMemberData memberData)
    {
        CPanel panel = dynamic.AddItem("component_xieliitem", true);
        m_spHeadIcon = panel.GetElementBase("(Sprite)headicon") as CSprite;
        m_spHight = panel.GetElementBase("(Sprite)highlight") as CSprite;
        m_spHight.SetActive(false);
        m_labName = panel.GetElementBase("(Label)name") as CLabel;
        m_labLevel = panel.GetElementBase("(Label)level") as CLabel;
        m_labFight = panel.GetElementBase("(Label)zhandouli") as CLabel;
        m_labCost = panel.GetElementBase("(Label)cost") as CLabel;
        m_drag = panel.GetElementBase("(Button)drag") as CButton;
        m_btnInvite = panel.GetElementBase("(Button)invite") as CButton;
        m_btnInvite.SetClickDelegate(this.OnInviteClick);

        m_labName.Text = Common.SetPlayerName(memberData.strName);
        m_labFight.Text = memberData.uiFight.ToString();
        m_labLevel.Text = memberData.uiLv.ToString();
        m_spPriceIcon = panel.GetElementBase("(Sprite)priceicon") as CSprite;
        m_playerId = memberData.uiPlayerId;

        UInt32 jobid = memberData.uiJob;
        String picName = null;
        // Maps the job id to a sprite name. An id not listed leaves picName null, and that null is
        // assigned to the head icon as it is.
        switch (jobid)
        {
            case 11000001:
                picName = "ck";
                break;
            case 11000004:
                picName = "professionicon_kuangzh";
                break;
            case 11000002:
                picName = "zs";
                break;
            case 11000003:
                picName = "fs";
                break;
        }
        m_spHeadIcon.spriteName = picName;
        // Rows are stacked 120 units apart downward: index 2 sits at y = -240.
        panel.ElementObj.transform.localPosition = new Vector3(0, -120 * index, 0);

        int mylevel = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel;
        if(SingletonObject<UnionManager>.GetInst().EscortDataDic.ContainsKey(memberData.uiPlayerId))
        {
            int count = SingletonObject<UnionManager>.GetInst().EscortDataDic[memberData.uiPlayerId].uiCount;
            if(count == 0)
            {
                // With a count of 0 the price is in coin and set by the level gap. A member at
                // level 45 with the player at level 42 costs max(0, 45 - 42 + 5) * 2000 + 10000 =
                // 26000. Any member 5 or more levels below the player costs the floor of 10000.
                int cost = Mathf.Max(0, memberData.uiLv - mylevel + 5) * 2000 + 10000;
                m_spPriceIcon.spriteName = "41900101";//金币
                m_labCost.Text = cost.ToString();
                m_bCoin = true;
                m_cost = cost;

            }
            else
            {
                // Once the count is above 0 the fee is in diamonds and grows by 10 per count:
                // count 1 costs 20, count 3 costs 40.
                m_cost = (count - 1) * 10 + 20;
                m_spPriceIcon.spriteName = "41900102";//钻石
                m_labCost.Text = m_cost.ToString();
                m_bCoin = false;
            }
        }
        else
        {
            // A member with no entry in EscortDataDic is priced the same way as a count of 0.
            int cost = Mathf.Max(0, memberData.uiLv - mylevel + 5) * 2000 + 10000;
            m_spPriceIcon.spriteName = "41900101";
            m_labCost.Text = cost.ToString();
            m_bCoin = true;
            m_cost = cost;
        }





    }

    private void OnInviteClick(CButton source = null)
    {
        string str ;
        // Funds are checked against this fee alone before the popup is shown.
        // GoddessBlessingMediator later adds its own tier price to the stored fee.
        if(m_bCoin)
        {
            if(SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGoldCoin < m_cost)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999321), Color.red);
                return;
            }
            else
                str = m_cost.ToString() + CGUITextLoader.GetText(9999311);
        }
        else
        {
            if(SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiDiamond < m_cost)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999320), Color.red);
                return;
            }
            else
                str = m_cost.ToString() + CGUITextLoader.GetText(9999310);
        }
        // The fee and helper id reach UnionManager only when OK is pressed. Cancelling leaves them
        // as they were.
        SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetTextS(9999309, str), PopFrameType.okCancelButton,delegate () {
            if(m_bCoin)
            {
                SingletonObject<UnionManager>.GetInst().CostCoin = m_cost;                    
            }    
            else
            {
                SingletonObject<UnionManager>.GetInst().CostDiamond = m_cost;
            }
            SingletonObject<UnionManager>.GetInst().HelpPartnerId = m_playerId;
            SingletonObject<HelpPartnerMediator>.GetInst().Close();
            // GoddessBlessingMediator.Open resets the tier to 1 but leaves CostCoin, CostDiamond
            // and HelpPartnerId untouched, so the fee stored here is added to the tier price when
            // the battle is entered.
            SingletonObject<GoddessBlessingMediator>.GetInst().Open();
        });
    }
}

class HelpPartnerMediator:BaseMediator
{
    private CDynamicComponent m_cdyHelpPartner;
    private CButton m_btnClose;
    public HelpPartnerMediator()
        : base()
    {

    }

    protected override void AddEvent()
    {
        base.AddEvent();
        m_cdyHelpPartner = panel.GetElementBase("(DynamicComponent)xielilist") as CDynamicComponent;
        m_btnClose = panel.GetElementBase("(Button)closexieli") as CButton;
        m_btnClose.SetClickDelegate(this.OnCloseClick);
    }

    public override void Open()
    {
        base.Open();
        // Each visit starts with no helper: both fees and the id are zeroed and HelpFriendData is
        // replaced with a new value. A battle entered without a new invite therefore carries no
        // helper fee.
        SingletonObject<UnionManager>.GetInst().CostCoin = 0;
        SingletonObject<UnionManager>.GetInst().CostDiamond = 0;
        SingletonObject<UnionManager>.GetInst().HelpPartnerId = 0;
        SingletonObject<UnionManager>.GetInst().HelpFriendData = new stHelpFriendInfo();
        RefreshUI();
    }

    /// <summary>
    /// Does nothing while the panel is closed, so callers elsewhere can invoke it at any time. When
    /// open, it rebuilds the rows from MemberUnionDataDic and skips the player's own id, and index
    /// counts only the rows actually added.
    /// </summary>
    public void RefreshUI()
    {
        if (!this.isOpen)
        {
            return;
        }
        m_cdyHelpPartner.ClearItem();
        int index = 0;
        foreach(KeyValuePair<UInt64, Protocol.UnionMemberData> kv in SingletonObject<UnionManager>.GetInst().MemberUnionDataDic)
        {
            if(kv.Key != SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPlayerId)
            {
                HelpPartnerComponent comp = new HelpPartnerComponent(m_cdyHelpPartner, index, kv.Value);
                index++;
            }
        }
    }

    /// <summary>
    /// Leaving without an invite returns to the blessing panel with the zeroed helper values Open
    /// set.
    /// </summary>
    private void OnCloseClick(CButton source = null)
    {
        this.Close();
        SingletonObject<GoddessBlessingMediator>.GetInst().Open();
    }

}
