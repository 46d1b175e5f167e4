using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// A display stage for a model shown inside a window: a root far from the scene with its own
/// camera (from RenderAvatarFactory), an optional background stage model, and the model itself.
/// The camera draws into the window's texture (SetUITexture), or onto the screen without one.
/// The parts of the model register a load state (AddLoadState) and mark it when they are in
/// (SetLoadState); once every registered part is in, the camera starts drawing and loadComplete
/// runs. While the stage is up, RenderAvatarMgr ticks its animator (myAnimator). bLoop: the camera keeps drawing (a live model); otherwise it draws the loaded model and
/// stops. bLimit: the picture is as large as the window's texture; otherwise as large as the
/// screen.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class StageLoading
{
    // the pool key of the stage roots in RenderAvatarFactory
    private const string STAGE_ROOT = "StageLoading";
    // the background stage used when none is named
    private const string DEFAULT_STAGE_PATH = "resources/npc/stage/wutai.x";
    // how long a stage without bLoop draws before its camera stops
    private const float SINGLE_DRAW_TIME = 0.2f;

    private bool m_bLoop;
    private bool m_bLimit;
    private GameObject m_root;
    private Camera m_camera;
    private GameObject m_cameraObj;
    private RenderTexture m_renderTexture;
    private CUITexture m_uiTexture;
    private CObject m_stageObj;
    private Vector3 m_position = new Vector3(0f, 5000f, 0f);
    private Vector3 m_movePos = Vector3.zero;
    private Dictionary<int, bool> m_loadStates = new Dictionary<int, bool>();
    private bool m_completed;
    private uint m_drawCallBack;

    // the model loaded by LoadModel
    private CObject m_modelObj;
    private GameObject m_model;
    private string m_ctrlPath;
    private Vector3 m_localScale = Vector3.one;

    // where the model stands below GetParent
    public Vector3 localPosition = new Vector3(0f, -1f, 5f);
    public Quaternion localRotation = Quaternion.Euler(0f, 180f, 0f);

    public StageLoading(bool bLoop, bool bLimit = true)
    {
        m_bLoop = bLoop;
        m_bLimit = bLimit;
        LoadStage = true;
        StageType = eObjectType.Stage;
    }

    /// <summary>
    /// The pool the model is taken from.
    /// </summary>
    public eObjectType StageType { get; set; }

    /// <summary>
    /// The id of what the stage shows (set by Init(id)).
    /// </summary>
    public uint avatarID { get; private set; }

    public CAnimator myAnimator { get; set; }

    public string Modelpath { get; set; }

    /// <summary>
    /// Whether Init puts the background stage up.
    /// </summary>
    public bool LoadStage { get; set; }

    public Action loadComplete { get; set; }

    /// <summary>
    /// Builds the stage (once): the root, its camera and, with LoadStage, the background stage.
    /// </summary>
    public void Init()
    {
        if (m_root != null)
        {
            return;
        }
        m_root = SingletonObject<RenderAvatarFactory>.GetInst().GetMemoryObj(STAGE_ROOT, ref m_camera, ref m_cameraObj);
        m_root.SetActive(true);
        // partner models stand on the partner-page layer
        m_camera.cullingMask |= 1 << DEFINE.PARTNERPAGE_LAYER;
        m_camera.enabled = false;
        PlaceRoot();
        // its animator is ticked from now on
        SingletonObject<RenderAvatarMgr>.GetInst().Add(this);
        if (LoadStage)
        {
            CreateStage(null);
        }
    }

    public void Init(uint id)
    {
        avatarID = id;
        Init();
    }

    public Transform GetParent
    {
        get { return m_root != null ? m_root.transform : null; }
    }

    public Camera GetCamera
    {
        get { return m_camera; }
    }

    public int Depth
    {
        set
        {
            if (m_camera != null)
            {
                m_camera.depth = value;
            }
        }
    }

    public void SetPosition(Vector3 position)
    {
        m_position = position;
        PlaceRoot();
    }

    /// <summary>
    /// An offset the stage is moved by, on top of SetPosition.
    /// </summary>
    public Vector3 MovePos
    {
        set
        {
            m_movePos = value;
            PlaceRoot();
        }
    }

    public void SetAspect(float aspect)
    {
        if (m_camera != null)
        {
            m_camera.aspect = aspect;
        }
    }

    /// <summary>
    /// The window texture the stage draws into; null draws onto the screen.
    /// </summary>
    public CUITexture SetUITexture
    {
        set
        {
            Init();
            ReleaseTexture();
            m_uiTexture = value;
            if (value != null && value.MyTexture != null)
            {
                int width = m_bLimit ? value.MyTexture.width : Screen.width;
                int height = m_bLimit ? value.MyTexture.height : Screen.height;
                m_renderTexture = new RenderTexture(Math.Max(width, 1), Math.Max(height, 1), 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
                m_renderTexture.Create();
                m_camera.targetTexture = m_renderTexture;
                value.SetTexture(m_renderTexture);
            }
            if (m_completed)
            {
                Draw();
            }
        }
    }

    /// <summary>
    /// Puts up a background stage model (by path; null for the common one).
    /// </summary>
    public void CreateStage(string stageEquip)
    {
        Init();
        if (m_stageObj != null)
        {
            m_stageObj.DestroyGameObject(eObjectDestroyType.Memory);
        }
        m_stageObj = new CObject(string.IsNullOrEmpty(stageEquip) ? DEFAULT_STAGE_PATH : stageEquip);
        m_stageObj.ObjectType = eObjectType.Stage;
        m_stageObj.IsMemoryFactory = true;
        m_stageObj.Layer = m_root.layer;
        m_stageObj.CallBack = LoadStageCompleted;
        m_stageObj.LoadObject();
    }

    public void AddLoadState(int state)
    {
        m_loadStates[state] = false;
        m_completed = false;
    }

    public void AddLoadState(eStageLoadState state, bool loaded)
    {
        m_loadStates[(int)state] = loaded;
        if (!loaded)
        {
            m_completed = false;
        }
    }

    public void SetLoadState(int state)
    {
        MarkLoadState(state, true);
    }

    public void SetLoadState(eStageLoadState state, bool loaded)
    {
        MarkLoadState((int)state, loaded);
    }

    public void Release()
    {
        Release(eObjectDestroyType.Memory);
    }

    public virtual void Release(eObjectDestroyType destroyType)
    {
        ReleaseModel(destroyType);
        if (m_stageObj != null)
        {
            m_stageObj.DestroyGameObject(destroyType);
            m_stageObj = null;
        }
        ReleaseTexture();
        m_uiTexture = null;
        if (m_drawCallBack != 0)
        {
            SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_drawCallBack);
            m_drawCallBack = 0;
        }
        if (m_root != null)
        {
            m_camera.enabled = false;
            SingletonObject<RenderAvatarFactory>.GetInst().RemoveMemoryObj(m_root);
            SingletonObject<RenderAvatarMgr>.GetInst().Remove(this);
        }
        m_root = null;
        m_camera = null;
        m_cameraObj = null;
        m_loadStates.Clear();
        m_completed = false;
        myAnimator = null;
        loadComplete = null;
    }

    /// <summary>
    /// Loads the model of the stage from path: it stands at localPosition and plays "idle" with
    /// the animator controller of ctrlPath. Its load states are eStageLoadState.stageLoad (the
    /// model) and moduleLoad (the animator).
    /// </summary>
    protected void LoadModel(string path, string name, string ctrlPath)
    {
        Init();
        ReleaseModel(eObjectDestroyType.Memory);
        Modelpath = path;
        m_ctrlPath = ctrlPath;
        AddLoadState(eStageLoadState.stageLoad, false);
        AddLoadState(eStageLoadState.moduleLoad, false);
        m_modelObj = new CObject(path);
        m_modelObj.Name = name;
        m_modelObj.ObjectType = StageType;
        m_modelObj.IsMemoryFactory = true;
        m_modelObj.Layer = m_root.layer;
        m_modelObj.CallBack = LoadModelCompleted;
        m_modelObj.LoadObject();
    }

    /// <summary>
    /// The model of LoadModel, once loaded.
    /// </summary>
    protected GameObject StageModel
    {
        get { return m_model; }
    }

    protected Vector3 ModelScale
    {
        get { return m_localScale; }
        set
        {
            m_localScale = value;
            if (m_model != null)
            {
                m_model.transform.localScale = value;
            }
        }
    }

    /// <summary>
    /// Called when the model of LoadModel is in, before its animator loads.
    /// </summary>
    protected virtual void OnModelLoaded(GameObject model)
    {
    }

    protected void PlaceModel()
    {
        if (m_model == null)
        {
            return;
        }
        m_model.transform.parent = GetParent;
        m_model.transform.localPosition = localPosition;
        m_model.transform.localRotation = localRotation;
        m_model.transform.localScale = m_localScale;
    }

    private void LoadModelCompleted(GameObject o, params object[] args)
    {
        if (o == null)
        {
            return;
        }
        m_model = o;
        CharacterController control = o.GetComponent<CharacterController>();
        if (control != null)
        {
            // the stage model does not walk; turned back on before it goes back to its pool
            control.enabled = false;
        }
        PlaceModel();
        OnModelLoaded(o);
        SetLoadState(eStageLoadState.stageLoad, true);
        if (string.IsNullOrEmpty(m_ctrlPath) || m_ctrlPath == "0")
        {
            SetLoadState(eStageLoadState.moduleLoad, true);
            return;
        }
        LoadHelp.LoadObject("animator", m_ctrlPath, ThreadPriority.Normal, LoadAnimatorCompleted);
    }

    private void LoadAnimatorCompleted(string interim, UnityEngine.Object asset)
    {
        if (m_model == null)
        {
            return;
        }
        GameObject source = asset as GameObject;
        Animator sample = source != null ? source.GetComponent<Animator>() : null;
        if (sample != null)
        {
            Animator animator = m_model.GetComponent<Animator>();
            if (animator == null)
            {
                animator = m_model.AddComponent<Animator>();
            }
            animator.enabled = true;
            animator.runtimeAnimatorController = sample.runtimeAnimatorController;
            animator.avatar = sample.avatar;
            animator.applyRootMotion = false;
            myAnimator = new CAnimator(animator);
            myAnimator.PlayAction("idle", 1f, true);
        }
        // without a controller the model stands still; the stage is complete either way
        SetLoadState(eStageLoadState.moduleLoad, true);
    }

    private void ReleaseModel(eObjectDestroyType destroyType)
    {
        if (m_modelObj == null)
        {
            return;
        }
        if (m_model != null)
        {
            CharacterController control = m_model.GetComponent<CharacterController>();
            if (control != null)
            {
                control.enabled = true;
            }
        }
        m_modelObj.DestroyGameObject(destroyType);
        m_modelObj = null;
        m_model = null;
    }

    private void LoadStageCompleted(GameObject o, params object[] args)
    {
        if (o == null || m_root == null)
        {
            return;
        }
        o.transform.parent = m_root.transform;
        o.transform.localPosition = Vector3.zero;
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = Vector3.one;
    }

    private void MarkLoadState(int state, bool loaded)
    {
        m_loadStates[state] = loaded;
        if (m_completed || !loaded)
        {
            return;
        }
        foreach (KeyValuePair<int, bool> entry in m_loadStates)
        {
            if (!entry.Value)
            {
                return;
            }
        }
        m_completed = true;
        Draw();
        if (loadComplete != null)
        {
            loadComplete();
        }
    }

    private void Draw()
    {
        if (m_camera == null)
        {
            return;
        }
        m_camera.enabled = true;
        if (!m_bLoop && m_drawCallBack == 0)
        {
            m_drawCallBack = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(SINGLE_DRAW_TIME, StopDrawing);
        }
    }

    private void StopDrawing(params object[] args)
    {
        m_drawCallBack = 0;
        if (m_camera != null && !m_bLoop)
        {
            m_camera.enabled = false;
        }
    }

    private void PlaceRoot()
    {
        if (m_root != null)
        {
            m_root.transform.position = m_position + m_movePos;
        }
    }

    private void ReleaseTexture()
    {
        if (m_uiTexture != null && m_uiTexture.ElementObj != null && m_renderTexture != null
            && m_uiTexture.texture == m_renderTexture)
        {
            m_uiTexture.ResetTexture();
        }
        if (m_camera != null)
        {
            m_camera.targetTexture = null;
        }
        if (m_renderTexture != null)
        {
            UnityEngine.Object.Destroy(m_renderTexture);
            m_renderTexture = null;
        }
    }
}
