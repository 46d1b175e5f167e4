/*
 * Builds one row of the climbing tower ranking list. The constructor clones a row into the
 * mediator's dynamic list, names its object by zero-padded rank, binds its labels, button and
 * sprites, and then fills them through InitRankInfo. setRankInfoComponent then styles the row: it
 * colours rank 1, picks a cup sprite for ranks 1 to 3 and shows a background on even ranks.
 */
using Protocol;

using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class ClimbTowerRankComponent
{
    CLabel m_labRank;
    CLabel m_labName;
    CLabel m_labLayerNum;
    CButton m_btnView;
    CSprite m_labCup;
    CSprite m_labbg;

    public CPanel panel;

    public ClimbTowerRankComponent(ClimbTowerMediator mediator, TowerInfo info)
    {
        panel = mediator.cdynamicRankComponent.AddItem("component_climbingtoweritem", true);
        string name = string.Empty;
        // Pads the rank to five digits in the object name so names sort in rank order: rank 7
        // gives component_climbingtoweritem00007 and rank 42 gives
        // component_climbingtoweritem00042. A rank of 10000 or more leaves the prefix empty, so
        // the name is the bare number.
        if (info.uiRank < 10U)
        {
            name = "component_climbingtoweritem0000";
        }
        else if (info.uiRank < 100U)
        {
            name = "component_climbingtoweritem000";
        }
        else if (info.uiRank < 1000U)
        {
            name = "component_climbingtoweritem00";
        }
        else if (info.uiRank < 10000U)
        {
            name = "component_climbingtoweritem0";
        }
        panel.ElementObj.name = name + info.uiRank.ToString();
        m_labName = panel.GetElementBase("(Label)name") as CLabel;
        m_labLayerNum = panel.GetElementBase("(Label)number") as CLabel;
        m_labRank = panel.GetElementBase("(Label)rank") as CLabel;
        m_btnView = panel.GetElementBase("(Button)view") as CButton;
        m_btnView.SetClickDelegate(onViewPlayerInfo);
        m_labCup = panel.GetElementBase("(Sprite)cup") as CSprite;

        m_labbg = panel.GetElementBase("(Sprite)rankbuttonbg") as CSprite;
        InitRankInfo((int)info.uiRank, info);
    }

    void onViewPlayerInfo(CButton source = null)
    {
        if (source == null)
        {
            return;
        }

        MyLog.Log("Loading PlayerInfo ...");
    }

    public void InitRankInfo(int index, TowerInfo info)
    {
        m_labName.Text = Common.SetPlayerName(info.sName);
        // Ranks below 10 get a leading zero so the label has at least two digits: rank 5 shows
        // No.05, rank 12 shows No.12.
        if (info.uiRank > 9U)
        {
            m_labRank.Text = "No." + info.uiRank.ToString();
        }
        else
        {
            m_labRank.Text = "No.0" + info.uiRank.ToString();
        }

        m_labLayerNum.Text = info.uiNum.ToString();

        setRankInfoComponent(info.uiRank);
    }

    public void setRankInfoComponent(uint rank)
    {
        // Starts from background hidden and cup shown, so each call sets both whatever an earlier
        // call did; the checks below change them only where needed.
        m_labbg.SetActive(false);
        m_labCup.SetActive(true);

        if (rank == 1U)
        {
            // Rank 1 text colour is each RGB byte divided by 255, about (0.96, 0.96, 0.30) at full
            // alpha; every other rank is reset to white.
            float r = (float)0xf5 / 255.0f;
            float g = (float)0xf4 / 255.0f;
            float b = (float)0x4d / 255.0f;

            m_labRank.SetColor(new Color(r, g, b, 1));
            m_labLayerNum.SetColor(new Color(r, g, b, 1));
            m_labName.SetColor(new Color(r, g, b, 1));
            m_labCup.spriteName = "no1";
        }
        else
        {
            m_labRank.SetColor(new Color(1, 1, 1));
            m_labLayerNum.SetColor(new Color(1, 1, 1));
            m_labName.SetColor(new Color(1, 1, 1));
        }

        if (rank == 2U)
        {
            m_labCup.spriteName = "no2";
        }

        if (rank == 3U)
        {
            m_labCup.spriteName = "no3";
        }

        // Ranks above 3 hide the cup; a rank of 0 matches none of these branches and keeps the cup
        // shown with its current sprite.
        if (rank > 3U)
        {
            m_labCup.SetActive(false);
        }

        // Even ranks show the background sprite, giving alternating rows.
        if (rank % 2 == 0)
        {
            m_labbg.SetActive(true);
        }
    }

    public void InitRankInfo(TowerInfo info)
    {
        m_labName.Text = Common.SetPlayerName(info.sName);
        if (info.uiRank > 9U)
        {
            m_labRank.Text = "No." + info.uiRank.ToString();
        }
        else
        {
            m_labRank.Text = "No.0" + info.uiRank.ToString();
        }

        m_labLayerNum.Text = info.uiNum.ToString();
        setRankInfoComponent(info.uiRank);
    }

    public Vector3 GetPosition()
    {
        return panel.ElementObj.transform.localPosition;
    }

    public Transform GetTransform()
    {
        return panel.ElementObj.transform;
    }
}
