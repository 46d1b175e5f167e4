/*
 * Runs the convoy selection panel with five tiers. The tier from ConvoyManager.ConvoyId is lit,
 * the other four are darkened, and its coin, kouliang, tool reward, convoy time and refresh cost
 * are shown. The start and refresh buttons send supplies-type requests to ConvoyManager. Opening
 * blurs the UI camera image and closing removes the blur. During the convoy guide, the refresh
 * button is pointed out first, then the start button once tier 5 is reached.
 */
using UnityEngine;
using Protocol;
using System.Collections.Generic;

using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
class MaCheRefreshMediator : BaseMediator
{
    /// <summary>
    /// Number of tiers: element names run from 01 to 05 and the arrays are indexed 0 to 4.
    /// </summary>
    const int MACHECOUNT = 5;

    CButton m_btnStartConvoy;

    CLabel[] m_lbSDName = new CLabel[MACHECOUNT];
    CLabel[] m_lbSDReward = new CLabel[MACHECOUNT];
    CSprite[] m_spFrame = new CSprite[MACHECOUNT];
    CSprite[] m_spDitu = new CSprite[MACHECOUNT];
    CSprite[] m_spSD = new CSprite[MACHECOUNT];

    CLabel m_coin;
    CLabel m_tool;
    CLabel m_convoyTime;
    CLabel m_refreshCost;
    CLabel m_kouliang;
    CSprite m_spToolIcon;

    CButton m_btnFresh;
    CButton m_btnClose;

    Camera imageCamera;

    /// <summary>
    /// Colours of the lit tier's name and reward labels, indexed like the tier arrays.
    /// </summary>
    Color[] nameTextColor = {new Color(255f/255, 255f/255, 255f/255),
                             new Color(140f/255, 236f/255, 116f/255), 
                             new Color(58f/255, 112f/255, 218f/255),
                             new Color(162f/255, 58f/255, 218f/255),
                             new Color(204f/255, 160f/255, 63f/255)
                            };

    Color[] rewardTextColor = {new Color(255f/255, 255f/255, 255f/255),
                               new Color(168f/255, 238f/255, 128f/255), 
                               new Color(43f/255, 138f/255, 218f/255),
                               new Color(158f/255, 61f/255, 231f/255),
                               new Color(204f/255, 160f/255, 63f/255)
                              };

    ConvoyManager m_convoyManager;
    protected override void AddEvent()
    {
        base.AddEvent();

        m_btnStartConvoy = panel.GetElementBase("(Button)startconvoy") as CButton;
        m_btnStartConvoy.SetClickDelegate(StartCaiJi);

        m_btnFresh = panel.GetElementBase("(Button)fresh") as CButton;
        m_btnFresh.SetClickDelegate(CaiJiDaoFreshClick);

        m_btnClose = panel.GetElementBase("(Button)close") as CButton;
        m_btnClose.SetClickDelegate(Close);

        m_kouliang = panel.GetElementBase("(Label)kouliang") as CLabel;

        for (int i = 1; i <= MACHECOUNT; i++)
        {
            m_spFrame[i - 1] = panel.GetElementBase("(Sprite)macheframe0" + i.ToString()) as CSprite;
            m_spDitu[i - 1] = panel.GetElementBase("(Sprite)machedt0" + i.ToString()) as CSprite;
            m_spSD[i - 1] = panel.GetElementBase("(Sprite)mache0" + i.ToString()) as CSprite;
            m_lbSDName[i - 1] = panel.GetElementBase("(Label)sdname0" + i.ToString()) as CLabel;
            m_lbSDReward[i - 1] = panel.GetElementBase("(Label)reward0" + i.ToString()) as CLabel;
        }

        // Each tier's reward text is fixed and set once here.
        m_lbSDReward[0].Text = CGUITextLoader.GetText(9999106u);
        m_lbSDReward[1].Text = CGUITextLoader.GetText(9999107u);
        m_lbSDReward[2].Text = CGUITextLoader.GetText(9999108u);
        m_lbSDReward[3].Text = CGUITextLoader.GetText(9999109u);
        m_lbSDReward[4].Text = CGUITextLoader.GetText(9999110u);

        m_coin = panel.GetElementBase("(Label)coinnum") as CLabel;
        m_tool = panel.GetElementBase("(Label)toolnum") as CLabel;
        m_convoyTime = panel.GetElementBase("(Label)convoytime") as CLabel;
        m_refreshCost = panel.GetElementBase("(Label)diamondsnum") as CLabel;
        m_spToolIcon = panel.GetElementBase("(Sprite)Tool") as CSprite;

        m_convoyManager = SingletonObject<ConvoyManager>.GetInst();

        // Open creates its blur on the camera found at this scene path.
        imageCamera = GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<Camera>();
    }

