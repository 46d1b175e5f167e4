/*
 * Ranking window with five tabs: GS, level, pet, soul and partner, each drawn into its own dynamic
 * grid. AddEvent binds the panel's labels, toggles and grids and wires the toggles and close
 * button. A toggle switched on records m_CurrentRankType and asks RankManager for that ranking.
 * InitAvatar fills the local player's summary row through Myinfo and rebuilds the current tab's
 * grid with one RankComponent per entry of RankManager.mstRankBriefData. Enable lets a
 * RankComponent row detach the close button and later restore it.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp]
[Hotfix]
public class RankMediator : BaseMediator
{
    private CButton m_cbClose;
    private CCheckbox m_ccGS_Rank;
    private CCheckbox m_ccLevel_Rank;
    private CCheckbox m_ccPet_Rank;
    private CCheckbox m_ccSoul_Rank;
    private CCheckbox m_ccPartner_Rank;

    private CLabel m_clMyName;
    private CLabel m_clMy_Level_Num;
    private CSprite m_clMy_Role;
    private CSprite m_clMy_VIP;

    private CSprite m_csMy_Rank;
    private CLabel m_clMy_Rank;
    private CLabel m_csMy_Gs;

    private CDynamicComponent m_rankgsComponent;
    private CDynamicComponent m_ranklevelComponent;
    private CDynamicComponent m_rankpetComponent;
    private CDynamicComponent m_ranksoulComponent;
    private CDynamicComponent m_rankpartnerComponent;
    /// <summary>
    /// Set only by the toggle handlers; it picks the grid in InitAvatar and the stat text in SetGs.
    /// </summary>
    private eRankType m_CurrentRankType;
    private stRankData m_strkRankData = new stRankData();

    /// <summary>
    /// Rows from the latest InitAvatar, cleared and refilled on each rebuild.
    /// </summary>
    private List<RankComponent> m_rmeRankList = new List<RankComponent>();

    public override void Open()
    {
        base.Open();
        // Starts on the GS tab; m_ccGS_Rank is assigned in AddEvent, so that must already have run
        // or this line throws.
        m_ccGS_Rank.IsChecked = true;
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        m_clMyName = panel.GetElementBase("(Label)myname") as CLabel;
        m_clMy_Role = panel.GetElementBase("(Sprite)headicon") as CSprite;
        m_clMy_Level_Num = panel.GetElementBase("(Label)mylv") as CLabel;
        m_clMy_VIP = panel.GetElementBase("(Sprite)vip") as CSprite;
        m_clMy_Rank = panel.GetElementBase("(Label)myrank") as CLabel;
        m_csMy_Rank = panel.GetElementBase("(Sprite)myrank") as CSprite;
        m_csMy_Gs = panel.GetElementBase("(Label)mystuff") as CLabel;

        m_cbClose = panel.GetElementBase("(Button)Close") as CButton;
        m_ccGS_Rank = panel.GetElementBase("(Toggle)gs") as CCheckbox;
        // The five handlers differ only in the eRankType they store and request.
        m_ccGS_Rank.SetStateChange(OnGS_Rank);
        m_ccLevel_Rank = panel.GetElementBase("(Toggle)lv") as CCheckbox;
        m_ccLevel_Rank.SetStateChange(OnLevel_Rank);
        m_ccPet_Rank = panel.GetElementBase("(Toggle)pet") as CCheckbox;
        m_ccPet_Rank.SetStateChange(OnPet_Rank);
        m_ccSoul_Rank = panel.GetElementBase("(Toggle)soul") as CCheckbox;
        m_ccSoul_Rank.SetStateChange(OnSoul_Rank);
        m_ccPartner_Rank = panel.GetElementBase("(Toggle)partner") as CCheckbox;
        m_ccPartner_Rank.SetStateChange(OnPartner_Rank);

        m_rankgsComponent = panel.GetElementBase("(DynamicComponent)rankgsgrid") as CDynamicComponent;
        m_rankpetComponent = panel.GetElementBase("(DynamicComponent)rankpetgrid") as CDynamicComponent;
        m_ranksoulComponent = panel.GetElementBase("(DynamicComponent)ranksoulgrid") as CDynamicComponent;
        m_ranklevelComponent = panel.GetElementBase("(DynamicComponent)ranklvgrid") as CDynamicComponent;
        m_rankpartnerComponent = panel.GetElementBase("(DynamicComponent)rankpartnergrid") as CDynamicComponent;

        // Close is wired here at start; Enable removes this delegate and puts it back.
        m_cbClose.SetClickDelegate(Close);
    }

    private void OnGS_Rank(CCheckbox button, bool state)
    {
        if (button == null)
        {
            return;
        }

        // Unchecking is ignored; only the toggle turned on stores its type and sends a request,
        // and no grid is rebuilt here.
        if (state)
        {
            m_CurrentRankType = eRankType.GS;
            SingletonObject<RankManager>.GetInst().Requestpplayerinfo(eRankType.GS);
        }
    }

    private void OnLevel_Rank(CCheckbox button, bool state)
    {
        if (button == null)
        {
            return;
        }

        if (state)
        {
            m_CurrentRankType = eRankType.Level;
            SingletonObject<RankManager>.GetInst().Requestpplayerinfo(eRankType.Level);
        }
    }

    private void OnSoul_Rank(CCheckbox button, bool state)
    {
        if (button == null)
        {
            return;
        }

        if (state)
        {
            m_CurrentRankType = eRankType.Soul;
            SingletonObject<RankManager>.GetInst().Requestpplayerinfo(eRankType.Soul);
        }
    }

    private void OnPet_Rank(CCheckbox button, bool state)
    {
        if (button == null)
        {
            return;
        }

        if (state)
        {
            m_CurrentRankType = eRankType.Pet;
            SingletonObject<RankManager>.GetInst().Requestpplayerinfo(eRankType.Pet);
        }
    }

    private void OnPartner_Rank(CCheckbox button, bool state)
    {
        if (button == null)
        {
            return;
        }

        if (state)
        {
            m_CurrentRankType = eRankType.Partner;
            SingletonObject<RankManager>.GetInst().Requestpplayerinfo(eRankType.Partner);
        }
    }

    /// <summary>
    /// Enable(false) gives the close button a null click delegate, so it does nothing;
    /// RankComponent.OnInfoButton does this before showing row details, and Enable(true) puts Close
    /// back.
    /// </summary>
    public void Enable(bool enable)
    {
        if (enable)
            m_cbClose.SetClickDelegate(Close);
        else
            m_cbClose.SetClickDelegate(null);
    }

    public void InitAvatar()
    {
        Myinfo();
        // Placeholder only: each of the five handled rank types swaps in its own grid, so this
        // object is used only for an unhandled value.
        CDynamicComponent m_Dynamic = new CDynamicComponent();

        switch (m_CurrentRankType)
        {
            case eRankType.GS:
                m_Dynamic = m_rankgsComponent;
                break;
            case eRankType.Level:
                m_Dynamic = m_ranklevelComponent;
                break;
            case eRankType.Soul:
                m_Dynamic = m_ranksoulComponent;
                break;
            case eRankType.Pet:
                m_Dynamic = m_rankpetComponent;
                break;
            case eRankType.Partner:
                m_Dynamic = m_rankpartnerComponent;
                break;
        }
        // Only the current tab's grid is cleared, so the other grids keep the rows they last got.
        m_Dynamic.ClearItem();
        List<stRankData> Rankdata = SingletonObject<RankManager>.GetInst().mstRankBriefData;

        m_rmeRankList.Clear();   

        for (int i = 0; i < Rankdata.Count; ++i)
        {
            // Row i is placed at y = -85·i and shown as rank i+1, so RankManager's list order is
            // the display order; an empty list leaves the grid empty.
            RankComponent temp = new RankComponent(m_Dynamic, Rankdata[i],i,m_CurrentRankType);
            m_rmeRankList.Add(temp);
        }
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
    }

    public void SetPreName(string prename)
    {
        m_clMyName.Text = prename;
    }

    public void Myinfo()
    {
        // Leaves the summary row untouched if there is no CPlayer instance. Name and level come
        // from the home avatar info, the rank from RankManager.uiSelfRank, and the VIP flag from
        // player info.
        CPlayer localPalyer = SingletonObject<CPlayer>.GetInst();
        if (localPalyer == null)
        {
            return;
        }
        stPlayerInfo info = localPalyer.GetPlayerInfo();
        stHomeAvatarInfo homeinfo = localPalyer.GetHomeAvatarInfo();
        SetPreName(Common.SetPlayerName(homeinfo.szPlayerName));

        //确定 名次
        SetMyRank(SingletonObject<RankManager>.GetInst().uiSelfRank);

        //等级
        m_clMy_Level_Num.Text = "Lv." + homeinfo.uiPlayerLevel.ToString();


        SetMyRole();
        // The int-cast value only seeds the label; SetGs overwrites it for every handled rank
        // type.
        SetGs((int)localPalyer.GetPlayerGS());

        // The VIP sprite is shown only for a VIP level above zero.
        if (info.GetVipLevel() >0)
        {
            m_clMy_VIP.SetActive(true);
        }
        else
        {
            m_clMy_VIP.SetActive(false);
        }
    }

    public void SetMyRank(uint myrank)
    {
        string m_uiRanknum = myrank.ToString();
        // Both are hidden first, so only the branch taken turns one of them back on.
        m_clMy_Rank.SetActive(false);
        m_csMy_Rank.SetActive(false);

        if (myrank == 1)
        {
            m_csMy_Rank.SetActive(true);
            m_csMy_Rank.SetSprite("皇冠", false);
        }
        else if (myrank == 2)
        {
            m_csMy_Rank.SetActive(true);
            m_csMy_Rank.SetSprite("第二", false);
        }
        else if (myrank == 3)
        {
            m_csMy_Rank.SetActive(true);
            m_csMy_Rank.SetSprite("第三", false);
        }
        else
        {
            m_clMy_Rank.SetActive(true);
            // For example, 12 shows "12", 51 shows the text with id 9999407 instead of a number,
            // and 0 also lands here and shows "0".
            if (myrank <= 50)
            {
                m_clMy_Rank.Text = m_uiRanknum;
            }
            else
            {
                m_clMy_Rank.Text = CGUITextLoader.GetText(9999407);              
            }
        }
    }

    //设置职业
    private void SetMyRole()
    {
        CPlayer localPalyer = SingletonObject<CPlayer>.GetInst();
        if (localPalyer == null)
        {
            return;
        }
        stHomeAvatarInfo homeinfo = localPalyer.GetHomeAvatarInfo();
        // Same job-id-to-icon table as RankComponent.SetMyRole, read from the home avatar's job;
        // an unknown id logs an error and keeps the old icon.
        switch ((uint)homeinfo.uiPlayerJob)
        {
            case 11000001:   //武僧
                m_clMy_Role.SetSprite("ck", false);
                break;
            case 11000004:  //召唤师
                m_clMy_Role.SetSprite("zhs", false);
                break;
            case 11000002:  //战士
                m_clMy_Role.SetSprite("zs", false);
                break;
            case 11000003:  //法师
                m_clMy_Role.SetSprite("fs", false);
                break;
            default:
                MyLog.LogError("Error: have no this job id");
                break;
        }
    }

    private void SetGs(int gsnum)
    {
        string m_uiGs = gsnum.ToString();
        // The bare number stays only if no case below overwrites it: an unhandled type, or a soul
        // or pet id with no static entry.
        m_csMy_Gs.Text = m_uiGs;


        // Each case uses the same text ids as RankComponent.InitEquip but reads the local player's
        // current GS, level, soul, pet or partner from the managers instead of from stRankData.
        switch (m_CurrentRankType)
        {
            case eRankType.GS:
                m_csMy_Gs.Text = CGUITextLoader.GetTextS(9999402, SingletonObject<CPlayer>.GetInst().GetPlayerGS());
                break;
            case eRankType.Level:
                m_csMy_Gs.Text = CGUITextLoader.GetTextS(9999403, SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel);
                break;
            case eRankType.Soul:
                CSoulsLoader SoulsLoader = SingletonObject<CStaticDownload<CSoulsLoader>>.GetInst().GetStaticInfo(SingletonObject<SoulManager>.GetInst().CurSoulID);
                if (SoulsLoader != null)
                {
                    m_csMy_Gs.Text = CGUITextLoader.GetTextS(9999404, SoulsLoader.soulsQualityIndex, SoulsLoader.soulsLevel);
                }
                break;
            case eRankType.Pet:
                CPetLoader PetLoader = SingletonObject<CStaticDownload<CPetLoader>>.GetInst().GetStaticInfo(SingletonObject<PetManager>.GetInst().CurPetID);
                if (PetLoader != null)
                {
                    m_csMy_Gs.Text = CGUITextLoader.GetTextS(9999405, PetLoader.GetPetQualityIndex(), PetLoader.GetPetLevel());
                }
                break;
            case eRankType.Partner:
                m_csMy_Gs.Text = CGUITextLoader.GetTextS(9999406, SingletonObject<PartnerManager>.GetInst().GetCurrentPartnerGS());
                break;
        }
    }
}
