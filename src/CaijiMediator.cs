/*
 * Drives the reiki gathering screen. AddEvent binds the own-ship button dao1, the ten other-player
 * slots dao2 to dao11, four cloud tweens and the control buttons, and caches ConvoyManager.
 * Refresh and RefreshMyShip copy ships from ConvoyManager into those slots, pick a sprite and
 * collider size from each convoy id, and turn end times into remaining seconds. Update calls
 * CountDown every frame; it adds frame time to m_Time or m_OtherTime and redraws mm:ss labels
 * until a countdown runs out. Button handlers pass work to ConvoyPlunderMediator,
 * CaijiRefreshMediator and ConvoyInfoMediator, and Open and the Guide methods step through the
 * reiki tutorial.
 */
using System.Collections.Generic;
using System.Linq;
using Protocol;
using UnityEngine;
using XLua;

[Hotfix, LuaCallCSharp]
class CaijiMediator : BaseMediator
{
   
    /// <summary>
    /// Number of other-player slots. It sizes every per-slot array, sets the loop bounds, and is
    /// the denominator shown by RefreshCount.
    /// </summary>
    private const int DAO_NUMBER = 10;

    private CButton m_btnConvoyStart;
    private CButton m_btnClose;
    private CButton m_showConvoyInfo;
    private CButton m_btnRefreshPlayer;
    /// <summary>
    /// Maps each other-slot button name ("(Button)dao2" to "(Button)dao11") to the ship shown
    /// there. ClickOtherPlayer looks it up by the clicked button's ElementName.
    /// </summary>
    Dictionary<string, ConvoyInfo> m_btnCaijiList;

    private ConvoyInfo m_myConvoyInfo;

    private CSprite m_yun1;
    private CSprite m_yun2;
    private CSprite m_yun3;
    private CSprite m_yun4;
    private CSprite m_chuizi;
    private CButton m_btnMyCaiji = new CButton();
    private CButton[] m_btnOtherDaoList = new CButton[DAO_NUMBER];
    private CLabel[] m_labOtherTime = new CLabel[DAO_NUMBER];
    private CLabel m_labMyTime;
    private CLabel m_labPlunderNum;
    private CLabel m_labConvoyNum;
    private CLabel m_labRefreshCD;


    /// <summary>
    /// Seconds added up since the own ship's countdown was last set. The label shows m_MyRemainTime
    /// minus this value.
    /// </summary>
    private float m_Time=0.0f;
    /// <summary>
    /// One elapsed-time counter shared by all ten other slots. Refresh zeroes it, so every slot
    /// counts down from the same moment.
    /// </summary>
    private float m_OtherTime=0.0f;
    private bool m_bHasOther = false;
    private ConvoyManager m_convoyManager;
    /// <summary>
    /// Remaining seconds for the own ship at the last refresh. A value of -1 means no countdown is
    /// running; Convoy refuses to start while this is 0 or more.
    /// </summary>
    private long m_MyRemainTime = -1;
    /// <summary>
    /// Remaining seconds per other slot at the last refresh, with -1 for an empty or finished slot.
    /// CountDown skips slots that hold -1.
    /// </summary>
    private long[] m_OtherRemainTimeList = new long[DAO_NUMBER];

    /// <summary>
    /// Sprite width and height per convoy tier, indexed by convoyId - 6. Ids 6 to 10 map to entries
    /// 0 to 4; any other id would index outside the array.
    /// </summary>
    Vector2[] Rects = new Vector2[] {
        new Vector2(151,332),
        new Vector2(200,341),
        new Vector2(334,410),
        new Vector2(474,366),
        new Vector2(474,410),
    };

    /// <summary>
    /// Cooldown for the refresh-player button. SetRefreshPlayerCd starts it, and Open and CountDown
    /// read it to enable or disable the button.
    /// </summary>
    Timer m_refreshCDTimer = new Timer();

