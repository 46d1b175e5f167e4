/*
 * Builds the UI camera rigs and tracks the registered UI mediators. It places each loaded panel
 * under the right camera and anchor, and keeps a stacking depth for windows that are not fixed.
 * Init must run first: it creates four camera roots keyed 1, 2, 3 and 10 in m_uiCameraDict, loads
 * the font and registers three mediators whose panels already exist. AddPanel reads a panel's
 * config to pick a camera key and an anchor child, then hands that rig's cameras back to the
 * mediator or the caller. OpenWnd, CloseWnd and OpenCurrentWnd move depths through AddDepth, which
 * keeps one running counter per rig. Update and LateUpdate pass ticks only to mediators in the
 * open list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;


[LuaCallCSharp]
[Hotfix]
public class UIManager : SingletonObject<UIManager>  
{
    /// <summary>
    /// Stays null until Init loads it; GetFont returns whatever is held.
    /// </summary>
    private Font m_font;

    /// <summary>
    /// Camera rigs keyed by the index given to Create2DCamera or Create3DCamera. AddPanel looks up
    /// the panel's UI type cast to int here, so a type whose value is not 1, 2, 3 or 10 leaves the
    /// panel with no parent or camera.
    /// </summary>
    private Dictionary<int, CUICameraAtr> m_uiCameraDict = new Dictionary<int, CUICameraAtr>();

    /// <summary>
    /// Depth step added when a non-fixed window opens and taken off when it closes. On a rig whose
    /// counter starts at 1, two opened windows get depths 31 and 61.
    /// </summary>
    private const int Z_OFFSET = 30;

    /// <summary>
    /// Keyed by PanelName; Dictionary.Add throws if the same name is registered twice.
    /// </summary>
    private Dictionary<string, BaseMediator> m_BaseMediatorDict = new Dictionary<string, BaseMediator>();

    /// <summary>
    /// Only mediators in this list get Update and LateUpdate; OpenWnd adds each mediator once and
    /// CloseWnd removes it.
    /// </summary>
    private List<BaseMediator> m_openMediatorList = new List<BaseMediator>();

    /// <summary>
    /// Each Create2DCamera call overwrites this, so after Init it holds the AnchorCamera of the
    /// index-2 rig.
    /// </summary>
    AnchorCamera m_tmpAnchorCamera;     //用于临时存储具体的AnchorCamera组件


    public UIManager()
    {
    }

    public void Init()
    {
        // The 2D rigs are built before the 3D ones because Create3DCamera and
        // DynamicSetAnchorCamera reuse the AnchorCamera that the last 2D call left in
        // m_tmpAnchorCamera.
        Create2DCamera(1, 8); // UI Layer => UI2D
        Create2DCamera(2, 24); // UI Layer => UI2DFront
        Create3DCamera(3, 19); // UI Layer => UI3D
        Create3DCamera(10, 25); // UI Layer => UI3DFront

        m_font = Resources.Load("DynamicFont/MSYH", typeof(Font)) as Font;

        SingletonObject<WindowLayoutManager>.GetInst().Init();

        // Each of these three mediators is given its existing LoadingGame object as its panel and
        // then registered by PanelName, so this block can run only once without AddMediator
        // throwing.
        LoadingMediator loadingMediator = SingletonObject<LoadingMediator>.GetInst();
        loadingMediator.LoadPanelComplete(loadingMediator.LoadingGame.name,loadingMediator.LoadingGame);
        this.AddMediator(loadingMediator);
      

        LoginMediator loginMediator = SingletonObject<LoginMediator>.GetInst();
        loginMediator.LoadPanelComplete(loginMediator.LoadingGame.name, loginMediator.LoadingGame);
        this.AddMediator(loginMediator);


        JiankangyouxiMediator mJiankangyouxiMediator = SingletonObject<JiankangyouxiMediator>.GetInst();
        mJiankangyouxiMediator.LoadPanelComplete(mJiankangyouxiMediator.LoadingGame.name, mJiankangyouxiMediator.LoadingGame);
        this.AddMediator(mJiankangyouxiMediator);
    }

    /// <summary>
    /// Builds one orthographic rig: a root kept across scene loads, a child camera that draws and
    /// takes input only on the given layer, an AnchorCamera sized for a 1136x640 design, and nine
    /// anchor children. The rig is stored under index.
    /// </summary>
    private void Create2DCamera(int index, int layer)
    {
        GameObject obj = new GameObject("UIRoot(2D)(" + index.ToString() + ")");

        GameObject.DontDestroyOnLoad(obj);

        obj.layer = layer;

        obj.transform.localScale = new Vector3(0.003f, 0.003f, 0.003f);

        // Rigs sit 1000 units apart on x (index 1 at 1000, 2 at 2000, 10 at 10000), so their
        // hierarchies do not overlap in world space.
        obj.transform.localPosition = new Vector3(index * 1000f, 0, 0);

        UIRoot root = obj.AddComponent<UIRoot>();
        root.scalingStyle = UIRoot.Scaling.PixelPerfect;
        root.manualHeight = 768;
        root.minimumHeight = 320;
        root.maximumHeight = root.activeHeight;


        //Parent for sub anchor
        GameObject cameraObject = new GameObject("UICamera");
        cameraObject.transform.parent = obj.transform;
        cameraObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        cameraObject.transform.localScale = new Vector3(1f, 1f, 1f);
        cameraObject.layer = layer;


        Camera mycamera = cameraObject.AddComponent<Camera>();
        mycamera.clearFlags = CameraClearFlags.Depth;
        mycamera.isOrthoGraphic = true;
        mycamera.orthographicSize = 1f;
        mycamera.nearClipPlane = -2f;
        mycamera.farClipPlane = 2f;
        // Drawing and input use the same single bit; layer 8 gives mask 256, so this camera sees
        // and raycasts only its own layer.
        mycamera.cullingMask = 1 << layer;
        // Sets the draw order between rigs: index 1 gets depth 15 and index 2 gets 20, so index 2
        // draws on top.
        mycamera.depth = 10 + index * 5;
        UICamera uiCamera = cameraObject.AddComponent<UICamera>();
        uiCamera.eventReceiverMask = 1 << layer;
        uiCamera.allowMultiTouch = true;


        AnchorCamera anchorCamera = cameraObject.AddComponent<AnchorCamera>();
        anchorCamera.Model = AnchorCamera.AnchorModel.Tall;
        anchorCamera.suitableUI_width = 1136f;
        anchorCamera.suitableUI_height = 640f;
        anchorCamera.isNGUIHierarchy = true;


        //Initiate anchor
        for (int gravity = 0; gravity < 9; gravity++)
        {
            // Each value 0 through 8 becomes one child, named by the enum's ToString. AddPanel
            // later finds these children by the path UICamera/<name>.
            MyUIAnchor.Anchor sideType = (MyUIAnchor.Anchor)gravity;
            CreateAnchor(sideType, cameraObject, layer);
        }

        CUICameraAtr cameraAtr = new CUICameraAtr();
        cameraAtr.m_depthIndex = index;
        cameraAtr.m_uiCamera = uiCamera;
        cameraAtr.m_camera = mycamera;
        cameraAtr.m_anchorCamera = anchorCamera;
        cameraAtr.root = obj;
        cameraAtr.layer = layer;
        // Dictionary.Add throws if the index already exists, so each rig index can be created only
        // once.
        m_uiCameraDict.Add(index, cameraAtr);
        this.m_tmpAnchorCamera = anchorCamera;
    }

    /// <summary>
    /// Builds a perspective rig with a 25° field of view and clip planes at 0.1 and 1000. It has
    /// one Center anchor child and no AnchorCamera of its own, so it borrows the one kept from the
    /// 2D rigs.
    /// </summary>
    private void Create3DCamera(int index, int layer)
    {
        GameObject obj = new GameObject("UIRoot(3D)(" + index.ToString() + ")");

        GameObject.DontDestroyOnLoad(obj);

        obj.layer = layer;

        obj.transform.localPosition = new Vector3(index * 1000f, 0, 0);

        obj.transform.localScale = Vector3.one;

        obj.layer = layer;

        UIRoot root = obj.AddComponent<UIRoot>();
        root.scalingStyle = UIRoot.Scaling.PixelPerfect;
        root.manualHeight = 768;
        root.minimumHeight = 320;
        root.manualHeight = root.activeHeight;

        //Parent for sub anchor
        GameObject cameraObject = new GameObject("UICamera");
        cameraObject.transform.parent = obj.transform;
        cameraObject.transform.localPosition = Vector3.zero;
        cameraObject.layer = layer;

        Camera mycamera = cameraObject.AddComponent<Camera>();
        mycamera.cullingMask = 1 << layer;
        mycamera.clearFlags = CameraClearFlags.Depth;
        mycamera.orthographic = false;
        // Index 3 gets depth 30 and index 10 gets 65, so both 3D rigs draw above the 2D rigs at 15
        // and 20.
        mycamera.depth = 10 + (index+1) * 5;
        mycamera.nearClipPlane = 0.1f;
		mycamera.farClipPlane = 1000.0f;
        mycamera.fieldOfView = 25f;

		UICamera uiCamera = cameraObject.AddComponent<UICamera>();
		uiCamera.eventReceiverMask = 1 << layer;
		uiCamera.allowMultiTouch = true;

		//Sub Anchor for Center
		GameObject subAnchorObjectCenter = new GameObject(MyUIAnchor.Anchor.Center.ToString());
		subAnchorObjectCenter.transform.parent = cameraObject.transform;
		subAnchorObjectCenter.layer = layer;
		// Center is the only anchor on a 3D rig, which is why AddPanel forces perspective panels
		// onto Center. The z of 1730 puts those panels that far in front of the camera.
		subAnchorObjectCenter.transform.localPosition = new Vector3(0f, 0f, 1730);

        CUICameraAtr cameraAtr = new CUICameraAtr();
        cameraAtr.m_depthIndex = index;
        cameraAtr.m_uiCamera = uiCamera;
        cameraAtr.m_camera = mycamera;
        cameraAtr.m_anchorCamera = this.m_tmpAnchorCamera;
        cameraAtr.root = obj;
        cameraAtr.layer = layer;
        m_uiCameraDict.Add(index, cameraAtr);
    }

    /// <summary>
    /// The child's name is the anchor's ToString, which is the last step of the path AddPanel
    /// passes to Find.
    /// </summary>
    private void CreateAnchor(MyUIAnchor.Anchor sideType, GameObject cameraObject, int layer)
    {
		GameObject anchor = new GameObject(sideType.ToString());
		anchor.transform.parent = cameraObject.transform;
		anchor.transform.localPosition = new Vector3(0f, 0f, 0f);
		anchor.layer = layer;
		MyUIAnchor subAnchor = anchor.AddComponent<MyUIAnchor>();
		anchor.transform.localScale = new Vector3(1f, 1f, 1f);
		subAnchor.anchor = sideType;
    }


    public Font GetFont()
    {
        return m_font;
    }

    /// <summary>
    /// Returns null for an index that Init never created.
    /// </summary>
    public CUICameraAtr GetCameraAtr(int index)
    {
        if (m_uiCameraDict.ContainsKey(index))
        {
            return m_uiCameraDict[index];
        }
        return null;
    }

    /// <summary>
    /// These are ratios of the screen to the 1136x640 design size; a 1920x1080 screen gives 1.69
    /// for width and 1.6875 for height.
    /// </summary>
    public float GetUIWidthScale()
    {
        return ((float)Screen.width / 1136f);
    }

    public float GetUIHeightScale()
    {
        return (float)Screen.height / 640f;
    }

    /// <summary>
    /// Uses the height ratio only, so it always equals GetUIHeightScale.
    /// </summary>
    public float GetUIScale()
    {
        return (float)Screen.height / 640f;
    }

    //根据当前所处的场景，重新设置主角及周围人物的头顶信息，包括名字，称号，帮会名等信息
    public void ReSetAvatarInfoComponent()
    {
        //如果当前不在home场景，不用重新设置
        if (ClientMain.GetInst().GetCurrentState() != eGameState.Home)
            return;

        //本地模拟头顶名称信息
        HomeScene mHomeScene = SingletonObject<HomeScene>.GetInst();
        // Each home avatar gets a fresh name component built from its name and level. The local
        // player's component is rebuilt whenever the dictionary exists, even when it is empty.
        if (mHomeScene.m_avatarDict != null)
        {
            if (mHomeScene.m_avatarDict.Count > 0)
            {
                foreach (var vv in mHomeScene.m_avatarDict)
                {
                    string szPlayerName = vv.Value.GetHomeAvatarInfo().szPlayerName;
                    ushort uiPlayerLevel = vv.Value.GetHomeAvatarInfo().uiPlayerLevel;
                    vv.Value.cPanel = SingletonObject<HomeAvatarNameMediator>.GetInst().AddNameComponent(szPlayerName, uiPlayerLevel);
                }
            }
            CPlayer mPlayer = SingletonObject<CPlayer>.GetInst();
            mPlayer.cPanel = SingletonObject<HomeAvatarNameMediator>.GetInst().AddNameComponent(mPlayer.GetHomeAvatarInfo().szPlayerName, mPlayer.GetHomeAvatarInfo().uiPlayerLevel);
        }


        // NPC name components are refreshed only while the NPC window is closed.
        if (!SingletonObject<NpcMediator>.GetInst().IsOpen)
        {
            //默认npc头顶上没有称号，所以不用进行更新
            //主角选路点的时候，npc头顶的Name需要显示
            SingletonObject<CHomeNpc>.GetInst().UpdateHomeNpcNameComponent();
        }
    }



    /// <summary>
    ///  关闭所有窗口
    /// </summary>
    Dictionary<string, BaseMediator> currentOpenMediatorDict = new Dictionary<string, BaseMediator>();
    public void CloseAllWnd()
    {
        // Holds the windows closed by the most recent call, cleared each time; OpenCurrentWnd
        // reopens exactly these.
        currentOpenMediatorDict.Clear();

        foreach (KeyValuePair<string, BaseMediator> kvp in this.m_BaseMediatorDict)
        {
            if (kvp.Value.IsOpen)
            {
                // The loading-circle panel stays open and is not recorded, so a later
                // OpenCurrentWnd leaves it alone.
                if (kvp.Value.PanelName == "panel_ui_loading_circle")
                    continue;
                currentOpenMediatorDict.Add(kvp.Key, kvp.Value);
                kvp.Value.Close(null);
            }
        }
        
    }

    /// <summary>
    /// 重新打开当前窗口UI
    /// </summary>
    public void OpenCurrentWnd()
    {
        // Reopens each recorded window that is still closed. Each non-fixed one then gets a new
        // top depth on its rig, except an open loading-circle panel.
        foreach (KeyValuePair<string, BaseMediator> kvp in this.currentOpenMediatorDict)
        {
            if (!kvp.Value.IsOpen)
            {
                kvp.Value.Open();
            }

            //特殊处理 loadingcircle
            if (kvp.Value.IsOpen && kvp.Value.PanelName == "panel_ui_loading_circle")
            {
                continue;
            }

            if (kvp.Value.Fixed)
                continue;
            AddDepth(kvp.Value, Z_OFFSET);
        }
    }


    /// <summary>
    /// Gives bm the rig's counter plus offset, then moves the counter by offset and clamps it at 0.
    /// With counter 31 and offset -30, bm.Depth becomes 1 and the counter becomes 1. With counter
    /// 10, bm.Depth becomes -20 and the counter is clamped to 0. An unknown DepthIndex changes
    /// nothing.
    /// </summary>
    private void AddDepth(BaseMediator bm, int offset)
    {
        //用于保存在cameradict中获取到的组件
        CUICameraAtr atr;

        //某个窗口添加或者减少深度的时候应用
        if (m_uiCameraDict.ContainsKey(bm.DepthIndex))
        {
            atr = this.m_uiCameraDict[bm.DepthIndex];
            bm.Depth = atr.m_depthIndex + offset;
            atr.m_depthIndex = atr.m_depthIndex + offset;
            if (atr.m_depthIndex < 0)
            {
                atr.m_depthIndex = 0;
            }
            return;
        }
    }


    /// <summary>
    /// Registers bm for per-frame ticks only once. Fixed windows stop there and keep their depth.
    /// Other windows get the next depth on their rig and go through WindowLayoutManager's exclusion
    /// grouping.
    /// </summary>
    public void OpenWnd(BaseMediator bm)
    {
        if (!this.m_openMediatorList.Contains(bm))
        {
            this.m_openMediatorList.Add(bm);
        }
        if (bm.Fixed)
        {
            return;
        }
        AddDepth(bm, Z_OFFSET);

        //将窗口加入到组中排除组
		SingletonObject<WindowLayoutManager>.GetInst().ExclusionGroup(bm);
    }

    public void CloseWnd(BaseMediator bm)
    {
        if (this.m_openMediatorList.Contains(bm))
        {
            this.m_openMediatorList.Remove(bm);
        }
        CheckCamecaActive(bm);

        if (!bm.Fixed)
        {
            // The 0 stays only when DepthIndex names no rig; otherwise AddDepth overwrites it with
            // the rig counter minus Z_OFFSET.
            bm.Depth = 0;
            AddDepth(bm, -Z_OFFSET);
        }
    }

    private void CheckCamecaActive(BaseMediator bm)
    {
    }

    public void InitCameraActive()
    {
    }

    /// <summary>
    /// Swaps depths with each open non-fixed mediator that is deeper than bm at that moment, so bm
    /// ends with the highest depth among them and the others keep the remaining values. For bm 31,
    /// A 61, B 91 in that order: after A, bm is 61 and A is 31; after B, bm is 91 and B is 61.
    /// </summary>
    public void BringToFront(BaseMediator bm)
    {
        if (bm.Fixed)
        {
            return;
        }
        int depth = bm.Depth;
        int rst = 0;
        foreach (KeyValuePair<string, BaseMediator> mediator in this.m_BaseMediatorDict)
        {
            if (!mediator.Value.IsOpen)
            {
                continue;
            }

            if (mediator.Value.Fixed)
            {
                continue;
            }
            if (mediator.Value.Depth > bm.Depth)
            {
                rst = mediator.Value.Depth;
                mediator.Value.Depth = bm.Depth;
                bm.Depth = rst;
            }
        }
    }

    /// <summary>
    /// Counts fixed windows too; a tie still counts as top, and any strictly greater depth on an
    /// open mediator returns false.
    /// </summary>
    public bool IsTopDepth(BaseMediator bm)
    {
        int depth = bm.Depth;
        foreach (KeyValuePair<string, BaseMediator> mediator in this.m_BaseMediatorDict)
        {
            if (!mediator.Value.IsOpen)
            {
                continue;
            }

            if (mediator.Value.Depth > depth)
            {
                return false;
            }
        }
        return true;
    }

    public void AddMediator(BaseMediator baseMediator)
    {
        string panelName = baseMediator.PanelName;
        m_BaseMediatorDict.Add(panelName, baseMediator);
    }

    //加载面板，并将面板加入到panel里面
    public CPanel AddPanel(BaseMediator baseMediator, GameObject obj)
    {
        //记录panel的名字
        string panelName = obj.name;
        
        // Wraps the loaded object in a CPanel named after it. The three start-up panel names skip
        // the config and go to rig 1 on layer 8. Any other name must have a CPanelLoader entry, or
        // an error is logged and null is returned.
        CPanel cpanel = new CPanel();
        cpanel.ElementName = panelName;
        cpanel.ElementObj = obj;
        //面板所属层级
        int ParentIndex = 0;
        //面板轴心位置
        MyUIAnchor.Anchor anchorDot = MyUIAnchor.Anchor.Center;

        //设置层级
        if (panelName.Equals("panel_game_loading") || panelName.Equals("panel_ui_begin") || panelName.Equals("panel_ui_jiankangyouxi"))
        {
            //如果是在进度条界面，直接添加到ui2d层级下面
            ParentIndex = 1;
            anchorDot = MyUIAnchor.Anchor.Center;
            cpanel.SetLayer(8, false);  
        }
        else
        {
            CPanelLoader panelLoaderInfo = CPanelLoader.GetPanelInfo(panelName);
            if (panelLoaderInfo == null)
            {
                Debug.LogError("the CPanelLoader name : " + panelName + " is null");
                return null;
            }
            //采用三维渲染面板
            if (panelLoaderInfo.UIType == eUICameraType.PerspectiveOne || panelLoaderInfo.UIType == eUICameraType.PerspectiveTwo)
            {
                // Perspective types point the panel's anchors at the kept AnchorCamera and always
                // use Center, the only anchor a 3D rig has.
                ParentIndex = (int)panelLoaderInfo.UIType;
                DynamicSetAnchorCamera(obj);
                anchorDot = MyUIAnchor.Anchor.Center;
            }
            else
            {
                ParentIndex = (int)panelLoaderInfo.UIType;
                // The configured value is cast straight to the enum, so only 0 to 8 match a child
                // made by CreateAnchor; any other value ends in the "can't find parent" log.
                anchorDot = (MyUIAnchor.Anchor)panelLoaderInfo.AnchorDot;
            }
            cpanel.UIType = panelLoaderInfo.UIType;
        }
       

        //拿到相对应的组件   
        if (this.m_uiCameraDict.ContainsKey(ParentIndex))
        {
            // If a rig matches, the panel is put on the rig's layer and parented under
            // UICamera/<anchor>. The mediator then gets the rig's cameras and its DepthIndex,
            // which AddDepth uses later. If no rig matches, the mediator's fields are left as they
            // were.
            CUICameraAtr cameraAtr = m_uiCameraDict[ParentIndex];
            cpanel.SetLayer(cameraAtr.layer,false);
            string parentPath = "UICamera/" + anchorDot.ToString();
            Transform parentTrans = cameraAtr.root.transform.Find(parentPath);
            if (parentTrans != null)
                cpanel.ParentObj = parentTrans.gameObject;
            else
                Debug.LogError("panel:" + panelName + "..can't find parent:" + parentPath);

            baseMediator.MyUICamera = cameraAtr.m_uiCamera;
            baseMediator.MyCamera = cameraAtr.m_camera;
            baseMediator.DepthIndex = ParentIndex;
            baseMediator.MyAnchorCamera = cameraAtr.m_anchorCamera;
        }

        cpanel.Init();
        return cpanel;
    }


    /// <summary>
    /// Places the panel like the mediator overload, but returns the rig's cameras and index through
    /// out parameters; they stay null or 0 when no rig matches or the config lookup fails.
    /// </summary>
    public CPanel AddPanel(GameObject obj, out UICamera MyUICamera, out Camera MyCamera,out int DepthIndex ,out AnchorCamera MyAnchorCamera)
    {
        MyUICamera = null;
        MyCamera = null;
        DepthIndex = 0;
        MyAnchorCamera = null;

        //记录panel的名字
        string panelName = obj.name;

        CPanel cpanel = new CPanel();
        cpanel.ElementName = panelName;
        cpanel.ElementObj = obj;
        //面板所属层级
        int ParentIndex = 0;
        //面板轴心位置
        MyUIAnchor.Anchor anchorDot = MyUIAnchor.Anchor.Center;

        //设置层级
        if (panelName.Equals("panel_game_loading") || panelName.Equals("panel_ui_begin") || panelName.Equals("panel_ui_jiankangyouxi"))
        {
            //如果是在进度条界面，直接添加到ui2d层级下面
            ParentIndex = 1;
            anchorDot = MyUIAnchor.Anchor.Center;
            cpanel.SetLayer(8, false);
        }
        else
        {
            CPanelLoader panelLoaderInfo = CPanelLoader.GetPanelInfo(panelName);
            if (panelLoaderInfo == null)
            {
                Debug.LogError("the CPanelLoader name : " + panelName + " is null");
                return null;
            }
            //采用三维渲染面板
            if (panelLoaderInfo.UIType == eUICameraType.PerspectiveOne || panelLoaderInfo.UIType == eUICameraType.PerspectiveTwo)
            {
                ParentIndex = (int)panelLoaderInfo.UIType;
                DynamicSetAnchorCamera(obj);
                anchorDot = MyUIAnchor.Anchor.Center;
            }
            else
            {
                ParentIndex = (int)panelLoaderInfo.UIType;
                anchorDot = (MyUIAnchor.Anchor)panelLoaderInfo.AnchorDot;
            }
            cpanel.UIType = panelLoaderInfo.UIType;
        }


        //拿到相对应的组件   
        if (this.m_uiCameraDict.ContainsKey(ParentIndex))
        {
            CUICameraAtr cameraAtr = m_uiCameraDict[ParentIndex];
            cpanel.SetLayer(cameraAtr.layer, false);
            string parentPath = "UICamera/" + anchorDot.ToString();
            Transform parentTrans = cameraAtr.root.transform.Find(parentPath);
            if (parentTrans != null)
                cpanel.ParentObj = parentTrans.gameObject;
            else
                Debug.LogError("panel:" + panelName + "..can't find parent:" + parentPath);

            MyUICamera = cameraAtr.m_uiCamera;
            MyCamera = cameraAtr.m_camera;
            DepthIndex = ParentIndex;
            MyAnchorCamera = cameraAtr.m_anchorCamera;
        }

        cpanel.Init();
        return cpanel;
    }


    private void DynamicSetAnchorCamera(GameObject panelObj)
    {
        // Sets every MyUIAnchor under the panel, inactive ones included, to the AnchorCamera kept
        // from the last 2D rig. It logs an error when none is kept and does nothing for a null
        // panel.
        if (panelObj != null)
        {
            if (this.m_tmpAnchorCamera != null)
            {
                MyUIAnchor[] anchors = panelObj.GetComponentsInChildren<MyUIAnchor>(true);
                for (int i = 0, imax = anchors.Length; i < imax; ++i)
                {
                    anchors[i].MyAnchorCamera = this.m_tmpAnchorCamera;
                }
            }
            else
            {
                MyLog.LogError("the Anchor Camera is  null  can't anchor ");
            }
        }
    }


    //判断鼠标是不是在NGUI面板上
    public bool MouseInNGUI()
    {
        RaycastHit hit = new RaycastHit();

        // Uses NGUI's UICamera raycast at the mouse position; the hit itself is thrown away and
        // only the bool is returned.
        return UICamera.Raycast(Input.mousePosition, out hit);
    }

    public bool IsFullScreenWindowOpen()
    {
        // Only open mediators count; the first open one marked FullScreen returns true.
        foreach (KeyValuePair<string, BaseMediator> mediator in this.m_BaseMediatorDict)
        {
            if (!mediator.Value.IsOpen)
            {
                continue;
            }

            if (mediator.Value.FullScreen)
            {
                return true;
            }
        }
        return false;
    }

    public BaseMediator GetMediator(string winName)
    {
        BaseMediator mediator = null;
        // Returns null when no mediator is registered under winName.
        m_BaseMediatorDict.TryGetValue(winName, out mediator);
        return mediator;
    }

    public void Update()
    {
        for (int i = 0; i < m_openMediatorList.Count; ++i)
        {
            m_openMediatorList[i].Update();
        }
    }

    public void LateUpdate()
    {
        for (int i = 0; i < m_openMediatorList.Count; ++i)
        {
            m_openMediatorList[i].LateUpdate();
        }
    }

    public void SetLabelColorTo(CLabel cLabel)
    {
        // Reuses the label's TweenColor or adds one, then restarts a 1-second white-to-red tween
        // shaped by colorCurve.
        TweenColor tween = cLabel.ElementObj.GetComponent<TweenColor>();

        if (tween == null)
        {
            tween = cLabel.ElementObj.AddComponent<TweenColor>();
        }

        tween.enabled = true;
        tween.from = Color.white;
        tween.to = Color.red;
        tween.duration = 1;

        tween.animationCurve = colorCurve;

        tween.ResetToBeginning();
    }


    public void RefreshUISound()
    {
        foreach (var mediator in this.m_BaseMediatorDict)
        {
            if (mediator.Value.IsOpen)
            {
                // Calls InitSound on the panels of open mediators only.
                mediator.Value.panel.InitSound();
            }
        }
    }

    /// <summary>
    /// Keys run 0, 1, 0, 1, 0 at times 0, 0.25, 0.5, 0.8 and 1, so the label turns red twice and
    /// ends back at white.
    /// </summary>
    AnimationCurve colorCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 1f), new Keyframe(0.5f, 0f), new Keyframe(0.8f, 1f), new Keyframe(1, 0));

    public void IsLockNGUIEvent(bool flag)
    {
        foreach (var cam in m_uiCameraDict)
        {
            int layer = 0;
            // true sets every rig's event mask to layer 28 only, so UI on the rig layers stops
            // getting input. false restores each rig's own bit; for layer 24 that is 1 << 24.
            if (flag)
            {
                layer = 1 << 28;
            }
            else
            {
                layer = 1 << cam.Value.layer;
            }
            cam.Value.m_uiCamera.eventReceiverMask = layer;
        }
    }

}
