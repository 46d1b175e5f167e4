/*
 * Builds one row of a seven-day reward list and keeps its claim button in step with SignManager's
 * mySignData. The constructor places the row by index, labels it as day index+1, fills up to four
 * reward slots from the CSevenLoader entry it is given, and records each slot's item id for the
 * press tip. Holding a slot frame shows the tip for that slot's item, and clicking the claim
 * button sends the day to SignManager.TheSevenDayRequeast. Refresh resets the button to a disabled
 * default and then applies this day's stored state, so it must run after mySignData changes.
 */
using System.Collections.Generic;
using Network;
using Protocol;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class  SevenDayComponent
{
    CPanel m_panel;
    CSprite m_spDay;
    CButton m_BtnGet;
    /// <summary>
    /// One-based day (index+1), used both as the mySignData key and as the day sent in claim
    /// requests.
    /// </summary>
    int m_Day;
    //itemreward
    private GameObject m_RewardObj;
    private CSprite m_icon;
    private CLabel m_level;
    private CLabel m_name;
    private CLabel m_des;
    private CSprite[] m_spIcon = new CSprite[4];
    private CLabel[] m_lbNum = new CLabel[4];
    private GameObject[] m_RewardObjs = new GameObject[4];
    private CSprite[] m_spFrame = new CSprite[4];
    /// <summary>
    /// Item id per slot for the press tip; 0 marks a slot whose item data was not found or that has
    /// no entry.
    /// </summary>
    private uint[] m_itemIdArray  = new uint[4];

	// Use this for initialization
    public SevenDayComponent(CDynamicComponent dynamic ,int index, CSevenLoader loader)
    {

        m_panel = dynamic.AddItem("component_sevenday",true);
		m_panel.ElementObj.name="component_sevenday"+index;
        // Rows sit 133 units apart, e.g. index 6 at y=-798.
        m_panel.ElementObj.transform.localPosition = new Vector3(0, -index * 133, 0);
        m_Day = index + 1;
        m_spDay = m_panel.GetElementBase("(Sprite)day") as CSprite;
        m_spDay.SetSprite("game_day" + (index + 1), false);
        m_BtnGet = m_panel.GetElementBase("(Button)get") as CButton;
        m_BtnGet.SetClickDelegate(GetSevenRewards);

        for (int i = 0; i < 4; i++)
        {
            m_spIcon[i] = m_panel.GetElementBase("(Sprite)icon" + (i + 1)) as CSprite;
            m_lbNum[i] = m_panel.GetElementBase("(Label)num" + (i + 1)) as CLabel;
            // The slot's parent object is the one shown or hidden, so icon and count toggle
            // together.
            m_RewardObjs[i] = m_spIcon[i].ElementObj.transform.parent.gameObject;
        }
        // Only configured entries are touched; slots past the entry count keep their prefab state
        // and an id of 0.
        for (int i = 0; i < loader.GerewardID().Count; i++)
        {
            var itemLoader = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(loader.GerewardID()[i][0]);

            if (itemLoader == null)
            {
                // Missing item data hides the slot and zeroes its id.
                m_RewardObjs[i].SetActive(false);
                m_itemIdArray[i] = 0;
                continue;
            }

            m_spIcon[i].SetSprite(itemLoader.GetIcon(), false);
            m_lbNum[i].Text = loader.GerewardID()[i][1].ToString();
            m_RewardObjs[i].SetActive(true);
            m_itemIdArray[i] = loader.GerewardID()[i][0];
        }
        m_RewardObj = m_panel.FindChild("Equipped");
        m_RewardObj.GetComponent<UIPanel>().depth = 10000;
        m_RewardObj.SetActive(false);

        for (int i = 0; i < 4; i++)
        {
            m_spFrame[i] = m_panel.GetElementBase("(Sprite)reward1frame" + (i + 1).ToString()) as CSprite;
            UIEventListener.Get(m_spFrame[i].ElementObj).onPress = OnRewardPress;
        }
        m_icon = m_panel.GetElementBase("(Sprite)Icon") as CSprite;
        m_name = m_panel.GetElementBase("(Label)Ename") as CLabel;
        m_des = m_panel.GetElementBase("(Label)des") as CLabel;
        m_level = m_panel.GetElementBase("(Label)Level2") as CLabel;
        m_level.SetActive(false);
    }

    private void OnRewardPress(GameObject o ,bool bPress)
    {
        // The slot number is the last character of the frame name, e.g. "reward1frame4" gives 4,
        // which reads m_itemIdArray[3].
        var num = int.Parse(o.name.Substring(o.name.Length-1,1));
        SetRewardTip(m_itemIdArray[num - 1]);
        // The tip moves 96 units per slot: slot 1 at x=-343, slot 4 at x=-55.
        m_RewardObj.transform.localPosition = new Vector3(-343 + (num - 1) * 96, 50, 0);
        if (bPress)
        {
            m_RewardObj.SetActive(true);
        }
        else
        {
            m_RewardObj.SetActive(false);
        }
    }
    private void SetRewardTip(uint itemId)
    {
        var loader = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(itemId);
        if (loader == null)
        {
            return;
        }
        m_icon.spriteName = loader.GetIcon();
        m_des.Text = CGUITextLoader.GetText(loader.GetDescribeID());
        m_name.Text = loader.GetItemColorName();
    }
    private void GetSevenRewards(CButton btn = null)
    {
        SignManager.GetInst().TheSevenDayRequeast((ushort)m_Day);
    }
    #region BattleGuide
    /// <summary>
    /// SevendayMediator passes this button and handler pair for the first row to
    /// BattleGuideManager.EnterBattleGuide, so the guide targets the same claim action as a click.
    /// </summary>
    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        return new KeyValuePair<GameObject, ClickDelegate>(m_BtnGet.ElementObj, GetSevenRewards);
    }
    
    #endregion
    public void Refresh()
    {
        // The default is disabled with the "anniu04b" sprite and the "weidacheng" key; a day
        // absent from mySignData, or with a state other than 0 or 1, keeps it.
        m_BtnGet.Enabled = false;
        m_BtnGet.MySprite.spriteName = "anniu04b";
        m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "weidacheng";

        // Localize is called after the key changes so that the label text updates at once.
        m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();

        foreach (KeyValuePair<uint, uint> it in SignManager.GetInst().mySignData)
        {
            if (it.Key == m_Day)
            {
                // State 1 keeps the button disabled with another sprite and key; state 0 is the
                // only state that enables claiming.
                if (it.Value == 1)
                {
                    m_BtnGet.MySprite.spriteName = "anniu04a";
                    m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "yilingqu";
                    m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
                }
                else if (it.Value == 0)
                {
                    m_BtnGet.Enabled = true;
                    m_BtnGet.MySprite.spriteName = "anniu04";
                    m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "dianjilingqu";
                    m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
                }
            }
        }
    }
}
