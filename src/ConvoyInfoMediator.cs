/*
 * Shows a scrolling, slide-in panel of convoy log lines for the current player. LoadLocalInfo
 * rebuilds it from the history stored in PlayerPrefs, and addConvoyInfo appends live lines,
 * keeping at most ten entries and placing each one from the height of the entry before it. Open
 * slides the panel in from startPosition. The close buttons call EndPositionPanel, which slides
 * the panel back; when that tween finishes, CloseWindow re-enables the info entry on the caiji or
 * convoy mediator and closes. The open flag links these steps so a second close request during the
 * slide is ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[Hotfix]
internal class ConvoyInfoMediator : BaseMediator
{
    private CDynamicComponent m_convoyInfoComponent;//滚动型容器,但和ScrollView不同
    private UIScrollView m_convoyInfoScrollView;

    /// <summary>
    /// Entries in display order, oldest first, kept in step with the items in m_convoyInfoComponent
    /// so index 0 is the item removed when the cap is reached.
    /// </summary>
    List<ConvoyInfoComponent> convoyInfoList = new List<ConvoyInfoComponent>();
    private ConvoyInfoComponent m_component;
    private UITweenControl<TweenPosition> endpositionPanel;
    private UITweenControl<TweenPosition> startpositionPanel;
    /// <summary>
    /// Set when a closing slide starts and cleared by Open; it blocks a second closing slide and
    /// lets WhenCloseWindow act only for a close that was begun.
    /// </summary>
    private bool open;
    /// <summary>
    /// Hidden y offset of the panel: the start of the opening slide, the target of the closing
    /// slide and the snap position in CloseWindow.
    /// </summary>
    private float startPosition = -600;
    private int m_index;
    public float endPosition;

    public List<string> InfoList = new List<string>();

    private CButton m_btnClose;//关闭
    private CButton m_fullScreenExit;//全屏状态退出
    private string playerKey;

    public CDynamicComponent ConvoyInfoComponent { get { return m_convoyInfoComponent; } }
    #region 生命周期

    protected override void AddEvent()
    {
        m_convoyInfoComponent = panel.GetElementBase("(DynamicComponent)infogroup") as CDynamicComponent;
        if (m_convoyInfoComponent != null)
        {
            m_convoyInfoScrollView = m_convoyInfoComponent.ElementObj.GetComponent<UIScrollView>();
        }
        m_convoyInfoScrollView.enabled = true;

        m_btnClose = panel.GetElementBase("(Button)closeinfo") as CButton;
        m_btnClose.SetClickDelegate(CloseInfo);

        m_fullScreenExit = panel.GetElementBase("(Button)exit") as CButton;
        m_fullScreenExit.SetClickDelegate(CloseInfo);
        m_index = 0;
        // One tween control drives the opening slide and the other the closing slide; only the
        // closing one gets a finish delegate.
        endpositionPanel = panel.GetTweenPosition();
        startpositionPanel = panel.GetTweenPosition();
    }

    #endregion 生命周期

    #region 消息相关

    /// <summary>
    /// 添加一条信息
    /// </summary>
    /// <param name="Text"></param>
    public void addConvoyInfo(string Text)
    {
        m_component = new ConvoyInfoComponent(this);
        // With ten entries shown, the oldest is removed from both the container and the list, and
        // the rest are repositioned before the new one is added, so the count stays at ten.
        if (convoyInfoList.Count == 10)
        {
            m_convoyInfoComponent.RemoveItem(convoyInfoList[0].GetPanel());
            convoyInfoList.RemoveAt(0);
            UpdateConvoyInfoPos();
        }
        // m_index is the slot of the new entry; the first entry goes at y 0 and any later one at
        // the value CalHeight returns for the entry just before it.
        m_index = convoyInfoList.Count;
        convoyInfoList.Add(m_component);

        if (m_index <= 0)
        {
            m_component.setConvoyInfo(Text, 0);
        }
        else
        {
            float height = convoyInfoList[m_index - 1].CalHeight();
            m_component.setConvoyInfo(Text, height);
        }
    }

    /// <summary>
    /// 重新确定坐标
    /// </summary>
    public void UpdateConvoyInfoPos()
    {
        // Applies the same rule as addConvoyInfo to every entry after a removal: entry 0 at 0,
        // entry i at CalHeight of entry i-1.
        for (int i = 0; i < convoyInfoList.Count; i++)
        {
            if (i == 0)
            {
                convoyInfoList[0].SetPanelPostY(0);
            }
            else
            {
                float height = convoyInfoList[i - 1].CalHeight();
                convoyInfoList[i].SetPanelPostY(height);
            }
        }
    }

    public void EndPositionPanel()
    {
        if (!open)//避免重复出现hack
        {
            open = true;
            // Slides from endPosition to startPosition over 0.4 seconds, and WhenCloseWindow runs
            // when the slide ends.
            m_convoyInfoScrollView.ResetPosition();
            endpositionPanel.SetFinishDelegate(WhenCloseWindow);
            endpositionPanel.Begin(panel.ElementObj, new Vector3(0, endPosition, 0), new Vector3(0, startPosition, 0), 0.4f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0);
        }
    }

    private void WhenCloseWindow()
    {
        if (open)//避免重复出现hack
        {
            CloseWindow();
        }
    }
    #endregion 消息相关

    #region CD开关
    public override void Open()
    {
        base.Open();
        // endPosition is read as the slide target before it is reset to 0 below, so the slide uses
        // the value held when Open is called.
        if (startpositionPanel != null)
        {
            open = false;
            startpositionPanel.Begin(panel.ElementObj, new Vector3(0, startPosition, 0), new Vector3(0, endPosition, 0), 0.4f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0);
        }
        endPosition = 0;
    }

    /// <summary>
    /// 读取本地快照
    /// </summary>
    public void LoadLocalInfo()
    {
        // Scroll position, container items and the entry list are emptied first so replayed
        // history does not stack on an earlier load.
        m_convoyInfoScrollView.ResetPosition();
        m_convoyInfoComponent.ClearItem();
        convoyInfoList.Clear();

        // The key is the player id plus a suffix for the current type and must match the key
        // GetLogResult writes; with neither type set it stays the bare id.
        playerKey = SingletonObject<LoginScene>.GetInst().GetCurrentLoginAvatar().uiPlayerId.ToString();

        if (ConvoyManager.GetInst().CurrentType == Protocol.EnumConvoyType.EnumConvoyType_reiki)
        {
            playerKey += "caiji";
            // The close button's first child carries the label; its localization key is switched
            // per mode and Localize applies it at once.
            m_btnClose.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "guanbicaijixinxi";
            m_btnClose.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
        }
        if (ConvoyManager.GetInst().CurrentType == Protocol.EnumConvoyType.EnumConvoyType_supplies)
        {
            playerKey += "convoy";
            m_btnClose.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "guanbihusongxinxi";
            m_btnClose.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
        }
        if (PlayerPrefs.HasKey(playerKey))
        {
            string localInfo = PlayerPrefs.GetString(playerKey);
            // GetLogResult stores the history URL-escaped, so it is unescaped before being split
            // on '$'.
            localInfo = WWW.UnEscapeURL(localInfo);

            InfoList = GetLocalInfo(localInfo);
            // Each stored text is replayed through addConvoyInfo, which keeps only the last ten on
            // screen.
            for (int i = 0; i < InfoList.Count; i++)
            {
                addConvoyInfo(InfoList[i]);
            }
        }
    }

    List<string> GetLocalInfo(string info)
    {
        List<string> infoList = new List<string>();
        // Stored data alternates id and text, as "id$text$id$text"; ids sit at even indices and
        // texts at odd ones, so "4$a$5$b" gives [a, b].
        string[] strList = info.Split('$');

        for (int i = 0, max = strList.Length; i < max; i++)
        {
            if (i % 2 != 0)
            {
                infoList.Add(strList[i]);
            }
        }
        return infoList;
    }
    public void CloseWindow()
    {
        // Snaps the panel to its hidden position so the next opening slide starts there, then
        // re-enables the info entry on the mediator matching CurrentType.
        panel.LocalPosition = new Vector3(0, startPosition, 0);
        if (ConvoyManager.GetInst().CurrentType == Protocol.EnumConvoyType.EnumConvoyType_reiki)
        {
            SingletonObject<CaijiMediator>.GetInst().SetConvoyInfoActive(true);
        }
        else
        {
            SingletonObject<ConvoyMediator>.GetInst().SetConvoyInfoActive(true);
        }
        Close();
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
    }

    public void CloseInfo(CButton source)
    {
        EndPositionPanel();
    }           //关闭按钮
    #endregion CD开关
}
