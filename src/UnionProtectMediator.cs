/*
 * Runs the union protect window. On opening it adds one level entry and one tag entry per static
 * scene of the public-protect category, then selects the first. It also shows the player's name,
 * level, combat power, remaining runs from the escort count fields and any diamond cost. Selecting
 * a level highlights it and rebuilds the award row, comparing the level with uiEscortMax. Enter,
 * when the player's level allows it, opens HelpPartnerMediator, as does the hidden replace button;
 * close frees the player model before closing, and CurMagicTowerLevel exposes the selection.
 */
using UnityEngine;
using System.Collections.Generic;

internal class UnionProtectMediator : BaseMediator
{
    /// <summary>
    /// Entries are added in pairs that share one index, so position i in both lists is the same
    /// scene.
    /// </summary>
    private System.Collections.Generic.List<MagicTowerLevelComponent> m_magicTowerLevelList = new System.Collections.Generic.List<MagicTowerLevelComponent>();
    private System.Collections.Generic.List<MagicTowerTagComponent> m_magicTowerTagList = new System.Collections.Generic.List<MagicTowerTagComponent>();

    private CLabel m_labTuiJianZhanli;
    private CLabel m_labEnterLevel;
    private CLabel m_labMyName;
    private CLabel m_labMyLevel;
    private CLabel m_labChallengeCount;
    private CLabel m_labFirstPass;
    private CLabel m_labVipTip;
    private CLabel m_labDiamondCost;
    private CSprite m_spBackground;
    private CUITexture m_texAvatar;
    private CSprite[] fightingIcon;
    private CButton m_btnBaoxiang;

    private CButton m_btnEnter;
    private CButton m_btnClose;
    /// <summary>
    /// Bound and hidden when the panel is set up.
    /// </summary>
    private CButton m_btnReplace;

    private CDynamicComponent m_cdyFristAward;
    private CDynamicComponent m_cdyMagicTowerLevel;
    private CDynamicComponent m_cdyMagicTowerTag;

    private MagicTowerLevelComponent m_curMagicTowerLevel = null;

    private AvatarLoading m_seftAvatar = null;

    private GameObject m_costObj;

    /// <summary>
    /// Read-only access to the selected level; it stays null until SetLevelComponent first runs.
    /// </summary>
    public MagicTowerLevelComponent CurMagicTowerLevel
    {
        get
        {
            return m_curMagicTowerLevel;
        }
    }

    /// <summary>
    /// Binds each widget by element name once. Open, SetLevelComponent and the click handlers rely
    /// on these lookups having found their elements.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
        m_labTuiJianZhanli = panel.GetElementBase("(Label)tjdj") as CLabel;
        m_labEnterLevel = panel.GetElementBase("(Label)jrdj") as CLabel;
        m_labMyName = panel.GetElementBase("(Label)playername") as CLabel;
        m_labMyLevel = panel.GetElementBase("(Label)playerlevel") as CLabel;
        m_labChallengeCount = panel.GetElementBase("(Label)tzcs") as CLabel;
        m_labFirstPass = panel.GetElementBase("(Label)firstpass") as CLabel;
        m_labVipTip = panel.GetElementBase("(Label)viptip") as CLabel;
        m_labDiamondCost = panel.GetElementBase("(Label)diamondcost") as CLabel;
        m_spBackground = panel.GetElementBase("(Sprite)activitybg") as CSprite;
        m_texAvatar = panel.GetElementBase("(Texture)avatar") as CUITexture;
        fightingIcon = new CSprite[6];
        for (int i = 0; i < fightingIcon.Length; i++)
        {
            fightingIcon[i] = panel.GetElementBase("(Sprite)fighting" + (i + 1).ToString()) as CSprite;
        }
        m_btnBaoxiang = panel.GetElementBase("(Button)baoxiang") as CButton;
        m_btnBaoxiang.SetClickDelegate(this.OnOpenBaoXiangClick);
        m_btnEnter = panel.GetElementBase("(Button)enter") as CButton;
        m_btnEnter.SetClickDelegate(this.OnEnterClick);
        m_btnClose = panel.GetElementBase("(Button)fanhui") as CButton;
        m_btnClose.SetClickDelegate(this.OnCloseClick);
        m_btnReplace = panel.GetElementBase("(Button)replace") as CButton;
        m_btnReplace.SetClickDelegate(this.OnReplaceClick);
        m_cdyFristAward = panel.GetElementBase("(DynamicComponent)magictoweraward") as CDynamicComponent;
        m_cdyMagicTowerLevel = panel.GetElementBase("(DynamicComponent)magictowerlevel") as CDynamicComponent;
        m_cdyMagicTowerTag = panel.GetElementBase("(DynamicComponent)magictowertag") as CDynamicComponent;
        m_btnReplace.SetActive(false);

