/*
 * Base for UI elements, each wrapping one GameObject that belongs to a CPanel. Assigning the
 * object copies the parent panel's layer, and tween controllers are made on first request and
 * reused. Position setters convert 1136x640 layout coordinates into the NGUI local position, and
 * one particle effect at a time is loaded and released through CUIEffectLoading.
 */
using System;
using UnityEngine;

/// <summary>
/// UI元素基础类
/// </summary>
public abstract class CElementBase
{

	protected EElementType m_elementType;		// 元素类型
    protected GameObject m_Obj = null;		// 物体对象
	protected string m_name;		// 元素名称
	protected string m_tooltip;		// 元素的Tool提示
    protected string m_szIndex;		// 元素索引号
	protected CPanel m_parentPanel = null;		// 元素父窗口

  
    /// <summary>
    /// Each tween controller stays null until its GetTween accessor first asks for it, and the same
    /// instance is returned after that.
    /// </summary>
    protected UITweenControl<TweenAlpha> tweenAlpha;  
    protected UITweenControl<TweenWidth> tweenWidth;   
    protected UITweenControl<TweenHeight> tweenHeight;
    protected UITweenControl<TweenPosition> tweenPosition;
    protected UITweenControl<TweenScale> tweenScale;
    protected UITweenControl<TweenRotation> tweenRota;
    protected UITweenControl<TweenVolume> tweenVolum;
    protected UITweenControl<TweenTransform> tweenTran;
    protected UITweenControl<TweenOrthoSize> tweenSize;
    protected UITweenControl<TweenFOV> tweenFov;
    protected UITweenControl<TweenColor> tweenColor;

    protected uint particleID = 0;                     // 挂接的特效ID
    protected CUIEffectLoading effectLoad = null;      // 挂接的特效对象


    #region 成员变量访问方法

    // 元素类型
    public EElementType ElementType
    {
        get
        {
            return m_elementType;
        }
    }

    // 元素名称
    public string ElementName {
		get { return m_name; }
		set { m_name = value; }
	}

	// 元素对象 
    public GameObject ElementObj {
		get { return m_Obj; }
		// The layer is only copied when ParentPanel is already set, so assign ParentPanel first;
		// setting it later does not update the layer.
		set
        {
            m_Obj = value;
            if (ParentPanel != null)
            {
                m_Obj.layer = ParentPanel.GetLayer();
            }
        }
	}

	// 挂接的父窗口 
	public CPanel ParentPanel {
		get { return m_parentPanel; }
		set { m_parentPanel = value; }
	}


	public string ToolTip {
		get { return m_tooltip; }
		set { m_tooltip = value; }
	}

    public string Index
    {
        get { return m_szIndex; }
        set { m_szIndex = value; }
    }


    // 文字信息
    public virtual string Text
    {
        get { return string.Empty; }
        set { }
    }



    public uint ParticleID
    {
        get { return particleID; }
        set { particleID = value; }
    }


    /// <summary>
    /// A null value is ignored, so this setter cannot clear the effect; ReleaceParticle does that.
    /// </summary>
    public CUIEffectLoading EffectObj
    {
        get { return effectLoad; }
        set
        {
            if (value == null)
            {
                return;
            }
            effectLoad = value;
        }
    }

    // 本地位置
    public Vector3 LocalPosition
    {
        get { return ElementObj.transform.localPosition; }
        set { ElementObj.transform.localPosition = value; }
    }

    // 本地缩放
    public Vector3 LocalScale
    {
        get { return ElementObj.transform.localScale; }
        set { ElementObj.transform.localScale = value; }
    }

    // 本地旋转
    public Quaternion LocalRotation
    {
        get { return ElementObj.transform.localRotation; }
        set { ElementObj.transform.localRotation = value; }
    }

    #endregion


    #region 基础方法定义

    /// <summary>
    /// 设置元素是否可用
    /// </summary>
    /// <param name="bActive">Is Active</param>
	public virtual void SetActive(bool bActive)
    {
		// Does nothing when the state already matches. Activation is refused for an object whose
		// direct parent is named "Component", while deactivation always goes through.
		if (bActive != IsActive())
        {
            if (bActive && ((m_Obj.transform.parent != null) && m_Obj.transform.parent.name.Equals("Component")))
            {
                return;
            }
			m_Obj.SetActive(bActive);
		}
	}

    /// <summary>
    /// Uses activeSelf, so an object under an inactive parent still counts as active.
    /// </summary>
    public bool IsActive(){
        return m_Obj.activeSelf;
    }

    // 初始化
    public virtual void Init()
    {

    }

    /// <summary>
    ///	查询子物体
    /// </summary>
    /// <param name="objName">Name.</param>
	public GameObject FindChild(string objName)
    {
        // Find takes a path relative to this object; a miss is logged and null returned.
        Transform objTransform = m_Obj.transform.Find(objName);
		if (null == objTransform) {
			MyLog.LogWarning("elementbase" + m_name + "can't find child:" + objName);
		}		
		return (objTransform == null) ? null : objTransform.gameObject;
	}


	#endregion

	#region Element Tween Control
	
	public UITweenControl<TweenScale> GetTweenScale()
	{
		if (tweenScale == null) 
		{
			tweenScale = new UITweenControl<TweenScale> ();
		}
		return tweenScale;	
	}
	
	public UITweenControl<TweenAlpha> GetTweenAlpha()
	{
		if (tweenAlpha == null) 
		{
			tweenAlpha = new UITweenControl<TweenAlpha> ();
		}
		return tweenAlpha;	
	}
	
