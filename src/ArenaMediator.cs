/*
 * Drives the arena screen: it binds UI elements and click handlers, asks ArenaManager for
 * challenge and rank data, and turns the manager's fields into labels, 3D player cards and award
 * display. AddEvent must run before Open and InitData because they use the labels, buttons and
 * timer it fills in. SetCamera creates partObj, which is handed to every card component, so it
 * must come before InitAvatar, InitRankPanel and ColneCubeToReady. Each card's model, left-weapon
 * and right-weapon objects and panel go into parallel lists at the same index, so the release
 * methods can destroy them together. Close releases the models first, then removes the panels from
 * the containers, then destroys the cloned cubes.
 */
using System;
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using XLua;


[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class ArenaMediator : CommonAssetsMediator
{
    /// <summary>
    /// Container holding the self, enemy and rank card panels; the release methods remove panels
    /// from it, and InitAvatar repositions it after building enemy cards.
    /// </summary>
    private CDynamicComponent m_cdyPlayerCardComponent;

    /// <summary>
    /// Award container; it is cleared by every ShowAwardByRank and on Close, and SetAwardPosition
    /// moves it according to the award count.
    /// </summary>
    private CDynamicComponent m_cdyArenaAwardComponent;

    private CButton m_btnBattlefiled;

    private CButton m_btnGetEnemy;

    private CButton m_btnGetReward;

    private CButton m_btnClose;

    private CButton m_btnOpenShop;


    /// <summary>
    /// Shows the manager's remaining challenge number in a yellow colour tag; InitData and
    /// RefreshRemainingNumber both rewrite it.
    /// </summary>
    private CLabel m_labRemainNum;

    /// <summary>
    /// Challenge cooldown label; its parent is mObjCountdown, and mtimeCountDown lives on it.
    /// </summary>
    private CLabel m_labRemainTime;

    private CLabel m_labYesPaiming;

    /// <summary>
    /// Shows the whole seconds left of the rematch cooldown; hidden at bind time and shown only
    /// between SetRefreshCD and the timer's expiry in Update.
    /// </summary>
    private CLabel m_labRefreshCD;


    /// <summary>
    /// Opens the buy-challenge-times confirmation through AddTimes.
    /// </summary>
    private CButton m_btnJia;

    /// <summary>
    /// Opens the clear-cooldown confirmation through ClearCD, which acts only while a cooldown is
    /// running.
    /// </summary>
    private CButton m_btnJian;


    private CSprite m_baoxiang;

    private CLabel m_baoxiangNum;

    private CLabel m_jifen;


    /// <summary>
    /// Parent of the cooldown label; InitData shows it only while the manager's cdTime leaves time,
    /// and CountDownTimeFinshed hides it.
    /// </summary>
    private GameObject mObjCountdown;

    /// <summary>
    /// Parent of the reward button; a guide step targets it, and ShowAwardByRank activates it when
    /// yesterday's ranking is 2000 or lower.
    /// </summary>
    private GameObject m_RewardObj;

    /// <summary>
    /// Only the length of this array is read; its 10 slots bound the InitAvatar loop and match the
    /// 10 entries of m_matchGroupPos.
    /// </summary>
    private CObject[] m_cuEnemyAvatars = new CObject[10];

    private CountdownManager mtimeCountDown;

    /// <summary>
    /// True when the challenge cooldown has run out; ClearCD shows nothing while it is true.
    /// </summary>
    private bool isFreeNow;

    private CPlayer mcPlayer;

    private ArenaManager marenaManager;

    public EnemyInfoData enemyInfoData;

    /// <summary>
    /// Flat diamond price per challenge purchase, used by AddTimes for the prompt and by
    /// OnBuyChaglleTimes for the diamond check.
    /// </summary>
    private const int CHAGLLE_TIMES_PRICE = 20;

    /// <summary>
    /// OnClearCD checks the same amount of 5 diamonds as a literal.
    /// </summary>
    private const int CLEAR_CD_TIME_RPICE = 5;

    /// <summary>
    /// Filled from the manager's cdTime in InitData and handed to the countdown component, which
    /// reads the remaining time from it.
    /// </summary>
    private Timer m_arenaTimer;

    private ArenaSelfComponent m_selfComponent;

    /// <summary>
    /// Set by SetBuyTimesActive; it is true when InitData finds no remaining challenges.
    /// </summary>
    private bool m_bAllowBuy;

    private int mMaxChallengeTimes = 10;

    private GameObject cameraObj;

    private Camera camera;

    public EasyTouchDragY dragCamera;

    /// <summary>
    /// Empty "DynamicModel" object created once in SetCamera and placed at the origin of the
    /// camera's root; it is passed to every card component.
    /// </summary>
    private GameObject partObj;

    /// <summary>
    /// Self card model; while it is non-null, InitAvatar skips rebuilding the self card, and
    /// ReleaseModel sets it back to null.
    /// </summary>
    private CObject m_selfObj;

    private CObject m_selfLeftObj;

    private CObject m_selfRgihtObj;

    private CPanel m_selfPanel;

    /// <summary>
    /// Child found by name under the camera root and moved under the camera; ColneCubeToReady
    /// clones it.
    /// </summary>
    public Transform slefmodel;



    /// <summary>
    /// Taken from the self card; InitAvatar leaves it disabled, and Close enables it again.
    /// </summary>
    private ArenaUpdateComponent selfUpdatePos;

    public List<EnemyInfoData> enemyInfoDatas = new List<EnemyInfoData>();

    //领取奖励Label显示的坐标
    private Vector3[] m_awardVecs = new Vector3[]
                                    {
                                        new Vector3( 128.7f, 143f, 0f ),
                                        new Vector3( 84.9f, 143f, 0f ),
                                        new Vector3( 35.7f, 143f, 0f )
                                    };

    /// <summary>
    /// Position handed to the self card component when it is built.
    /// </summary>
    private Vector3 m_playerBronPos = new Vector3( 1.2f, 8.61007f,  33.83995f );

    /// <summary>
    /// Local position given to slefmodel after it is moved under the camera.
    /// </summary>
    private Vector3 m_zhujueModlePos =  new Vector3( -1.19f, -2.173905f,  18.3205f );

    /// <summary>
    /// One position per enemy slot; slot i uses entry i after the opponents are sorted by uiNum.
    /// </summary>
    private Vector3[] m_matchGroupPos = new[]
                                        {
                                            new Vector3( -7.1f, 28.44f,  32.8f ),
                                            new Vector3( -4.2f, 25.95f, 32.8f ),
                                            new Vector3( -7.1f, 23.35f, 32.6f ),
                                            new Vector3( -4.3f, 20.89f,  32.2f ),
                                            new Vector3( -7.1f, 18.4f, 32.6f ),
                                            new Vector3( -4.25f, 15.9f, 32.34f ),
                                            new Vector3( -7.1f, 13.2f,  32.4f ),
                                            new Vector3( -4.2f, 10.8f, 32.56f ),
                                            new Vector3( -6.7f, 8.5f,  33.5f ),
                                            new Vector3( -4f, 6.4f,  34.18f ),
                                        };

    /// <summary>
    /// InitRankPanel uses entry i for rank list item i, so these ten entries bound how many rank
    /// cards can be placed.
    /// </summary>
    private Vector3[] m_rankGroupPos = new[]
                                       {

                                            new Vector3( -4.580277f, 39.79385f, 34.55773f ),
                                            new Vector3( -0.9265225f, 37.31078f, 34.49724f ),
                                            new Vector3( -4.50658f,  34.71282f, 34.60287f ),
                                            new Vector3( -0.8861465f, 32.27526f, 34.31443f ),
                                            new Vector3( -4.649418f,  29.75769f, 34.31187f ),
                                            new Vector3( -0.9124866f, 27.27641f,  34.23155f ),
                                            new Vector3( -4.649418f, 24.59869f,  34.16669f ),
                                            new Vector3( -0.9704456f, 22.17245f, 34.39424f ),
                                            new Vector3( -4.554409f, 19.67304f,  34.30312f ),
                                            new Vector3( -0.9704461f, 17.1675f,  34.31535f )
                                       };

    /// <summary>
    /// Enemy models; index i of this list, m_enemyLeftObj, m_enemyRightObj and m_enemyNameComponent
    /// all belong to the same card.
    /// </summary>
    private List<CObject> m_enemyObj = new List<CObject>();

    private List<CObject> m_enemyLeftObj = new List<CObject>();

    private List<CObject> m_enemyRightObj = new List<CObject>();

    /// <summary>
    /// Rank card models, kept in parallel with m_rankLeftObj, m_rankRightObj and m_rankPanel by
    /// index.
    /// </summary>
    private List<CObject> m_rankObj = new List<CObject>();

    private List<CObject> m_rankLeftObj = new List<CObject>();

    private List<CObject> m_rankRightObj = new List<CObject>();

    private List<CPanel> m_enemyNameComponent = new List<CPanel>();

    private List<CPanel> m_rankPanel = new List<CPanel>();

    /// <summary>
    /// Rematch cooldown timer; it is created with the mediator, so Update checks it on every frame.
    /// </summary>
    private Timer m_refreshCDTimer = new Timer();

    /// <summary>
    /// Clones of slefmodel made by ColneCubeToReady and destroyed in Close.
    /// </summary>
    public GameObject seftCube;

    public GameObject enemyCube;

    protected override void AddEvent()
    {
        base.AddEvent();
        // Elements are looked up by "(Type)name" strings and cast with as, so a missing or
        // mistyped element gives null.
        m_cdyPlayerCardComponent = panel.GetElementBase( "(DynamicComponent)matchlist" ) as CDynamicComponent;
        m_cdyArenaAwardComponent = panel.GetElementBase( "(DynamicComponent)awardcomponent" ) as CDynamicComponent;
        m_btnClose = panel.GetElementBase( "(Button)fanhui" ) as CButton;
        m_btnClose.SetClickDelegate( CloseScene );


        //这里绑定按钮为RewardButton,而不是RewardText
        m_btnGetReward = panel.GetElementBase( "(Button)getaward" ) as CButton;
        // The parent of the reward button is kept as the target for the guide and for
        // ShowAwardByRank's activation.
        m_RewardObj = m_btnGetReward.ElementObj.transform.parent.gameObject;
        m_btnGetReward.SetClickDelegate( GetReward );

        m_btnBattlefiled = panel.GetElementBase( "(Button)view" ) as CButton;
        m_btnGetEnemy = panel.GetElementBase( "(Button)rematch" ) as CButton;

        m_labRemainNum = panel.GetElementBase( "(Label)remainnum" ) as CLabel;

        m_labRemainTime = panel.GetElementBase( "(Label)time" ) as CLabel;

        m_labYesPaiming = panel.GetElementBase( "(Label)yespaiming" ) as CLabel;

        // The countdown's parent object is toggled as a whole, so the label and its surroundings
        // hide together.
        mObjCountdown = m_labRemainTime.ElementObj.transform.parent.gameObject;

        m_btnJia = panel.GetElementBase( "(Button)jia" ) as CButton;

        m_btnJia.SetClickDelegate( AddTimes );

        m_btnJian = panel.GetElementBase( "(Button)jian" ) as CButton;

        m_btnJian.SetClickDelegate( ClearCD );

        m_labRefreshCD = panel.GetElementBase( "(Label)refreshtime" ) as CLabel;

        m_labRefreshCD.SetActive( false );

        m_baoxiang = panel.GetElementBase( "(Sprite)baoxiang" ) as CSprite;

        m_baoxiangNum = panel.GetElementBase( "(Label)baoxiangnum" ) as CLabel;

        m_jifen = panel.GetElementBase( "(Label)jifen" ) as CLabel;

        m_btnBattlefiled.SetClickDelegate( OnViewBattleField );

        m_btnGetEnemy.SetClickDelegate( OnReMatch );


        m_btnOpenShop = panel.GetElementBase( "(Button)viewpveshop" ) as CButton;

        m_btnOpenShop.SetClickDelegate( onOpenPVPShop );

        // The existing CountdownManager is reused if present, so binding more than once adds no
        // second component.
        mtimeCountDown = m_labRemainTime.ElementObj.GetComponent<CountdownManager>();

        if ( mtimeCountDown == null )
        {
            mtimeCountDown = m_labRemainTime.ElementObj.AddComponent<CountdownManager>();
        }

        // The timer is created only once and survives later AddEvent calls.
        if ( m_arenaTimer == null )
        {
            m_arenaTimer = new Timer();
        }
    }

    public override void Open()
    {
        // Touch stays off while the screen loads; InitAvatar and InitRankPanel turn it back on
        // once their cards exist.
        EasyTouch.SetEnabled( false );
        base.Open();
        SetDiamondNum();
        mcPlayer = SingletonObject<CPlayer>.GetInst();
        marenaManager = SingletonObject<ArenaManager>.GetInst();

        // Requests go out only if base.Open left the mediator open; the remaining-number refresh
        // then draws from whatever the manager holds now.
        if ( isOpen )
        {
            marenaManager.OnC2GRequestChallengeInfo( mcPlayer.GetHomeAvatarInfo().uiPlayerJob );
            marenaManager.OnC2GRequestArenaRank();
            RefreshRemainingNumber();
        }

        // Arena guide chain: each step registers the next as its click callback
        // (GuideRefreshEnemy, GuideLeftTime, GuideReward, GuideShop, GuideClose), and each step
        // rechecks the guide type before acting.
        if ( SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Arena )
        {
            SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Click;
            // The first step has no target object; its callback moves the guide to the rematch
            // button.
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide( new KeyValuePair<GameObject, ClickDelegate>( null, GuideRefreshEnemy ), this, false, false, 1 );
            SingletonObject<BattleGuideMediator>.GetInst().SetIcon( string.Empty, new Vector3( -391, -131, 0 ), new Vector3(), false, false );
            SingletonObject<BattleGuideMediator>.GetInst().SetTipText( CGUITextLoader.GetText( 9999046 ), new Vector3( -313, 136, 0 ) );
            SingletonObject<BattleGuideMediator>.GetInst().SetMaskPos2();
        }
    }

    /// <summary>
    /// Guide step pointing at the rematch button; clicking it continues to GuideLeftTime.
    /// </summary>
    private void GuideRefreshEnemy( CButton button )
    {
        if ( SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Arena )
        {
            SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Click;
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide( new KeyValuePair<GameObject, ClickDelegate>( m_btnGetEnemy.ElementObj, GuideLeftTime ), this, false, false, 1 );
            SingletonObject<BattleGuideMediator>.GetInst().SetTipText( CGUITextLoader.GetText( 9999047 ), new Vector3( 66, 288, 0 ) );
        }
    }

    /// <summary>
    /// Guide step highlighting the parent of the buy-times button, with a tip and a hidden finger
    /// marker; it continues to GuideReward.
    /// </summary>
    private void GuideLeftTime( CButton button )
    {

        if ( SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Arena )
        {
            SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Click;
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect( new Vector3( 0, 0, 0 ), new Vector3( 2.5f, 1.2f, 1 ), new Vector3( 0, 0, 0 ) );

            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide( new KeyValuePair<GameObject, ClickDelegate>( m_btnJia.ElementObj.transform.parent.gameObject, GuideReward ), this, false, false, 1 );
            SingletonObject<BattleGuideMediator>.GetInst().SetTipText( CGUITextLoader.GetText( 9999048 ), new Vector3( 480, 223, 0 ) );
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos( new Vector3( 502, 264, 0 ), 1 );
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiActive( false );
        }
    }

    /// <summary>
    /// Guide step highlighting the reward button's parent with a rotated effect; it continues to
    /// GuideShop.
    /// </summary>
    private void GuideReward( CButton button )
    {

        if ( SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Arena )
        {
            SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Click;
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect( new Vector3( 0, 0, 0 ), new Vector3( 2.2f, 4.5f, 1 ), new Vector3( 0, 0, 90 ) );

            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide( new KeyValuePair<GameObject, ClickDelegate>( m_RewardObj, GuideShop ), this, false, false, 1 );
            SingletonObject<BattleGuideMediator>.GetInst().SetTipText( CGUITextLoader.GetText( 9999049 ), new Vector3( 169, 45, 0 ) );
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiActive( false );
        }
    }

    /// <summary>
    /// Guide step highlighting the battle report button's parent; it continues to GuideClose.
    /// </summary>
    private void GuideShop( CButton button )
    {
        if ( SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Arena )
        {
            SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Click;
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect( new Vector3( 0, 0, 0 ), new Vector3( 1.5f, 3.5f, 1 ), new Vector3( 0, 0, 0 ) );
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide( new KeyValuePair<GameObject, ClickDelegate>( m_btnBattlefiled.ElementObj.transform.parent.gameObject, GuideClose ), this, false, false, 1 );
            SingletonObject<BattleGuideMediator>.GetInst().SetTipText( CGUITextLoader.GetText( 9999050 ), new Vector3( 125, 32, 0 ) );
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiActive( false );
        }
    }

    /// <summary>
    /// Last guide step, pointing at the close button with no further callback.
    /// </summary>
    private void GuideClose( CButton button )
    {
        if ( SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Arena )
        {
            SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Click;
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect( new Vector3( 0, 0, 0 ), new Vector3( 0.65f, 1.2f, 1 ), new Vector3( 0, 0, 0 ) );
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide( new KeyValuePair<GameObject, ClickDelegate>( m_btnClose.ElementObj, null ), this, false, false, 3 );
            SingletonObject<BattleGuideMediator>.GetInst().SetTipText( CGUITextLoader.GetText( 9999051 ), new Vector3( -623, -144, 0 ) );
            // Setting the type to Finish makes every guide handler's Arena check fail, so the
            // chain does not replay.
            SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType = eGuideType.Finish;
        }
    }

    /// <summary>
    /// Models are released before panels, so by the time ReleaseEnemyComponent runs, m_enemyObj has
    /// been cleared and only the name panels are removed.
    /// </summary>
    public override void Close( CButton source = null )
    {
        base.Close( source );
        if ( selfUpdatePos != null )
        {
            selfUpdatePos.enabled = true;
        }
        ReleaseAllAvatar();
        ReleaseAllComponent();
        EasyTouch.SetEnabled( false );

        if ( null != seftCube )
        {
            GameObject.DestroyImmediate( seftCube );
        }
        if ( enemyCube != null )
        {
            GameObject.DestroyImmediate( enemyCube );
        }
    }

    /// <summary>
    /// Closes this screen, then releases the arena scene and returns the player to the home state.
    /// </summary>
    private void CloseScene( CButton source = null )
    {
        Close();
        SingletonObject<ArenaUIScene>.GetInst().Release();
        SingletonObject<CPlayer>.GetInst().InitHome();
    }

    /// <summary>
    /// Runs in this order: labels and timers, then the 3D cards, then the award display.
    /// </summary>
    public void InitMain()
    {
        InitData();
        InitAvatar();
        ShowAwardByRank();
    }

    /// <summary>
    /// The self card is built only once, while the enemy cards are torn down and rebuilt on every
    /// call.
    /// </summary>
    private void InitAvatar()
    {
        if ( m_selfObj == null )
        {
            ArenaSelfComponent arenaSelfComponent = new ArenaSelfComponent( this, marenaManager.playerRanking, m_playerBronPos, partObj );
            m_selfObj = arenaSelfComponent.m_selfObj;
            m_selfComponent = arenaSelfComponent;
            m_selfPanel = arenaSelfComponent.panel;
             m_selfLeftObj = arenaSelfComponent.m_pLeftWeaponObject;
             m_selfRgihtObj = arenaSelfComponent.m_pRightWeaponObject;
             selfUpdatePos = arenaSelfComponent.arenaUpdatePos;
             // The panel ends active and selfUpdatePos ends disabled; Close enables it again.
             arenaSelfComponent.panel.SetActive( false );
             arenaSelfComponent.panel.SetActive( true );
             selfUpdatePos.enabled = true;
             selfUpdatePos.enabled = false;
        }

        // The old enemy objects are destroyed before the lists are cleared; clearing first would
        // drop the only references to them.
        ReleaseEnemyComponent();
        enemyInfoDatas.Clear();

        m_enemyObj.Clear();
        m_enemyLeftObj.Clear();
        m_enemyRightObj.Clear();
        m_enemyNameComponent.Clear();
        int maxNum = m_cuEnemyAvatars.Length;
        // A copy is sorted by uiNum in ascending order, so the manager's list keeps its order; for
        // uiNum 5, 2 and 9, slots 0, 1 and 2 get 2, 5 and 9.
        List<CArenaBasicInfo> barenaBasicInfoLst = new List<CArenaBasicInfo>( marenaManager.otherInfoList );
        barenaBasicInfoLst.Sort( onRankSort );

        for ( int i = 0; i < maxNum; i++ )
        {
            if ( ( marenaManager.otherInfoList.Count > 0 ) )
            {
                // The null check reads the unsorted manager list, while the card is built from the
                // sorted copy at the same index.
                if ( ( marenaManager.otherInfoList[i] != null ) )
                {
                    ArenaPlayerCardComponent arenaPlayerCardComponent = new ArenaPlayerCardComponent( this, barenaBasicInfoLst[i], m_matchGroupPos[i], partObj,eArenaSelectType.BattleEnemy);

                    m_enemyObj.Add( arenaPlayerCardComponent.m_enemyObj );
                    m_enemyNameComponent.Add( arenaPlayerCardComponent.panel );
                    m_enemyLeftObj.Add( arenaPlayerCardComponent.m_pLeftWeaponObject );
                    m_enemyRightObj.Add( arenaPlayerCardComponent.m_pRightWeaponObject );


                    arenaPlayerCardComponent.panel.SetActive( false );
                    arenaPlayerCardComponent.panel.SetActive( true );
                }
                else
                {
                    MyLog.LogError( "current index is" + i + " and now it's null,check the sever!" );
                }
                m_cdyPlayerCardComponent.RepositionNow( true );
            }
            else
            {
                MyLog.Log( "get other info list is null,check the sever!" );
            }
        }

        m_cdyPlayerCardComponent.RepositionNow( true );

        EasyTouch.SetEnabled( true );
    }

    /// <summary>
    /// Ascending comparison on uiNum, used to order enemy slots.
    /// </summary>
    private int onRankSort( CArenaBasicInfo x, CArenaBasicInfo y )
    {
        return x.uiNum.CompareTo( y.uiNum );
    }

    /// <summary>
    /// Refreshes the rank, diamonds, yesterday's ranking text, remaining number, challenge cooldown
    /// and reward button from the manager's current fields.
    /// </summary>
    public void InitData()
    {
        if ( m_selfComponent != null )
        {
            m_selfComponent.RefreshSelfRank( (int)marenaManager.playerRanking );
        }

        SetDiamondNum();

        // A yesterday ranking above 2000 gets a fixed text; otherwise the ranking number is shown
        // in yellow between two texts.
        if ( marenaManager.playerYesRanking > 2000 )
        {
            m_labYesPaiming.Text = CGUITextLoader.GetText( 9999052 );

        }
        else
        {
            m_labYesPaiming.Text = CGUITextLoader.GetText( 9999053 ) + "[FFFF00]" + marenaManager.playerYesRanking + "[FFFFFF]" + CGUITextLoader.GetText( 9999038 );
        }
        // No remaining challenges switches the screen into buy mode.
        if ( marenaManager.remainingNumber == 0 )
        {
            SetBuyTimesActive( true );
        }
        else
        {
            SetBuyTimesActive( false );
        }

        m_labRemainNum.Text = "[FFFF00]" + marenaManager.remainingNumber.ToString();
        // A cooldown of zero seconds left counts as free; any time left starts the countdown label
        // from that value.
        m_arenaTimer.SetDateTimer( marenaManager.cdTime );
        float leftSecond = m_arenaTimer.GetLeftRealTime();

        if ( leftSecond == 0 )
        {
            isFreeNow = true;
            mObjCountdown.SetActive( false );
        }
        else
        {
            isFreeNow = false;
            mObjCountdown.SetActive( true );
            // The countdown gets the seconds, label and timer, and CountDownTimeFinshed runs when
            // it ends.
            mtimeCountDown.leftTimes = leftSecond;
            mtimeCountDown.clabel = m_labRemainTime;
            mtimeCountDown.Start();
            mtimeCountDown.timer = m_arenaTimer;
            mtimeCountDown.dTimeToString += CountDownTimeFinshed;
            m_labRemainTime.Text = StrHelper.SecondToms( leftSecond );
        }
        RefreshGetReward();
    }

    /// <summary>
    /// Records whether buying challenge times is allowed; InitData passes true only when the
    /// remaining number is zero.
    /// </summary>
    public void SetBuyTimesActive( bool flag )
    {
        m_bAllowBuy = flag;
        if ( flag )
        {
            uint dayBuyNum = marenaManager.buyTimes + 1;
            int needdiamond = (int)dayBuyNum * CHAGLLE_TIMES_PRICE;
        }
    }

    /// <summary>
    /// Countdown end handler: zeroing the manager's cdTime makes the next InitData treat the player
    /// as free, and the countdown object is hidden.
    /// </summary>
    private void CountDownTimeFinshed( CLabel label, double Sencond, CountdownManager manger )
    {
        label = null;
        Sencond = 0;
        marenaManager.cdTime = 0;
        if ( isFreeNow == false )
        {
            isFreeNow = true;
        }
        mObjCountdown.SetActive( false );
    }

    /// <summary>
    /// Refreshes diamonds and then the whole data view through InitData when the manager is known.
    /// </summary>
    public void RefreshRemainingNumber()
    {
        SetDiamondNum();
        if ( marenaManager != null )
        {
            InitData();
            m_labRemainNum.Text = "[FFFF00]" + marenaManager.remainingNumber.ToString();
        }
    }

    /// <summary>
    /// Switches the reward button's sprite and its first child's localization key between the
    /// claimed and unclaimed states, then re-localizes the text.
    /// </summary>
    public void RefreshGetReward()
    {
        if ( marenaManager != null )
        {
            if ( marenaManager.isGetReward )
            {
                m_btnGetReward.MySprite.spriteName = "anniu04a";
                m_btnGetReward.ElementObj.transform.GetChild( 0 ).GetComponent<UILocalize>().key = "yilingqu";
                m_btnGetReward.ElementObj.transform.GetChild( 0 ).GetComponent<UILocalize>().Localize();

            }
            else
            {
                m_btnGetReward.MySprite.spriteName = "anniu04";
                m_btnGetReward.ElementObj.transform.GetChild( 0 ).GetComponent<UILocalize>().key = "lingqu";
                m_btnGetReward.ElementObj.transform.GetChild( 0 ).GetComponent<UILocalize>().Localize();

            }
        }
    }


    /// <summary>
    /// Confirmation callback for buying times: it checks the flat price of 20 diamonds before
    /// sending the request.
    /// </summary>
    private void OnBuyChaglleTimes()
    {
        uint dayBuyNum = marenaManager.buyTimes + 1;
        int needdiamond = CHAGLLE_TIMES_PRICE;

        if ( CheckDiamond( needdiamond ) )
        {
            marenaManager.OnC2GAddArenaTimes();
        }
    }

    /// <summary>
    /// Yesterday rankings above 2000 send no reward request, matching the zero awards shown by
    /// ShowAwardByRank.
    /// </summary>
    private void GetReward( CButton source = null )
    {
        if ( marenaManager.playerYesRanking > 2000 )
        {
            return;
        }
        SingletonObject<ArenaManager>.GetInst().OnC2GGetArenaReward();
    }

    /// <summary>
    /// Confirmation callback for clearing the cooldown: it sends the request with the account id
    /// only if the diamond check passes.
    /// </summary>
    private void OnClearCD()
    {
        if ( CheckDiamond( 5 ) )
        {
            marenaManager.OnC2GRequestClearCD( mcPlayer.GetHomeAvatarInfo().m_llAccountID );
        }
    }

    /// <summary>
    /// Starts a 3-second rematch lock: it disables the button, hides its third child and shows the
    /// seconds label until Update sees the timer expire.
    /// </summary>
    public void SetRefreshCD()
    {
        m_refreshCDTimer.SetTimer( 3 );
        m_btnGetEnemy.Enabled = false;
        m_btnGetEnemy.ElementObj.transform.GetChild( 2 ).gameObject.SetActive( false );
        m_labRefreshCD.SetActive( true );
    }
    /// <summary>
    /// Each frame, the rematch lock either ends or shows whole seconds left; 2.7 seconds left
    /// truncates to "2s".
    /// </summary>
    public override void Update()
    {
        base.Update();
        if ( m_refreshCDTimer != null )
        {
            if ( m_refreshCDTimer.IsExpired() )
            {
                m_labRefreshCD.SetActive( false );
                m_btnGetEnemy.ElementObj.transform.GetChild( 2 ).gameObject.SetActive( true );
                m_btnGetEnemy.Enabled = true;
            }
            else
            {
                m_labRefreshCD.Text = ( (int)m_refreshCDTimer.GetLeftTime() ).ToString() + "s";
            }
        }
    }

    /// <summary>
    /// A null source returns at once, so only a real button click starts the lock and asks the
    /// server for new opponents.
    /// </summary>
    private void OnReMatch( CButton source = null )
    {
        if ( source == null )
            return;
        SetRefreshCD();
        marenaManager.OnC2GRequestChallengeInfo( mcPlayer.GetHomeAvatarInfo().uiPlayerJob );

    }

    #region 增加挑战次数和刷新CD
    //增加挑战次数
    private void AddTimes( CButton source = null )
    {
        uint dayBuyNum = marenaManager.buyTimes + 1;
        int needdiamond = CHAGLLE_TIMES_PRICE;
        string str = CGUITextLoader.GetTextS( 9941034, new object[] { needdiamond } );
        SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText( str, PopFrameType.okCancelButton, OnBuyChaglleTimes );
    }
    //删除刷新CD
    private void ClearCD( CButton source = null )
    {
        if ( !isFreeNow )
        {
            string str = CGUITextLoader.GetText( 9999054 );
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText( str, PopFrameType.okCancelButton, OnClearCD );
            return;
        }
    }

    #endregion

    /// <summary>
    /// Disables touch and opens the shop with argument 3 only if it is not already open.
    /// </summary>
    private void onOpenPVPShop( CButton source = null )
    {
        EasyTouch.SetEnabled( false );
        UnionShopMediator mediator = SingletonObject<UnionShopMediator>.GetInst();
        if ( !mediator.IsOpen )
            mediator.Open( 3 );
    }

    #region 全局


    /// <summary>
    /// 轮播容器
    /// </summary>
    public CDynamicComponent cDynamicPlayerCardComponent
    {
        get
        {
            return m_cdyPlayerCardComponent;
        }
    }

    /// <summary>
    /// Empties the award container and removes the enemy, self and rank panels from the card
    /// container.
    /// </summary>
    private void ReleaseAllComponent()
    {
        RemoveAwardComponent();

        //enemy
        ReleaseEnemyComponent();

        //self
        ReleaseSelfComponent();

        //myRank
        ReleaseRankComponent();

    }

    private void ReleaseEnemyComponent()
    {
        // The model objects, their weapon objects and the name panels are released here. The lists
        // themselves are cleared by InitAvatar.
        if (  m_enemyObj != null  )
        {
            int len = m_enemyObj.Count;
            for ( int i = 0; i < len; i++ )
            {
                if ( m_enemyObj[i] != null )
                {
                    m_enemyObj[i].DestroyGameObject( eObjectDestroyType.Memory );
                    m_enemyObj[i] = null;
                }
                // The index checks keep the weapon lists from being read past their own length.
                if ( i < m_enemyLeftObj.Count && m_enemyLeftObj[i] != null )
                {
                    m_enemyLeftObj[i].DestroyGameObject( eObjectDestroyType.Memory );
                    m_enemyLeftObj[i] = null;
                }
                if ( i < m_enemyRightObj.Count && m_enemyRightObj[i] != null )
                {
                    m_enemyRightObj[i].DestroyGameObject( eObjectDestroyType.Memory );
                    m_enemyRightObj[i] = null;
                }
            }

            // The name panels are removed from the container, but the panel list itself is not
            // cleared here.
            if ( cDynamicPlayerCardComponent != null )
            {
                if ( m_enemyNameComponent != null )
                {
                    for ( int i = 0, count = m_enemyNameComponent.Count; i < count; i++ )
                    {
                        if ( m_enemyNameComponent[i] != null )
                        {
                            cDynamicPlayerCardComponent.RemoveItem( m_enemyNameComponent[i] );
                        }
                    }
                }


            }

        }
    }

    /// <summary>
    /// Removes only the self panel; m_selfPanel keeps its reference.
    /// </summary>
    private void ReleaseSelfComponent()
    {
        if ( cDynamicPlayerCardComponent != null )
        {
            if ( m_selfPanel != null )
            {
                cDynamicPlayerCardComponent.RemoveItem( m_selfPanel );
            }
        }
    }

    /// <summary>
    /// Removes every rank panel from the card container without clearing m_rankPanel.
    /// </summary>
    private void ReleaseRankComponent()
    {
        if ( cDynamicPlayerCardComponent != null )
        {
            if ( m_rankPanel != null )
            {
                for ( int i = 0, count = m_rankPanel.Count; i < count; i++ )
                {
                    cDynamicPlayerCardComponent.RemoveItem( m_rankPanel[i] );
                }
            }

        }
    }

    private void ReleaseAllAvatar()
    {
        ReleaseModel();
    }

    #endregion
    #region 战报

    /// <summary>
    /// A null source returns at once; a real click opens the battle report and turns touch off.
    /// </summary>
    private void OnViewBattleField( CButton source = null )
    {
        if ( source == null )
            return;
        OpenBattleField();
        EasyTouch.SetEnabled( false );
    }

    public void OpenBattleField()
    {
        SingletonObject<ArenaReportMediator>.GetInst().Open();
    }

    #endregion

    #region 奖励

    /// <summary>
    /// Diamond display goes through the inherited SetValue.
    /// </summary>
    private void SetDiamondNum()
    {
        SetValue();
    }


    public CDynamicComponent cdynamicAwardComponent
    {
        get
        {
            return m_cdyArenaAwardComponent;
        }
    }

    /// <summary>
    /// Empties the award container; ShowAwardByRank calls this before redrawing.
    /// </summary>
    private void RemoveAwardComponent()
    {

        //清空轮播容器
        if ( cdynamicAwardComponent != null )
        {
            cdynamicAwardComponent.ClearItem();
        }

    }

    /// <summary>
    /// Award display for yesterday's ranking: for ranking 150, the loader for 150 gives the jifen
    /// text from entry 0's second value and the baoxiang count from entry 1's second value.
    /// </summary>
    private void ShowAwardByRank()
    {
        RemoveAwardComponent();
        uint curEnemyIdx = 0;
        if ( marenaManager != null )
        {
            curEnemyIdx = marenaManager.playerYesRanking;
        }
        // Rankings above 2000 show zero jifen and x0 and return before m_RewardObj is activated or
        // any loader is read.
        if ( curEnemyIdx > 2000 )
        {

            m_jifen.Text = CGUITextLoader.GetText( 9999055 ) + "[00FF00]0";

            m_baoxiangNum.Text = "x0";
            return;
        }
        else
        {
            m_RewardObj.SetActive( true );
        }
       
        CAwardLoader awardLoader = CAwardLoader.GetAwardLoader( (int)curEnemyIdx );

        if ( awardLoader != null )
        {
            // Entries 0 and 1 of AwardLsit are both read, so the loader needs at least two awards.
            int awardCount = awardLoader.AwardLsit.Count;
            m_jifen.Text =  CGUITextLoader.GetText( 9999055 ) + "[00FF00]" + awardLoader.AwardLsit[0][1];

            m_baoxiangNum.Text = "x" + awardLoader.AwardLsit[1][1];
            cdynamicAwardComponent.ElementObj.GetComponent<UITable>().Reposition();

            SetAwardPosition( awardCount );
        }
    }

    /// <summary>
    /// Counts 1 to 3 pick m_awardVecs[count - 1]; a count of 2 moves the container to (84.9, 143,
    /// 0). Any other count leaves it where it is.
    /// </summary>
    private void SetAwardPosition( int count )
    {
        switch ( count )
        {
            case 1:
            case 2:
            case 3:
                {
                    m_cdyArenaAwardComponent.ElementObj.transform.localPosition = m_awardVecs[count - 1];
                    break;
                }
        }
    }
    #endregion

    #region 排名列表
    /// <summary>
    /// Builds one view-only card per rank list entry at m_rankGroupPos[i], fills the parallel rank
    /// lists, then re-enables touch.
    /// </summary>
    public void InitRankPanel()
    {
        m_rankObj.Clear();
        m_rankPanel.Clear();

        if ( marenaManager.rankInfoList != null )
        {
            for ( int i = 0, count = marenaManager.rankInfoList.Count; i < count; i++ )
            {
                ArenaPlayerCardComponent arenaPlayerCardComponent = new ArenaPlayerCardComponent( this, marenaManager.rankInfoList[i], m_rankGroupPos[i], partObj ,eArenaSelectType.ViewInfo);
                m_rankObj.Add( arenaPlayerCardComponent.m_enemyObj );
                m_rankPanel.Add( arenaPlayerCardComponent.panel );
                m_rankLeftObj.Add( arenaPlayerCardComponent.m_pLeftWeaponObject );
                m_rankRightObj.Add( arenaPlayerCardComponent.m_pRightWeaponObject );
                arenaPlayerCardComponent.panel.SetActive( false );
                arenaPlayerCardComponent.panel.SetActive( true );
            }
        }

        EasyTouch.SetEnabled( true );
    }
    #endregion
    #region 触控
    /// <summary>
    /// Lets other screens turn touch on or off through this mediator.
    /// </summary>
    public void SetEasyTouchEnable( bool flag )
    {
        EasyTouch.SetEnabled( flag );
    }
    #endregion

    #region 动态模型
    /// <summary>
    /// Must run before any cards are built: it sets up the perspective camera, its drag component,
    /// partObj under the camera root, and the pedestal under the camera.
    /// </summary>
    public void SetCamera( GameObject cam )
    {
        cameraObj = cam;
        camera = cameraObj.GetComponent<Camera>();
        camera.enabled = true;
        camera.orthographic = false;
        camera.fieldOfView = 31f;
        dragCamera = cameraObj.GetComponent<EasyTouchDragY>();
        // The drag component is added only if the camera lacks one, so repeated calls reuse it.
        if ( dragCamera == null )
        {
            dragCamera = cameraObj.AddComponent<EasyTouchDragY>();
        }
        if ( partObj == null )
        {
            partObj = new GameObject( "DynamicModel" );
        }
        partObj.transform.parent = cameraObj.transform.root;
        partObj.transform.localPosition = Vector3.zero;

        // The named child is taken from the camera's root and moved under the camera at
        // m_zhujueModlePos.
        slefmodel = cameraObj.transform.root.FindChild( "common_jingjichang_yuantai00" ); ;
        slefmodel.parent = cameraObj.transform;
        slefmodel.transform.localPosition = m_zhujueModlePos;
    }

    #region 替换主角模型
    /// <summary>
    /// Clones slefmodel into seftCube and enemyCube only if they do not exist yet, then resets
    /// their position, rotation and scale on every call.
    /// </summary>
    public void ColneCubeToReady()
    {
        if ( seftCube == null )
        {
            seftCube = GameObject.Instantiate( slefmodel.gameObject ) as GameObject;
        }

        seftCube.transform.localPosition = new Vector3(999.9f,2998.31f,3.59f);
        seftCube.transform.localEulerAngles = new Vector3( 274f, 1.867f, 180 );
        seftCube.transform.localScale = new Vector3( 0.6f, 0.6f, 0.6f );

        if ( enemyCube == null )
        {
            enemyCube = GameObject.Instantiate( slefmodel.gameObject ) as GameObject;
        }

        enemyCube.transform.localPosition = new Vector3( 1000.165f, -3001.677f, 3.592231f );
        enemyCube.transform.localEulerAngles = new Vector3( 272.6171f, -5.349333f, 180 );
        enemyCube.transform.localScale = new Vector3( 0.6f, 0.6f, 0.6f );
    }
    #endregion
    /// <summary>
    /// Destroys the rank, enemy and self models with their weapon objects, clears the rank and
    /// enemy lists, and nulls the self references so the next InitAvatar rebuilds the self card.
    /// </summary>
    private void ReleaseModel()
    {
        if ( m_rankObj != null )
        {
            int len = m_rankObj.Count;
            for ( int i = 0; i < len; i++ )
            {
                if ( m_rankObj[i] != null )
                {
                    m_rankObj[i].DestroyGameObject( eObjectDestroyType.Memory );
                    m_rankObj[i] = null;
                }
                if ( m_rankLeftObj[i] != null )
                {
                    m_rankLeftObj[i].DestroyGameObject( eObjectDestroyType.Memory );
                    m_rankLeftObj[i] = null;
                }
                if ( m_rankRightObj[i] != null )
                {
                    m_rankRightObj[i].DestroyGameObject( eObjectDestroyType.Memory );
                    m_rankRightObj[i] = null;
                }


            }

            m_rankObj.Clear();
            m_rankLeftObj.Clear();
            m_rankRightObj.Clear();

        }



        if ( m_enemyObj != null )
        {
            int len = m_enemyObj.Count;
            for ( int i = 0; i < len; i++ )
            {

                if ( m_enemyObj[i] != null )
                {
                    m_enemyObj[i].DestroyGameObject( eObjectDestroyType.Memory );
                    m_enemyObj[i] = null;
                }
                if ( m_enemyLeftObj[i] != null )
                {
                    m_enemyLeftObj[i].DestroyGameObject( eObjectDestroyType.Memory );
                    m_enemyLeftObj[i] = null;
                }
                if ( m_enemyRightObj[i] != null )
                {
                    m_enemyRightObj[i].DestroyGameObject( eObjectDestroyType.Memory );
                    m_enemyRightObj[i] = null;
                }
            }

            m_enemyObj.Clear();
            m_enemyLeftObj.Clear();
            m_enemyRightObj.Clear();
        }

        if ( m_selfObj != null )
        {
            m_selfObj.DestroyGameObject( eObjectDestroyType.Memory );
            m_selfObj = null;

        }
        if ( m_selfLeftObj != null )
        {
            m_selfLeftObj.DestroyGameObject( eObjectDestroyType.Memory );
            m_selfLeftObj = null;
        }

        if ( m_selfRgihtObj != null )
        {
            m_selfRgihtObj.DestroyGameObject( eObjectDestroyType.Memory );
            m_selfRgihtObj = null;
        }

        // The camera's local position returns to zero after the models are gone.
        if (camera != null)
            camera.transform.localPosition = Vector3.zero;
    }
    #endregion
}
