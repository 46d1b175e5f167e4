/*
 * Fills in and positions the popup shown when a convoy ship is clicked: owner name, level, fight
 * capacity, times plundered, reward labels and protection state. Open(bool) must run before
 * SetConvoyInfo, because it records whether the ship is the player's own, and an own ship hides
 * the plunder button. While a protection end time is still ahead, Update counts it down each frame
 * in the state label. When it ends, the label turns green and shows the unprotected text.
 */
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
class ConvoyPlunderMediator : BaseMediator
{
    CButton m_btnPlunder;
    CLabel m_fightCapacity;
    CLabel m_plunderedCount;
    CLabel m_playerLevel;
    CLabel m_playerName;
    CLabel m_coin;
    CLabel m_exp;
    CLabel m_maCheType;
    CLabel m_curState;

    /// <summary>
    /// Name colours by convoy quality, indexed by MaCheQuality minus 1, so qualities 1 to 5.
    /// </summary>
    Color32[] MacheColors = new Color32[] { new Color32(255, 255, 255, 255), 
                                            new Color32(0, 255, 0, 255), 
                                            new Color32(0, 0, 255, 255), 
                                            new Color32(255, 38, 242, 255), 
                                            new Color32(255, 180, 24, 255) };
    float m_time = 0;
    ulong playerId;
    bool m_bMy;

    /// <summary>
    /// Seconds of protection left when the info was set, or -1 when no countdown runs.
    /// </summary>
    long m_reaminTime = -1;

    protected override void AddEvent()
    {
        base.AddEvent();
        m_btnPlunder = panel.GetElementBase("(Button)plunter") as CButton;
        m_btnPlunder.SetClickDelegate(convoyPlunder);

        m_fightCapacity = panel.GetElementBase("(Label)playerfightcapacity") as CLabel;
        m_plunderedCount = panel.GetElementBase("(Label)plunderedcount") as CLabel;
        m_playerLevel = panel.GetElementBase("(Label)playerlevel") as CLabel;
        m_playerName = panel.GetElementBase("(Label)playername") as CLabel;
        m_coin = panel.GetElementBase("(Label)coin") as CLabel;
        m_exp = panel.GetElementBase("(Label)exp") as CLabel;
        m_maCheType = panel.GetElementBase("(Label)mache") as CLabel;
        m_curState = panel.GetElementBase("(Label)plunderstate") as CLabel;
    }

    public void SetConvoyInfo(Protocol.ConvoyInfo convoyInfo, Vector3 pos)
    {
        panel.LocalPosition = pos;

        playerId = convoyInfo.uiPlayerId;
        m_playerName.Text = Common.SetPlayerName(convoyInfo.strPlayerName);
        m_playerLevel.Text = "Lv." + convoyInfo.uiPlayerLv.ToString();
        m_plunderedCount.Text = convoyInfo.uiplunderedCount.ToString() + "/3";
        m_btnPlunder.SetActive(!m_bMy);

        // Three plunders is the cap: the state turns red, the button hides and no countdown runs,
        // whatever the protection time is.
        if (convoyInfo.uiplunderedCount >= 3)
        {
            m_curState.SetColor(Color.red);
            m_curState.Text = CGUITextLoader.GetText(9999137u);
            m_btnPlunder.SetActive(false);
            m_reaminTime = -1;
        }
        else
        {
            Debug.Log("protect" + convoyInfo.uiProtectTime);
            // A protection time of 0 means the ship has no protection.
            if (convoyInfo.uiProtectTime == 0)
            {
                m_curState.SetColor(Color.green);
                m_curState.Text = CGUITextLoader.GetText(9999138u);
                m_reaminTime = -1;
            }
            else
            {
                // uiProtectTime is an absolute end time, and a result below zero means protection
                // has lapsed. A result of 0 or more starts the countdown, which then writes the
                // time into the state label.
                m_reaminTime = convoyInfo.uiProtectTime - (long)SingletonBehaviour<ClientMain>.GetInst().GetLongTime();
                if (m_reaminTime < 0)
                {
                    m_curState.SetColor(Color.green);
                    m_curState.Text = CGUITextLoader.GetText(9999138u);
                }
                else
                {
                    m_curState.SetColor(new Color(1, 0, 0, 1));
                }
            }
        }

        m_fightCapacity.Text = convoyInfo.uiFightCapacity.ToString();

        // The fight capacity is also stored on ConvoyManager as enemyGS.
        SingletonObject<ConvoyManager>.GetInst().enemyGS = (float)convoyInfo.uiFightCapacity;

        GetPlunderAward(convoyInfo.uiConvoyId);
    }

    public void GetPlunderAward(uint ukey)
    {
        CConvoyLoader info = SingletonObject<CStaticDownload<CConvoyLoader>>.GetInst().GetStaticInfo(ukey);
        m_coin.Text = CGUITextLoader.GetText(9999139u);
        m_exp.Text = CGUITextLoader.GetText(9999140u);
        m_maCheType.SetColor(MacheColors[info.MaCheQuality - 1]);
        m_maCheType.Text = info.MaCheName;
    }

    /// <summary>
    /// Remaining seconds minus elapsed seconds are written as zero-padded "mm:ss"; for example, 75
    /// left with 10 elapsed shows "01:05". At zero, the label switches to the green unprotected
    /// text and the countdown stops.
    /// </summary>
    void SetMyTimeLabel(CLabel timeLabel, uint time)
    {
        long remainTime = m_reaminTime - time;

        string minute = ((int)(remainTime / 60)).ToString();
        string second = ((int)(remainTime % 60)).ToString();

        if (timeLabel != null)
        {
            if (minute.Length == 1)
            {
                minute = "0" + minute;
            }

            if (second.Length == 1)
            {
                second = "0" + second;
            }

            timeLabel.Text = minute + ":" + second;
        }

        if (remainTime <= 0)
        {
            m_curState.SetColor(Color.green);
            m_curState.Text = CGUITextLoader.GetText(9999138u);
            m_reaminTime = -1;
        }
    }


    public void CountDown()
    {
        //计算玩家自己的倒计时
        if (m_reaminTime >= 0)
        {
            // Frame times are summed and cast to whole seconds before being passed on.
            m_time += TimerEx.DeltaTime;
            SetMyTimeLabel(m_curState, (uint)m_time);
        }
    }

    public override void Update()
    {
        base.Update();
        CountDown();
    }

    public void Open(bool bMy)
    {
        base.Open();

        m_bMy = bMy;

        m_btnPlunder.SetActive(!bMy);
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
        m_time = 0;
    }

    /// <summary>
    /// Plunders the shown player as the reiki type when CaijiMediator is open, and as the supplies
    /// type otherwise.
    /// </summary>
    public void convoyPlunder(CButton source = null)
    {
        if (SingletonObject<CaijiMediator>.GetInst().IsOpen)
        {
            SingletonObject<ConvoyManager>.GetInst().Plunder(playerId, Protocol.EnumConvoyType.EnumConvoyType_reiki);
        }
        else
        {
            SingletonObject<ConvoyManager>.GetInst().Plunder(playerId, Protocol.EnumConvoyType.EnumConvoyType_supplies);
        }
    }
}
