/*
 * Shows paid activities in up to five tabs, each listing one PayActivityComponent row per activity
 * with its rewards and a claim button. Open groups the active activities by target id, shows and
 * stacks the matching tab buttons, and selects the first tab found. SetBtnFrame rebuilds the rows,
 * and SetLabels fills the time and progress labels for the tab held in btnIndex. Each row decides
 * in Refresh whether its reward can be claimed and exposes that through CanGetReward, which
 * SetLabels counts. Open relies on the button and list fields that AddEvent assigns.
 */
using System.Collections.Generic;
using Protocol;
using System;
using UnityEngine;

[XLua.Hotfix]
[XLua.LuaCallCSharp]
public class PayActivityMediator : BaseMediator
{
    private CButton close;
    private CDynamicComponent huodongDynamic;
    private PayActivityComponent m_CurrnetHuodong;
    private CButton[] m_Buttons;
    private CSprite[] btnframes;
    private CLabel m_lbl1;
    private CLabel m_lbl2;
    private CLabel m_lbl3;
    /// <summary>
    /// Tab button names, in the order that indexes m_Buttons 0 to 4.
    /// </summary>
    private string[] m_ButtonsName = new string[5] { "(Button)componet_huodongjiandan", "(Button)componet_huodongputong", "(Button)componet_huodongkunnan", "(Button)componet_huodongemeng", "(Button)componet_huodongfriend" };
    /// <summary>
    /// Maps a target id to the ids of the active activities with that target; filled in Open and
    /// read by SetBtnFrame.
    /// </summary>
    private Dictionary<uint, List<uint>> m_payActivityList = new Dictionary<uint, List<uint>>();

    /// <summary>
    /// Rows of the selected tab; cleared together with the dynamic list whenever the tab changes or
    /// the panel closes.
    /// </summary>
    private List<PayActivityComponent> huodongList = new List<PayActivityComponent>();
    private UIScrollView m_ScrollView;
    /// <summary>
    /// Selected tab as SetLabels sees it: 0 to 3 for the first four buttons and 5 for the fifth, so
    /// btnIndex + 1 matches the tab's target id.
    /// </summary>
    private int btnIndex = 0;

