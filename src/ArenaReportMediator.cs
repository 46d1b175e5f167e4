/*
 * Shows the arena battle log list over a blurred UI camera. Open requests the log from
 * ArenaManager. InitReport builds up to ten ArenaBattleFieldComponent rows from logInfoList and
 * passes them, with the full list, to an ArenaReportScrollView that reuses the rows while
 * scrolling. Close resets the scroll, clears the rows and removes the blur.
 */
using Protocol;
using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// 战报界面
/// </summary>

[Hotfix]
[LuaCallCSharp]
public class ArenaReportMediator : BaseMediator
{    
    private CDynamicComponent m_cdyBattleFieldComponent;
    private ArenaManager marenaManager;
    private CButton m_btnFullScreen;
    private Camera imageCamera;
    private GameObject m_nodataObj;

    private ArenaReportScrollView scrollView;
    private List<ArenaBattleFieldComponent> arenaReportComponents = new List<ArenaBattleFieldComponent>();
    /// <summary>
    /// Caps how many rows are created. With 25 log entries only 10 rows exist and the scroll view
    /// refills them; with 3 entries, 3 rows exist.
    /// </summary>
    private int m_maxShow = 10;
    protected override void AddEvent()
    {
        base.AddEvent();
        m_btnFullScreen = panel.GetElementBase("(Button)exit") as CButton;
        m_btnFullScreen.SetClickDelegate(Close);
        // A drag-scroll component on the exit button is reused or added, then pointed at the
        // scroll view, so drags that start on the button scroll the list.
        CDragScrollView cds = m_btnFullScreen.ElementObj.GetComponent<CDragScrollView>();
        if (cds == null)
        {
            cds = m_btnFullScreen.ElementObj.AddComponent<CDragScrollView>();
        }
        m_cdyBattleFieldComponent = panel.GetElementBase("(DynamicComponent)arenabattlefield") as CDynamicComponent;
        imageCamera = GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<Camera>();

        m_nodataObj = panel.ElementObj.transform.FindChild("center/nodata").gameObject;
        m_nodataObj.SetActive(false);
        // The scroll view sits on the dynamic component's parent. When it is added here, it is set
        // to vertical, stops dragging when the content fits, and is given the dynamic component
        // for position offsets.
        scrollView = m_cdyBattleFieldComponent.ElementObj.transform.parent.GetComponent<ArenaReportScrollView>();
        if (scrollView == null)
        {
            scrollView = m_cdyBattleFieldComponent.ElementObj.transform.parent.gameObject.AddComponent<ArenaReportScrollView>();
            scrollView.movement = UIScrollView.Movement.Vertical;
            scrollView.disableDragIfFits = true;
            scrollView.DynamicComponent = m_cdyBattleFieldComponent.ElementObj.transform;
        }
        cds.scrollView = scrollView;   
    }

    public override void Open()
    {
        base.Open();
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(imageCamera, eImageEffect.FastBlur, 8);
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3.0f, 0.25f);
        marenaManager = SingletonObject<ArenaManager>.GetInst();
        marenaManager.OnC2GRequestArenaLog();
    }
    /// <summary>
    /// Reads logInfoList as it stands when called. An empty list shows a red tip and the no-data
    /// object instead of rows.
    /// </summary>
    public void InitReport()
    {
        int nnumber = marenaManager.logInfoList.Count;
        if (nnumber == 0)
        {
            string str = CGUITextLoader.GetText(9941029);
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(str, Color.red);
            m_nodataObj.SetActive(true);
            return;
        }
        m_nodataObj.SetActive(false);
        for (int i = 0; i < m_maxShow; i++)
        {
            if (i >= nnumber)
            {
                break;
            }
            ArenaBattleFieldComponent arenaBattleFieldComponent = new ArenaBattleFieldComponent(this, marenaManager.logInfoList[i]);
            arenaReportComponents.Add(arenaBattleFieldComponent);
        }
        // The full list goes to the scroll view with the rows, so that rows can take entries
        // beyond the first ten.
        scrollView.Init(arenaReportComponents, marenaManager.logInfoList);
        scrollView.ResetPosition();
        m_cdyBattleFieldComponent.RepositionNow(true);
    }
    public override void Close(CButton source = null)
    {
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
        ReleaseBattleFieldComponent();
        // Clearing the row list keeps the next InitReport from adding to rows left from an earlier
        // opening.
        arenaReportComponents.Clear();
        base.Close(source);
        EasyTouch.SetEnabled(true);
        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();
    }

    private void ReleaseBattleFieldComponent()
    {
        if (cDynamicBattleFieldComponent != null)
        {
            cDynamicBattleFieldComponent.ClearItem();
        }
    }
    public CDynamicComponent cDynamicBattleFieldComponent
    {
        get { return m_cdyBattleFieldComponent; }
    }
}