    protected override void AddEvent()
    {
        base.AddEvent();

        m_btnConvoyStart = panel.GetElementBase("(Button)convoy") as CButton;
        m_btnConvoyStart.SetClickDelegate(Convoy);

        m_btnClose = panel.GetElementBase("(Button)husongclose") as CButton;
        m_btnClose.SetClickDelegate(CloseClick);

        m_showConvoyInfo = panel.GetElementBase("(Button)showconvoyinfo") as CButton;
        m_showConvoyInfo.SetClickDelegate(ShowConvoyInfoWindow);

        // The dictionary is rebuilt on each AddEvent and filled with placeholder ConvoyInfo
        // entries in the loop below, so ClickOtherPlayer always finds a key.
        m_btnCaijiList = new Dictionary<string, ConvoyInfo>();
        m_btnMyCaiji = panel.GetElementBase("(Button)dao1") as CButton;
        m_btnMyCaiji.SetActive(false);
        m_btnMyCaiji.SetClickDelegate(CollectMyStuff);
        m_chuizi = panel.GetElementBase("(Sprite)chuizi1") as CSprite;
        m_chuizi.SetActive(false);

        // Slot i uses elements numbered i + 2: for example, i = 0 binds "(Button)dao2" and
        // "(Label)dao2time", because number 1 belongs to the own ship.
        for (int i = 0; i < DAO_NUMBER; i++) { 
            string btnStr = "(Button)dao" + ( i + 2 ).ToString();
            m_btnOtherDaoList[i] = panel.GetElementBase(btnStr) as CButton;
            m_btnOtherDaoList[i].SetActive(false);
            m_btnCaijiList.Add(btnStr, new ConvoyInfo());
            m_btnOtherDaoList[i].SetClickDelegate(ClickOtherPlayer);

            string labelStr = "(Label)dao" + (i + 2).ToString()+"time";
            m_labOtherTime[i] = panel.GetElementBase(labelStr) as CLabel;
            m_OtherRemainTimeList[i] = -1;
        }

        m_labMyTime = panel.GetElementBase("(Label)dao1time") as CLabel;
        m_labPlunderNum = panel.GetElementBase("(Label)plundernum") as CLabel;
        m_labConvoyNum = panel.GetElementBase("(Label)convoynum") as CLabel;
        m_labRefreshCD = panel.GetElementBase("(Label)refreshcdtime") as CLabel;
        m_labRefreshCD.SetActive(false);

        m_yun1 = panel.GetElementBase("(Sprite)yun1") as CSprite;
        m_yun2 = panel.GetElementBase("(Sprite)yun2") as CSprite;
        m_yun3 = panel.GetElementBase("(Sprite)yun3") as CSprite;
        m_yun4 = panel.GetElementBase("(Sprite)yun4") as CSprite;
        // Each cloud's tween calls its ResetTweenPosition handler on finish, which restarts it, so
        // the clouds loop for as long as the panel exists.
        EventDelegate.Add(m_yun1.ElementObj.GetComponent<TweenPosition>().onFinished, ResetTweenPosition1);
        EventDelegate.Add(m_yun2.ElementObj.GetComponent<TweenPosition>().onFinished, ResetTweenPosition2);
        EventDelegate.Add(m_yun3.ElementObj.GetComponent<TweenPosition>().onFinished, ResetTweenPosition3);
        EventDelegate.Add(m_yun4.ElementObj.GetComponent<TweenPosition>().onFinished, ResetTweenPosition4);

        m_btnRefreshPlayer = panel.GetElementBase("(Button)refreshplayer") as CButton;
        m_btnRefreshPlayer.SetClickDelegate(RefreshPlayer);

        m_convoyManager = SingletonObject<ConvoyManager>.GetInst();
    }