    public override void Open()
    {
        base.Open();
        ImageEffectManager.GetInst().CreateUI1Effect();
        // Rows and groups from a previous opening are dropped before regrouping.
        huodongList.Clear();
        huodongDynamic.ClearItem();
        m_payActivityList.Clear();
        List<ActivityData> activities = HuodongManager.GetInst().GetActivePayActivities();
        for (int i = 0; i < activities.Count; i++)
        {
            // Each activity is grouped under the target id of its static base entry; for example,
            // two activities with target 2 end up in one list under key 2.
            CTempActivityBaseLoader loader = CStaticDownload<CTempActivityBaseLoader>.GetInst().GetStaticInfo(activities[i].uiId);
            if (!m_payActivityList.ContainsKey(loader.ActivityBaseTargetID))
            {
                m_payActivityList.Add(loader.ActivityBaseTargetID, new List<uint>());
            }
            m_payActivityList[loader.ActivityBaseTargetID].Add(activities[i].uiId);
        }

        // All tabs are hidden first, so only groups found this time get a button.
        foreach (CButton item in m_Buttons)
        {
            item.SetActive(false);
        }

        foreach (KeyValuePair<uint, List<uint>> it in m_payActivityList)
        {
            // Target ids 1 to 4 show button id - 1, and id 6 shows the fifth button; groups with
            // any other id get no tab.
            if (it.Key <= 4 || it.Key == 6)
            {
                if (it.Key == 6)
                {
                    m_Buttons[4].SetActive(true);
                    continue;
                }
                m_Buttons[it.Key - 1].SetActive(true);
            }
        }

        // Visible buttons are stacked from y 0 downward in steps of 70, closing any gaps. With
        // buttons 1, 3 and 5 visible, they sit at 0, -70 and -140.
        int iy = 0;

        for (int i = 0; i < m_Buttons.Length; i++)
        {
            if (m_Buttons[i].IsActive())
            {
                m_Buttons[i].LocalPosition = new Vector3(m_Buttons[i].LocalPosition.x, iy, m_Buttons[i].LocalPosition.z);
                iy -= 70;
            }
        }


        // The first group present in the order 1, 2, 3, 4, 6 becomes the selected tab. With none
        // of these present, no tab is selected and the list stays empty.
        if (m_payActivityList.ContainsKey(1))
        {
            EsayClick();
        }
        else if (m_payActivityList.ContainsKey(2))
        {
            NormalClick();
        }
        else if (m_payActivityList.ContainsKey(3))
        {
            HardClick();
        }
        else if (m_payActivityList.ContainsKey(4))
        {
            NightmareClick();
        }
        else if (m_payActivityList.ContainsKey(6))
        {
            FriendClick();
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        m_lbl1 = panel.GetElementBase("(Label)activitytime") as CLabel;
        m_lbl2 = panel.GetElementBase("(Label)activitycontent") as CLabel;
        m_lbl3 = panel.GetElementBase("(Label)activityfinished") as CLabel;
        close = panel.GetElementBase("(Button)fanhui") as CButton;
        close.SetClickDelegate(Close);
        huodongDynamic = panel.GetElementBase("(DynamicComponent)payactivitylist") as CDynamicComponent;
        m_ScrollView = huodongDynamic.ElementObj.transform.parent.GetComponent<UIScrollView>();
        // The five buttons and their five background frames share an index, which SetBtnFrame
        // relies on.
        m_Buttons = new CButton[5];
        btnframes = new CSprite[5];
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            m_Buttons[i] = panel.GetElementBase(m_ButtonsName[i]) as CButton;
            btnframes[i] = panel.GetElementBase("(Sprite)huodonggridnamebg" + (i + 1)) as CSprite;
            // Frames get depth 25 and start hidden until a tab is selected.
            btnframes[i].Depth = 25;
            btnframes[i].SetActive(false);
        }
        m_Buttons[0].SetClickDelegate(EsayClick);
        m_Buttons[1].SetClickDelegate(NormalClick);
        m_Buttons[2].SetClickDelegate(HardClick);
        m_Buttons[3].SetClickDelegate(NightmareClick);
        m_Buttons[4].SetClickDelegate(FriendClick);
    }

    private void EsayClick(CButton source = null)
    {
        btnIndex = 0;
        SetBtnFrame(0);
    }

    private void NormalClick(CButton source = null)
    {
        btnIndex = 1;
        SetBtnFrame(1);
    }

    private void HardClick(CButton source = null)
    {
        btnIndex = 2;
        SetBtnFrame(2);
    }

    private void NightmareClick(CButton source = null)
    {
        btnIndex = 3;
        SetBtnFrame(3);
    }

    private void FriendClick(CButton source = null)
    {
        // The fifth tab stores btnIndex 5 but passes frame index 4. This is because btnIndex
        // follows target id 6, while the frame and button arrays end at index 4.
        btnIndex = 5;
        SetBtnFrame(4);
    }

    private void SetBtnFrame(int index)
    {
        // Every frame is shown and then the selected one is hidden, so the selected tab is the
        // only one without its frame.
        for (int i = 0; i < 5; i++)
        {
            btnframes[i].SetActive(true);
        }
        btnframes[index].SetActive(false);
        huodongList.Clear();
        huodongDynamic.ClearItem();
        List<uint> ids = new List<uint>();
        // Index 4 reads group 6, and other indexes read group index + 1. That group has to exist,
        // which holds for any tab whose button Open made visible.
        if (index == 4)
        {
            ids = m_payActivityList[6];
        }
        else
        {
            ids = m_payActivityList[(uint)index + 1];
        }
        // Each row's position j sets its name suffix and vertical offset.
        for (int j = 0; j < ids.Count; j++)
        {
            PayActivityComponent pay = new PayActivityComponent(huodongDynamic, ids[j], j);
            huodongList.Add(pay);
        }
        // Labels are set after the rows are built because SetLabels counts their CanGetReward
        // flags. The scroll view is then reset so the new list starts at its top.
        SetLabels();
        m_ScrollView.ResetPosition();
    }

