/*
 * Builds the arena challenge-ready panel over a blurred UI camera. It shows the player and the
 * chosen opponent side by side, each with name, GS, ranking, partner icon with stars, and a
 * rendered avatar. AddEvent finds and wires every widget. Open then takes the ArenaMediator,
 * clones its cubes, starts the blur and calls InitData, which fills both sides and hangs the cubes
 * under the avatar cameras. enemyInfoData must be assigned before Open, because InitData reads it
 * without a null check. Close releases the avatars, textures and blur and parks the cubes again.
 */
using Protocol;
using UnityEngine;
using XLua;

/// <summary>
/// 挑战准备界面
/// </summary>

[Hotfix]
[LuaCallCSharp]
public class ArenaReadyMediator : BaseMediator
{   
    /// <summary>
    /// Children of the select-partner button. InitSelfPartner shows one of the two and hides the
    /// other, depending on whether a fight partner is set.
    /// </summary>
    private GameObject m_normalObj;
    private GameObject m_selectedObj;

    private CButton m_btnSelectPartner;
    private CButton m_btnStart;
    private CButton m_btnFullScreen;

    private AvatarLoading m_seftAvatar;
    private CUITexture m_selfTexture;
    private CLabel m_labSelfName;
    private CLabel m_labSelfGS;
    private CLabel m_labSelfPaiming;
    private CSprite m_sprSelfPartner;
    private CSprite[] m_sprSelfPartnerStars;
    private UIGrid m_selfStarGrid;
    private Camera imageCamera;
    /// <summary>
    /// Local positions for the self star grid, indexed by star count minus one. For three stars,
    /// SetStarPosition picks entry 2, (-21.36, -45.2, 0). The enemy table on the next line works
    /// the same way with its own offsets.
    /// </summary>
    private Vector3[] m_selfStarVecs = new Vector3[] { new Vector3(0.0f, -45.2f, 0), new Vector3(-12.0f, -45.2f, 0), new Vector3(-21.36f, -45.2f, 0), new Vector3(-33.1f, -45.2f, 0), new Vector3(-46.1f, -45.2f, 0) };
    private Vector3[] m_enemyStarVecs = new Vector3[] { new Vector3(0.0f, -45.2f, 0), new Vector3(-6.7f, -45.2f, 0), new Vector3(-16.21f, -45.2f, 0), new Vector3(-32.1f, -45.2f, 0), new Vector3(-44.7f, -45.2f, 0) };


    private AvatarLoading m_enemyAvatar;
    private CUITexture m_enemyTexture;
    private CLabel m_labEnemyName;
    private CLabel m_labEnemyGS;
    private CLabel m_labEnemyPaiming;
    private CSprite m_sprEnemyPartner;
    private CSprite[] m_sprEnemyPartnerStars;
    private UIGrid m_enemyStarGrid;

    private CPlayer m_cplayer;
    private CArenaBasicInfo m_arenaBasicInfo;
    public CArenaBasicInfo arenaBasicInfo
    {
        get { return m_arenaBasicInfo; }
        set { m_arenaBasicInfo = value; }
    }
    /// <summary>
    /// Taken from the singleton in Open. SetCube reads its seftCube and enemyCube, so SetCube
    /// relies on Open having set this field.
    /// </summary>
    private ArenaMediator m_arenaMediator;
    private EnemyInfoData m_enemyInfoData;
    public EnemyInfoData enemyInfoData
    {
        get { return m_enemyInfoData; }
        set { m_enemyInfoData = value; }
    }
    /// <summary>
    /// Finds widgets by their names in the panel and binds the click handlers; a click on the
    /// full-screen background closes the panel.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();

        m_btnFullScreen = panel.GetElementBase("(Button)framebg") as CButton;
        m_btnFullScreen.SetClickDelegate(Close);

        m_btnSelectPartner = panel.GetElementBase("(Button)select") as CButton;
        m_btnSelectPartner.SetClickDelegate(OnSelectPartner);
        // The normal and selected children are looked up by name under the button object.
        m_normalObj = m_btnSelectPartner.ElementObj.transform.FindChild("normal").gameObject;
        m_selectedObj = m_btnSelectPartner.ElementObj.transform.FindChild("selected").gameObject;