    /// <summary>
    /// Moves the tween start to x = 568 plus the widget width at the current y, then replays it
    /// with duration 180. The Remove and Add pair leaves a single registration of this handler on
    /// onFinished, so the loop does not stack handlers.
    /// </summary>
    void ResetTweenPosition1()
    {
        m_yun1.ElementObj.GetComponent<TweenPosition>().from = new Vector3(568 + m_yun1.ElementObj.GetComponent<UIWidget>().width, m_yun1.LocalPosition.y, 0);
        m_yun1.ElementObj.GetComponent<TweenPosition>().duration = 180;
        m_yun1.ElementObj.GetComponent<TweenPosition>().ResetToBeginning();
        m_yun1.ElementObj.GetComponent<TweenPosition>().enabled = true;
        EventDelegate.Remove(m_yun1.ElementObj.GetComponent<TweenPosition>().onFinished, ResetTweenPosition1);
        EventDelegate.Add(m_yun1.ElementObj.GetComponent<TweenPosition>().onFinished, ResetTweenPosition1);
    }
    void ResetTweenPosition2()
    {
        m_yun2.ElementObj.GetComponent<TweenPosition>().from = new Vector3(568 + m_yun2.ElementObj.GetComponent<UIWidget>().width, m_yun2.LocalPosition.y, 0);
        m_yun2.ElementObj.GetComponent<TweenPosition>().duration = 180;
        m_yun2.ElementObj.GetComponent<TweenPosition>().ResetToBeginning();
        m_yun2.ElementObj.GetComponent<TweenPosition>().enabled = true;
        EventDelegate.Remove(m_yun2.ElementObj.GetComponent<TweenPosition>().onFinished, ResetTweenPosition2);
        EventDelegate.Add(m_yun2.ElementObj.GetComponent<TweenPosition>().onFinished, ResetTweenPosition2);
    }
    void ResetTweenPosition3()
    {
        m_yun3.ElementObj.GetComponent<TweenPosition>().from = new Vector3(568 + m_yun3.ElementObj.GetComponent<UIWidget>().width, m_yun3.LocalPosition.y, 0);
        m_yun3.ElementObj.GetComponent<TweenPosition>().duration = 180;
        m_yun3.ElementObj.GetComponent<TweenPosition>().ResetToBeginning();
        m_yun3.ElementObj.GetComponent<TweenPosition>().enabled = true;
        EventDelegate.Remove(m_yun3.ElementObj.GetComponent<TweenPosition>().onFinished, ResetTweenPosition3);
        EventDelegate.Add(m_yun3.ElementObj.GetComponent<TweenPosition>().onFinished, ResetTweenPosition3);
    }
    void ResetTweenPosition4()
    {
        m_yun4.ElementObj.GetComponent<TweenPosition>().from = new Vector3(568 + m_yun4.ElementObj.GetComponent<UIWidget>().width, m_yun4.LocalPosition.y, 0);
        m_yun4.ElementObj.GetComponent<TweenPosition>().duration = 180;
        m_yun4.ElementObj.GetComponent<TweenPosition>().ResetToBeginning();
        m_yun4.ElementObj.GetComponent<TweenPosition>().enabled = true;
        EventDelegate.Remove(m_yun4.ElementObj.GetComponent<TweenPosition>().onFinished, ResetTweenPosition4);
        EventDelegate.Add(m_yun4.ElementObj.GetComponent<TweenPosition>().onFinished, ResetTweenPosition4);
    }

    /// <summary>
    /// Opens the plunder popup for the player's own ship, anchored at the clicked button. Close
    /// comes before Open(true) so the popup is reopened even if it was already showing.
    /// </summary>
    void CollectMyStuff(CButton source = null)
    {
        SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
        SingletonObject<ConvoyPlunderMediator>.GetInst().Open(true);
        SingletonObject<ConvoyPlunderMediator>.GetInst().SetConvoyInfo(m_myConvoyInfo, source.LocalPosition);
    }
    /// <summary>
    /// The button name is the key into m_btnCaijiList, which Refresh filled by slot index. The
    /// popup opens in the other-player mode, Open(false).
    /// </summary>
    void ClickOtherPlayer(CButton source=null)
    {
        string caijiName = source.ElementName;
        SingletonObject<ConvoyPlunderMediator>.GetInst().Open(false);
        SingletonObject<ConvoyPlunderMediator>.GetInst().SetConvoyInfo(m_btnCaijiList[caijiName], source.LocalPosition);
    }

    /// <summary>
    /// A null ship hides dao1 and stops the countdown. Otherwise it stores the ship, shows the
    /// hammer sprite and dao1, and sizes the button by tier.
    /// </summary>
    public void RefreshMyShip(ConvoyInfo myInfo)
    {
        if (myInfo == null)
        {
            m_btnMyCaiji.SetActive(false);
            m_MyRemainTime = -1;
            return ;
        }
        else
        {
            m_myConvoyInfo = myInfo;
            m_chuizi.SetActive(true);
            m_btnMyCaiji.SetActive(true);

            // The local scale is saved here and written back after the sprite, size and collider
            // change, so the button keeps its scale. The collider gets the Rects entry as a
            // Vector3 with z = 0.
            Vector3 temp = m_btnMyCaiji.LocalScale;
            // Example: uiConvoyId 8 gives sprite suffix 3 (8 - 5) and size Rects[2] = (334, 410).
            m_btnMyCaiji.MySprite.spriteName = "game__fukongdao_fukong0" + (myInfo.uiConvoyId - 5) + "_01";
            m_btnMyCaiji.MySprite.width = (int)Rects[myInfo.uiConvoyId - 6].x;
            m_btnMyCaiji.MySprite.height = (int)Rects[myInfo.uiConvoyId - 6].y;
            m_btnMyCaiji.ElementObj.GetComponent<BoxCollider>().size = Rects[myInfo.uiConvoyId - 6];
            m_btnMyCaiji.LocalScale = temp;

            // An end time already in the past leaves the countdown off. Otherwise it stores the
            // remaining seconds and zeroes m_Time. Example: end 1000 and now 880 give 120, shown
            // as 02:00.
            if (myInfo.uiEndTime < SingletonBehaviour<ClientMain>.GetInst().GetLongTime())
            {
                m_MyRemainTime = -1;
            }
            else
            {
                m_MyRemainTime=myInfo.uiEndTime - SingletonBehaviour<ClientMain>.GetInst().GetLongTime();
                Debug.Log("remain time:" + m_MyRemainTime);
                m_Time = 0.0f;
            }
        }
    }

