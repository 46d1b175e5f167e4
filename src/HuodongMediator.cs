/*
 * Drives the activity screen. Open builds one HuodongComponent page per distinct target activity
 * among the active records, and the centering scroll view calls onDragFinish to pick the page
 * under the view. The difficulty buttons set btnIndex and call Refresh, which fills up to five
 * reward slots and shows the enter button, the claim button or the finished mark depending on
 * claim state and progress. Reward claims go through HuodongManager, whose success reply calls
 * GetRewardComplete. huodongDynamic is assigned in AddEvent and is used by Open and Close.
 */
using System;
using System.Collections.Generic;
using System.Resources;

using UnityEngine;
using Protocol;


[XLua.LuaCallCSharp]
[XLua.Hotfix]
public class HuodongMediator : BaseMediator
{
    /// <summary>
    /// Page order matches page position, so the scroll-derived index is used to index this list
    /// directly.
    /// </summary>
    List<HuodongComponent> huodongList = new List<HuodongComponent>();

    private CButton close;
    private CButton lingqu;
    private CButton enter;
    private CSprite m_finish;

    private CDynamicComponent huodongDynamic;
    private HuodongComponent m_CurrnetHuodong;

    private CButton esay;
    private CButton normal;
    private CButton hard;
    private CButton nightmare;
    GameObject[] rewardObj = new GameObject[5];
    CSprite[] rewardIcons = new CSprite[5];
    CLabel[] rewardCounts = new CLabel[5];

    private UICenterOnChild m_ScrollView;
    private Transform m_ScrollViewTrans;
    /// <summary>
    /// Selected difficulty, 0 to 3, passed to every page accessor.
    /// </summary>
    private int btnIndex = 0;

    CSprite[] btnframes = new CSprite[4];

    /// <summary>
    /// Item tip popup shown while a reward frame is held down.
    /// </summary>
    private GameObject m_rewardTipObj = null;
    private CSprite[] m_spFrame = new CSprite[5];
    private CSprite m_icon;
    private CLabel m_name, m_des;
    private CLabel m_level;

    public HuodongMediator()
    { }

    public override void Open()
    {
        base.Open();
        SingletonObject<ImageEffectManager>.GetInst().CreateUI1Effect();
        huodongList.Clear();
        huodongDynamic.ClearItem();
        // Several records can share one target, one per difficulty, so target ids are deduplicated
        // to one page each in first-seen order.
        List<ActivityData> ad = SingletonObject<HuodongManager>.GetInst().GetActiveActivities();
        List<uint> baseList = new List<uint>();
        for (int i = 0; i < ad.Count; i++)
        {
            CActivityBaseLoader baseLoader = SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(ad[i].uiId);
            if (!baseList.Contains(baseLoader.ActivityBaseTargetID))
            {
                baseList.Add(baseLoader.ActivityBaseTargetID);
            }   
        }

        for (int i = 0; i < baseList.Count; i++)
        {
            HuodongComponent component = new HuodongComponent(huodongDynamic, baseList[i], i);
            huodongList.Add(component);
        }

        // Selects the page at the current scroll position and a default difficulty.
        onDragFinish();
    }