    /// <summary>
    /// A lit tier draws its sprites at full colour and its labels in their tier colours.
    /// </summary>
    void SetSDEnable(int i)
    {
        m_spFrame[i].SetSpriteColor(new Color(1f, 1f, 1f));
        m_spDitu[i].SetSpriteColor(new Color(1f, 1f, 1f));
        m_spSD[i].SetSpriteColor(new Color(1f, 1f, 1f));

        m_lbSDName[i].SetColor(nameTextColor[i]);
        m_lbSDReward[i].SetColor(rewardTextColor[i]);
    }

    /// <summary>
    /// An unlit tier tints its sprites black and shows its labels in plain white.
    /// </summary>
    void SetSDDisable(int i)
    {
        m_spFrame[i].SetSpriteColor(new Color(0f, 0f, 0f));
        m_spDitu[i].SetSpriteColor(new Color(0f, 0f, 0f));
        m_spSD[i].SetSpriteColor(new Color(0f, 0f, 0f));

        m_lbSDName[i].SetColor(new Color(1f, 1f, 1f));
        m_lbSDReward[i].SetColor(new Color(1f, 1f, 1f));
    }

    void StartCaiJi(CButton source = null)
    {
        SingletonObject<ConvoyManager>.GetInst().StartConvoy(EnumConvoyType.EnumConvoyType_supplies);
    }

    void CaiJiDaoFreshClick(CButton source = null)
    {
        SingletonObject<ConvoyManager>.GetInst().RefreshConvoy(EnumConvoyType.EnumConvoyType_supplies);
    }

    /// <summary>
    /// Reads the tier from ConvoyManager.ConvoyId; when that id has no static entry, only a log is
    /// written and the panel keeps its last state.
    /// </summary>
    public void SetMaCheState()
    {
        var id = m_convoyManager.ConvoyId;
        var info = SingletonObject<CStaticDownload<CConvoyLoader>>.GetInst().GetStaticInfo(id);
        if(info == null)
        {
            Debug.Log("manji");
            return;
        }
        for (int i = 0; i < MACHECOUNT; i++)
        {
            SetSDDisable(i);
        }
        // ConvoyId runs from 1 to 5; for example, id 3 lights index 2 after all five tiers were
        // darkened.
        SetSDEnable((int)id - 1);
        var processList = info.GetProcessList();

		// Entry 0 of the process list holds the coin amount at position 1, and entry 1 holds the
		// kouliang amount. ToolAwards holds the item id and then the count, and the second value
		// of RefreshCost is the cost shown.
		m_coin.Text = "x" + processList[0][1].ToString();
        m_kouliang.Text = "x" + processList[1][1].ToString();
        m_tool.Text = "x" + info.ToolAwards[1].ToString();
        CItemLoader itemInfo = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(info.ToolAwards[0]);
        m_spToolIcon.spriteName = itemInfo.GetIcon();
        m_convoyTime.Text = info.MaCheConvoyTime.ToString();
        m_refreshCost.Text = "x" + info.RefreshCost[1].ToString();

        // At tier 5, the refresh cost label gets a fixed text. During the convoy guide, the start
        // button is handed to the guide and the guide is marked finished.
        if (id == 5)
        {
            if(SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Convoy)
            {
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_btnStartConvoy.ElementObj, StartCaiJi), this, false, false, 1);
                SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType = eGuideType.Finish;
            }
            m_refreshCost.Text = CGUITextLoader.GetText(9999111u);
        }
    }

    public override void Open()
    {
        base.Open();

        // The blur is created before the state is filled in; Close undoes it.
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(imageCamera, eImageEffect.FastBlur, 8);
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3f, 0.25f);

        SetMaCheState();

        // SetMaCheState runs first, so if it already finished the guide at tier 5, this
        // refresh-button step is skipped.
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Convoy)
        {
            SingletonObject<BattleGuideMediator>.GetInst().SetCaiji();
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_btnFresh.ElementObj, CaiJiDaoFreshClick), this, false, false, 1);
            SingletonObject<BattleGuideMediator>.GetInst().SetMaskPos5();
        }
    }

    /// <summary>
    /// Returns the refresh button and its handler as the pair that EnterBattleGuide takes.
    /// </summary>
    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        return new KeyValuePair<GameObject,ClickDelegate>(m_btnFresh.ElementObj, CaiJiDaoFreshClick);
    }

    /// <summary>
    /// Ends the blur started in Open and releases ImageEffectManager.
    /// </summary>
    public override void Close(CButton source = null)
    {
        base.Close();

        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();
    }
}
