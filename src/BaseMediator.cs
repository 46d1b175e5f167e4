/*
 * Drives the lifetime of one UI panel: the prefab named by panelName is loaded on the first Open
 * or PreloadUI, then instantiated and registered with UIManager. It is configured once from
 * CPanelLoader, then shown, hidden and refreshed. The state field moves from NotLoad to Loading,
 * then to Open or Close; the isOpen flag records what callers asked for, so a request made while
 * loading is honoured when LoadPanelComplete runs. Each lifecycle step first calls its matching
 * Action property, letting outside code hook in without subclassing. One-time set-up is guarded by
 * isInited and the first-open hook by isFirstOpen.
 */
using UnityEngine;
using System;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class BaseMediator
{

    public enum eBaseMediatorState
    {
        Open,
        Close,
        Loading,
        NotLoad,
    }

    /// <summary>
    /// Extra width and height added to the full-screen collider built in AddBoxCollider.
    /// </summary>
    const int m_sizeOff = 300;
    protected bool isOpen = false;
    protected bool isInited = false;
    private CPanel m_panel = null;
    private Transform transform = null;
    private int m_depthIndex = 0;
    private UICamera uicamera = null;
    private Camera mycamera = null;
    private AnchorCamera anchorcamera = null;
    private int m_layer = 0;
	private bool m_bFixed = false;
    private bool m_bCommonBackground = false;
	private bool m_bAddCollider = false;

	protected bool isFirstOpen = true;
    protected eBaseMediatorState state = eBaseMediatorState.NotLoad;
    protected string panelName = string.Empty;

    public BaseMediator()
    {
        isOpen = false;
        isInited = false;
    }

    public System.Action UpdatePanelCallback { get; set; }
    public System.Action FirstOpenCallback { get; set; }
    public System.Action CloseCallback { get; set; }
    public System.Action UpdateCallback { get; set; }
    public System.Action LateUpdateCallback { get; set; }
    public System.Action OpenCallback { get; set; }
    public System.Action PreloadUICallback { get; set; }
    public System.Action AddEventCallback { get; set; }

    /// <summary>
    /// OpenCallback runs on every call, even when the panel is already open; in that case only
    /// UpdatePanel follows. isOpen is set before loading starts so LoadPanelComplete knows to open
    /// the panel, and while a load is pending nothing more is done here.
    /// </summary>
    public virtual void Open()
    {
        if (OpenCallback != null)
        {
            OpenCallback();
        }
        if (isOpen)
        {
            UpdatePanel();
            return;
        }

        isOpen = true;
        if (state == eBaseMediatorState.NotLoad)
        {
            LoadPanel();
        }
        else if (state != eBaseMediatorState.Loading)
        {
            DirectOpen();
        }

        NGUIText.Update();
        // panel stays null until the first load completes, so sounds are only set up once the
        // panel exists.
        if (panel != null)
        {
            panel.InitSound();
        }
    }

    public virtual void Close(CButton source = null)
    {
        if (!isOpen)
        {
            return;
        }
        if (CloseCallback != null)
        {
            CloseCallback();
        }
        // Clearing isOpen before the Loading check means a pending load will finish as Close
        // instead of opening.
        isOpen = false;
        if (state == eBaseMediatorState.Loading)
        {
            return;
        }
        SingletonObject<UIManager>.GetInst().CloseWnd(this);
        state = eBaseMediatorState.Close;
        m_panel.SetActive(isOpen);
        m_panel.ReleaseAllParticle(eObjectDestroyType.Memory);
    }

    public void Reversal()
    {
        if (isOpen)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public virtual void UpdatePanel()
    {
        if (UpdatePanelCallback != null)
        {
            UpdatePanelCallback();
        }
    }

    public virtual void Update()
    {
        if (UpdateCallback != null)
        {
            UpdateCallback();
        }
    }

    public virtual void LateUpdate()
    {
        if (LateUpdateCallback != null)
        {
            LateUpdateCallback();
        }
    }

    /// <summary>
    /// Loads without showing. If the load is still pending it returns, and set-up happens later in
    /// DirectOpen; otherwise the panel preloads its UI and, once only, gets its config, collider
    /// and events.
    /// </summary>
    public virtual void PreloadUI()
    {
        if (PreloadUICallback != null)
        {
            PreloadUICallback();
        }
        // Load Resource
        if (state == eBaseMediatorState.NotLoad)
        {
            LoadPanel();
        }
        if (state == eBaseMediatorState.Loading)
        {
            return;
        }

        if (m_panel != null)
        {
            m_panel.PreloadUI();
        }
        if (!isInited)
        {
            InitArg();
            AddBoxCollider();
            AddEvent();
        }

        isInited = true;
    }

    public eBaseMediatorState State
    {
        get
        {
            return state;
        }
    }

    /// <summary>
    /// Reads state, not isOpen: after Open on an unloaded panel, isOpen is true while this stays
    /// false until the load completes.
    /// </summary>
    public bool IsOpen
    {
        get
        {
            return state == eBaseMediatorState.Open;
        }
    }

    public Transform MyTrans
    {
        get
        {
            return transform;
        }
    }

    public Vector2 Position
    {
        get
        {
            if (transform == null)
            {
                return Vector2.zero;
            }
            return transform.localPosition;
        }

        // Only moves the panel when its root has a BoxCollider; x is shifted right by half the
        // collider width, and z is kept.
        set
        {
            if (transform != null)
            {
                Vector3 v = transform.localPosition;
                BoxCollider box = transform.GetComponent<BoxCollider>();
                if (box != null)
                {
                    float x = value.x + (box.size.x / 2);
                    float y = value.y;
                    transform.localPosition = new Vector3(x, y, v.z);
                }
            }
        }
    }

    public string PanelName
    {
        get
        {
            return panelName;
        }
        set
        {
            panelName = value;
        }
    }


    public GameObject Panelobj
    {
        get
        {
            return m_panel.ElementObj;
        }
    }

    public int Depth
    {
        get
        {
            return m_panel.Depth;
        }
        // Ignored once Fixed is true; otherwise child panels are renumbered from the new depth.
        set
        {
            if (!Fixed)
            {
                m_panel.Depth = value;
                ChildPanelDepth();
            }
        }
    }

    public bool PopWindow
    {
        get
        {
            return m_panel.PopUP;
        }
        set
        {
            m_panel.PopUP = value;
        }
    }

    public bool Fixed
    {
        get
        {
            return m_bFixed;
        }
        set
        {
            m_bFixed = value;
        }
    }

    public bool Collider
    {
        get
        {
            return m_bAddCollider;
        }
        set
        {
            m_bAddCollider = value;
        }
    }

    public bool FullScreen
    {
        get
        {
            return m_panel.FullScreen;
        }
        set
        {
            m_panel.FullScreen = value;
        }
    }

    public void ReleaseAtlas()
    {
        if (m_panel != null)
        {
            m_panel.ReleaseAtlas();
        }
    }

    public void ReleaseParticle()
    {
        if (m_panel != null)
        {
            m_panel.ReleaseAllParticle(eObjectDestroyType.Memory);
        }
    }

    /// <summary>
    /// An empty panelName leaves the state at NotLoad and loads nothing.
    /// </summary>
    public void LoadPanel()
    {
        if (string.IsNullOrEmpty(panelName))
        {
            return;
        }

        state = eBaseMediatorState.Loading;
        LoadHelp.LoadObject(PanelName, (UITool.GetPanelRelativePath(PanelName)), ThreadPriority.Normal, LoadPanelComplete, true, false);
    }

    public static GameObject Instantiate(UnityEngine.Object asset)
    {
        return UnityEngine.Object.Instantiate(asset) as GameObject;
    }

    /// <summary>
    /// The instance is hidden right after it is registered, so it only becomes visible through
    /// DirectOpen. That call runs here if Open was requested before the load finished.
    /// </summary>
    public void LoadPanelComplete(string name, UnityEngine.Object asset)
    {
        GameObject goPanel = UnityEngine.Object.Instantiate(asset) as GameObject;
        goPanel.name = name;
        transform = goPanel.transform;
        m_panel = SingletonObject<UIManager>.GetInst().AddPanel(this, goPanel);
        m_layer = m_panel.GetLayer();
        goPanel.SetActive(false);
        if (isOpen)
        {
            DirectOpen();
        }
        else
        {
            state = eBaseMediatorState.Close;
        }

        LoadHelp.RemoveDeterministic(UITool.GetPanelRelativePath(PanelName));
    }

    /// <summary>
    /// Three panels, named here, and an empty name keep their defaults. Depth is assigned before
    /// Fixed, so the configured depth is applied even to a panel the config marks as fixed, as long
    /// as Fixed was still false.
    /// </summary>
    private void InitArg()
    {
        if (!panelName.Equals("panel_game_loading")
            && !panelName.Equals("panel_ui_begin")
            && !panelName.Equals("panel_ui_jiankangyouxi")
            && !string.IsNullOrEmpty(panelName))
        {
            CPanelLoader p = CPanelLoader.GetPanelInfo(panelName);
            if (p != null)
            {
                Depth = p.Depth;
                Fixed = p.IsFixed;
                PopWindow = p.PopWindow;
                FullScreen = p.FullScreen;
                m_bCommonBackground = p.CommonBackground;
                Collider = p.AddCollider;
            }
        }
    }

    /// <summary>
    /// Skipped for panels that use the common background. The collider covers at least a 1136x640
    /// area: a screen side below the reference is replaced by the reference size times reference
    /// over screen, then 300 is added to both. Example: 960x540 gives 1136 * 1136 / 960 ≈ 1344.3
    /// and 640 * 640 / 540 ≈ 758.5, so the size is about 1644.3 by 1058.5.
    /// </summary>
    private void AddBoxCollider()
    {
        if (Collider && !m_bCommonBackground)
        {
            BoxCollider bc = transform.GetComponent<BoxCollider>();
            if (null == bc)
            {
                bc = transform.gameObject.AddComponent<BoxCollider>();
            }
            bc.center = new Vector3(0, 0, 0);
            float width;
            float height;
            if (Screen.width < 1136f)
            {
                width = 1136f * (1136f / Screen.width);
                if (Screen.height < 640f)
                {
                    height = 640f * (640f / Screen.height);
                }
                else
                {
                    height = Screen.height;
                }
            }
            else
            {
                width = Screen.width;
                if (Screen.height < 640f)
                {
                    height = 640f * (640f / Screen.height);
                }
                else
                {
                    height = Screen.height;
                }
            }
            bc.size = new Vector3(width + m_sizeOff, height + m_sizeOff, 0f);
            bc.isTrigger = true;
        }
    }

    protected virtual void AddEvent()
    {
        if (AddEventCallback != null)
        {
            AddEventCallback();
        }
    }

    protected virtual void FirstOpen()
    {
        if (FirstOpenCallback != null)
        {
            FirstOpenCallback();
        }
    }

    /// <summary>
    /// Casts from the mouse position through MyCamera, up to 1000 units and against only this
    /// panel's layer. It counts a hit only when the object hit is named panelName.
    /// </summary>
    protected virtual bool IsPointMe()
    {
        Ray r = MyCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitInfo = new RaycastHit();
        if (Physics.Raycast(r, out hitInfo, 1000f, 1 << m_layer))
        {
			if( hitInfo.transform.name == panelName)
			{
				return true;	
			}
        }
        return false;
    }
	
    /// <summary>
    /// InitArg and AddBoxCollider run before OpenWnd so UIManager sees the configured depth and
    /// flags; AddEvent runs after the panel is activated. isFirstOpen is still true while FirstOpen
    /// and UpdatePanel run, and is cleared only afterwards.
    /// </summary>
    private void DirectOpen()
    {
        state = eBaseMediatorState.Open;
        if (!isInited)
        {
            InitArg();
            AddBoxCollider();
        }
        SingletonObject<UIManager>.GetInst().OpenWnd(this);
        m_panel.SetActive(isOpen);
        if (!isInited)
        {
            AddEvent();
        }
        if (isFirstOpen)
        {
            FirstOpen();
        }
        UpdatePanel();
        isFirstOpen = false;
        isInited = true;
    }

    /// <summary>
    /// Gives each UIPanel under the root, including the root itself if it has one, the depth Depth
    /// + i in hierarchy order. Panels whose name contains "component" keep their depth but still
    /// use up an index, so depths can have gaps.
    /// </summary>
    private void ChildPanelDepth()
    {
        if (Fixed)
        {
            return;
        }
        if (m_panel == null)
        {
            return;
        }

        UIPanel[] _objs = m_panel.ElementObj.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0; i < _objs.Length; ++i)
        {
            if (_objs[i].name.Contains("component"))
            {
                continue;
            }
            _objs[i].depth = (Depth + i);
        }
    }

    /// <summary>
    /// Raises this mediator above the others in UIManager.
    /// </summary>
    private void ClickCallback()
    {
        SingletonObject<UIManager>.GetInst().BringToFront(this);
    }

    public UICamera MyUICamera { get { return uicamera; } set { uicamera = value; } }

    public Camera MyCamera { get { return mycamera; } set { mycamera = value; } }

    public AnchorCamera MyAnchorCamera { get { return anchorcamera; } set { anchorcamera = value; } }

    public int DepthIndex { get { return m_depthIndex; } set { m_depthIndex = value; } }
    public int Layer { get { return m_layer; } set { m_layer = value; } }

    public CPanel panel
    {
        get
        {
            return m_panel;
        }
    }
}