    protected override void AddEvent()
    {
        base.AddEvent();

        close = this.panel.GetElementBase("(Button)fanhui") as CButton;
        close.SetClickDelegate(this.Close);

        lingqu = panel.GetElementBase("(Button)getreward") as CButton;
        lingqu.SetClickDelegate(GetReward);

        enter = panel.GetElementBase("(Button)enter") as CButton;
        enter.SetClickDelegate(Enter);

        m_finish = panel.GetElementBase("(Sprite)finish") as CSprite;

        huodongDynamic = panel.GetElementBase("(DynamicComponent)activitygrid") as CDynamicComponent;

        esay = panel.GetElementBase("(Button)componet_huodongjiandan") as CButton;
        esay.SetClickDelegate(EsayClick);

        normal = panel.GetElementBase("(Button)componet_huodongputong") as CButton;
        normal.SetClickDelegate(NormalClick);

        hard = panel.GetElementBase("(Button)componet_huodongkunnan") as CButton;
        hard.SetClickDelegate(HardClick);

        nightmare = panel.GetElementBase("(Button)componet_huodongemeng") as CButton;
        nightmare.SetClickDelegate(NightmareClick);

        // onDragFinish reads the scroll offset from this parent transform.
        m_ScrollViewTrans = huodongDynamic.ElementObj.transform.parent;
        m_ScrollView = huodongDynamic.ElementObj.transform.GetComponent<UICenterOnChild>();
        // Called when the view finishes centering on a page.
        m_ScrollView.onFinished = onDragFinish;

        for (int i = 0; i < 4; i++)
        {
            btnframes[i] = panel.GetElementBase("(Sprite)huodonggridlevelframe"+(i+1)) as CSprite;
            btnframes[i].SetActive(false);
        }

        for (int i = 0; i < 5; i++)
        {
            rewardIcons[i] = panel.GetElementBase("(Sprite)reward1icon"+(i+1)) as CSprite;
            rewardCounts[i] = panel.GetElementBase("(Label)reward1count" + (i + 1)) as CLabel;

            rewardObj[i] = rewardIcons[i].ElementObj.transform.parent.gameObject;

            // Slots are placed 100 units apart; OnRewardPress uses the same spacing to place the
            // tip.
            rewardObj[i].transform.localPosition = new Vector3(100 * i, 0, 0);
            rewardObj[i].SetActive(false);
        }

        m_rewardTipObj = panel.FindChild("center/Equipped");
        // The high depth draws the tip above the rest of the screen.
        m_rewardTipObj.GetComponent<UIPanel>().depth = 10000;
        m_rewardTipObj.SetActive(false);

        for (int i = 0; i < 5; i++)
        {
            m_spFrame[i] = panel.GetElementBase("(Sprite)reward1frame" + (i + 1).ToString()) as CSprite;
            UIEventListener.Get(m_spFrame[i].ElementObj).onPress = OnRewardPress;
        }
        m_icon = panel.GetElementBase("(Sprite)Icon") as CSprite;
        m_name = panel.GetElementBase("(Label)Ename") as CLabel;
        m_des = panel.GetElementBase("(Label)des") as CLabel;
        m_level = panel.GetElementBase("(Label)Level2") as CLabel;

        m_level.SetActive(false);
    }

    private void OnRewardPress(GameObject o, bool bPress)
    {
        // Frame names end in a digit from 1 to 5. Example: reward1frame3 gives slot 3, reward
        // index 2 and tip x = -253 + 200 = -53.
        int index = int.Parse(o.name.Substring(o.name.Length - 1, 1));
        List<List<uint>> rewards = m_CurrnetHuodong.GetRewardList(btnIndex);
        this.SetRewardTip(rewards[index - 1][0]);

        m_rewardTipObj.transform.localPosition = new Vector3(-253 + 100 * (index - 1), -39);

        // Shown while pressed and hidden on release.
        m_rewardTipObj.SetActive(bPress);
    }

    private void SetRewardTip(uint itemId)
    {
        CItemLoader loader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(itemId);

        this.m_icon.spriteName = loader.GetIcon();
        this.m_des.Text = CGUITextLoader.GetText(loader.GetDescribeID());
        this.m_name.Text = loader.GetItemColorName();
    }

    void onDragFinish()
    {
        // The page comes from the scroll offset plus a 20-unit tolerance, divided by the 714 page
        // width. An offset of -1420 gives (1420 + 20) / 714 = 2.
        int index = (int)((Mathf.Abs(m_ScrollViewTrans.localPosition.x) + 20) / 714);
        Debug.Log(index);
        if (huodongList.Count == 0)
        {
            return;
        }
        m_CurrnetHuodong = huodongList[index];

        // A difficulty button is enabled only when the page has a record for that level.
        if (m_CurrnetHuodong.EasyData != null)
        {
            esay.Enabled = true;
        }
        else
        {
            esay.Enabled = false;
        }

        if (m_CurrnetHuodong.NormalData != null)
        {
            normal.Enabled = true;
        }
        else
        {
            normal.Enabled = false;
        }

        if (m_CurrnetHuodong.HardData != null)
        {
            hard.Enabled = true;
        }
        else
        {
            hard.Enabled = false;
        }

        if (m_CurrnetHuodong.NightmareData != null)
        {
            nightmare.Enabled = true;
        }
        else
        {
            nightmare.Enabled = false;
        }
        // Selects the lowest available difficulty, and falls to Nightmare when Easy, Normal and
        // Hard are all missing.
        if (m_CurrnetHuodong.EasyData != null)
        {
            EsayClick();
        }
        else if (m_CurrnetHuodong.NormalData != null)
        {
            NormalClick();
        }
        else if (m_CurrnetHuodong.HardData != null)
        {
            HardClick();
        }
        else
        {
            NightmareClick();
        }
    }