    /// <summary>
    /// Hides dao1, stops its countdown and clears the manager's current own ship, so a later
    /// Refresh shows no own ship.
    /// </summary>
    public void ClearMyShip()
    {
        m_btnMyCaiji.SetActive(false);
        m_MyRemainTime = -1;
        SingletonObject<ConvoyManager>.GetInst().CuurentMyShip = null;
    }

    /// <summary>
    /// Rebuilds the screen from ConvoyManager: the own ship first, then other ships placed into
    /// slots by index, then the unused slots hidden. The other-ship count must not exceed
    /// DAO_NUMBER, or the slot arrays are indexed out of range.
    /// </summary>
    public void Refresh()
    {
        RefreshMyShip(SingletonObject<ConvoyManager>.GetInst().CuurentMyShip);
        
        // This flag gates whether CountDown advances m_OtherTime at all.
        if(SingletonObject<ConvoyManager>.GetInst().CuurentOtherShips.Count > 0)
        {
            m_bHasOther = true;
        }
        else
        {
            m_bHasOther = false;
        }

        for (int i = 0; i < SingletonObject<ConvoyManager>.GetInst().CuurentOtherShips.Count; i++)
        {
            // Overwrites the slot's dictionary entry, so a click on slot i opens the ship now
            // drawn there.
            m_btnCaijiList["(Button)dao" + (i+2).ToString()] = SingletonObject<ConvoyManager>.GetInst().CuurentOtherShips[i];

            int convoyId = SingletonObject<ConvoyManager>.GetInst().CuurentOtherShips[i].uiConvoyId;
            uint endTime = SingletonObject<ConvoyManager>.GetInst().CuurentOtherShips[i].uiEndTime;

            // Uses the same tier rules as RefreshMyShip: the sprite uses convoyId - 5, the size
            // uses Rects[convoyId - 6], and the scale is kept.
            Vector3 temp = m_btnOtherDaoList[i].LocalScale;
            m_btnOtherDaoList[i].MySprite.spriteName = "game__fukongdao_fukong0" + (convoyId - 5) + "_01";
            m_btnOtherDaoList[i].MySprite.width = (int)Rects[convoyId - 6].x;
            m_btnOtherDaoList[i].MySprite.height = (int)Rects[convoyId - 6].y;
            m_btnOtherDaoList[i].ElementObj.GetComponent<BoxCollider>().size = Rects[convoyId - 6];
            m_btnOtherDaoList[i].LocalScale = temp;

            m_btnOtherDaoList[i].SetActive(true);

            // The remaining time is measured from now, which suits the shared m_OtherTime zeroed
            // at the end of this method.
            if (endTime < SingletonBehaviour<ClientMain>.GetInst().GetLongTime())
            {
                m_OtherRemainTimeList[i] = -1;
            }
            else
            {
                m_OtherRemainTimeList[i] = endTime - SingletonBehaviour<ClientMain>.GetInst().GetLongTime();
            }
        }

        // Slots from the current ship count up to DAO_NUMBER are hidden and their countdowns set
        // to -1, so ships from an earlier refresh disappear.
        for (int i = SingletonObject<ConvoyManager>.GetInst().CuurentOtherShips.Count; i < DAO_NUMBER; i++)
        {
            m_btnOtherDaoList[i].SetActive(false);
            m_OtherRemainTimeList[i]=-1;
        }
        // Both elapsed counters restart here because all remaining times were just measured from
        // the current time.
        m_Time = 0.0f;
        m_OtherTime = 0.0f;
    }

