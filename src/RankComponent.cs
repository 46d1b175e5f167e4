/*
 * One row of a ranking list. The constructor adds a "severrankcomponent" item to the given dynamic
 * component, binds its labels and sprites, places the row by its index, and fills it through
 * InitEquip from the stRankData, with the stat line chosen by the eRankType. Clicking the row
 * disables the rank window's close button and opens RankInfoMediator with this row's rank and
 * data.
 */
using UnityEngine;
using XLua;


[LuaCallCSharp]
[Hotfix]
public class RankComponent
{
    private CButton m_cbRankButton;
    private CLabel m_clPlayer_Name;
    private CLabel m_clPlayer_Level;
    private CLabel m_spPlayer_Gs;
    private CLabel m_clRank;

    private CSprite m_clMy_Role;
    private CSprite m_csVIP;
    private CSprite m_csRank;
    private CPanel m_Panel;

    private stRankData rankdata = new stRankData();
    private string m_stPrename;
    private int m_Index;
    private eRankType m_RankType;

    public RankComponent(CDynamicComponent component, stRankData data, int index,eRankType type)
    {
        m_Panel = component.AddItem("severrankcomponent", true);
        rankdata = data;
        // Stored one-based for display: index 0 becomes rank 1, while the row offset below still
        // uses the zero-based index.
        m_Index = index + 1;
        m_RankType = type;

        m_cbRankButton = m_Panel.GetElementBase("(Button)all") as CButton;
        m_cbRankButton.SetClickDelegate(OnInfoButton);

        m_clPlayer_Name = m_Panel.GetElementBase("(Label)myname") as CLabel;
        m_spPlayer_Gs = m_Panel.GetElementBase("(Label)mystuff") as CLabel;
        m_clPlayer_Level = m_Panel.GetElementBase("(Label)mylv") as CLabel;

        m_clMy_Role = m_Panel.GetElementBase("(Sprite)headicon") as CSprite;
        m_csVIP = m_Panel.GetElementBase("(Sprite)vip") as CSprite;
        m_clRank = m_Panel.GetElementBase("(Label)myrank") as CLabel;
        m_csRank = m_Panel.GetElementBase("(Sprite)myrank") as CSprite;
        // Rows stack 85 units apart: index 0 sits at y=0, index 2 at y=-170.
        m_Panel.LocalPosition = new Vector3(0f, -85f * index, 0f);
        InitEquip();
    }

    public void InitEquip()
    {
        m_stPrename = rankdata.szName;
        m_clPlayer_Name.Text = Common.SetPlayerName(rankdata.szName);

        m_clPlayer_Level.Text = "Lv." + rankdata.uiLevel.ToString();

        SetMyRole(rankdata.uiJobId);
        SetRank(m_Index);

        // Soul and Pet set the stat text only when their static loader finds the id; otherwise the
        // label keeps the text it already had.
        switch (m_RankType)
        {
            case eRankType.GS:
                m_spPlayer_Gs.Text = CGUITextLoader.GetTextS (9999402, rankdata.uiFightPower);
                break;
            case eRankType.Level:
                m_spPlayer_Gs.Text = CGUITextLoader.GetTextS(9999403, rankdata.uiLevel);
                break;
            case eRankType.Soul:
                CSoulsLoader SoulsLoader = SingletonObject<CStaticDownload<CSoulsLoader>>.GetInst().GetStaticInfo(rankdata.uiMountId);
                if (SoulsLoader != null)
                {
                    m_spPlayer_Gs.Text = CGUITextLoader.GetTextS(9999404, SoulsLoader.soulsQualityIndex, SoulsLoader.soulsLevel);
                }
                break;
            case eRankType.Pet:
                CPetLoader PetLoader = SingletonObject<CStaticDownload<CPetLoader>>.GetInst().GetStaticInfo(rankdata.uiPetId);
                if (PetLoader != null)
                {
                    m_spPlayer_Gs.Text = CGUITextLoader.GetTextS(9999405, PetLoader.GetPetQualityIndex(), PetLoader.GetPetLevel());
                }
                break;
            case eRankType.Partner:
                m_spPlayer_Gs.Text = CGUITextLoader.GetTextS(9999406, rankdata.uiPartnerFight);
                break;
        }
        m_csVIP.SetActive(rankdata.uiVip);
    }

    private void SetRank(int myrank)
    {
        // Ranks above 3 hide the sprite and show the number, so rank 5 shows "5". Ranks 1 to 3
        // show a sprite and hide the label; a value of 3 or less that is not 1, 2 or 3 shows the
        // sprite without setting it.
        if (myrank > 3)
        {
            m_csRank.SetActive(false);
            m_clRank.SetActive(true);
            m_clRank.Text = myrank.ToString();
        }
        else
        {
            m_csRank.SetActive(true);
            m_clRank.SetActive(false);
            if (myrank == 1)
            {
                m_csRank.SetSprite("皇冠",false);
            }
            else if (myrank == 2)
            {
                m_csRank.SetSprite("第二", false);
            }
            else if (myrank == 3)
            {
                m_csRank.SetSprite("第三", false);
            }
        }
    }

    private void SetMyRole(uint jobid)
    {
        // Maps the four known job ids to head icon sprites; any other id logs an error and leaves
        // the icon unchanged.
        switch (jobid)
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

    public void OnInfoButton(CButton button)
    {
        // A null sender is ignored.
        if (button == null)
        {
            return;
        }
        // Enable(false) sets a null click delegate on the rank window's close button while the
        // detail view is shown.
        SingletonObject<RankMediator>.GetInst().Enable(false);
        // The one-based rank and this row's data are handed to RankInfoMediator before Show is
        // called.
        SingletonObject<RankInfoMediator>.GetInst().RankValue = m_Index;
        SingletonObject<RankInfoMediator>.GetInst().m_Data = rankdata;
        SingletonObject<RankInfoMediator>.GetInst().Show();
    }
}