        m_btnStart = panel.GetElementBase("(Button)startbattle") as CButton;
        m_btnStart.SetClickDelegate(OnStart);

        m_labSelfGS = panel.GetElementBase("(Label)playergsvalue") as CLabel;
        m_labSelfName = panel.GetElementBase("(Label)name") as CLabel;
        m_labSelfPaiming = panel.GetElementBase("(Label)paiming") as CLabel;

        // Five star sprites, star0 to star4, are fetched and hidden. The grid that lays them out
        // is the parent of star0.
        m_sprSelfPartnerStars = new CSprite[5];
        for (int i = 0; i < m_sprSelfPartnerStars.Length; i++)
        {
            var sprstar = panel.GetElementBase("(Sprite)star" + i.ToString());
            m_sprSelfPartnerStars[i] = sprstar as CSprite;
            m_sprSelfPartnerStars[i].SetActive(false);

            if (i == 0)
            {
                m_selfStarGrid = m_sprSelfPartnerStars[i].ElementObj.transform.parent.GetComponent<UIGrid>();
            }
                
        }
        
        m_sprSelfPartner = panel.GetElementBase("(Sprite)partnerheadicon") as CSprite;
        
        m_selfTexture = panel.GetElementBase("(Texture)avatar") as CUITexture;
        // The blur started in Open is applied to this camera, which is found by its scene path.
        imageCamera = GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<Camera>();

        m_labEnemyGS = panel.GetElementBase("(Label)enemygsvalue") as CLabel;
        m_labEnemyName = panel.GetElementBase("(Label)enemyname") as CLabel;
        m_labEnemyPaiming = panel.GetElementBase("(Label)enemypaiming") as CLabel;

        m_sprEnemyPartnerStars = new CSprite[5];
        for (int i = 0; i < m_sprEnemyPartnerStars.Length; i++)
        {
            var sprstar = panel.GetElementBase("(Sprite)enemystar" + i.ToString());
            m_sprEnemyPartnerStars[i] = sprstar as CSprite;
            m_sprEnemyPartnerStars[i].SetActive(false);
            if (i == 0)
            {
                m_enemyStarGrid = m_sprEnemyPartnerStars[i].ElementObj.transform.parent.GetComponent<UIGrid>();
            }
        }

        m_sprEnemyPartner = panel.GetElementBase("(Sprite)enemypartner") as CSprite;