    /// <summary>
    /// Shows m_MyRemainTime minus the elapsed seconds as zero-padded mm:ss. Example: 125 - 3 = 122
    /// gives "02:02". When the result reaches 0 or less, it ends the countdown and asks
    /// ConvoyManager for fresh reiki data.
    /// </summary>
    private void SetMyTimeLabel(CLabel timeLabel, uint time)
    {
        long myTime = (long)m_MyRemainTime - (long)time;
        string min = ((int)(myTime / 60)).ToString();
        string sec = ((int)(myTime % 60)).ToString();
        if (timeLabel != null)
        {
            if (min.Length == 1)
            {
                min = ("0" + min);
            }
            if (sec.Length == 1)
            {
                sec = ("0" + sec);
            }
            timeLabel.Text = min + ":" + sec;
        }

        // The -1 stops CountDown from calling this again, so the reiki data request is sent only
        // once per expiry.
        if(myTime <= 0)
        {
            m_MyRemainTime = -1;
            SingletonObject<ConvoyManager>.GetInst().getConvoyInfo(EnumConvoyType.EnumConvoyType_reiki);
        }
    }

    /// <summary>
    /// Same mm:ss formatting as SetMyTimeLabel, but for slot index, using the shared m_OtherTime.
    /// On expiry it hides that slot's button and sends no request.
    /// </summary>
    private void SetOtherTimeLabel(CLabel timeLabel, uint time,  int index)
    {
        long myTime = (long)m_OtherRemainTimeList[index] - (long)time;
        string min = ((int)(myTime / 60)).ToString();
        string sec = ((int)(myTime % 60)).ToString();
        if (timeLabel != null)
        {
            if (min.Length == 1)
            {
                min = ("0" + min);
            }
            if (sec.Length == 1)
            {
                sec = ("0" + sec);
            }
            timeLabel.Text = min + ":" + sec;
        }

        if (myTime <= 0)
        {
            m_OtherRemainTimeList[index] = -1;
            m_btnOtherDaoList[index].SetActive(false);
        }
    }

