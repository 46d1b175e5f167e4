/*
 * Drives the magic tower window. On opening it adds one level entry and one tag entry for every
 * static scene whose key falls in the magic tower category, then selects the first. It also shows
 * the player's name, level, combat power, remaining challenges and any extra diamond cost.
 * Selecting a level highlights it and rebuilds the award row from that scene's data. Enter sends a
 * battle request for the selected level's key, and close hides the window and frees the player
 * model that InitAvatar builds on each opening.
 */
using UnityEngine;
using System.Collections.Generic;

internal class MagicTowerMediator : BaseMediator
{
    /// <summary>
    /// Level and tag entries are added in pairs that share one index, so position i in both lists
    /// describes the same scene.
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

    private CDynamicComponent m_cdyFristAward;
    private CDynamicComponent m_cdyMagicTowerLevel;
    private CDynamicComponent m_cdyMagicTowerTag;

    /// <summary>
    /// The selected level; it stays null until SetLevelComponent first runs.
    /// </summary>
    private MagicTowerLevelComponent m_curMagicTowerLevel = null;

    /// <summary>
    /// Player model built anew by InitAvatar on every Open and released on close.
    /// </summary>
    private AvatarLoading m_seftAvatar = null;
    
    private GameObject m_costObj;

    /// <summary>
    /// Moves the highlight to component and refreshes the level labels and the award row. Only one
    /// level is lit at a time, because the previous selection is switched off first. The scene
    /// description is expected as text, then '$', then award ids joined by '~'. For example,
    /// "12000$101~102" puts "12000" in the recommended label and, on a cleared level, awards 101
    /// and 102 in slots 0 and 1.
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
        uint key = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiMagicTowerMax;
        // Keys above uiMagicTowerMax, the player's best cleared level, are not yet cleared and get
        // the first-clear award list. Any other key gets the regular awards taken from the
        // description.
        if (m_curMagicTowerLevel.Loader.GetKey() > key)
        {
            m_labFirstPass.ElementObj.GetComponent<UILocalize>().key = "shoutongjiangli";
            m_labFirstPass.ElementObj.GetComponent<UILocalize>().Localize();
            m_cdyFristAward.ClearItem();
            List<List<uint>> listFristKillAward = m_curMagicTowerLevel.Loader.GetFristKillAwardList();
            foreach (var item in listFristKillAward)
            {
                // Only the first number of each inner award list is shown, and index gives each
                // award its slot.
                UnionAwardComponent unionAward = new UnionAwardComponent(m_cdyFristAward, item[0], index, 1);
                index++;
            }
        }
        else
        {
            m_labFirstPass.ElementObj.GetComponent<UILocalize>().key = "putongjiangli";
            m_labFirstPass.ElementObj.GetComponent<UILocalize>().Localize();
            m_cdyFristAward.ClearItem();
            // Each '~'-separated piece must parse as a uint, since uint.Parse throws on any other
            // text.
            string[] list = m_curMagicTowerLevel.Loader.GetDescribe().Split('$')[1].Split('~');
            List<uint> listAward = new List<uint>();
            foreach (var item in list)
            {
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
    /// Binds every widget by its element name once, when the panel is set up. Open,
    /// SetLevelComponent and the click handlers rely on these lookups having found their elements.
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
        // Six digit sprites, fighting1 to fighting6, used by SetFightValue; slot 0 holds the
        // highest digit place.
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
        m_cdyFristAward = panel.GetElementBase("(DynamicComponent)magictoweraward") as CDynamicComponent;
        m_cdyMagicTowerLevel = panel.GetElementBase("(DynamicComponent)magictowerlevel") as CDynamicComponent;
        m_cdyMagicTowerTag = panel.GetElementBase("(DynamicComponent)magictowertag") as CDynamicComponent;
        m_costObj = panel.FindChild("center/cost");
    }

    /// <summary>
    /// Everything is cleared first so that reopening does not stack entries from the previous
    /// opening.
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
            // Integer division by one million keeps the top part of the key, the scene category. A
            // key of 3000012 gives 3, and only keys of the magic tower category pass.
            if (itermInfo.Current.Key / 1000000u == (uint)eManorType.eMagicTower)
            {
                MagicTowerLevelComponent magicTower = new MagicTowerLevelComponent(this.m_cdyMagicTowerLevel, index, this, itermInfo.Current.Value);
                this.m_magicTowerLevelList.Add(magicTower);
                MagicTowerTagComponent magicTowerTag = new MagicTowerTagComponent(this.m_cdyMagicTowerTag, index, itermInfo.Current.Value);
                this.m_magicTowerTagList.Add(magicTowerTag);
                // index grows only on a match, so the entries are numbered 0, 1, 2 and so on with
                // no gaps.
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
        uint curCount = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiMagicTowerCount;
        // Remaining attempts are the daily allowance minus the attempts used, so the label reads
        // "3/5" when 2 of 5 are used.
        uint remainCount = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().GetMagicTowerCount() - curCount;
        m_labChallengeCount.Text = remainCount.ToString() + "/" + SingletonObject<CPlayer>.GetInst().GetPlayerInfo().GetMagicTowerCount().ToString();
        SetFightValue(SingletonObject<CPlayer>.GetInst().GetPlayerGS());
        // From VIP level 4 the tip hides and a diamond cost may show: each attempt after the first
        // two costs 25 more, so curCount 4 shows 50. Below level 4 the tip shows and the cost
        // object is left as it was.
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
    /// Builds the player's model at a fixed far position with its own camera offset and depth 19.
    /// Each call makes a new AvatarLoading and replaces the previous reference.
    /// </summary>
    private void InitAvatar()
    {
        m_seftAvatar = new AvatarLoading(true, false);
        m_seftAvatar.Init();
        m_seftAvatar.InitAvatar(SingletonObject<CPlayer>.GetInst());
        m_seftAvatar.SetPosition(new Vector3(1000f, 3000f, 0f));
        m_seftAvatar.MovePos = new Vector3(0f, 0f, 1000f);
        m_seftAvatar.CameraTrans.localPosition = new Vector3(-2.87f, -0.58f, -2.09f);
        m_seftAvatar.Depth = 19;
    }
    #region OnClick
    private void OnOpenBaoXiangClick(CButton source)
    {
        SingletonObject<EveryDayAwardMediator>.GetInst().Open(eManorType.eMagicTower);
    }

    /// <summary>
    /// The click is ignored when the level's scene level is above the player's level. Otherwise an
    /// enter battle request carrying the selected level's key is sent.
    /// </summary>
    private void OnEnterClick(CButton source)
    {
        if (m_curMagicTowerLevel.Loader.GetSceneLevel() > SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel)
        {
            return;
        }
        SingletonObject<CPlayer>.GetInst().OperBattle(Protocol.EnumBattleOper.EnumBattleOper_Enter, 0, m_curMagicTowerLevel.Loader.GetKey());
    }
    #endregion
    /// <summary>
    /// Writes combat power right-aligned into the six digit sprites; leading slots are hidden. E.g.
    /// 1234 gives "1234", slots 0-1 hidden, 2-5 show the digits. Past six digits, only the first
    /// six are shown.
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
    /// The window closes before the player model's memory is freed.
    /// </summary>
    private void OnCloseClick(CButton source = null)
    {
        base.Close();
        m_seftAvatar.Release(eObjectDestroyType.Memory);
    }
    
    /// <summary>
    /// A public release that skips the call when no model was ever built.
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
