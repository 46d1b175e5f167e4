/*
 * Manages one UI panel: opening and closing it, loading the atlases its elements need, and
 * wrapping its child objects as element objects. Opening goes SetActive(true) → FirstInit → (for
 * most panels, an async config load) → ShowUICallback → LoadAtlas → LoadAtlasCompleted →
 * WaitForOpen. Closing hides the panel at once. FirstInit sets up children, fonts and sounds only
 * once, guarded by m_bInit. m_bCurrActive and m_bWaitForOpen are shared across these asynchronous
 * steps, so a later close stops a pending open from showing the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;




[XLua.LuaCallCSharp, XLua.Hotfix]
//UI界面类，主要负责管理界面的开关逻辑，界面中的图集资源加载，然后初始化界面逻辑脚本
[RequireComponent(typeof(UIPanel))]
public class CPanel : CElementBase
{
    //因为有继承CElementBase 所以这些属性也是可以设置的
    protected GameObject m_parentObj = null;//父物体的对象 可改变
    /// <summary>
    /// Popup panels wait until every atlas is loaded before showing, and show the loading circle
    /// while they wait.
    /// </summary>
    bool m_bPopUp = false;//是否弹出窗口 如果弹出窗口的话该窗口就会压入堆栈
    /// <summary>
    /// Only full-screen panels hide and restore the home scene in ShowScene.
    /// </summary>
    bool m_bFullScreen;//为了防止出现console权限的设置需要压入在一些全屏特效之上，而另外一个窗口又不用压入堆栈就增加了一个属性
    /// <summary>
    /// 表示ui类型 这里设置两个ID 因为一个设置的ID是3d的相机，一个设置的是2d的相机
    /// </summary>
    eUICameraType uiType = eUICameraType.OrthographicOne;
    /// <summary>
    /// 是否初始化过了
    /// </summary>
    bool m_bInit = false;
    /// <summary>
    /// Not read by the class; GetUIPanel looks the component up on each access instead.
    /// </summary>
    UIPanel uiPanel;
    /// <summary>
    /// Layer that Ergodic gives every child; set it through SetLayer before the first init,
    /// otherwise children get layer 0.
    /// </summary>
    private int m_layer;

    /// <summary>
    /// Atlases still loading from the last LoadAtlas call; LoadAtlasCompleted counts it down and
    /// opens the panel at zero.
    /// </summary>
    int lastAtlasCount = 0;
    /// <summary>
    /// 等待界面打开的表示 当有图集资源的时候 在资源加载完的时候需要将m_bWaitForOpen设置为false
    /// 需要能关闭这个值 例如是在设置界面如果又进行了界面的打开或者关闭的操作，就需要将这个属性进行关闭
    /// </summary>
    /// 
    bool m_bWaitForOpen = false;

    /// <summary>
    /// UI click sound, cached after the first successful InitSound so later calls return early.
    /// </summary>
    AudioClip clip = null;

    /// <summary>
    /// 界面的外部配置 可以定义界面类名与资源的配置
    /// </summary>
    List<stPanelConfig> m_panelConfig = new List<stPanelConfig>();
    /// <summary>
    /// 记录panel使用的图集信息
    /// </summary>
    List<CPanelAtlasInfo> panelUseAtlas = new List<CPanelAtlasInfo>();

    /// <summary>
    /// 是否是即将显示的界面
    /// </summary>
    bool m_bCurrActive = false;

    /// <summary>
    /// 表示界面的init调用的回调方法 收到需要数据初始化的时候 设置状态为已经调用过了
    /// </summary>
    RegisterEvent m_initCallback;

    /// <summary>
    /// Arguments kept for m_initCallback, which LoadConfigCompleted may call later.
    /// </summary>
    object[] m_initArgs;

    public CPanel()
    {
        m_bPopUp = false;
        m_bInit = false;
        m_bWaitForOpen = false;
        m_bFullScreen = false;
    }

    //一些公用的atlas
    static List<string> m_commonAtlas = new List<string>() { };

    /// <summary>
    /// Element wrappers keyed by the full child object name, including its "(Type)" prefix, e.g.
    /// "(Button)Close".
    /// </summary>
    Dictionary<string, CElementBase> m_elementBaseDict = new Dictionary<string, CElementBase>();



    public bool PopUP
    {
        get
        {
            return m_bPopUp;
        }
        set
        {
            m_bPopUp = value;
        }
    }

    public bool FullScreen
    {
        get
        {
            return m_bFullScreen;
        }
        set
        {
            m_bFullScreen = value;
        }
    }

    public GameObject ParentObj
    {
        get
        {
            return m_parentObj;
        }

        set
        {
            m_parentObj = value;
            if (value != null)
            {
                // Reparents the panel and gives it the parent's layer, with unit scale and no
                // local rotation.
                m_Obj.transform.parent = value.transform;
                m_Obj.layer = value.layer;
                m_Obj.transform.localPosition = m_Obj.transform.position;
                m_Obj.transform.localRotation = Quaternion.identity;
                m_Obj.transform.localScale = Vector3.one;
            }

        }
    }

    public int Depth
    {
        get
        {
            return GetUIPanel.depth;
        }
        set
        {
            GetUIPanel.depth = value;
        }
    }

    public float PanelAlpha
    {
        get
        {
            return GetUIPanel.alpha;
        }
        set
        {
            GetUIPanel.alpha = value;
        }
    }

    public eUICameraType UIType
    {
        get
        {
            return uiType;
        }
        set
        {
            uiType = value;
        }
    }

    public UIPanel GetUIPanel
    {
        get
        {
            // Looked up with GetComponent on every call, so Depth and PanelAlpha each do one
            // lookup per access.
            return m_Obj.GetComponent<UIPanel>();
        }
    }

    private void InitLabelText()
    {
        Font font = SingletonObject<UIManager>.GetInst().GetFont();
        // Passing true includes inactive children, so labels hidden at init also get the shared
        // font.
        UILabel[] labelArray = m_Obj.GetComponentsInChildren<UILabel>(true);
        int len = labelArray.Length;
        for (int i = 0; i < len; i++)
        {

            // Only labels with no font assigned are changed; any font already set is kept.
            if (labelArray[i].trueTypeFont == null)
            {
                labelArray[i].trueTypeFont = font;

            }

        }

        UIPopupList[] popupArray = m_Obj.GetComponentsInChildren<UIPopupList>(true);
        len = popupArray.Length;
        for (int i = 0; i < len; i++)
        {

            if (popupArray[i].trueTypeFont == null)
            {
                popupArray[i].trueTypeFont = font;

            }

        }
    }



    private void Ergodic(GameObject obj)
    {

        // The result includes obj itself, so the panel root is also given the layer and passed to
        // AddElementBase.
        Transform[] components = obj.GetComponentsInChildren<Transform>(true);
        Transform tempTransform;
        GameObject gameObject;
        int len = components.Length;
        for (int i = 0; i < len; i++)
        {
            tempTransform = components[i];
            gameObject = tempTransform.gameObject;
            gameObject.layer = m_layer;

            // Names without a recognised "(Type)" prefix make no wrapper, so only tagged children
            // are registered.
            AddElementBase(tempTransform.name, gameObject);

        }

    }

    //初始化声音，只使用一个替代所有的播放声音组件
    public void InitSound()
    {
        // Without a UI sound the clip is cleared, so a later call can still assign one.
        CUISound uisound = SingletonObject<CMusicManager>.GetInst().GetUISound(1001);
        if (uisound == null)
        {
            clip = null;
            return;
        }


        if (clip != null)
        {
            return;
        }


        clip = uisound.clip;
        if (clip == null)
        {
            return;
        }

        UIPlaySound playSound;
        foreach (var item in m_elementBaseDict)
        {
            // Matched by substring, so "(TabButton)" elements also get the clip.
            if (item.Key.Contains("Button") || item.Key.Contains("Toggle"))
            {
                playSound = item.Value.ElementObj.GetComponent<UIPlaySound>();
                if (playSound != null)
                {
                    playSound.audioClip = clip;
                }
            }
        }
    }   


/// <summary>
/// Stores the callback and args on every call, because the async config load calls back through the
/// stored values.
/// </summary>
public void FirstInit(RegisterEvent callback,params object[] args)
    {
		



		m_initCallback = callback;
        m_initArgs = args;

        
            // m_bInit is set as soon as loading starts, not when it completes, so later calls run
            // the callback directly.
            if (!m_bInit)//没有初始化过的则调用
            {
                //递归子节点进行子节点的层的设置
                Ergodic(m_Obj);

                //对文字添加字体
                InitLabelText();




                InitSound();

                //如果界面不是开始界面和loading界面的话，需要进行界面到图集资源的加载，//并且所有的数值的初始化工作可以放在这个之后 因为加载界面资源比较费时
                //需要对界面进行初始化
                if (!m_name.Equals("panel_game_loading") && !m_name.Equals("panel_ui_begin") && !m_name.Equals("panel_ui_jiankangyouxi"))
                {
                    // Loads the panel's config asset; LoadConfigCompleted builds the atlas lists
                    // and then runs m_initCallback.
                    LoadHelp.LoadObject(string.Empty, UITool.GetConfigRelativePath(m_name), ThreadPriority.Normal, new LoadDelegate(LoadConfigCompleted), false, true);
                    
                }
                else//如果是开始界面或者loading界面的话 直接调用相关逻辑
                {
                if (callback != null)
					{
						
                    callback(args);
					}
                }
                m_bInit = true;
            }
            else
            {
                if (callback != null)
				{
					
                callback(args);
				}
            }
        
    }

    /// <summary>
    /// Builds one config entry per element and one atlas entry per distinct atlas path. E.g.
    /// elements using atlases A, A, B give three config entries and two atlas entries, A and B,
    /// both marked unused.
    /// </summary>
    void LoadConfigCompleted(string interim, UnityEngine.Object asset)
    {
        UIConfigHolder configHolder = asset as UIConfigHolder;
        // The atlas list is cleared before rebuilding; m_panelConfig is only appended to.
        panelUseAtlas.Clear();
        int len = configHolder.content.Count;
        string atlasName;
        List<string> tempUser = new List<string>();
        for (int i = 0; i < len; i++)
        {

            atlasName = UITool.GetAtlasUIRelativePath(configHolder.content[i].atlasName);




            stPanelConfig tempConfig;
            tempConfig = new stPanelConfig();
            tempConfig.elementName = configHolder.content[i].sName;
            tempConfig.atlasPath = atlasName;
            m_panelConfig.Add(tempConfig);

            // tempUser only removes duplicate atlas paths within this one config.
            if (!tempUser.Contains(atlasName))
            {
                CPanelAtlasInfo tempInfo = new CPanelAtlasInfo();
                tempInfo.atlasPath = atlasName;
                tempInfo.bUse = false;
                panelUseAtlas.Add(tempInfo);

                tempUser.Add(atlasName);
            }


        }

        tempUser.Clear();

        if (m_initCallback != null)
        {
            m_initCallback(m_initArgs);
        }



    }




    /// <summary>
    /// Callback that runs once init is done on each open. Non-popup panels are shown at once while
    /// their atlases load. Popups set m_bWaitForOpen and are shown by WaitForOpen once loading
    /// ends.
    /// </summary>
    private void ShowUICallback(params object[] args)
    {
        // Cleared first so a wait left over from an earlier open does not block this one.
        m_bWaitForOpen = false;

        //开始加载图集
        if (panelUseAtlas.Count > 0 && m_bCurrActive)
        {
            eGameState stat = SingletonBehaviour<ClientMain>.GetInst().GetCurrentState();
            //如果是弹出窗口需要先进行loading界面的打开 这段代码时防止console指令过多引起的死锁
            //process一类的窗口被创建需要更新外部为全屏状态
            if (m_bPopUp)
            {
                // In the eInit state the loading circle and the URL batch are skipped.
                if (stat != eGameState.eInit)
                {
                    //加载界面打开准备
                    SingletonObject< LoadingCircleMediator>.GetInst().Open();



                    SingletonObject<CUILoading>.GetInst().StartAddUrl();
                }

                m_bWaitForOpen = true;


            }

            // If every atlas is already marked in use, LoadAtlas calls WaitForOpen at once and a
            // popup opens without waiting.
            LoadAtlas();

            if (m_bPopUp)
            {
                if (stat != eGameState.eInit)
                {
                    SingletonObject<CUILoading>.GetInst().EndAddUrl();
                }
            }

        }
        //如果不需要等待图集的打开 则直接打开界面
        if (!m_bWaitForOpen)
        {
            base.SetActive(m_bCurrActive);
            ShowScene(!m_bCurrActive);
        }


    }

    


    /// <summary>
    /// Runs init and starts atlas loading without showing the panel. m_bWaitForOpen stays false, so
    /// WaitForOpen does nothing when loading ends.
    /// </summary>
    public void PreloadUI()
    {
        FirstInit(PreloadUICallback);
    }

    void PreloadUICallback(params object[] args)
    {


        m_bWaitForOpen = false;

        LoadAtlas();

    }



    /// <summary>
    /// Marks every atlas as not queued without releasing it, so the next LoadAtlas requests them
    /// all again.
    /// </summary>
    public void ResetAtlasUse()
    {
        int len = panelUseAtlas.Count;
        for (int i = 0; i < len; i++)
        {
            panelUseAtlas[i].bUse = false;
        }
    }

    /// <summary>
    /// Queues only atlases not yet marked in use and counts them. E.g. three atlases with one
    /// already in use queue two and set lastAtlasCount to 2.
    /// </summary>
    private void LoadAtlas()
    {
        lastAtlasCount = 0;
        string atlasPath;
        for (int i = 0, count = panelUseAtlas.Count; i < count; i++)
        {
            if (panelUseAtlas[i].bUse)//过滤掉已经添加过添加入加载队列的
            {
                continue;
            }
            else
            {
                // Marked before the load completes, so a second LoadAtlas during loading does not
                // queue the same atlas twice.
                panelUseAtlas[i].bUse = true;

                lastAtlasCount++;
                //过滤出图集的path
                atlasPath = panelUseAtlas[i].atlasPath;
                // The atlas path is passed as the first argument, which LoadAtlasCompleted
                // compares to each element's atlasPath.
                LoadHelp.LoadObject(atlasPath, atlasPath, ThreadPriority.Normal, new LoadDelegate(LoadAtlasCompleted), false, true);
            }
        }

        if (lastAtlasCount == 0)
        {
            WaitForOpen();
        }
    }

    /// <summary>
    /// Applies the loaded atlas to every configured element that uses this path, then counts down
    /// the atlases still loading.
    /// </summary>
    void LoadAtlasCompleted(string interim, UnityEngine.Object asset)
    {

        GameObject obj = (GameObject)asset;

        UIAtlas tempAtlas = obj.GetComponent<UIAtlas>();

        int len = m_panelConfig.Count;
        for (int i = 0; i < len; i++)
        {
            if (m_panelConfig[i].atlasPath.Equals(interim))
            {
                Transform oneTransform = m_Obj.transform.Find(m_panelConfig[i].elementName);
                // Elements that are not found under the panel root are skipped inside SetAtlas.
                SetAtlas(oneTransform, tempAtlas);//设置atlas
            }
        }


        lastAtlasCount--;
        if (lastAtlasCount <= 0)//加载的图集都加载完毕，界面已经可以打开。
        {
            WaitForOpen();
        }
    }

    /// <summary>
    /// Opens a panel that was waiting on atlases, but only if it is still meant to be open. A close
    /// during loading clears m_bCurrActive, so nothing is shown.
    /// </summary>
    private void WaitForOpen()
    {
        if (m_bWaitForOpen && m_bCurrActive)
        {
            LoadingCircleMediator tempMediator = SingletonObject<LoadingCircleMediator>.GetInst();
            if (tempMediator != null)
            {
                tempMediator.Close(null);
            }

            base.SetActive(true);
            ShowScene(false);

            m_bWaitForOpen = false;
        }
    }

    /// <summary>
    /// 所有的设置界面打开或关闭都应该是从这里发出的
    /// </summary>
    /// <param name="bActive"></param>
    public override void SetActive(bool bActive)
    {
        // Recorded before anything else so the async steps can see the latest open or close
        // request.
        m_bCurrActive = bActive;

        //只是在打开的时候进行初始化 关闭不需要这样

        if (bActive)
        {
            // Shown later, in ShowUICallback or WaitForOpen, not here.
            FirstInit(new RegisterEvent(ShowUICallback), null);

        }



        //当加载了界面的ui组件的时候这里才设置界面的打开 没有的组件界面是需要等待的
        else
        {

            base.SetActive(bActive);

            ShowScene(!bActive);

        }
    }

    /// <summary>
    /// Handle of the pending delayed DelayShowScene callback; 0 means none is pending.
    /// </summary>
    uint m_uiShowSceneIndex;
    void ShowScene(bool bShowScne)
    {
        //为了提升效率，只有全屏界面需要显示场景
        if (FullScreen)
        {
            //对于创建的全屏界面的外部可以增量添加或删除，对于删除的时候
            if (m_uiShowSceneIndex != 0)
            {
                SingletonObject<UnityCallBackManager>.GetInst().AddDestroyList(m_uiShowSceneIndex);
            }

            if (!bShowScne)
            {
                // Opening a full-screen panel calls DelayShowScene through the callback manager
                // after a 1-second delay.
                m_uiShowSceneIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1f, DelayShowScene, false);
            }
            else
            {
                // Closing shows the home scene only if no other full-screen window is still open.
                if (bShowScne && !SingletonObject<UIManager>.GetInst().IsFullScreenWindowOpen())
                {
					SingletonObject<HomeScene>.GetInst().ShowScene(bShowScne);
				}
            }
        }
    }
	
	/// <summary>
	/// Reads a bool from args[0] and clears the handle so a later ShowScene does not cancel a
	/// finished callback.
	/// </summary>
	void DelayShowScene(params object[] args)
	{
		bool bShow = (bool)args[0];
		SingletonObject<HomeScene>.GetInst().ShowScene(bShow);
        m_uiShowSceneIndex = 0;
	}

	/// <summary>
	/// Sets the atlas on the UISprite and UIPopupList components when present; one transform may
	/// have both.
	/// </summary>
	private void SetAtlas(Transform t, UIAtlas atlas)
	{
		if (null == t)
			return;

		var sprite = t.GetComponent<UISprite>();
		if (sprite != null)
			sprite.atlas = atlas;

		var popupList = t.GetComponent<UIPopupList>();
		if (popupList != null)
			popupList.atlas = atlas;
	}

	//以下函数应该在初始化UI预设实例时调用。

	public void AddElementBase(string elementName, GameObject obj)
    {

        // Without ")" IndexOf returns -1, so the prefix is the empty string, no type matches, and
        // nothing is added.
        int index = elementName.IndexOf(")");
       
        string elementType=elementName.Substring(0,index+1);

	CElementBase elementBase = null;
	if(elementType.Equals("(Button)"))
	{
            elementBase = new CButton();
        }
	else if(elementType.Equals("(Label)"))
	{
            elementBase = new CLabel();
        }
	else if(elementType.Equals("(Sprite)"))
	{
            elementBase = new CSprite();
        }
	else if(elementType.Equals("(Toggle)"))
	{
            elementBase = new CCheckbox();
        }
	else if(elementType.Equals("(ScrollBar)"))
	{
            elementBase = new CScrollBar();
        }
	else if(elementType.Equals("(ProgressBar)"))
	{
            elementBase = new CProgressBar();
        }
	else if(elementType.Equals("(Input)"))
	{
            elementBase = new CInput();
        }
	else if(elementType.Equals("(TabButton)"))
	{
            elementBase = new CTabButton();
        }
        else if (elementType.Equals("(DynamicComponent)"))
        {
            elementBase = new CDynamicComponent();
        }
        else if (elementType.Equals("(Texture)"))
        {
            elementBase = new CUITexture();
        }


        if (elementBase != null)
        {
            // Duplicate child names are logged and only the first is kept.
            if (m_elementBaseDict.ContainsKey(elementName))
            {
                MyLog.LogError("AddElementBase error,panel:" + m_name + " has the same key:" + elementName);
                return;
            }
            elementBase.ElementName = elementName;
            elementBase.ParentPanel = this;
            elementBase.ElementObj = obj;
            elementBase.Init();
            m_elementBaseDict.Add(elementName, elementBase);
        }
    }

    public CElementBase GetElementBase(string elementName)
    {
        CElementBase result = null;
        m_elementBaseDict.TryGetValue(elementName, out result);
        // A missing element is logged and null is returned, so callers must check the result.
        if (result == null)
        {
            MyLog.LogError("panel:" + m_name + " Can't find elementBase:" + elementName);
        }
        return result;
    }

    /// <summary>
    /// Releases in-use atlases and clears their flags so a later LoadAtlas loads them again. Paths
    /// listed in m_commonAtlas are skipped.
    /// </summary>
    public void ReleaseAtlas()
    {
        string name;
        for (int i = 0, count = panelUseAtlas.Count; i < count; i++)
        {
            name = panelUseAtlas[i].atlasPath;
            if (m_commonAtlas.Contains(name))
            {
                continue;
            }

            if (!panelUseAtlas[i].bUse)
            {
                continue;
            }

			LoadHelp.RemoveObject(name, true);
			panelUseAtlas[i].bUse = false;
        }
    }

    public void ReleaseAllParticle(eObjectDestroyType type = eObjectDestroyType.Memory)
    {
        foreach (var item in m_elementBaseDict)
        {
            item.Value.ReleaceParticle(type);
        }
    }

    /// <summary>
    /// The stored layer is also used by Ergodic; with includeChildren false only the field changes.
    /// </summary>
    public void SetLayer(int layer, bool includeChildren)
    {
        m_layer = layer;
        if (includeChildren)
        {
            Common.SetObjectAlllayer(m_Obj, m_layer);
        }
    }

    public int GetLayer()
    {
        return m_layer;
    }

}
