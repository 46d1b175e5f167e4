/*
 * Shows one reward row keyed by a day threshold. The constructor stacks the row by its index, maps
 * the index to a threshold through m_leijiDayArray, loads that threshold's CSevenLoader entry and
 * fills up to three reward slots. Pressing a slot frame shows a shared tip panel for that reward
 * until release. RefreshHasGet compares the threshold with SIGNMediator's total sign count and
 * shows either a reached text in green or a remaining-days text in red.
 */
using UnityEngine;

public class LeiJiRewardComponent
{
    private CLabel m_labLeiJiDay;
    private CLabel m_labHadGet;
    private GameObject m_rewardTipObj;
    private CSprite m_icon;
    private CLabel m_name;

    private CLabel m_des;
    private CLabel m_level; 
    /// <summary>
    /// Three slots per row; the arrays run 0 to 2 while the UI element names run 1 to 3.
    /// </summary>
    private CLabel[] m_labRewardNum = new CLabel[3];
    private CSprite[] m_spRewardIcon = new CSprite[3];
    private CSprite[] m_spFrame = new CSprite[3];
    private uint m_leijiId;
    private uint m_leijiDay;

    /// <summary>
    /// Day thresholds by row index, so index must be 0 to 6. E.g. index 2 gives threshold 5 and
    /// table id 20005.
    /// </summary>
    private uint[] m_leijiDayArray = {2, 3, 5, 7, 10, 17, 26 };
    public LeiJiRewardComponent(CDynamicComponent dynamic, int index)
    {
        CPanel panel = dynamic.AddItem("component_leijiItem",true);
        // Rows sit 188 units apart: index 0 at y=0, index 3 at y=-564.
        panel.ElementObj.transform.localPosition = new Vector3(0, -188 * index, 0);
        m_rewardTipObj = panel.FindChild("Equipped");
        // A panel depth of 10000 draws the tip above the row's other panels.
        m_rewardTipObj.GetComponent<UIPanel>().depth = 10000;
        m_rewardTipObj.SetActive(false); 
        m_labLeiJiDay = panel.GetElementBase("(Label)leijiDay") as CLabel;
        // The row's text id is a base id plus the row index.
        m_labLeiJiDay.Text = CGUITextLoader.GetText(9999206 + (uint)index);
        m_labHadGet = panel.GetElementBase("(Label)hadget") as CLabel;
        for (int i = 0; i < 3; i++)
        {
            m_spFrame[i] = panel.GetElementBase("(Sprite)reward1frame" + (i + 1).ToString()) as CSprite;
            UIEventListener.Get(m_spFrame[i].ElementObj).onPress = OnRewardPress;
            m_labRewardNum[i] = panel.GetElementBase("(Label)num" + (i + 1).ToString()) as CLabel;
            m_spRewardIcon[i] = panel.GetElementBase("(Sprite)icon" + (i + 1).ToString()) as CSprite;
        }
        m_icon = panel.GetElementBase("(Sprite)Icon") as CSprite;
        m_name = panel.GetElementBase("(Label)Ename") as CLabel;
        m_des = panel.GetElementBase("(Label)des") as CLabel;
        m_level = panel.GetElementBase("(Label)Level2") as CLabel;
        m_level.SetActive(false);
        m_leijiId = m_leijiDayArray[index] + 20000;
        m_leijiDay = m_leijiDayArray[index];
        var loader = CStaticDownload<CSevenLoader>.GetInst().GetStaticInfo(m_leijiId);
        // Only as many slots as the entry lists are filled; each entry's [0] is an item id and [1]
        // the count. Slots past that keep their prefab contents.
        for (int i=0;i < loader.GerewardID().Count;i++)
        {
            var itemLoader = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(loader.GerewardID()[i][0]);
            m_spRewardIcon[i].spriteName = itemLoader.GetIcon();
            m_labRewardNum[i].Text = string.Empty + loader.GerewardID()[i][1];
        }
        RefreshHasGet();
    }

    private void OnRewardPress(GameObject o, bool bPress)
    {
        // The slot number is the last character of the pressed frame's name, e.g. "reward1frame2"
        // gives 2, so frame names must end in a digit.
        var num = int.Parse(o.name.Substring(o.name.Length - 1, 1));
        var loader = CStaticDownload<CSevenLoader>.GetInst().GetStaticInfo(m_leijiId);
        // A press on a slot with no configured reward is ignored.
        if (loader == null || num > loader.GerewardID().Count)
        {
            return;
        }
        SetRewardTip(loader.GerewardID()[num - 1][0]);
        // The tip moves 100 units right per slot: slot 1 at x=-286, slot 3 at x=-86.
        m_rewardTipObj.transform.localPosition = new Vector3(-286 + 100 * (num - 1), 46, 0);
        if (bPress)
        {
            m_rewardTipObj.SetActive(true);
        }
        else
        {
            m_rewardTipObj.SetActive(false);
        }
    }
    private void SetRewardTip(uint itemId)
    {
        var loader = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(itemId);
        m_icon.spriteName = loader.GetIcon();
        m_des.Text = CGUITextLoader.GetText(loader.GetDescribeID());
        m_name.Text = loader.GetItemColorName();
    }
    public void RefreshHasGet()
    {
        // UILocalize is disabled so it cannot overwrite the text set below.
        UILocalize localizer = m_labHadGet.ElementObj.GetComponent<UILocalize>();
        if (localizer != null)
            localizer.enabled = false;
        if (SingletonObject<SIGNMediator>.GetInst().GetAllSignNum() >= m_leijiDay)
        {
            m_labHadGet.Text = CGUITextLoader.GetText(9999198);
            m_labHadGet.SetColor(Color.green);
        }
        else
        {
            // E.g. threshold 7 with 4 days signed shows the prefix text, then 3, then the suffix
            // text.
            m_labHadGet.Text = CGUITextLoader.GetText(9999199) + (m_leijiDay - SingletonObject<SIGNMediator>.GetInst().GetAllSignNum()) + CGUITextLoader.GetText(9999200);
            m_labHadGet.SetColor(Color.red);
        }
    }
}