	public UITweenControl<TweenPosition> GetTweenPosition()
	{
		if (tweenPosition == null) 
		{
			tweenPosition = new UITweenControl<TweenPosition> ();
		}
		return tweenPosition;	
	}
	
	public UITweenControl<TweenRotation> GetTweenRotation()
	{
		if (tweenRota == null)
		{
			tweenRota = new UITweenControl<TweenRotation>();	
		}
		return tweenRota;
	}

	public UITweenControl<TweenHeight> GetTweenHeight()
	{
		if (tweenHeight == null)
		{
			tweenHeight = new UITweenControl<TweenHeight>();	
		}
		return tweenHeight;
	}	
	
	public UITweenControl<TweenWidth> GetTweenWidth()
	{
		if (tweenWidth == null)
		{
			tweenWidth = new UITweenControl<TweenWidth>();	
		}
		return tweenWidth;
	}
	
	public UITweenControl<TweenVolume> GetTweenVolume()
	{
		if (tweenVolum == null)
		{
			tweenVolum = new UITweenControl<TweenVolume>();
		}
		return tweenVolum;
	}
	
	public UITweenControl<TweenFOV> GetTweenFOV()
	{
		if (tweenFov == null)
		{
			tweenFov = new UITweenControl<TweenFOV>();
		}
		return tweenFov;
	}
	
	public UITweenControl<TweenColor> GetTweenTweenColor()
	{
		if (tweenColor == null)
		{
			tweenColor = new UITweenControl<TweenColor>();
		}
		return tweenColor;
	}
	
	public UITweenControl<TweenOrthoSize> GetTweenOrthoSize()
	{
		if (tweenSize == null)
		{
			tweenSize = new UITweenControl<TweenOrthoSize>();	
		}
		return tweenSize;
	}
	
	public UITweenControl<TweenTransform> GetTweenTransform()
	{
		if (tweenTran == null)
		{
			tweenTran = new UITweenControl<TweenTransform>();
		}
		return tweenTran;
	}
	#endregion

	#region Element position control
	/// <summary>
	/// Input is a layout point with its origin at the top left of a 1136x640 screen: x is moved to
	/// the center (minus 568) and y is flipped around the middle (320 minus y). Only x is then
	/// divided by the UI scale and stretched by the screen-width ratio; y is used as is. Example:
	/// (1136, 0) with scale 1 on a 2272-wide screen gives local (1136, 320).
	/// </summary>
	public virtual Vector2 Position
	{
		set 
		{
			float per_x = value.x - 568f;
			float per_y = 320f - value.y;
			
			//************计算实际坐标
			float scale = SingletonObject<UIManager>.GetInst().GetUIScale(); //缩放倍数
			per_x = per_x / scale * (Screen.width / 1136f);
			//****************设置NGUI中位置
			this.m_Obj.transform.localPosition = new Vector3(per_x, per_y, m_Obj.transform.localPosition.z);		
		}
	}
	
	/// <summary>
	/// 设置中心点位置使用
	/// 像素坐标
	/// </summary>
	public Vector2 CenterPosition
	{
		// Unlike Position, the value is taken as already relative to the center and y is written
		// unchanged; only x is scaled the same way.
		set 
		{
			float per_x = value.x;			
			float per_y = value.y;
			
			//************计算实际坐标
			float scale = SingletonObject<UIManager>.GetInst().GetUIScale(); //缩放倍数
			per_x = per_x / scale * (Screen.width / 1136f);
			//****************设置NGUI中位置
			this.m_Obj.transform.localPosition = new Vector3(per_x, per_y, m_Obj.transform.localPosition.z);		
		}
	}
	#endregion

	#region Element Particle
	/// <summary>
	/// The new id is stored before anything else, so an id of 0 clears ParticleID and returns,
	/// leaving any existing loader as it is.
	/// </summary>
	public void CreateParticle(uint id, CUIEffectLoading.EffectLoadCompleteDelegate loadComplete = null, params System.Object[] args)
    {
        uint prevID = particleID;
        ParticleID = id;
        if (ParticleID == 0)
        {
            return;
        }

        // The first effect gets a new loader that starts loading at once.
        if (effectLoad == null)
        {
            effectLoad = new CUIEffectLoading(ParticleID, m_Obj, loadComplete, args);
            effectLoad.LoadUIEffect(args);
        }
        else
        {
            // An existing loader that is Empty or LoadComplete returns here, before any reload and
            // before loadComplete is attached.
            if (effectLoad.EffectStage == CUIEffectLoading.EffectType.Empty ||
                effectLoad.EffectStage == CUIEffectLoading.EffectType.LoadComplete)
            {
                return;
            }
            // A different id replaces the loader; the same id reloads the loader already held.
            if (prevID != ParticleID)
            {
                ReleaceParticle();
                effectLoad = new CUIEffectLoading(ParticleID, m_Obj, loadComplete, args);
            }
            effectLoad.LoadUIEffect(args);
        }

        // A null loadComplete keeps any callback set earlier.
        if (loadComplete != null)
        {
            effectLoad.OnEffectLoadComplete = loadComplete;
        }

    }


    public void ReleaceParticle(eObjectDestroyType destroyType = eObjectDestroyType.Memory)
    {
        if (effectLoad != null)
        {
            // An unloaded loader is kept, not nulled, so a later CreateParticle with the same id
            // reloads that same loader.
            if (effectLoad.EffectStage == CUIEffectLoading.EffectType.UnLoad)
            {
                return;
            }
            // Otherwise the effect is released with the given destroy type and the loader dropped,
            // so the next CreateParticle builds a new one.
            effectLoad.Release(destroyType);
            effectLoad = null;
        }
    }


    #endregion

}