        m_enemyTexture = panel.GetElementBase("(Texture)enemyavatar") as CUITexture;
    }

    /// <summary>
    /// The cubes are cloned before InitData, whose final SetCube(true) reparents them. The player
    /// singleton is cached before InitData reads it.
    /// </summary>
    public override void Open()
    {
        base.Open();
        m_arenaMediator = SingletonObject<ArenaMediator>.GetInst();
        m_arenaMediator.ColneCubeToReady();
        // The blur and tint values are passed as given to ImageEffectManager. Close undoes them
        // with CloseEffect and Release.
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(imageCamera, eImageEffect.FastBlur, 8);
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3.0f, 0.25f);
        SingletonObject<ImageEffectManager>.GetInst().SetColor32(new Color32(140, 140, 140, 255));
        m_cplayer = SingletonObject<CPlayer>.GetInst();
        InitData();
    }

    /// <summary>
    /// Runs the base close, then releases both avatars, resets both textures, removes the blur,
    /// re-enables touch, and hides and moves back the cubes.
    /// </summary>
    public override void Close(CButton source = null)
    {
        base.Close(source);
        if(m_seftAvatar != null)
        {
            m_seftAvatar.Release();
        }
        if (m_enemyAvatar != null)
        {
            m_enemyAvatar.Release();
        }
        m_selfTexture.ResetTexture();
        m_enemyTexture.ResetTexture();
        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();
        EasyTouch.SetEnabled(true);
        SetCube(false);
    }

    /// <summary>
    /// Fills the self side, then the enemy side. Each side gets its own AvatarLoading, placed far
    /// apart at y 3000 and -3000 and with its own camera offset, and rendered into its texture at
    /// depth 19.
    /// </summary>
    private void InitData()
    {
        InitSelfPartner();
        m_labSelfName.Text = Common.SetPlayerName(m_cplayer.GetHomeAvatarInfo().szPlayerName);
        // The GS shown is the player's GS plus the fighting partner's GS, after a prefix text. For
        // example, 12000 + 3000 shows 15000.
        m_labSelfGS.Text = CGUITextLoader.GetText(9999058) + (m_cplayer.GetPlayerGS() + m_cplayer.GetFightYongbingGS()).ToString();
        // A ranking above 2000 gets a fixed text instead of the number; a ranking of exactly 2000
        // still shows the number.
        if(SingletonObject<ArenaManager>.GetInst().playerRanking > 2000)
        {
            m_labSelfPaiming.Text = CGUITextLoader.GetText(9999059);
        }
        else
        {
            m_labSelfPaiming.Text = CGUITextLoader.GetText(9999060) + SingletonObject<ArenaManager>.GetInst().playerRanking.ToString();
        }
        
        m_seftAvatar = new AvatarLoading(true);
        m_seftAvatar.Init();
        m_seftAvatar.InitAvatar(m_cplayer);
        m_seftAvatar.SetPosition(new Vector3(1000, 3000, 0));
        m_seftAvatar.MovePos = new Vector3(0, 0, 1000);
        m_seftAvatar.CameraTrans.localPosition = new Vector3(1.67f, 0.0f, -1.35f);
        m_seftAvatar.SetUITexture = m_selfTexture;
        m_seftAvatar.Depth = 19;
        // This block runs only when the enemy has a partner with a nonzero id. Otherwise the enemy
        // stars stay hidden, as AddEvent left them.
        if (enemyInfoData.partner != null && enemyInfoData.partner.uiPartnerId != 0)
        {
            CPartnerLoader partnerLoader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(enemyInfoData.partner.uiPartnerId);
            // The sprite name is the loader's icon name with its last character removed.
            m_sprEnemyPartner.SetSprite(partnerLoader.GetIcon().Substring(0, partnerLoader.GetIcon().Length - 1), false);

            for (int i = 0; i < m_sprEnemyPartnerStars.Length; i++)
            {
                m_sprEnemyPartnerStars[i].SetActive(false);
            }
            // Turns on the first startlevel stars, up to five. A startlevel of 3 lights stars 0 to
            // 2; 0 or less lights none.
            for (int i = 0; i < m_sprEnemyPartnerStars.Length; i++)
            {
                if (i >= enemyInfoData.partner.startlevel)
                {
                    break;
                }
                m_sprEnemyPartnerStars[i].SetActive(true);
            }
            // The grid is repositioned after the stars are toggled so that only active stars are
            // laid out. SetStarPosition then shifts the grid by star count.
            m_enemyStarGrid.Reposition();
            SetStarPosition(enemyInfoData.partner.startlevel, false);
        }
        m_labEnemyName.Text = Common.SetPlayerName(enemyInfoData.uiName);
        m_labEnemyGS.Text = CGUITextLoader.GetText(9999058) + enemyInfoData.uiFightCapacity.ToString();
        m_labEnemyPaiming.Text = CGUITextLoader.GetText(9999061) + enemyInfoData.uiNum.ToString();
        m_enemyAvatar = new AvatarLoading(true);
        m_enemyAvatar.Init();
        m_enemyAvatar.CreateAvatar(enemyInfoData);
        m_enemyAvatar.SetPosition(new Vector3(1000, -3000, 0));
        m_enemyAvatar.MovePos = new Vector3(0, 0, 1000);
        m_enemyAvatar.CameraTrans.localPosition = new Vector3(-1.62f, 0.0f, -1.35f);
        m_enemyAvatar.SetUITexture = m_enemyTexture;
        m_enemyAvatar.Depth = 19;
        SetCube(true);
    }
    /// <summary>
    /// Moves the two cubes held by ArenaMediator. On true, each cube is put on layer 11, parented
    /// beside its avatar camera and shown. On false, each is moved under the parent of its camera's
    /// root and hidden. A null cube is skipped.
    /// </summary>
    private void SetCube(bool bActive)
    {
        if (bActive)
        {
            if (m_arenaMediator.seftCube != null)
            {
                m_arenaMediator.seftCube.layer = 11;
                m_arenaMediator.seftCube.transform.parent = m_seftAvatar.CameraTrans.parent;
                m_arenaMediator.seftCube.SetActive(true);
            }
            if (m_arenaMediator.enemyCube != null)
            {
                m_arenaMediator.enemyCube.layer = 11;
                m_arenaMediator.enemyCube.transform.parent = m_enemyAvatar.CameraTrans.parent;
                m_arenaMediator.enemyCube.SetActive(true);
            }
        }
        else
        {
            if (m_arenaMediator.seftCube != null)
            {
                m_arenaMediator.seftCube.layer = 11;
                m_arenaMediator.seftCube.transform.parent = m_seftAvatar.CameraTrans.root.parent;
                m_arenaMediator.seftCube.SetActive(false);
            }
            if (m_arenaMediator.enemyCube != null)
            {
                m_arenaMediator.enemyCube.layer = 11;
                m_arenaMediator.enemyCube.transform.parent = m_enemyAvatar.CameraTrans.root.parent;
                m_arenaMediator.enemyCube.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Reads the current fight partner id from PartnerManager. An id of 0 shows the normal button
    /// state and leaves the self stars hidden.
    /// </summary>
    private void InitSelfPartner()
    {
        uint id = SingletonObject<PartnerManager>.GetInst().fightId;
        if (id != 0)
        {
            m_normalObj.SetActive(false);
            m_selectedObj.SetActive(true);
            CPartnerLoader partnerLoader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(id);
            m_sprSelfPartner.SetSprite(partnerLoader.GetIcon().Substring(0, partnerLoader.GetIcon().Length - 1), false);

            for (int i = 0; i < m_sprSelfPartnerStars.Length; i++)
            {
                m_sprSelfPartnerStars[i].SetActive(false);
            }
            PartnerSortItem partnerSortItem = SingletonObject<PartnerManager>.GetInst().GetPartnerInfo(id);
            for (int i = 0; i < m_sprSelfPartnerStars.Length; i++)
            {
                if (i >= partnerSortItem.startlevel)
                {
                    break;
                }
                m_sprSelfPartnerStars[i].SetActive(true);
            }
            m_selfStarGrid.Reposition();
            SetStarPosition(partnerSortItem.startlevel, true);
        }
        else
        {
            m_normalObj.SetActive(true);
            m_selectedObj.SetActive(false);
        }
    }
    /// <summary>
    /// Only star levels 1 to 5 move the grid; any other value leaves its position as it is.
    /// </summary>
    private void SetStarPosition(int starlevel, bool bisself)
    {
        switch (starlevel)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                if (bisself)
                {
                    m_selfStarGrid.transform.localPosition = m_selfStarVecs[starlevel - 1];
                }
                else
                {
                    m_enemyStarGrid.transform.localPosition = m_enemyStarVecs[starlevel - 1];
                }
                
                break;
        }
    }
    /// <summary>
    /// With no fight partner, an OK/Cancel popup calls onCallBack; otherwise onCallBack runs at
    /// once.
    /// </summary>
    private void OnStart(CButton source = null)
    {
        if (SingletonObject<PartnerManager>.GetInst().fightId == 0)
        {
            string str = CGUITextLoader.GetText(9100145);
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(str, PopFrameType.okCancelButton, onCallBack);
        }
        else
        {
            onCallBack();
        }
    }
    private void onCallBack()
    {
        // A player id of 1000 is challenged through ChallengeRobot with the enemy's uiNum. Any
        // other id first queries that role's attributes, using the id and uiNum.
        if (enemyInfoData.uiPlayerID == 1000)
        {
            SingletonObject<ArenaManager>.GetInst().ChallengeRobot(m_enemyInfoData.uiNum, eBattleType.Arena);

        }
        else
        {
            SingletonObject<ArenaManager>.GetInst().OnC2GQueryRoleAttr(m_enemyInfoData.uiPlayerID, m_enemyInfoData.uiNum);
        }
    }
    /// <summary>
    /// Closes this panel, which releases the avatars and blur, before opening partner selection in
    /// arena mode.
    /// </summary>
    private void OnSelectPartner(CButton source = null)
    {
        Close();
        SingletonObject<ChooseBuddiesMediator>.GetInst().SelectPartner(eSelectParnterType.Arena);
        
    }
}