        m_costObj = panel.FindChild("center/cost");
    }

    /// <summary>
    /// Moves the highlight to component and fills the level label, the recommended label and the
    /// award row. The description is split at '$': the part before it is the recommended text, and
    /// the part after it holds award ids joined by '~'. For example, "8000$201~202~203" gives three
    /// awards in slots 0 to 2 once the level is cleared.
    /// </summary>
    public void SetLevelComponent(MagicTowerLevelComponent component)
    {
        if (m_curMagicTowerLevel != null)
        {
            m_curMagicTowerLevel.SetHighLightActive(false);
        }
        m_curMagicTowerLevel = component;
        m_curMagicTowerLevel.SetHighLightActive(true);
        m_labEnterLevel.Text = "Lv." + m_curMagicTowerLevel.Loader.GetSceneLevel().ToString();
        m_labTuiJianZhanli.Text = m_curMagicTowerLevel.Loader.GetDescribe().Split('$')[0];

        int index = 0;
        uint key = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiEscortMax;
        // Keys above uiEscortMax, the player's best, show the first-clear awards, one per inner
        // list, using its first number. Other keys show the regular awards from the description.
        if (m_curMagicTowerLevel.Loader.GetKey() > key)
        {
            m_labFirstPass.ElementObj.GetComponent<UILocalize>().key = "shoutongjiangli";
            m_labFirstPass.ElementObj.GetComponent<UILocalize>().Localize();
            m_cdyFristAward.ClearItem();
            List<List<uint>> listFristKillAward = m_curMagicTowerLevel.Loader.GetFristKillAwardList();
            foreach (var item in listFristKillAward)
            {
                UnionAwardComponent unionAward = new UnionAwardComponent(m_cdyFristAward, item[0], index, 1);
                index++;
            }
        }
        else
        {
            m_labFirstPass.ElementObj.GetComponent<UILocalize>().key = "putongjiangli";
            m_labFirstPass.ElementObj.GetComponent<UILocalize>().Localize();
            m_cdyFristAward.ClearItem();
            string[] list = m_curMagicTowerLevel.Loader.GetDescribe().Split('$')[1].Split('~');
            List<uint> listAward = new List<uint>();
            foreach (var item in list)
            {
                // Each id must be numeric, since uint.Parse throws on any other text.
                listAward.Add(uint.Parse(item));
            }
            foreach (var item in listAward)
            {
                UnionAwardComponent unionAward = new UnionAwardComponent(m_cdyFristAward, item, index, 1);
                index++;
            }
        }
    }

    /// <summary>
    /// Clears both containers and both lists before rebuilding from the scene table, so a reopening
    /// starts from zero.
    /// </summary>
    public override void Open()
    {
        base.Open();
        m_cdyMagicTowerLevel.ClearItem();
        m_cdyFristAward.ClearItem();
        m_cdyMagicTowerTag.ClearItem();
        m_magicTowerLevelList.Clear();
        m_magicTowerTagList.Clear();

        Dictionary<uint, CSceneLoader>.Enumerator itermInfo = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetDict().GetEnumerator();
        int index = 0;
        while (itermInfo.MoveNext())
        {
            // Integer division by 1000000 gives the key's category: 7000003 gives 7, and only the
            // public-protect category is kept.
            if (itermInfo.Current.Key / 1000000u == (uint)eManorType.ePublicProtect)
            {
                MagicTowerLevelComponent magicTower = new MagicTowerLevelComponent(this.m_cdyMagicTowerLevel, index, this, itermInfo.Current.Value);
                m_magicTowerLevelList.Add(magicTower);
                MagicTowerTagComponent magicTowerTag = new MagicTowerTagComponent(this.m_cdyMagicTowerTag, index, itermInfo.Current.Value);
                m_magicTowerTagList.Add(magicTowerTag);
                index++;
            }
        }
        // With no matching scene, nothing is selected and the award row stays empty.
        if (m_magicTowerLevelList.Count > 0)
        {
            this.SetLevelComponent(m_magicTowerLevelList[0]);
        }
        this.InitAvatar();
        m_labMyLevel.Text = "Lv." + SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel.ToString();
        m_labMyName.Text = Common.SetPlayerName(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().szPlayerName);
        uint curCount = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiEscortNum;
        // Remaining runs are the allowance minus uiEscortNum, so 1 used of 3 shows "2/3".
        uint remainCount = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().GetUnionProtectCount() - curCount;
        m_labChallengeCount.Text = remainCount.ToString() + "/" + SingletonObject<CPlayer>.GetInst().GetPlayerInfo().GetUnionProtectCount().ToString();
        SetFightValue(SingletonObject<CPlayer>.GetInst().GetPlayerGS());
        // From VIP 4, each run after the second costs 25 diamonds more: curCount 3 shows 25 and
        // curCount 5 shows 75. Below VIP 4 only the tip shows, and the cost object is left as it
        // was.
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiVipLevel >= 4)
        {
            m_labVipTip.SetActive(false);
            if (curCount > 2)
            {
                m_costObj.SetActive(true);
                this.m_labDiamondCost.Text = ((curCount - 2) * 25).ToString();
            }
            else
            {
                m_costObj.SetActive(false);
            }
        }
        else
        {
            m_labVipTip.SetActive(true);
        }
    }

    /// <summary>
    /// Builds the player's model at a fixed far position, sets its camera offset, draws it into the
    /// avatar texture and gives it depth 19.
    /// </summary>
    private void InitAvatar()
    {
        m_seftAvatar = new AvatarLoading(true, false);
        m_seftAvatar.Init();
        m_seftAvatar.InitAvatar(SingletonObject<CPlayer>.GetInst());
        m_seftAvatar.SetPosition(new Vector3(1000f, 3000f, 0f));
        m_seftAvatar.MovePos = new Vector3(0f, 0f, 1000f);
        m_seftAvatar.CameraTrans.localPosition = new Vector3(-2.87f, -0.58f, -2.09f);
        m_seftAvatar.SetUITexture = m_texAvatar;
        m_seftAvatar.Depth = 19;
    }
    #region OnClick
    private void OnOpenBaoXiangClick(CButton source)
    {
        SingletonObject<EveryDayAwardMediator>.GetInst().Open(eManorType.ePublicProtect);
    }

    private void OnEnterClick(CButton source)
    {
        // A scene level above the player's level makes the click do nothing. Otherwise the partner
        // window opens; no battle request is sent from here.
        if (m_curMagicTowerLevel.Loader.GetSceneLevel() > SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel)
        {
            return;
        }
        SingletonObject<HelpPartnerMediator>.GetInst().Open();
    }
    #endregion
    /// <summary>
    /// Rounds the power to a whole number and writes its digits right-aligned into the six sprites,
    /// hiding the unused leading ones. For example, 98765 hides slot 0 and fills slots 1 to 5, and
    /// more than six digits keep only the leading six.
    /// </summary>
    public void SetFightValue(float fGS)
    {
        string fightingValue = fGS.ToString("f0");
        int starIndex = 6 - fightingValue.Length;
        if (starIndex < 0)
        {
            starIndex = 0;
        }
        int i;
        for (i = 0; i < starIndex; i++)
        {
            fightingIcon[i].SetActive(false);
        }
        for (int j = 0, length = fightingValue.Length; j < length && starIndex < fightingIcon.Length; j++)
        {
            fightingIcon[starIndex].SetSprite("number_power_" + fightingValue[j], false);
            if (!fightingIcon[starIndex].IsActive())
            {
                fightingIcon[starIndex].SetActive(true);
            }
            starIndex++;
        }
    }
    #region GUI按钮的处理函数
    /// <summary>
    /// The model is released before the window closes.
    /// </summary>
    private void OnCloseClick(CButton source = null)
    {
        ReleaseAvatar();
        base.Close();
    }

    private void OnReplaceClick(CButton source = null)
    {
        SingletonObject<HelpPartnerMediator>.GetInst().Open();
    }

    /// <summary>
    /// Skips the release when no model was ever built.
    /// </summary>
    public void ReleaseAvatar()
    {
        if (m_seftAvatar != null)
        {
            m_seftAvatar.Release(eObjectDestroyType.Memory);
        }
    }
    #endregion
}