    private void SetLabels()
    {
        int day = 0;
        int hour = 0;
        int min = 0;
        // Time left is read from the static activity whose id is btnIndex + 1. If that entry is
        // missing, day, hour and minute stay 0.
        CTempActivitiesLoader loader = CStaticDownload<CTempActivitiesLoader>.GetInst().GetStaticInfo((uint)(btnIndex + 1));
        if (loader != null)
        {
            uint iTime = loader.ActivityEndTime - ClientMain.GetInst().GetLongTime();
            // The remaining seconds become 100 ns ticks by multiplying by 10,000,000, so 90061
            // seconds give 1 day, 1 hour and 1 minute.
            TimeSpan ts = new TimeSpan((long)iTime * 10000000L);
            day = ts.Days;
            hour = ts.Hours;
            min = ts.Minutes;
        }
        uint iCount = 0;
        uint iCount1 = 0;
        uint iCount2 = 0;

        switch (btnIndex)
        {
            case 0:
                m_lbl1.Text = CGUITextLoader.GetTextS(9970023, day, hour, min);
                m_lbl2.Text = CGUITextLoader.GetTextS(9970024, string.Empty);
                // Tab 0 passes three numbers. The first is the completion count for condition 101.
                // The second is how many entries in the whole static base table have condition 101
                // with a target at or below that count. The third is how many rows can be claimed
                // now.
                iCount = HuodongManager.GetInst().GetCompleteCount(101);

                foreach (var item in huodongList)
                {
                    if (item.CanGetReward)
                    {
                        iCount1++;
                    }
                }
                foreach (KeyValuePair<uint, CTempActivityBaseLoader> item in CStaticDownload<CTempActivityBaseLoader>.GetInst().GetDict())
                {
                    if (item.Value.ActivityBaseCondition()[0] == 101 && iCount >= item.Value.ActivityBaseCondition()[1])
                    {
                        iCount2++;
                    }
                }
                m_lbl3.Text = CGUITextLoader.GetTextS(9970025, iCount, iCount2, iCount1);
                break;
            case 1:
                m_lbl1.Text = CGUITextLoader.GetTextS(9970026, day, hour, min);
                m_lbl2.Text = CGUITextLoader.GetTextS(9970027, string.Empty);
                // Tab 1 shows the completion count for condition 7 and 7 minus that count; it does
                // not count rows.
                iCount = HuodongManager.GetInst().GetCompleteCount(7);
                m_lbl3.Text = CGUITextLoader.GetTextS(9970028, iCount, 7 - iCount);
                break;
            case 2:
                m_lbl1.Text = CGUITextLoader.GetTextS(9970029, day, hour, min);
                m_lbl2.Text = CGUITextLoader.GetTextS(9970030, string.Empty);
                // Tabs 2 and 3 show their completion count and the number of claimable rows.
                iCount = HuodongManager.GetInst().GetCompleteCount(6);
                foreach (var item in huodongList)
                {
                    if (item.CanGetReward)
                    {
                        iCount1++;
                    }
                }
                m_lbl3.Text = CGUITextLoader.GetTextS(9970031, iCount, iCount1);
                break;
            case 3:
                m_lbl1.Text = CGUITextLoader.GetTextS(9970032, day, hour, min);
                m_lbl2.Text = CGUITextLoader.GetTextS(9970033, string.Empty);
                iCount = HuodongManager.GetInst().GetCompleteCount(9);
                foreach (var item in huodongList)
                {
                    if (item.CanGetReward)
                    {
                        iCount1++;
                    }
                }
                m_lbl3.Text = CGUITextLoader.GetTextS(9970034, iCount, iCount1);
                break;
            case 5:
                m_lbl1.Text = CGUITextLoader.GetTextS(9970045, day, hour, min);
                m_lbl2.Text = CGUITextLoader.GetTextS(9970046, string.Empty);
                // The friend tab uses the friend count in place of a completion count.
                iCount = (uint)FriendManager.GetInst().GetFriendCount();
                foreach (var item in huodongList)
                {
                    if (item.CanGetReward)
                    {
                        iCount1++;
                    }
                }
                m_lbl3.Text = CGUITextLoader.GetTextS(9970047, iCount, iCount1);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Re-evaluates every row before the labels, so the claimable counts in SetLabels use fresh
    /// CanGetReward values.
    /// </summary>
    public void Refresh()
    {
        foreach (var item in huodongList)
        {
            item.Refresh();
        }
        SetLabels();
    }

    /// <summary>
    /// Releases the effect created in Open and drops the rows, so the next Open rebuilds them.
    /// </summary>
    public override void Close(CButton source = null)
    {
        base.Close(source);
        ImageEffectManager.GetInst().ReleaseUI1Effect();
        huodongList.Clear();
        huodongDynamic.ClearItem();
    }
}

/// <summary>
/// One list row for a single activity id, built from the component_payactivity template. It shows
/// the title, the target and up to five rewards, and Refresh keeps the claim button and
/// CanGetReward in line with progress.
/// </summary>
[XLua.Hotfix]
[XLua.LuaCallCSharp]
public class PayActivityComponent
{
    private CPanel m_panel;
    private CSprite m_spDay;
    private CLabel m_lbTargetCount;
    private CLabel m_lbTitle;
    private CLabel m_lbTitle1;
    private CLabel m_lbTitle2;
    private CLabel m_lbReward;
    private CButton m_BtnGet;
    private uint m_ID;
    private CTempActivityBaseLoader m_loader;
    private Protocol.ActivityData m_Data;
    /// <summary>
    /// Set by Refresh: true only while the target is met and, except for condition 7, the reward
    /// has not been claimed.
    /// </summary>
    public bool CanGetReward = false;
    private GameObject m_rewardTipObj;
    private CSprite m_icon;
    private CLabel m_name;
    private CLabel m_des;
    private CLabel m_level;
    private CSprite[] m_spIcon = new CSprite[5];
    private CLabel[] m_lbNum = new CLabel[5];
    private GameObject[] m_RewardObjs = new GameObject[5];
    private CSprite[] m_spFrame = new CSprite[5];

    public PayActivityComponent(CDynamicComponent dynamic, uint id, int index)
    {
        m_ID = id;
        m_loader = CStaticDownload<CTempActivityBaseLoader>.GetInst().GetStaticInfo(m_ID);
        m_Data = HuodongManager.GetInst().GetActivePayActivityByID(m_ID);
        // Each index places its row 135 below the previous one, so row 2 sits at y -270; the index
        // is also appended to the object's name.
        m_panel = dynamic.AddItem("component_payactivity", true);
        m_panel.ElementObj.name = "component_payactivity" + index;
        m_panel.ElementObj.transform.localPosition = new Vector3(0, -index * 135);
        m_BtnGet = m_panel.GetElementBase("(Button)get") as CButton;
        m_BtnGet.SetClickDelegate(GetSevenRewards);
        m_spDay = m_panel.GetElementBase("(Sprite)day") as CSprite;
        m_lbReward = m_panel.GetElementBase("(Label)count") as CLabel;
        m_lbTitle = m_panel.GetElementBase("(Label)title") as CLabel;
        m_lbTitle1 = m_panel.GetElementBase("(Label)title1") as CLabel;
        m_lbTitle2 = m_panel.GetElementBase("(Label)title2") as CLabel;
        m_lbTargetCount = m_panel.GetElementBase("(Label)targetcount") as CLabel;
        m_lbTitle1.SetActive(false);
        m_lbTitle2.SetActive(false);
        m_lbTargetCount.SetActive(false);
        m_spDay.SetActive(true);
        m_lbReward.SetActive(true);
        for (int i = 0; i < 5; i++)
        {
            m_spIcon[i] = m_panel.GetElementBase("(Sprite)icon" + (i + 1)) as CSprite;
            m_lbNum[i] = m_panel.GetElementBase("(Label)num" + (i + 1)) as CLabel;
            // The parent of each icon is the whole reward slot, which is what gets shown or
            // hidden.
            m_RewardObjs[i] = m_spIcon[i].ElementObj.transform.parent.gameObject;
        }
        // The first condition value is the condition type and picks the title. Type 7 swaps the
        // day sprite and target label for the second title, 1004 hides only the day sprite, and
        // unlisted types keep the template text.
        uint type = m_loader.ActivityBaseCondition()[0];
        switch (type)
        {
            case 4:
                m_lbTitle.Text = CGUITextLoader.GetTextS(9970035);
                break;
            case 5:
                m_lbTitle.Text = CGUITextLoader.GetTextS(9970036);
                break;
            case 6:
                m_lbTitle.Text = CGUITextLoader.GetTextS(9970037);
                break;
            case 7:
                m_lbTitle.Text = CGUITextLoader.GetTextS(9970038);
                m_lbTitle1.Text = CGUITextLoader.GetTextS(9970044);
                m_spDay.SetActive(false);
                m_lbReward.SetActive(false);
                m_lbTitle1.SetActive(true);
                break;
            case 8:
                m_lbTitle.Text = CGUITextLoader.GetTextS(9970039);
                break;
            case 9:
                m_lbTitle.Text = CGUITextLoader.GetTextS(9970040);
                break;
            case 101:
                m_lbTitle.Text = CGUITextLoader.GetTextS(9970041);
                break;
            case 102:
                m_lbTitle.Text = CGUITextLoader.GetTextS(9970042);
                break;
            case 103:
                m_lbTitle.Text = CGUITextLoader.GetTextS(9970043);
                break;
            case 1004:
                m_lbTitle.Text = CGUITextLoader.GetTextS(9970048);
                m_spDay.SetActive(false);
                break;
            default:
                break;
        }
        // The second condition value is the target amount.
        m_lbReward.Text = m_loader.ActivityBaseCondition()[1].ToString();
        // All five slots are hidden first, so slots beyond the reward count stay empty.
        for (int j = 0; j < 5; j++)
        {
            m_RewardObjs[j].SetActive(false);
        }
        for (int j = 0; j < m_loader.ActivityBaseRewards.Count; j++)
        {
            // Each reward holds an item id and an amount; a reward whose item is not in the item
            // table leaves its slot hidden.
            CItemLoader itemLoader = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(m_loader.ActivityBaseRewards[j][0]);
            if (itemLoader == null)
            {
                m_RewardObjs[j].SetActive(false);
            }
            else
            {
                m_spIcon[j].SetSprite(itemLoader.GetIcon());
                m_lbNum[j].Text = m_loader.ActivityBaseRewards[j][1].ToString();
                m_RewardObjs[j].SetActive(true);
            }
        }
        // Refresh sets the button state here, before the row is first shown; the tip set-up below
        // does not depend on it.
        Refresh();
        m_rewardTipObj = m_panel.FindChild("Equipped");
        m_rewardTipObj.GetComponent<UIPanel>().depth = 10000;
        m_rewardTipObj.SetActive(false);
        for (int k = 0; k < 5; k++)
        {
            m_spFrame[k] = m_panel.GetElementBase("(Sprite)reward1frame" + (k + 1).ToString()) as CSprite;
            UIEventListener.Get(m_spFrame[k].ElementObj).onPress = OnRewardPress;
        }
        m_icon = m_panel.GetElementBase("(Sprite)Icon") as CSprite;
        m_name = m_panel.GetElementBase("(Label)Ename") as CLabel;
        m_des = m_panel.GetElementBase("(Label)des") as CLabel;
        m_level = m_panel.GetElementBase("(Label)Level2") as CLabel;
        m_level.SetActive(false);
    }

    void OnRewardPress(GameObject o, bool bPress)
    {
        // The pressed frame's name ends in its slot digit, 1 to 5, which picks the reward. Slot 3
        // puts the tip at (-200, 85), and each further slot moves it 100 to the right.
        int ret = int.Parse(o.name.Substring(o.name.Length - 1, 1));
        SetRewardTip(m_loader.ActivityBaseRewards[ret - 1][0]);
        m_rewardTipObj.transform.localPosition = new Vector3(-400 + 100 * (ret - 1), 85);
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
        CItemLoader itemInfo = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(itemId);
        m_icon.spriteName = itemInfo.GetIcon();
        m_des.Text = CGUITextLoader.GetText(itemInfo.GetDescribeID());
        m_name.Text = itemInfo.GetItemColorName();
    }

    private void GetSevenRewards(CButton btn = null)
    {
        // Sends a claim for this activity's id; the row itself changes only when Refresh runs
        // again.
        HuodongManager.GetInst().onC2RRequestGetReward(m_ID);
    }

    public void Refresh()
    {
        // There are three cases: condition 1004 measures progress by friend count, condition 7 by
        // completion count with no claimed state, and all others by completion count.
        if (m_loader.ActivityBaseCondition()[0] != 7)
        {
            if (m_loader.ActivityBaseCondition()[0] != 1004)
            {
                // The button starts disabled, showing the weidacheng key on sprite anniu04b. An
                // earlier claim (uiGetTimes of 1 or more) switches it to yilingqu on anniu04a and
                // leaves it disabled. Otherwise, a met target enables it with dianjilingqu on
                // anniu04.
                m_BtnGet.SetActive(true);
                m_BtnGet.Enabled = false;
                CanGetReward = false;
                m_BtnGet.MySprite.spriteName = "anniu04b";
                // The button's second child holds the UILocalize label; changing its key needs
                // Localize() before the shown text updates.
                m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "weidacheng";
                m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
                if (m_Data.uiGetTimes >= 1)
                {
                    CanGetReward = false;
                    m_BtnGet.MySprite.spriteName = "anniu04a";
                    m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "yilingqu";
                    m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
                }
                else if (HuodongManager.GetInst().GetCompleteCount(m_loader.ActivityBaseCondition()[0]) >= m_loader.ActivityBaseCondition()[1])
                {
                    CanGetReward = true;
                    m_BtnGet.Enabled = true;
                    m_BtnGet.MySprite.spriteName = "anniu04";
                    m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "dianjilingqu";
                    m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
                }
            }
            else
            {
                // Same three states as above, but the target is compared with the friend count.
                m_BtnGet.SetActive(true);
                m_BtnGet.Enabled = false;
                CanGetReward = false;
                m_BtnGet.MySprite.spriteName = "anniu04b";
                m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "weidacheng";
                m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
                if (m_Data.uiGetTimes >= 1)
                {
                    CanGetReward = false;
                    m_BtnGet.MySprite.spriteName = "anniu04a";
                    m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "yilingqu";
                    m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
                }
                else if (FriendManager.GetInst().GetFriendCount() >= m_loader.ActivityBaseCondition()[1])
                {
                    CanGetReward = true;
                    m_BtnGet.Enabled = true;
                    m_BtnGet.MySprite.spriteName = "anniu04";
                    m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "dianjilingqu";
                    m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
                }
            }
        }
        else
        {
            // Condition 7 has no claimed check. Once the count reaches the target, the button is
            // shown and enabled. Before that, the button is hidden and progress shows as
            // count/target, for example "3/7".
            if (HuodongManager.GetInst().GetCompleteCount(m_loader.ActivityBaseCondition()[0]) >= m_loader.ActivityBaseCondition()[1])
            {
                m_lbTitle2.SetActive(false);
                m_lbTargetCount.SetActive(false);
                m_BtnGet.SetActive(true);
                m_BtnGet.Enabled = false;
                CanGetReward = true;
                m_BtnGet.Enabled = true;
                m_BtnGet.MySprite.spriteName = "anniu04";
                m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().key = "dianjilingqu";
                m_BtnGet.ElementObj.transform.GetChild(1).GetComponent<UILocalize>().Localize();
            }
            else
            {
                m_lbTitle2.SetActive(true);
                m_lbTargetCount.SetActive(true);
                CanGetReward = false;
                m_BtnGet.SetActive(false);
                m_lbTargetCount.Text = HuodongManager.GetInst().GetCompleteCount(m_loader.ActivityBaseCondition()[0]).ToString() + '/' + m_loader.ActivityBaseCondition()[1].ToString();
            }
        }
    }
}
