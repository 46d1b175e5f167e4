/*
 * Shows the five reiki convoy tiers and the rewards of the current tier, with buttons to reroll
 * the tier or start gathering through ConvoyManager. SetCaijiState runs on each Open: it reads
 * ConvoyManager.ReikiId, looks up its CConvoyLoader data, darkens all five tier cards and lights
 * the card at ReikiId - 6. During the reiki tutorial it points the guide at the refresh button, or
 * at the start button once the top tier (id 10) is reached.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using XLua;

[Hotfix, LuaCallCSharp]
class CaijiRefreshMediator : BaseMediator
{
    /// <summary>
    /// Number of tier cards. Array index i holds card number i + 1 (for example
    /// "(Sprite)macheframe01" at index 0) and tier id i + 6.
    /// </summary>
    private const int MACHECOUNT = 5;
    private CButton m_btnStartConvoy;
    private CLabel[] m_lbSDName = new CLabel[MACHECOUNT];
    private CLabel[] m_lbSDReward = new CLabel[MACHECOUNT];
    CSprite[] m_spFrame = new CSprite[MACHECOUNT];
    CSprite[] m_spDitu = new CSprite[MACHECOUNT];
    CSprite[] m_spSD = new CSprite[MACHECOUNT];
    private CLabel m_exp;
    private CLabel m_tool;
    private CLabel m_convoyTime;
    private CLabel m_refreshCost;
    private CLabel m_lingqi;

    private CButton m_btnFresh;
    private CButton m_btnClose;
    private CSprite m_spToolIcon;

    ConvoyManager m_convoyManager;

    /// <summary>
    /// Name colour for each tier card, given as 0 to 255 values divided by 255 into Unity's 0 to 1
    /// range. Index 0 is white.
    /// </summary>
    private Color[] nameTextColor = new Color[MACHECOUNT] {
        new Color(255/255f,255/255f,255/255f),
        new Color(140/255f,236/255f,116/255f),
        new Color(58/255f,112/255f,218/255f),
        new Color(162/255f,58/255f,218/255f),
        new Color(204/255f,160/255f,63/255f),
    };

    private Color[] rewardTextColor = new Color[MACHECOUNT] {
        new Color(255/255f,255/255f,255/255f),
        new Color(168/255f,238/255f,128/255f),
        new Color(43/255f,138/255f,218/255f),
        new Color(158/255f,61/255f,231/255f),
        new Color(204/255f,160/255f,63/255f),
    };

    protected override void AddEvent()
    {
        base.AddEvent();

        m_btnStartConvoy = panel.GetElementBase("(Button)startconvoy") as CButton;
        m_btnStartConvoy.SetClickDelegate(StartCaiJi);

        m_btnFresh = panel.GetElementBase("(Button)fresh") as CButton;
        m_btnFresh.SetClickDelegate(CaiJiDaoFreshClick);

        m_btnClose = panel.GetElementBase("(Button)close") as CButton;
        m_btnClose.SetClickDelegate(Close);

        m_lingqi = panel.GetElementBase("(Label)lingqi") as CLabel;

        // Loop runs from 1 to MACHECOUNT so the element names get suffixes 01 to 05. The arrays
        // are filled at i - 1.
        for (int i = 1; i <= MACHECOUNT; i++)
        {
            m_spFrame[i - 1] = panel.GetElementBase("(Sprite)macheframe0" + i) as CSprite;
            m_spDitu[i - 1] = panel.GetElementBase("(Sprite)machedt0" + i) as CSprite;
            m_spSD[i - 1] = panel.GetElementBase("(Sprite)mache0" + i) as CSprite;
            m_lbSDName[i - 1] = panel.GetElementBase("(Label)sdname0" + i) as CLabel;
            m_lbSDReward[i - 1] = panel.GetElementBase("(Label)reward0" + i) as CLabel;
        }

        m_spToolIcon = panel.GetElementBase("(Sprite)Tool") as CSprite;

        // Each card's reward text is fixed here once. SetSDEnable and SetSDDisable change only the
        // colours.
        m_lbSDReward[0].Text = CGUITextLoader.GetText(9999106);
        m_lbSDReward[1].Text = CGUITextLoader.GetText(9999107);
        m_lbSDReward[2].Text = CGUITextLoader.GetText(9999108);
        m_lbSDReward[3].Text = CGUITextLoader.GetText(9999109);
        m_lbSDReward[4].Text = CGUITextLoader.GetText(9999110);

        m_exp = panel.GetElementBase("(Label)expnum") as CLabel;
        m_tool = panel.GetElementBase("(Label)toolnum") as CLabel;
        m_convoyTime = panel.GetElementBase("(Label)convoytime") as CLabel;
        m_refreshCost = panel.GetElementBase("(Label)diamondsnum") as CLabel;

        m_convoyManager = SingletonObject<ConvoyManager>.GetInst();
    }

    public override void Open()
    {
        base.Open();
        SetCaijiState();
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Reiki)
        {
            SingletonObject<BattleGuideMediator>.GetInst().SetCaiji();
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_btnFresh.ElementObj, CaiJiDaoFreshClick), this, false, false, 1);
            SingletonObject<BattleGuideMediator>.GetInst().SetMaskPos4();
        }
    }

    /// <summary>
    /// The refresh button and its handler, as the pair EnterBattleGuide takes. GetKeyValue2 gives
    /// the same pair for the start button.
    /// </summary>
    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        return new KeyValuePair<GameObject, ClickDelegate>(m_btnFresh.ElementObj, CaiJiDaoFreshClick);
    }

    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue2()
    {
        return new KeyValuePair<GameObject, ClickDelegate>(m_btnStartConvoy.ElementObj, StartCaiJi);
    }

    /// <summary>
    /// Lit card: sprites tinted white, which leaves their own colours, and labels in the tier
    /// colours at index i.
    /// </summary>
    void SetSDEnable( int i )
    {
        m_spFrame[i].SetSpriteColor(new Color(1f,1f,1f));
        m_spDitu[i].SetSpriteColor(new Color(1f,1f,1f));
        m_spSD[i].SetSpriteColor(new Color(1f,1f,1f));
        m_lbSDName[i].SetColor(nameTextColor[i]);
        m_lbSDReward[i].SetColor(rewardTextColor[i]);
    }

    /// <summary>
    /// Dark card: sprites tinted black and labels plain white.
    /// </summary>
    void SetSDDisable( int i )
    {
        m_spFrame[i].SetSpriteColor(new Color(0f,0f,0f));
        m_spDitu[i].SetSpriteColor(new Color(0f,0f,0f));
        m_spSD[i].SetSpriteColor(new Color(0f,0f,0f));
        m_lbSDName[i].SetColor(new Color(1f,1f,1f));
        m_lbSDReward[i].SetColor(new Color(1f,1f,1f));
    }

    private void StartCaiJi(CButton source = null)
    {
        SingletonObject<ConvoyManager>.GetInst().StartConvoy(EnumConvoyType.EnumConvoyType_reiki);
    }
    
    void CaiJiDaoFreshClick(CButton source=null)
    {
        SingletonObject<ConvoyManager>.GetInst().RefreshConvoy(EnumConvoyType.EnumConvoyType_reiki);
    }

    /// <summary>
    /// If no loader entry exists for ReikiId, it only logs and returns, so the labels keep their
    /// earlier values.
    /// </summary>
    public void SetCaijiState()
    {
        uint convoyId = SingletonObject<ConvoyManager>.GetInst().ReikiId;
        CConvoyLoader convoyLoader = SingletonObject<CStaticDownload<CConvoyLoader>>.GetInst().GetStaticInfo(convoyId);
        
        if(convoyLoader == null)
        {
            Debug.Log("manji");
            return;
        }

        for (int i = 0; i < MACHECOUNT; i++)
        {
            SetSDDisable(i);
        }

        // Example: ReikiId 8 lights card index 2 after all five were darkened. Ids outside 6 to 10
        // would index outside the arrays.
        SetSDEnable((int)convoyId-6);

        // Reads the reward values at [0][1] and [1][1] of the process list. ToolAwards[0] is the
        // item id used for the icon lookup, and ToolAwards[1] is the count shown.
        List<List<uint>> vec = convoyLoader.GetProcessList();
        m_exp.Text = "x" + vec[0][1].ToString();
        m_lingqi.Text = "x" + vec[1][1].ToString();

        m_tool.Text = "x" + convoyLoader.ToolAwards[1];

        CItemLoader toolInfo = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(convoyLoader.ToolAwards[0]);
        m_spToolIcon.spriteName = toolInfo.GetIcon();

        m_convoyTime.Text = convoyLoader.MaCheConvoyTime.ToString();

        m_refreshCost.Text = "x" + convoyLoader.RefreshCost[1].ToString();
        // At tier id 10 the refresh cost label is replaced with text 9999111, and in the tutorial
        // the guide moves on to the start button.
        if (convoyId == 10)
        {
            if(SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Reiki)
            {
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<CaijiRefreshMediator>.GetInst().GetKeyValue2(), SingletonObject<CaijiRefreshMediator>.GetInst(), false, false, 1);
            }
            
            m_refreshCost.Text = CGUITextLoader.GetText(9999111);
           
        }

    }
}
