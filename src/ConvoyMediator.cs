/*
 * Drives the main convoy screen: it binds its buttons, shows the player's own convoy countdown as
 * digit sprites next to a tweened progress bar, limits player-list refreshes with a 10-second
 * cooldown, and lets the player click ships in the 3D scene. Update runs every frame, advancing
 * both countdowns through CountDown and raycasting left clicks to select a ship. The selected ship
 * is stored in ConvoyManager.m_curShipObj, which SetShipShader highlights or restores and clears,
 * and which ConvoyPlunderMediator's popup describes. An m_MyRemainTime of -1 means no own convoy
 * is running, and Convoy refuses to start another while it is 0 or more.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
class ConvoyMediator : BaseMediator
{
    CButton m_btnConvoyStart;
    CButton m_btnClose;
    CButton m_showConvoyInfo;
    CButton m_btnRefreshPlayer;
    CSprite m_startPoint;
    /// <summary>
    /// Seconds summed from frame times since SetMyRemainTime started the countdown; CountDown
    /// truncates it to whole seconds.
    /// </summary>
    float m_Time = 0.0f;
    CLabel m_labConvoyNum;
    CLabel m_labPlunderNum;
    CLabel m_labRefreshCD;

    ConvoyManager m_convoyManager;

    /// <summary>
    /// Five digit sprites, all shown and hidden together; SetTimeProgress renames only the first
    /// four.
    /// </summary>
    CSprite[] m_SpTime = new CSprite[5];

    GameObject m_progress;

    /// <summary>
    /// Remaining seconds of the own convoy at the moment the countdown began, or -1 when none is
    /// running; CountDown ticks only while it is 0 or more.
    /// </summary>
    int m_MyRemainTime = -1;

    /// <summary>
    /// Key of the last clicked ship of another player, parsed from its object name in Update.
    /// </summary>
    int m_CurrentID = 0;

    /// <summary>
    /// Created once with the mediator, so the cooldown carries over when the panel is closed and
    /// reopened.
    /// </summary>
    Timer m_refreshCDTimer = new Timer();

    protected override void AddEvent()
    {
        m_btnConvoyStart = panel.GetElementBase("(Button)convoy") as CButton;
        m_btnConvoyStart.SetClickDelegate(Convoy);

        m_btnClose = panel.GetElementBase("(Button)husongclose") as CButton;
        m_btnClose.SetClickDelegate(CloseClick);

        m_showConvoyInfo = panel.GetElementBase("(Button)showconvoyinfo") as CButton;
        m_showConvoyInfo.SetClickDelegate(ShowConvoyInfoButtonClick);

        m_startPoint = panel.GetElementBase("(Sprite)convoystartpoint") as CSprite;

        for (int i = 0; i < 5; i++)
        {
            m_SpTime[i] = panel.GetElementBase("(Sprite)time" + (i + 1).ToString()) as CSprite;
        }

        m_labConvoyNum = panel.GetElementBase("(Label)convoynum") as CLabel;
        m_labPlunderNum = panel.GetElementBase("(Label)plundernum") as CLabel;

        m_labRefreshCD = panel.GetElementBase("(Label)refreshcdtime") as CLabel;
        m_labRefreshCD.SetActive(false);

        // The start point sprite's parent serves as the progress bar: ResetShipPosition reads its
        // UISlider and SetMyRemainTime tweens it.
        m_progress = m_startPoint.ElementObj.transform.parent.gameObject;

        m_btnRefreshPlayer = panel.GetElementBase("(Button)refreshplayer") as CButton;
        m_btnRefreshPlayer.SetClickDelegate(RefreshPlayer);

        m_convoyManager = SingletonObject<ConvoyManager>.GetInst();
    }

    /// <summary>
    /// Starts the own-convoy countdown from an absolute end time and the convoy's total length in
    /// seconds, and animates the progress bar over the seconds that are left.
    /// </summary>
    public void SetMyRemainTime(uint endTime, int totaltime)
    {
        // An end time that has already passed leaves the countdown off and the progress bar
        // untouched.
        if (endTime < SingletonBehaviour<ClientMain>.GetInst().GetLongTime())
        {
            m_MyRemainTime = -1;
            Debug.LogError("endtime");
            return;
        }

        m_MyRemainTime = (int)(endTime - SingletonBehaviour<ClientMain>.GetInst().GetLongTime());

        SetTimeProgressActive(true);

        Debug.Log("remain time:" + m_MyRemainTime);

        // Restarts the elapsed-seconds sum so that SetMyTimeLabel counts down from the new
        // remaining time.
        m_Time = 0.0f;

        // A remaining time of 0 is raised to 1, so the tween gets a nonzero last argument and
        // CountDown still runs once to switch the countdown off.
        if (m_MyRemainTime == 0)
        {
            m_MyRemainTime = 1;
        }

        // Fraction already travelled: with 150 seconds left of 600 this gives 1 - 150/600 = 0.75,
        // and the tween receives 0.75, 1 and the 150 seconds.
        float percent = 1 - (float)m_MyRemainTime / (float)totaltime;

        SingletonBehaviour<ClientMain>.GetInst().TweenValueTo(m_progress, percent, 1, (float)m_MyRemainTime);
    }

    public void SetTimeProgressActive(bool bActive)
    {
        for (int i = 0; i < 5; i++)
        {
            m_SpTime[i].SetActive(bActive);
        }
    }

    /// <summary>
    /// Each argument must hold at least two characters. Each character becomes the sprite name of
    /// one digit: the minute digits go to sprites 0 and 1, and the second digits go to sprites 2
    /// and 3.
    /// </summary>
    public void SetTimeProgress(string minute, string second)
    {
        m_SpTime[0].spriteName = minute[0].ToString();
        m_SpTime[1].spriteName = minute[1].ToString();

        m_SpTime[2].spriteName = second[0].ToString();
        m_SpTime[3].spriteName = second[1].ToString();
    }

    /// <summary>
    /// time is whole seconds elapsed. The rest is split into zero-padded minutes and seconds; for
    /// example, 125 seconds left with 5 elapsed gives 120, shown as "02" and "00".
    /// </summary>
    void SetMyTimeLabel(uint time)
    {
        // int minus uint is computed as long, so the difference can go below zero instead of
        // wrapping.
        long remainTime = m_MyRemainTime - time;

        string minute = ((int)(remainTime / 60)).ToString();
        string second = ((int)(remainTime % 60)).ToString();

        if (minute.Length == 1)
        {
            minute = "0" + minute;
        }

        if (second.Length == 1)
        {
            second = "0" + second;
        }

        SetTimeProgress(minute, second);

        // When the rest reaches zero, the countdown is switched off and CountDown stops calling
        // this method.
        if (remainTime <= 0)
        {
            m_MyRemainTime = -1;
        }
    }

    /// <summary>
    /// Requests new supplies-type convoy data, then closes the ship popup and removes the highlight
    /// from the selected ship.
    /// </summary>
    void RefreshPlayer(CButton source)
    {
        m_convoyManager.getConvoyInfo(Protocol.EnumConvoyType.EnumConvoyType_supplies, true);
        SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
        SetShipShader(false);
    }

    /// <summary>
    /// Starts the 10-second refresh cooldown; CountDown enables the button again and hides the
    /// label when the timer expires.
    /// </summary>
    public void SetRefreshPlayerCd()
    {
        m_refreshCDTimer.SetTimer(10);
        m_labRefreshCD.SetActive(true);
        m_btnRefreshPlayer.Enabled = false;
    }

    public void CountDown()
    {
        //计算玩家自己的倒计时
        if (m_MyRemainTime >= 0)
        {
            // Frame times are summed as a float and cast to whole seconds for the label, so the
            // digits change once per second.
            m_Time += TimerEx.DeltaTime;
            SetMyTimeLabel((uint)m_Time);
        }

        //刷新间隔倒计时
        if (m_refreshCDTimer != null)
        {
            if (m_refreshCDTimer.IsExpired())
            {
                m_labRefreshCD.SetActive(false);
                m_btnRefreshPlayer.Enabled = true;
            }
            else
            {
                // The time left is cast to a whole number and followed by "s".
                m_labRefreshCD.Text = ((int)m_refreshCDTimer.GetLeftTime()).ToString() + "s";
            }
        }
    }

    void ShowConvoyInfoButtonClick(CButton source = null)
    {
        ShowConvoyInfoWindow();
    }

    /// <summary>
    /// Maps start point indices 1 to 5 to their sprite names; any other index leaves the name
    /// empty.
    /// </summary>
    public void SetStartPoint(ushort index)
    {
        var spriteName = string.Empty;

        switch (index)
        {
            case 1:
                spriteName = "game__0004_图层-1";
                break;
            case 2:
                spriteName = "game__0003_图层-2";
                break;
            case 3:
                spriteName = "game__0002_图层-3";
                break;
            case 4:
                spriteName = "game__0001_图层-4";
                break;
            case 5:
                spriteName = "game__0000_图层-5";
                break;
            default:
                break;
        }
        m_startPoint.SetSprite(spriteName);
    }

    /// <summary>
    /// Sets the progress bar back to 0, turns the own countdown off and stops all iTween
    /// animations.
    /// </summary>
    public void ResetShipPosition()
    {
        m_progress.GetComponent<UISlider>().value = 0;
        m_MyRemainTime = -1;
        iTween.Stop();
    }

    public void SetConvoyInfoActive(bool active)
    {
        m_showConvoyInfo.SetActive(active);
    }

    /// <summary>
    /// Opens the convoy info window and asks ConvoyManager for its data. The button that opened it
    /// stays hidden until SetConvoyInfoActive shows it again, and any ship popup and highlight are
    /// cleared.
    /// </summary>
    void ShowConvoyInfoWindow()
    {
        SingletonObject<ConvoyInfoMediator>.GetInst().Open();
        SingletonObject<ConvoyManager>.GetInst().SendGetConvoyInfoMsg();
        m_showConvoyInfo.SetActive(false);

        SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
        SetShipShader(false);
    }

    /// <summary>
    /// Handler of the start-convoy button, also handed to the guide in Open. Any open ship popup is
    /// closed first. While an own countdown is running, a tip is shown and nothing else happens;
    /// otherwise MaCheRefreshMediator opens.
    /// </summary>
    public void Convoy(CButton source = null)
    {
        if (SingletonObject<ConvoyPlunderMediator>.GetInst().IsOpen)
        {
            SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
            SetShipShader(false);
        }

        if (m_MyRemainTime >= 0)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999130u), Color.green);
            return;
        }

        SingletonObject<MaCheRefreshMediator>.GetInst().Open();
        SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
        SetShipShader(false);
    }

    /// <summary>
    /// The time digits stay hidden until SetMyRemainTime shows them for a running convoy.
    /// </summary>
    public override void Open()
    {
        base.Open();
        SetTimeProgressActive(false);
        SingletonObject<ConvoyInfoMediator>.GetInst().LoadLocalInfo();

        RefreshCount();

        // Restores the refresh button and cooldown label from the timer, whose time left carries
        // over from before the panel was closed.
        if (m_refreshCDTimer != null)
        {
            if (m_refreshCDTimer.GetLeftTime() > 0)
            {
                m_labRefreshCD.SetActive(true);
                m_btnRefreshPlayer.Enabled = false;
            }
            else
            {
                m_labRefreshCD.SetActive(false);
                m_btnRefreshPlayer.Enabled = true;
            }
        }

        //guide
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Convoy)
        {
            // During the convoy guide, the start button is handed to the guide together with
            // Convoy as its click handler.
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0, 0, 0), new Vector3(1.8f, 1.45f, 1f), new Vector3(0, 0, 0));
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_btnConvoyStart.ElementObj, Convoy), this, false, false, 2);
        }
    }

    /// <summary>
    /// Shows the remaining uses out of 10 for plunders and for convoys; for example, a ConvoyCount
    /// of 3 shows 7/10.
    /// </summary>
    public void RefreshCount()
    {
        m_labPlunderNum.Text = CGUITextLoader.GetText(9999135u) + (10u - m_convoyManager.ConvoyPlunderCount).ToString() + "/" + 10.ToString();
        m_labConvoyNum.Text = CGUITextLoader.GetText(9999136u) + (10u - m_convoyManager.ConvoyCount).ToString() + "/" + 10.ToString();
    }

    /// <summary>
    /// On the first open, the info window is opened too, with its endPosition set to -2000 first.
    /// </summary>
    protected override void FirstOpen()
    {
        base.FirstOpen();
        SingletonObject<ConvoyInfoMediator>.GetInst().endPosition = -2000;
        SingletonObject<ConvoyInfoMediator>.GetInst().Open();
    }

    /// <summary>
    /// Setting the base flag makes the next Open run FirstOpen again.
    /// </summary>
    public void ResetFirstOpen()
    {
        isFirstOpen = true;
    }

    /// <summary>
    /// Besides closing, this turns the countdown off, resets the manager's get-way state, stops the
    /// tween, releases the convoy scene and returns the player home.
    /// </summary>
    void CloseClick(CButton source = null)
    {
        Close();
        m_MyRemainTime = -1;

        SingletonObject<ConvoyManager>.GetInst().ReSetGetWay();
        SingletonBehaviour<ClientMain>.GetInst().StopTween();
        SingletonObject<ConvoyScene>.GetInst().Release();
        SingletonObject<CPlayer>.GetInst().InitHome();
    }

    /// <summary>
    /// Drops the selected ship reference without restoring its shader.
    /// </summary>
    public override void Close(CButton source = null)
    {
        base.Close(source);
        SingletonObject<ConvoyManager>.GetInst().m_curShipObj = null;
    }

    /// <summary>
    /// Does nothing when no ship is selected. Passing true puts every material of the ship's mesh
    /// renderers on a rim-light shader with a yellow rim. Passing false puts them back on the unlit
    /// texture shader and clears the selection, so callers passing false also deselect the ship.
    /// </summary>
    public void SetShipShader(bool bLight)
    {
        if (SingletonObject<ConvoyManager>.GetInst().m_curShipObj == null)
        {
            return;
        }

        var mesh = SingletonObject<ConvoyManager>.GetInst().m_curShipObj.GetComponentsInChildren<MeshRenderer>();
        if (bLight)
        {
            for (int i = 0; i < mesh.Length; i++)
            {
                Material[] mat = mesh[i].materials;
                for (int j = 0; j < mat.Length; j++)
                {
                    mat[j].shader = DynamicShader.GetShader("RimLightSpce");
                    mat[j].SetColor("_RimColor", new Color(1f, 1f, 0.52f, 0f));
                    mat[j].SetFloat("_RimWidth", 1.34f);
                }
            }
        }
        else
        {
            for (int i = 0; i < mesh.Length; i++)
            {
                Material[] mat = mesh[i].materials;
                for (int j = 0; j < mat.Length; j++)
                {
                    mat[j].shader = DynamicShader.GetShader("Unlit/Texture");
                }
            }
            SingletonObject<ConvoyManager>.GetInst().m_curShipObj = null;
        }
    }

    public override void Update()
    {
        base.Update();
        CountDown();

        // Left clicks that are not over NGUI widgets are raycast from the scene camera; a click
        // that hits nothing changes nothing.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            if (SingletonObject<UIManager>.GetInst().MouseInNGUI() == false)
            {
                RaycastHit hit;
                Camera c = SingletonObject<CCamera>.GetInst().GetCamera();
                Ray ray = c.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    // A name containing "ship" is looked up in CuurentOtherShips and one
                    // containing "my" uses CuurentMyShip. "ship" is tested first, so a name with
                    // both counts as another player's ship.
                    if (hit.transform.name.Contains("ship") || hit.transform.name.Contains("my"))
                    {
                        // The previous ship is unhighlighted before the new one is stored, because
                        // SetShipShader(false) clears the selection.
                        if (SingletonObject<ConvoyManager>.GetInst().m_curShipObj != null)
                        {
                            SetShipShader(false);
                        }

                        SingletonObject<ConvoyManager>.GetInst().m_curShipObj = hit.transform.gameObject;

                        SetShipShader(true);

                        if (hit.transform.name.Contains("ship"))
                        {
                            SingletonObject<ConvoyPlunderMediator>.GetInst().Open(false);

                            // The text after the first four characters is the ship key; for
                            // example, "ship12" gives 12, which indexes CuurentOtherShips.
                            m_CurrentID = MyConvert_Convert.ToInt32(hit.transform.name.Substring(4));
                            // Subtracting half of 1136 by 640 moves the screen point's origin to
                            // the centre of that area, and the result becomes the popup's local
                            // position.
                            SingletonObject<ConvoyPlunderMediator>.GetInst().SetConvoyInfo(SingletonObject<ConvoyManager>.GetInst().CuurentOtherShips[m_CurrentID], c.WorldToScreenPoint(hit.transform.position) - new Vector3(1136f / 2, 640f / 2, 0));
                        }
                        else
                        {
                            SingletonObject<ConvoyPlunderMediator>.GetInst().Open(true);
                            SingletonObject<ConvoyPlunderMediator>.GetInst().SetConvoyInfo(SingletonObject<ConvoyManager>.GetInst().CuurentMyShip, c.WorldToScreenPoint(hit.transform.position) - new Vector3(1136f / 2, 640f / 2, 0));
                        }
                    }
                    else
                    {
                        // Clicking any other collider closes the popup and clears the highlight.
                        if (SingletonObject<ConvoyPlunderMediator>.GetInst().IsOpen)
                        {
                            SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
                            SetShipShader(false);
                        }
                    }
                }
            }
        }
    }
}