    private void Enter(CButton source = null)
    {
        SingletonObject<ImageEffectManager>.GetInst().ReleaseUI1Effect();

        switch (m_CurrnetHuodong.GetActivityType(btnIndex))
        {
            case 0:
                break;
            case 1:
                // Chat and the home screen are closed before switching to the world map state.
                SingletonObject<ChattingMediator>.GetInst().CloseWindow();
                SingletonObject<HomeMainMediator>.GetInst().Close();
                SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.WorldMap2D);
                break;
            case 2:
                // The home scene is released before entering the battle with the difficulty's map
                // id.
                SingletonObject<HomeScene>.GetInst().Release();
                SingletonObject<CPlayer>.GetInst().OperBattle(EnumBattleOper.EnumBattleOper_Enter, 0, m_CurrnetHuodong.GetBattleID(btnIndex), 1, null, 0);
                break;
        }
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

    /// <summary>
    /// Leaves only the selected frame visible, then refreshes for the new btnIndex.
    /// </summary>
    private void SetBtnFrame(int index)
    {
        for (int i = 0; i < 4; i++)
        {
            btnframes[i].SetActive(false);
        }
        btnframes[index].SetActive(true);

        Refresh();
    }

    private void GetReward(CButton source = null)
    {
        SingletonObject<HuodongManager>.GetInst().onC2RRequestGetReward(m_CurrnetHuodong.GetRewardsID(btnIndex));
    }

    public void Refresh()
    {
        // All slots are hidden first so a shorter list leaves no stale slots; each reward is read
        // as [item id, count].
        List<List<uint>> rewards = m_CurrnetHuodong.GetRewardList(btnIndex);
        if (rewards != null)
        {
            foreach (GameObject go in rewardObj)
            {
                go.SetActive(false);
            }
            for (int i = 0; i < rewards.Count; i++)
            {
                rewardObj[i].SetActive(true);
                //设置奖励
                CItemLoader itemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(rewards[i][0]);
                rewardIcons[i].SetSprite(itemLoader.GetIcon(), false);
                rewardCounts[i].Text = rewards[i][1].ToString();
            }
        }
        
        // The finished mark shows once the claim limit is reached; otherwise the buttons depend on
        // the type and progress.
        if (m_CurrnetHuodong.GetCanGetReward(btnIndex))
        {
            m_finish.SetActive(false);
            // Type 0 has no action, so neither button is shown.
            if (m_CurrnetHuodong.GetActivityType(btnIndex) == 0)
            {
                enter.SetActive(false);
                lingqu.SetActive(false);
            }
            else
            {
                // Claim is offered once completed reaches required; below that, enter is offered
                // to keep progressing.
                if (m_CurrnetHuodong.GetCurrentCompleteCount(btnIndex) >= m_CurrnetHuodong.GetConditionCount(btnIndex))
                {
                    enter.SetActive(false);
                    lingqu.SetActive(true);
                }
                else
                {
                    enter.SetActive(true);
                    lingqu.SetActive(false);
                }
            }
        }
        else
        {
            enter.SetActive(false);
            lingqu.SetActive(false);
            m_finish.SetActive(true);
        }

        // Updates the page's own labels for the selected difficulty.
        m_CurrnetHuodong.Refresh(btnIndex);
    }

    /// <summary>
    /// Called by HuodongManager after a successful claim.
    /// </summary>
    public void GetRewardComplete()
    {
        Refresh();
    }

    /// <summary>
    /// Pages are cleared so the next Open rebuilds them from fresh data.
    /// </summary>
    public override void Close(CButton source = null)
    {
        base.Close(source);
        SingletonObject<ImageEffectManager>.GetInst().ReleaseUI1Effect();
        huodongList.Clear();
        huodongDynamic.ClearItem();
    }
}
