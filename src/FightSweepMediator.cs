/*
 * Drives a sweep panel for one PVE battle: getBattleID loads the battle's static data and cost,
 * and Open counts the player's items with one fixed id into saodangjuan and shows the remaining
 * attempts. The one- and ten-sweep buttons check that count, vigor and the attempt limit, then
 * send a sweep request through NetworkClient. SweepDataRefresh turns a list of CBattleData into
 * gold and exp totals plus a grid of drop icons, building one SweepDropItemCompenent per drop, and
 * then refreshes the counts. getBattleID must run before Open, because the refresh reads the scene
 * loader it sets.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocol;
using XLua;
using Network;
using BattleResultItem = BattleResultMediator.BattleResultItem;

[Hotfix]
[LuaCallCSharp]
public class FightSweepMediator : BaseMediator
{
    /// <summary>
    /// Emptied on both Open and Close.
    /// </summary>
    private Dictionary<int, int> monsterDic = new Dictionary<int, int>();
    private List<List<int>> monsterlist = new List<List<int>>();
    private List<uint> itemlist = new List<uint>();
    /// <summary>
    /// Battle id passed to getBattleID; sent in the request and used to look up attempts already
    /// used.
    /// </summary>
    uint battlePveMapID = 0;
    BattlePVEType pveType = BattlePVEType.Normal_Battle;
    /// <summary>
    /// Set to 1 or 10 by the sweep buttons just before RequestSweep copies it into the request.
    /// </summary>
    ushort sweepType = 0;
    CBattleDataVec dataVec = new CBattleDataVec();

    CLabel expendValue;
    CLabel countValue;
    CLabel coinValue;
    CLabel expValue;
    CButton buttonSweepOne;
    CButton buttonSweepTen;
    CButton buttonClose;
    // 剩余次数
    CLabel labelLeftTimes;
    CSprite spriteSlider;

    /// <summary>
    /// Result area, hidden on Open and shown once a sweep is requested.
    /// </summary>
    GameObject theTwobject;
    public CDynamicComponent dropEquepComponent;
    private List<BattleResultItem> awardItem = new List<BattleResultItem>();
    /// <summary>
    /// Total count of the matching item found by freshDate; the sweep buttons compare it against 1
    /// and 10.
    /// </summary>
    private int saodangjuan;
    private CSceneLoader m_SceneLoader;
    /// <summary>
    /// Cost of a single sweep, taken from the scene loader in getBattleID.
    /// </summary>
    private uint usePower;

    protected override void AddEvent()
    {
        base.AddEvent();
        // Each lookup uses "as", so a missing element or a wrong type leaves the field null and
        // fails later when it is used.
        expendValue = panel.GetElementBase("(Label)value_sweep") as CLabel;
        countValue = panel.GetElementBase("(Label)value_saodangtitle") as CLabel;
        coinValue = panel.GetElementBase("(Label)gold_value") as CLabel;
        expValue = panel.GetElementBase("(Label)exp_value") as CLabel;

        buttonSweepOne = panel.GetElementBase("(Button)sweepOne") as CButton;
        buttonSweepOne.SetClickDelegate(onClickBtOne);
        buttonSweepTen = panel.GetElementBase("(Button)sweepTen") as CButton;
        buttonSweepTen.SetClickDelegate(onClickBtTen);
        buttonClose = panel.GetElementBase("(Button)closeBT") as CButton;
        buttonClose.SetClickDelegate(onClickClose);

        labelLeftTimes = panel.GetElementBase("(Label)value_cishu2") as CLabel;
        spriteSlider = panel.GetElementBase("(Sprite)slider") as CSprite;

        theTwobject = panel.FindChild("center/two");
        dropEquepComponent = panel.GetElementBase("(DynamicComponent)equepdroplist") as CDynamicComponent;
    }

    public override void Open()
    {
        base.Open();

        // Needs m_SceneLoader, so getBattleID must already have been called for this battle.
        initData();
        buttonSweepOne.SetActive(true);
        buttonSweepTen.SetActive(true);
        theTwobject.SetActive(false);
        monsterDic.Clear();
    }


    public override void Close(CButton source = null)
    {
        base.Close(source);
        monsterDic.Clear();
        itemlist.Clear();
        // Removes the drop icons so the next opening starts with an empty grid.
        dropEquepComponent.ClearItem();
    }

    void onClickClose(CButton cbutton)
    {
        // The handler goes on only when a real button raised the click.
        if (cbutton == null)
        {
            return;
        }
        Debug.Log("ooooo");

        // Shows the previous panel and refreshes its battle info before this panel closes itself.
        BattlePrewarChoseMediator mediator = 
			SingletonObject<BattlePrewarChoseMediator>.GetInst();
        mediator.Show(true);
        mediator.SetBattlePveInfo();

        Close(cbutton);
    }

    void initData()
    {
        freshDate();
    }

    void freshDate()
    {
        // Sums the counts of every stack with the matching id, because the item may be spread over
        // several stacks.
        List<PackItemInfo> jinglihuishouList = SingletonObject<ItemManager>.GetInst().GetNormalItemList();
        int summ = 0;
        if (jinglihuishouList != null)
        {
            for (int i = 0, max = jinglihuishouList.Count; i < max; i++)
            {
                if (jinglihuishouList[i].uiItemId == 41900107)
                {
                    summ = summ + (int)jinglihuishouList[i].uiItemNum;
                }
            }
        }
        saodangjuan = summ;
        expendValue.Text = "1(" + saodangjuan + ")";
        // A limit of zero means there is no cap, so no count is shown.
        if (m_SceneLoader.GetTimesLimit() == 0)
        {
            labelLeftTimes.Text = "∞";
        }
        else
        {
            // Shows remaining over total; for example a limit of 5 and 2 already used gives "3/5".
            labelLeftTimes.Text = (m_SceneLoader.GetTimesLimit()
                - SingletonObject<CPlayer>.GetInst().GetCurBattleLeftTime(battlePveMapID))
                + "/"
                + m_SceneLoader.GetTimesLimit();
        }
    }

    //设置副本ID及其类型
    public void getBattleID(uint battleId, BattlePVEType battleType)
    {
        // Caches the static battle data that the cost, the limit checks and freshDate read.
        m_SceneLoader = SingletonObject<CStaticDownload<CSceneLoader>>
            .GetInst().GetStaticInfo(battleId);
        usePower = m_SceneLoader.GetCostValue();

        battlePveMapID = battleId;
        pveType = battleType;
        Debug.Log(battlePveMapID + "   " + pveType);
    }

    void onClickBtOne(CButton button)
    {
        if (button == null)
        {
            return;
        }

        // With no items left the sweep is still allowed when GetNeedSweepQuan returns false.
        if (saodangjuan <= 0)
        {
            if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().GetNeedSweepQuan())
            {
                Debug.Log("----------------------------扫荡卷不足----------------------------");
                string notenough = CGUITextLoader.GetText(9945005);
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(notenough, Color.red);
                return;
            }
        }

        stPlayerInfo playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        // Too little vigor opens the add-power flow on the level mediator instead of sweeping.
        if (usePower > playerInfo.uiCurVigor)
        {
            BattlePVELevelMediator battlePveMediator = SingletonObject<BattlePVELevelMediator>.GetInst();
            battlePveMediator.AddPower();
            return;
        }

        if (m_SceneLoader.GetTimesLimit() > 0)
        {
            // At least one attempt must remain; for example with limit 5 and 5 used, 5 - 5 = 0 <
            // 1, so a tip is shown and nothing is sent.
            if (m_SceneLoader.GetTimesLimit() - 
                SingletonObject<CPlayer>.GetInst().GetCurBattleLeftTime(battlePveMapID) < 1)
            {
                SingletonObject<HUDTextMediator>.GetInst()
                    .ShowTextTip(CGUITextLoader.GetText(9999333), Color.red);
                return;
            }
        }

        theTwobject.SetActive(true);
        countValue.Text = CGUITextLoader.GetText(9999141);
        sweepType = 1;
        dropEquepComponent.ClearItem();
        RequestSweep();

    }

    void onClickBtTen(CButton button)
    {
        if (button == null)
        {
            return;
        }

        // Ten sweeps need at least 10 of the items unless GetNeedSweepQuan returns false.
        if (saodangjuan < 10)
        {
            if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().GetNeedSweepQuan())
            {
                Debug.Log("----------------------------扫荡卷不足----------------------------");
                string notenough = CGUITextLoader.GetText(9945005);
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(notenough, Color.red);
                return;
            }
        }

        stPlayerInfo playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        // Ten sweeps cost ten times the single cost; for example usePower 6 against vigor 50 gives
        // 60 > 50, so the add-power flow opens.
        if (usePower * 10 > playerInfo.uiCurVigor)
        {
            BattlePVELevelMediator battlePveMediator = SingletonObject<BattlePVELevelMediator>.GetInst();
            battlePveMediator.AddPower();
            return;
        }

        if (m_SceneLoader.GetTimesLimit() > 0)
        {
            // All ten attempts must remain; for example limit 10 with 1 used leaves 9 < 10, so the
            // request is refused.
            if (m_SceneLoader.GetTimesLimit() -
                SingletonObject<CPlayer>.GetInst().GetCurBattleLeftTime(battlePveMapID) < 10)
            {
                SingletonObject<HUDTextMediator>.GetInst()
                    .ShowTextTip(CGUITextLoader.GetText(9999333), Color.red);
                return;
            }
        }

        theTwobject.SetActive(true);
        countValue.Text = CGUITextLoader.GetText(9999142);
        sweepType = 10;

        // Old icons are cleared before the request so results from earlier sweeps do not mix with
        // the new ones.
        dropEquepComponent.ClearItem();
        RequestSweep();
    }

    void RequestSweep()
    {
        // Packs the battle id, its type, the sweep count and dataVec into the request message.
        C2GRequestWideBattle sweepInfo = new C2GRequestWideBattle();
        sweepInfo.uiBattleID = battlePveMapID;
        sweepInfo.uiBattleType = (uint)pveType;
        sweepInfo.uiWideType = sweepType;
        sweepInfo.uiDataVec = dataVec;

        NetworkClient.GetNetworkClient().SendMessage(
            3431,
            3432,
            sweepInfo);
    }

    public void SweepDataRefresh(List<CBattleData> datas)
    {
        // Scrolls the drop list back to its start before new icons are added.
        dropEquepComponent.ElementObj.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        awardItem.Clear();
        Dictionary<uint, uint> getEquep = new Dictionary<uint, uint>();
        List<CBattleData> getItem = new List<CBattleData>();
        uint gold = 0;
        uint exp = 0;
        // Two fixed ids add their uiValue1 into the gold and exp totals; every other entry is
        // sorted by the first digit of its id.
        foreach (CBattleData battledata in datas)
        {
            if (battledata.uiValue == 41900101)
            {
                gold += battledata.uiValue1;
            }
            else if (battledata.uiValue == 41900104)
            {
                exp += battledata.uiValue1;
            }
            else if ((battledata.uiValue != 41900104) && (battledata.uiValue != 41900101))
            {
                // Entries whose id starts with '3' are kept one per entry and never merged, so
                // each later shows a count of 1.
                if (battledata.uiValue.ToString()[0] == '3')
                {
                    getItem.Add(battledata);
                }
                else if (getEquep.ContainsKey((uint)battledata.uiValue))
                {
                    // Any other id is merged, summing uiValue1, so repeated drops of the same id
                    // give a single icon.
                    getEquep[(uint)battledata.uiValue] = getEquep[(uint)battledata.uiValue] + battledata.uiValue1;
                }
                else
                {
                    getEquep.Add((uint)battledata.uiValue, battledata.uiValue1);
                }
            }
        }
        coinValue.Text = gold.ToString();
        expValue.Text = exp.ToString();

        // Grid index shared by both loops, so the merged items continue after the '3' entries.
        int num = 0;
        foreach (CBattleData equip in getItem)
        {
            BattleResultItem temp = new BattleResultItem();
            temp.id = (uint)equip.uiValue;
            temp.number = 1;
            awardItem.Add(temp);

            SweepDropItemCompenent temp1 = new SweepDropItemCompenent(this, temp, num);
            num++;
        }
        foreach (var Info in getEquep)
        {
            string tempstring = Info.Key.ToString();
            // Only merged ids starting with '4' get an icon; any other merged id is left out of
            // the grid and out of awardItem.
            if (tempstring[0] == '4')
            {
                BattleResultItem temp = new BattleResultItem();
                temp.id = Info.Key;
                temp.number = Info.Value;
                awardItem.Add(temp);

                SweepDropItemCompenent temp1 = new SweepDropItemCompenent(this, temp, num);
                num++;
            }
        }

        // Recounts the held items and the remaining attempts after the results are shown.
        freshDate();
    }
}

/// <summary>
/// Builds one drop icon inside the mediator's drop list: the constructor adds a panel, fills in its
/// quality, icon and count, and places it in the grid by its index.
/// </summary>
[Hotfix]
[LuaCallCSharp]
public class SweepDropItemCompenent
{
    private FightSweepMediator sweepMediator;
    private uint equipId;
    private uint equipNum;

    private CSprite spriteEquepIcon01;
    private CLabel labelNum01;

    private CSprite m_spSelect;
    private CSprite m_spUp;
    private CSprite m_spQuality;

    public SweepDropItemCompenent(FightSweepMediator mediator, BattleResultItem BattleDatalist, int index)
    {
        sweepMediator = mediator;

        // The panel is added before any check, so an id that fails below still leaves an entry in
        // the list.
        CPanel panel = sweepMediator.dropEquepComponent.AddItem("component_ronglian", true);
        panel.LocalScale = new Vector3(1.2f, 1.2f, 1.2f);
        spriteEquepIcon01 = panel.GetElementBase("(Sprite)icon1") as CSprite;
        labelNum01 = panel.GetElementBase("(Label)num1") as CLabel;

        m_spSelect = panel.GetElementBase("(Sprite)select") as CSprite;
        m_spSelect.SetActive(false);

        m_spUp = panel.GetElementBase("(Sprite)attrup") as CSprite;
        m_spUp.SetActive(false);
        m_spQuality = panel.GetElementBase("(Sprite)quality") as CSprite;

        equipId = BattleDatalist.id;
        equipNum = BattleDatalist.number;

        Debug.Log(equipId + " : " + equipNum);

        CItemBaseLoader item = null;
        string tempstring = equipId.ToString();
        // The first digit of the id picks the static table: '3' reads the parts loader and '4'
        // reads the item loader.
        if (tempstring[0] == '3')
        {
            item = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(equipId);
        }
        else if (tempstring[0] == '4')
        {
            item = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(equipId);
        }
        else
        {
            // Any other first digit returns before the icon, count and position are set, so the
            // added panel keeps its default place.
            MyLog.LogError("Error : have no this battle result item id:" + tempstring[0]);
            return;
        }

        if (item == null)
        {
            MyLog.LogError("Error : have no this item by id " + equipId);
            return;
        }

        // Quality starts at 1, so quality 1 uses the first entry of EQUIP_QULITY_ICON.
        m_spQuality.SetSprite(DEFINE.EQUIP_QULITY_ICON[item.GetQuality() - 1], false);
        spriteEquepIcon01.SetSprite(item.GetIcon(), false);
        labelNum01.Text = equipNum.ToString();

        // Five icons per row, 120 apart across and 130 down; for example index 7 sits at x 240, y
        // -130.
        panel.LocalPosition = new Vector3((index % 5) * 120, (index / 5) * -130, 0);
    }
}