    /// <summary>
    /// Hides the home and NPC screens, refreshes the count labels and loads local convoy info. It
    /// then matches the refresh button's state to the cooldown timer, and in the reiki tutorial it
    /// points the guide at the convoy button.
    /// </summary>
    public override void Open()
    {
        base.Open();
        SingletonObject<HomeMainMediator>.GetInst().Close();
        SingletonObject<NpcMediator>.GetInst().Close();
        RefreshCount();
        SingletonObject<ConvoyInfoMediator>.GetInst().LoadLocalInfo();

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

        if(SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Reiki)
        {
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0,0,0),new Vector3(1.8f,1.45f,1),new Vector3(0,0,0));
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_btnConvoyStart.ElementObj, Convoy), this, false, false, 2);
        }
    }

    /// <summary>
    /// Tutorial step with no target object. It registers GuideRefreshPlayer as the step's callback
    /// and shows tip 9999101.
    /// </summary>
    public void GuideCaiji()
    {
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Reiki)
        {
            SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Click;
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(null, GuideRefreshPlayer), this, false, false, 1);
            SingletonObject<BattleGuideMediator>.GetInst().SetTipText(CGUITextLoader.GetText(9999101), new Vector3(-213f, 278.5f, 0));
            SingletonObject<BattleGuideMediator>.GetInst().SetMaskPos1();
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiActive(false);
        }        
    }

    /// <summary>
    /// Last reiki tutorial step. It points the guide at the refresh-player button with no callback
    /// and sets the guide type to Finish, so the Reiki checks elsewhere stop firing.
    /// </summary>
    public void GuideRefreshPlayer(CButton button)
    {
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Reiki)
        {
            SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Click;
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_btnRefreshPlayer.ElementObj, null), this, false, false, 1);
            SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType = eGuideType.Finish;
            SingletonObject<BattleGuideMediator>.GetInst().SetTipText(CGUITextLoader.GetText(9999102), new Vector3(-236f, 225f, 0));
        }
    }

    /// <summary>
    /// On first open only, ConvoyInfoMediator gets an endPosition of -2000 and is opened.
    /// </summary>
    protected override void FirstOpen()
    {
        base.FirstOpen();
        SingletonObject<ConvoyInfoMediator>.GetInst().endPosition = -2000;
        SingletonObject<ConvoyInfoMediator>.GetInst().Open();
    }

    /// <summary>
    /// Shows remaining uses as ten minus the count used. For example, ReikiPlunderCount 3 gives
    /// "7/10". The literal 10 and DAO_NUMBER are both 10.
    /// </summary>
    public void RefreshCount()
    {
        m_labPlunderNum.Text = CGUITextLoader.GetText(9999103) + (10 - m_convoyManager.ReikiPlunderCount) + "/" + DAO_NUMBER;
        m_labConvoyNum.Text = CGUITextLoader.GetText(9999299) + (10 - m_convoyManager.ReikiCount) + "/" + DAO_NUMBER;
    }

    public void ResetFirstOpen()
    {
        isFirstOpen = true;
    }

    public override void Update()
    {
        base.Update();
        CountDown();
        // A left click that lands outside any NGUI element closes the plunder popup.
        if (Input.GetKeyDown(KeyCode.Mouse0) && !SingletonObject<UIManager>.GetInst().MouseInNGUI())
        {
            SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
        }
    }

    /// <summary>
    /// Runs every frame from Update. The own countdown and each other-slot countdown only run while
    /// their remaining value is 0 or more. Elapsed floats are truncated to whole seconds before the
    /// subtraction.
    /// </summary>
    public void CountDown()
    {
        if (m_MyRemainTime >= 0)
        {
            m_Time += TimerEx.DeltaTime;
            SetMyTimeLabel(m_labMyTime, (uint)m_Time);
        }
        
        if (m_refreshCDTimer != null)
        {
            if (m_refreshCDTimer.IsExpired())
            {
                m_labRefreshCD.SetActive(false);
                m_btnRefreshPlayer.Enabled = true;
            }
            else
            {
                // While the cooldown runs, the label shows whole seconds left, such as "7s".
                m_labRefreshCD.Text = ((int)m_refreshCDTimer.GetLeftTime()) + "s";
            }
        }

        if (m_bHasOther)
        {
            m_OtherTime += TimerEx.DeltaTime;
        }
            
        for(int i=0;i<DAO_NUMBER;i++)
        {  
            if(m_OtherRemainTimeList[i]>=0)
            {
                SetOtherTimeLabel(m_labOtherTime[i], (uint)m_OtherTime, i);
            }

        }
    }

    /// <summary>
    /// Starts the refresh cooldown with SetTimer(10) and disables the button. CountDown enables it
    /// again once IsExpired reports true. RefreshPlayer does not call this itself.
    /// </summary>
    public void SetRefreshPlayerCd()
    {
        m_refreshCDTimer.SetTimer(10);
        m_labRefreshCD.SetActive(true);
        m_btnRefreshPlayer.Enabled = false;
    }

    public void SetConvoyInfoActive(bool active)
    {
        m_showConvoyInfo.SetActive(active);
    }

    /// <summary>
    /// Closes the plunder popup, hides the show button while the info window is open, and requests
    /// fresh convoy info from the server. SetConvoyInfoActive can show the button again.
    /// </summary>
    void ShowConvoyInfoWindow(CButton source = null)
    {
        SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
        m_showConvoyInfo.SetActive(false);
        SingletonObject<ConvoyInfoMediator>.GetInst().Open();
        SingletonObject<ConvoyManager>.GetInst().SendGetConvoyInfoMsg();
    }

    public void Convoy(CButton source = null)
    {
        if (SingletonObject<ConvoyPlunderMediator>.GetInst().IsOpen)
        {
            SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
        }

        // A running own-ship countdown blocks starting a new convoy and shows tip 9999105.
        // Otherwise it opens the CaijiRefreshMediator tier selection.
        if (m_MyRemainTime >= 0)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999105), Color.green);
            return;
        }
        
        SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
        SingletonObject<CaijiRefreshMediator>.GetInst().Open();
    }

    private void RefreshPlayer(CButton source)
    {
        // Asks for reiki convoy data with the extra flag set to true, then closes any open plunder
        // popup.
        m_convoyManager.getConvoyInfo(EnumConvoyType.EnumConvoyType_reiki, true);
        SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
    }

    /// <summary>
    /// Reopens the home screen and NPCs, closes this panel and resets both elapsed counters and the
    /// other-ship flag. It also switches ConvoyManager's current type back to supplies.
    /// </summary>
    void CloseClick(CButton source = null)
    {
        SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
        SingletonObject<HomeMainMediator>.GetInst().Open();
        SingletonObject<NpcMediator>.GetInst().Open();
        SingletonObject<CHomeNpc>.GetInst().UpdateHomeNpcNameComponent();
        Close();
        m_Time = 0;
        m_OtherTime = 0;
        m_bHasOther = false;
        SingletonObject<ConvoyManager>.GetInst().CurrentType = EnumConvoyType.EnumConvoyType_supplies;
    }
}
