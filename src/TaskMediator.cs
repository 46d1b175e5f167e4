/*
 * Runs the story dialog panel. Open stores the current quest and arms the reward display. Each
 * InitPanel call lays out the panel for the given eDialogType, chooses Battle or HomeNpc from the
 * game state while filling rewards, sets the speaker name and portrait from npcid, and starts the
 * type-writer text. Update watches for a click or touch to close one-shot dialogs and to trigger
 * NpcTaskManager's submit check. Close clears text, reward rows and portrait so the next opening
 * starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp(GenFlag.No)]
public class TaskMediator : BaseMediator
{
    private CLabel m_labDialogText;

    private CLabel m_labNpcName;
    private GameObject m_bottomObj;
    private GameObject m_bottomLeftObj;
    private GameObject m_jiangliObj;
    private CSprite m_sprNameBg;
    private UITweenControl<TweenAlpha> tweenAlphaControl;
    /// <summary>
    /// Set only by InitAwardObj from the game state, not from the eDialogType argument; it selects
    /// the name and portrait branch in InitPanel.
    /// </summary>
    public enum DialogType
    {
        None,
        HomeNpc,//剧情
        Battle,//战斗剧情
    }

    private TypeWriteEffectExtend typeWriteEffect;
    public CButton m_btnPass;
    private CPlayer m_cPlayer;
    string path = string.Empty;
    private DialogType m_dialogType = DialogType.None;
    /// <summary>
    /// Copied from InitPanel's m_click; when true, the next click or touch in Update closes the
    /// panel.
    /// </summary>
    private bool m_edialogType = false;
    /// <summary>
    /// Filled by ShowAwardText with each reward row's name-and-count text, in awardListDic
    /// enumeration order.
    /// </summary>
    public List<string> awardStrList = new List<string>();//展示奖励文本
    private Dictionary<uint, int> awardListDic = new Dictionary<uint, int>();//奖励id 数量
    public Dictionary<uint, int> AwardListDic
    {
        get { return awardListDic; }
    }
    /// <summary>
    /// When set, the next InitPanel hides the reward block and clears the flag; Close also clears
    /// it.
    /// </summary>
    public bool HasShowAward = false;
    /// <summary>
    /// Counts InitPanel calls since the last Close.
    /// </summary>
    private int m_dialogIndex = 0;

    public TaskMediator()
    {
    }
    private uint mtaskid;
    private CSprite m_avatarTexture;
    /// <summary>
    /// Set true by Open and cleared after the first reward display in the Home state, so within one
    /// opening only the first home dialog line fills the reward rows.
    /// </summary>
    private bool isQuestFinish;
    public override void Open()
    {
        base.Open();
        m_cPlayer = SingletonObject<CPlayer>.GetInst();
        mtaskid = m_cPlayer.CurQuestID;
        isQuestFinish = true;
    }

    protected override void AddEvent()
    {
        base.AddEvent();

        m_btnPass = panel.GetElementBase("(Button)pass") as CButton;
        m_btnPass.SetClickDelegate(OnPassPlot);
        m_bottomObj = panel.ElementObj.transform.FindChild("bottom").gameObject;
        m_labDialogText = panel.GetElementBase("(Label)dialoguetext") as CLabel;
        // An existing TypeWriteEffectExtend on the label is reused, and one is added only when
        // none is present, so the label never carries two.
        typeWriteEffect = m_labDialogText.ElementObj.gameObject.GetComponent<TypeWriteEffectExtend>();
        if (typeWriteEffect == null)
        {
            typeWriteEffect = m_labDialogText.ElementObj.gameObject.AddComponent<TypeWriteEffectExtend>();
        }
        m_labNpcName = panel.GetElementBase("(Label)npcname") as CLabel;
        m_awardComponent = panel.GetElementBase("(DynamicComponent)jianliitem") as CDynamicComponent;
        m_jiangliObj = m_bottomObj.transform.FindChild("jianli").gameObject;

        m_avatarTexture = panel.GetElementBase("(Sprite)modle") as CSprite;
        m_bottomLeftObj = panel.ElementObj.transform.FindChild("bottomleft").gameObject;
        tweenAlphaControl = panel.GetTweenAlpha();

        m_sprNameBg = panel.GetElementBase("(Sprite)namedi") as CSprite;
    }

    /// <summary>
    /// 面板初始化
    /// </summary>
    /// <param name="npcid"></param>
    /// <param name="diatext"></param>
    /// <param name="type"></param>
    /// <param name="m_click"></param>
    public void InitPanel(int npcid, string diatext,string npcname="",eDialogType type = eDialogType.Normal, bool m_click = false)
    {
        // Old text is cleared before the layout changes, so the previous line does not show in the
        // new layout.
        typeWriteEffect.mText = string.Empty;
        m_labDialogText.Text = string.Empty;//清空
        m_edialogType = m_click;

        SetUIActive(type);

        // Must run before the branch below because it sets m_dialogType from the game state; in a
        // state other than Battle or Home it leaves m_dialogType as it was, and with None no name
        // or portrait is set.
        InitAwardObj();//通关奖励赋值


        // The previous portrait is cleared first; if no branch below loads one, the portrait stays
        // empty.
        ReleaseAvatar();
        string str = string.Empty;

        m_dialogIndex++;

        if (m_dialogType == DialogType.Battle)
        {
            // npcid -1 uses the player's home avatar name and job portrait, -2 uses the caller's
            // npcname with the shared "commonmonster" sprite, and any other value is looked up as
            // a monster table id.
            if (npcid == -1)
            {
                str = Common.SetPlayerName(m_cPlayer.GetHomeAvatarInfo().szPlayerName);
                if (string.IsNullOrEmpty(str))
                {
                    // Text 9921011 is the fallback when the player name comes back empty.
                    str = CGUITextLoader.GetText(9921011);
                }
                // The portrait sprite name is the job number as text, so job 3 loads sprite "3".
                CreatSelfAvatar((uint)m_cPlayer.GetHomeAvatarInfo().uiPlayerJob);
            }
            else if (npcid == -2)
            {
                str = npcname;
                UITool.LoadSprite(this.m_avatarTexture, "atlas_ui_taskicon_v1", "commonmonster", false, true);
            }
            else
            {
                CMonsterLoader cLoader = SingletonObject<CStaticDownload<CMonsterLoader>>.GetInst().GetStaticInfo((uint)npcid);
                // In battle, a monster id missing from the table loads no portrait and leaves the
                // name empty; a non-empty npcname overrides the table name.
                if (cLoader != null)
                {
                    //npcname文本
                    if (string.IsNullOrEmpty(npcname))
                    {
                        str = cLoader.GetNpcName();
                    }
                    else
                    {
                        str = npcname;
                    }
                    CreatNpc((uint)npcid);
                }
            }
        }
        else if (m_dialogType == DialogType.HomeNpc)
        {
            if (npcid == -1)
            {
                str = Common.SetPlayerName(m_cPlayer.GetHomeAvatarInfo().szPlayerName);
                if (string.IsNullOrEmpty(str))
                {
                    str = CGUITextLoader.GetText(9921011);
                }
                CreatSelfAvatar((uint)m_cPlayer.GetHomeAvatarInfo().uiPlayerJob);
            }
            else if (npcid == -2)
            {
                str = npcname;
                UITool.LoadSprite(this.m_avatarTexture, "atlas_ui_taskicon_v1", "commonmonster", false, true);
            }
            else
            {
                // Unlike the battle branch, home dialog ignores npcname for table ids and loads
                // the portrait even when the table has no entry.
                CMonsterLoader cLoader = SingletonObject<CStaticDownload<CMonsterLoader>>.GetInst().GetStaticInfo((uint)npcid);
                if (cLoader != null)
                {
                    str = cLoader.GetNpcName();
                }
                CreatNpc((uint)npcid);
            }
        }
        
        if (HasShowAward)
        {
            m_jiangliObj.SetActive(false);
            HasShowAward = false;
        }

        m_labNpcName.Text = str;
        SetDialogText(diatext);
    }

    private void SetUIActive(eDialogType type)
    {
        switch (type)
        {
            case eDialogType.Normal:
                SetBottomActive(true);
				// Normal: the bottom area is shown and the label sits at (-172, 176) with width
				// 574 and font size 24; z is kept.
				m_labDialogText.ElementObj.transform.localPosition = new Vector3(-172, 176, m_labDialogText.ElementObj.transform.localPosition.z);

                m_labDialogText.MyLabel.width = 574;
                m_labDialogText.MyLabel.fontSize = 24;
                break;

            case eDialogType.BlackDialog:

                // SetBottomActive(false) also hides the dialog label, so it is turned back on
                // below; the text then sits at (-287, 521) with font size 36.
                SetBottomActive(false);
				SetDialogTextActive(true);

				m_labDialogText.ElementObj.transform.localPosition = new Vector3(-287, 521, m_labDialogText.ElementObj.transform.localPosition.z);

                m_labDialogText.MyLabel.width = 574;
                m_labDialogText.MyLabel.fontSize = 36;
                break;
            case eDialogType.PlotWithoutDialog:
                // Here the label stays hidden along with the bottom area but still gets the Normal
                // layout. Other eDialogType values leave the layout untouched.
                SetBottomActive(false);
				m_labDialogText.ElementObj.transform.localPosition = new Vector3(-172, 176, m_labDialogText.ElementObj.transform.localPosition.z);
                m_labDialogText.MyLabel.width = 574;
                m_labDialogText.MyLabel.fontSize = 24;
                break;
        }
    }

	public void SetDialogText(string text)
	{
		// Offset 0 makes the effect type the new text from its first character.
		typeWriteEffect.mText = text;
		typeWriteEffect.mOffset = 0;
	}

    /// <summary>
    /// 任务通关配置
    /// </summary>
    private void InitAwardObj()
    {
        // In battle, rewards are always hidden through ShowAwardText(0).
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Battle)
        {
            m_dialogType = DialogType.Battle;
            ShowAwardText(0);
        }
        else if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Home)
        {
            m_dialogType = DialogType.HomeNpc;
            if (isQuestFinish)
            {
                // Uses CurQuestID at this call, not the id stored by Open.
                ShowAwardText(m_cPlayer.CurQuestID);
                isQuestFinish = false;
            }
        }

    }

    /// <summary>
    /// 控制底部区域显隐
    /// </summary>
    /// <param name="isactive"></param>
    public void SetBottomActive(bool isactive)
    {
        // Each object is null-checked, so a call before AddEvent has found them does nothing
        // instead of throwing.
        if (m_bottomObj != null)
        {
            m_bottomObj.SetActive(isactive);
        }
        if (m_labDialogText != null)
        {
            m_labDialogText.SetActive(isactive);
        }
        if (m_bottomLeftObj != null)
        {
            m_bottomLeftObj.SetActive(isactive);
        }
    }

    /// <summary>
    /// 控制跳过按钮显隐
    /// </summary>
    /// <param name="isactive"></param>
    public void SetBtnPassActive(bool isactive)
    {
        m_btnPass.SetActive(false);
    }

	public void SetDialogTextActive(bool isactive)
	{
		if (m_labDialogText != null)
        {
            m_labDialogText.SetActive(isactive);
        }
	}

    private CDynamicComponent m_awardComponent;
    
    public CDynamicComponent m_awardCdynamicComponent
    {
        get
        {
            return m_awardComponent;
        }
    }

    /// <summary>
    /// 清空奖励UI展示
    /// </summary>
    private void ReleaseComponent()
    {
        if (m_awardCdynamicComponent != null)
        {
            m_awardCdynamicComponent.ClearItem();
        }
    }

    /// <summary>
    /// 刷新奖励UI
    /// </summary>
    /// <param name="id"></param>
    private void ShowAwardText(uint id)
    {
        // Both collections are cleared first; Dictionary.Add throws on an existing key, so the two
        // Adds below rely on this.
        awardStrList.Clear();
        awardListDic.Clear();
        if (id != 0)
        {
            CQuestLoader cQuestLoader = SingletonObject<CStaticDownload<CQuestLoader>>.GetInst().GetStaticInfo(id);
            // A quest id missing from the table leaves the reward block's visibility unchanged and
            // adds no rows.
            if (cQuestLoader != null)
            {
                m_jiangliObj.SetActive(true);
                // The quest pays its gold (41900101) and experience (41900104).
                awardListDic.Add(41900101u, (int)cQuestLoader.moneyIDNum);
                awardListDic.Add(41900104u, (int)cQuestLoader.expNum);
                foreach (KeyValuePair<uint, int> award in awardListDic)
                {
                    awardStrList.Add(new TaskAwardComponent(this, award.Key, award.Value).m_awardstr);
                }
            }
        }
        else
        {
            m_jiangliObj.SetActive(false);
        }

        // Rows are laid out again even when none were added.
        m_awardComponent.RepositionNow(true, true);
    }

    /// <summary>
    /// 取消自动播放剧情
    /// </summary>
    /// <param name="source"></param>
    public void OnPassPlot(CButton source = null)
    {
        // Only a real button click passes a source; calls made with null do nothing.
        if (source == null)
        {
            return;
        }
        SingletonObject<CStoryManage>.GetInst().Jump();
    }
    


    /// <summary>
    /// 每帧刷新
    /// </summary>
    public override void Update()
    {
        base.Update();
        // GetMouseButtonDown is true on one frame per press, but touchCount > 0 holds on every
        // frame a finger stays down.
        if (Input.GetMouseButtonDown(0) || Input.touchCount >0)
        {
            if (m_edialogType)
            {
                m_edialogType = false;
                Close();
            }

            if (SingletonObject<NpcTaskManager>.GetInst().isAllowSend)
            {
                // The flag is cleared before CheckForSubmit, so one allowed send triggers one
                // check even while a touch persists.
                SingletonObject<NpcTaskManager>.GetInst().isAllowSend = false;
                SingletonObject<NpcTaskManager>.GetInst().CheckForSubmit();
            }
        }
    }

    public override void Close(CButton source = null)
    {
        // When the panel is already closed this returns, so a second Close, for example after
        // Update closed it, skips the cleanup.
        if (!IsOpen)
        {
            return;
        }
        base.Close(source);
        m_labDialogText.Text = string.Empty;
        typeWriteEffect.mText = string.Empty;
        typeWriteEffect.mOffset = 0;
        m_dialogIndex = 0;
        HasShowAward = false;
        // In the Home state the same state is set again through SetGameState.
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Home)
        {
            SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.Home);
        }

        ReleaseComponent();
        ReleaseAvatar();

		// Only y is restored to 176; x, width and font size keep the last layout until the next
		// SetUIActive.
		m_labDialogText.ElementObj.transform.localPosition = new Vector3(m_labDialogText.ElementObj.transform.localPosition.x, 176, m_labDialogText.ElementObj.transform.localPosition.z);
    }

    public void ReSetPlayerInfoUI()
	{
		SingletonObject<UIManager>.GetInst().ReSetAvatarInfoComponent();
	}

    /// <summary>
    /// 清空立绘
    /// </summary>
	private void ReleaseAvatar()
	{
		if(m_avatarTexture != null)
		{
			m_avatarTexture.ResetSprite();
		}
    }

    private void CreatNpc(uint npcid)
    {
        // Portrait sprites in atlas_ui_taskicon_v1 are named by the id's decimal text;
        // CreatSelfAvatar loads a job number the same way.
        UITool.LoadSprite(this.m_avatarTexture, "atlas_ui_taskicon_v1", npcid.ToString(), false, true);
    }

    private void CreatSelfAvatar(uint npcid)
    {
        UITool.LoadSprite(this.m_avatarTexture, "atlas_ui_taskicon_v1", npcid.ToString(), false, true);
    }
}
