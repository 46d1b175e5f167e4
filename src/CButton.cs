/*
 * Wraps a button GameObject held in m_Obj, fetching or adding its NGUI and helper components
 * lazily and caching them in fields. Each Set...Delegate method first points a component callback
 * (on ButtonEvent or UIDragDropItemExtend) at a private forwarder in this class, then stores the
 * caller's delegate. When the component fires, the forwarder passes this button plus the current
 * press state on. A later Set call replaces the stored delegate, and the sizing helpers stretch
 * the BoxCollider and sprite over the screen, using AnchorCamera when present.
 */
using UnityEngine;
using XLua;

public delegate void ClickDelegate(CButton button);
/// <summary>
/// isPressed is filled from UIPressingItem.bValue when the forwarders below fire.
/// </summary>
public delegate void DurationPressDelegate(CButton button, bool isPressed);
public delegate void DurationPressReleaseDelegate(CButton button, bool isPressed);
[LuaCallCSharp]
public delegate void OnButtonDragDropStartDelegate(CButton button, bool isPressed, GameObject clone);
[LuaCallCSharp]
public delegate void OnButtonDragDropMoveDelegate(CButton button, bool isPressed, Vector3 delta, GameObject clone = null);
[LuaCallCSharp]
public delegate void OnButtonDragDropReleaseDelegate(CButton button, bool isPressed, GameObject surface = null, GameObject clone = null);
[LuaCallCSharp]
[Hotfix]
public class CButton : CElementBase
{
	private	ClickDelegate								m_ClickDelegate;
	private	ButtonEvent									m_event;
	private	DurationPressDelegate						m_DurationPressDelegate;
	private	DurationPressReleaseDelegate				m_DurationPressReseaseDelegate;
	private	UILabel										uiLabel;
    private UIButton uiButton;
    private UISprite uiSprite;
    private UIPressingItem pressItem;
    private OnButtonDragDropStartDelegate DragDropStartDelegate;
    private OnButtonDragDropMoveDelegate DragDropMoveDelegate;
    private OnButtonDragDropReleaseDelegate DragDropReleaseDelegate;
    /// <summary>
    /// Shared by all three drag setters and the drag properties; stays null until one of them calls
    /// AddDragDropComponent.
    /// </summary>
    private UIDragDropItemExtend drag;
    public CButton()
    {
        m_elementType = EElementType.Button;
    }

    /// <summary>
    /// Reads and writes MyButton.isEnabled, so it needs a UIButton on m_Obj; MyButton does not add
    /// one.
    /// </summary>
    public bool Enabled
    {
        get 
        {
            return MyButton.isEnabled; 
        }
        set 
        {
            MyButton.isEnabled = value;
        }
    }

	/// <summary>
	/// Get-or-add: uses an existing ButtonEvent on m_Obj, else adds one, and caches it so later
	/// reads skip the lookup.
	/// </summary>
	private ButtonEvent	Event
	{
		get
		{
			if(null == m_event)
			{
				m_event					= m_Obj.GetComponent<ButtonEvent>();
				if (null == m_event )
				{
					m_event				= m_Obj.AddComponent<ButtonEvent>();
				}
			}
			return m_event;
		}
	}

	/// <summary>
	/// Hooks ButtonEvent.ClickCallback to ClickCallback, which calls the stored delegate with this
	/// button; passing null keeps the hook but makes clicks do nothing.
	/// </summary>
	public void SetClickDelegate(ClickDelegate clickDelegate)
	{
		Event.ClickCallback					= ClickCallback;
		m_ClickDelegate						= clickDelegate;
	}

	/// <summary>
	/// Both duration setters hook a ButtonEvent callback; the forwarders add a UIPressingItem on
	/// m_Obj the first time they read its bValue.
	/// </summary>
	public	void	SetDurationPressDelegate( DurationPressDelegate durationPressDelegate)
	{
		Event.DurationPressCallBack			=	DurationPressCallBack;
		m_DurationPressDelegate				=	durationPressDelegate;
	}

	public	void	SetDurationPressReleaseDelegate( DurationPressReleaseDelegate durationPressReseaseDelegate)
	{
		Event.DurationPressReleaseCallBack  =	DurationPressReleaseCallBack;
		m_DurationPressReseaseDelegate		=	durationPressReseaseDelegate;
	}
    /// <summary>
    /// Every drag setter sets restriction to Vertical, so a RestrictionType set earlier is
    /// overwritten by the next drag setter call.
    /// </summary>
    public  void   SetDragDropStart(OnButtonDragDropStartDelegate OnDragDropStart)
    {
        AddDragDropComponent();
        drag.restriction = UIDragDropItem.Restriction.Vertical;
        drag.DragDropStartCallBack =    DragDropStartCallBack;
        DragDropStartDelegate = OnDragDropStart;
    }
    public void SetDragDropMove(OnButtonDragDropMoveDelegate OnDragDropMove)
    {
        AddDragDropComponent();
        drag.restriction = UIDragDropItem.Restriction.Vertical;
        drag.DragDropMoveCallBack = DragDropMoveCallBack;
        DragDropMoveDelegate = OnDragDropMove;
    }
    public  void   SetDragDropRelease(OnButtonDragDropReleaseDelegate OnDragDropRelease)
    {
        AddDragDropComponent();
        drag.restriction = UIDragDropItem.Restriction.Vertical;
        drag.DragDropReleaseCallBack = DragDropReleaseCallBack;
        DragDropReleaseDelegate = OnDragDropRelease;
    }

    /// <summary>
    /// Get-or-add for UIDragDropItemExtend, done once: later calls return at once because drag is
    /// cached.
    /// </summary>
    private void AddDragDropComponent()
    {
        if (drag == null)
        {
            drag = m_Obj.GetComponent<UIDragDropItemExtend>();
            if (null == drag)
            {
                drag = m_Obj.AddComponent<UIDragDropItemExtend>();
            }
        }
    }



    /// <summary>
    /// Does not fetch or add the component, so before any drag setter or DragPrefab/RestrictionType
    /// read it logs an error and returns null.
    /// </summary>
    public  UIDragDropItemExtend  GetDragComponent()
    {
        if(drag != null)
        {
            return drag;
        }
        Debug.LogError("Drag Drop Item component is null ");
        return null;
    }

	private	void	ClickCallback()
	{
        if (m_ClickDelegate != null)
        {

			m_ClickDelegate(this);
		}
	}

	private	void	DurationPressCallBack()
	{
        if (m_DurationPressDelegate != null)
        {
			// The value is read when the component fires, not captured when the delegate was set.
			m_DurationPressDelegate(this, MyPressing.bValue);
		}
	}

	private	void	DurationPressReleaseCallBack()
	{
        if (m_DurationPressReseaseDelegate != null)
        {
            m_DurationPressReseaseDelegate(this, MyPressing.bValue);
		}
	}

    /// <summary>
    /// Drag forwarders read drag.pressValue; drag is set here because a drag setter created it
    /// before hooking the callback.
    /// </summary>
    private void DragDropStartCallBack(GameObject clone)
    {
        if (DragDropStartDelegate !=null)
        {
            DragDropStartDelegate(this, drag.pressValue, clone);
        }
    }

    private void DragDropMoveCallBack(Vector3 delta, GameObject clone = null)
    {
        if (DragDropMoveDelegate != null)
        {
            DragDropMoveDelegate(this, drag.pressValue, delta,clone);
        }
    }

    private void DragDropReleaseCallBack(GameObject surface = null, GameObject clone = null)
    {
        if (DragDropReleaseDelegate != null)
        {
            DragDropReleaseDelegate(this, drag.pressValue, surface, clone);
        }
    }

	public override void Init()
	{
	}
    /// <summary>
    /// Event的开启和关闭
    /// </summary>
    public  void EnabledEvent(bool click = true)
    {
        // click true adds a BoxCollider when missing (a new one starts enabled) or re-enables the
        // existing one; click false only disables an existing one and never adds one.
        BoxCollider boxCollider = m_Obj.GetComponent<BoxCollider>();
        if(click)
        {
            if(null == boxCollider)
            {
                boxCollider = m_Obj.AddComponent<BoxCollider>();
            }
            else
            {
                boxCollider.enabled = click;
            }
        }
        else
        {
            if (null != boxCollider)
            {
                boxCollider.enabled = click;
            }
        }
       
    }
    ///<summary>
    ///设置全屏按钮
    ///</summary>
	public	virtual	void	SetFullScreenButton()
	{
		// Creates the collider if missing, then sizes both it and the sprite; the root comes from
		// MySprite.root, whereas SetFullScreenCollider takes m_Obj's transform root.
		BoxCollider boxCollider					= m_Obj.GetComponent<BoxCollider>();
		if (boxCollider == null)
		{
			boxCollider							= m_Obj.AddComponent<BoxCollider>();
		}	
		GameObject 	uiRoot						= MySprite.root.gameObject;
		AnchorCamera uiCamera					= uiRoot.transform.FindChild("UICamera").GetComponent<AnchorCamera>();
        if (uiCamera != null)
        {
            // The full-screen scale is converted into the local scale of the sprite's parent
            // before use; width and height round up, e.g. 1136.2 by 640.0 gives 1137 by 640.
            Vector3 fullScreenScale = uiCamera.GetFullScreenScale();
            fullScreenScale = uiCamera.WorldScaleToLoaclScale(MySprite.transform.parent, fullScreenScale);
            boxCollider.size = fullScreenScale;
            MySprite.width = Mathf.CeilToInt(fullScreenScale.x);
            MySprite.height = Mathf.CeilToInt(fullScreenScale.y);
        }
        else
        {
            // Without an AnchorCamera on the UICamera child, a fixed size is used below a screen
            // width of 1136; otherwise the size is the screen plus 500 by 300, e.g. 1920x1080
            // gives 2420x1380.
            if (Screen.width < 1136)
            {
                boxCollider.size = new Vector3(1536 + 100, 840 + 100, 0);
                MySprite.width = 1536 + 100;
                MySprite.height = 840 + 100;
            }
            else
            {
                boxCollider.size = new Vector3(Screen.width + 500, Screen.height + 300, 0);
                MySprite.width = Screen.width + 500;
                MySprite.height = Screen.height + 300;
            }
        }
   	}
    //设置全屏碰撞接受
    public virtual void SetFullScreenCollider()
    {
        // Same sizing as SetFullScreenButton, but in the fallback only the collider is resized
        // (screen plus 300 each way) and the sprite is left alone.
        GameObject uiRoot = m_Obj.transform.root.gameObject;
        AnchorCamera uiCamera = uiRoot.transform.FindChild("UICamera").GetComponent<AnchorCamera>();

        BoxCollider boxCollider = m_Obj.GetComponent<BoxCollider>();
        if(boxCollider == null)
        {
            boxCollider = m_Obj.AddComponent<BoxCollider>();
        }
        if(uiCamera!=null)
        {
            Vector3 fullScreenScale = uiCamera.GetFullScreenScale();
            fullScreenScale =uiCamera.WorldScaleToLoaclScale(MySprite.transform.parent, fullScreenScale);
            boxCollider.size = fullScreenScale;
            MySprite.width = Mathf.CeilToInt(fullScreenScale.x);
            MySprite.height = Mathf.CeilToInt(fullScreenScale.y);
        }
        else
        {
            boxCollider.size = new Vector3(Screen.width + 300, Screen.height + 300, 0);
        }
    }
    public override string Text
    {
        get { return MyLabel.text; }
        set { MyLabel.text = value; }
    }

    /// <summary>
    /// The setter does nothing while m_parentPanel is null; otherwise the label sits one above the
    /// sprite, e.g. 10 gives sprite 10 and label 11.
    /// </summary>
    public  int Depth
    {
        get {return MySprite.depth ; }
        set 
        {
            if (m_parentPanel != null)
            {
               
                MySprite.depth = value;
                
                if (null != MyLabel)
                {
                    MyLabel.depth = value + 1;
                }
            }
            
        }
    }

    /// <summary>
    /// PressTime and IntervalTime go to the UIPressingItem, adding one if missing.
    /// </summary>
    public float PressTime
    {
        get { return MyPressing.pressTime; }
        set { MyPressing.pressTime = value;}
    }

    public float IntervalTime
    {
        get { return MyPressing.intervalTime; }
        set { MyPressing.intervalTime = value;}
    }

    public void MakePixelPerfect()
    {
        MyLabel.MakePixelPerfect();
        MySprite.MakePixelPerfect();
    }
    /// <summary>
    /// The getter creates the drag component if needed, but the setter writes only when drag
    /// already exists, so a prefab set before any drag setup or getter read is dropped.
    /// </summary>
    public GameObject DragPrefab
    {
        get
        {
            if(drag == null)
            {
                AddDragDropComponent();
            }
            return drag.prefab;
        }
       
        set
        {
            if(drag !=null)
            {
                drag.prefab = value;
            }
        }
    }
    /// <summary>
    /// Same rule as DragPrefab: reading creates the component, and writing before it exists has no
    /// effect.
    /// </summary>
    public UIDragDropItem. Restriction  RestrictionType
    {
        get 
        {
            if (drag == null)
            {
                AddDragDropComponent();
            }
            return drag.restriction;
        }
        set 
        {
            if(drag != null)
            {
                drag.restriction = value;
            }
        }
    }
    /// <summary>
    /// Cached GetComponent only; returns null if m_Obj has no UIButton and tries again on the next
    /// read.
    /// </summary>
    public   UIButton   MyButton
    {
        get 
        {
            if(null == uiButton)
            {
                uiButton = m_Obj.GetComponent<UIButton>();
            }
            return uiButton;
        }
    }

    private UILabel MyLabel
    {
        get
        {
            if (null == uiLabel)
            {
                uiLabel = UITool.GetUILabel(m_Obj);
            }
            return uiLabel;
        }
    }
    /// <summary>
    /// Unlike the other accessors it checks m_Obj for null first, and in that case returns null
    /// without adding anything.
    /// </summary>
    private UIPressingItem MyPressing
    {
		get
		{
            if(null != m_Obj && null == pressItem )
            {
                pressItem = m_Obj.GetComponent<UIPressingItem>();
                if (null == pressItem)
                {
                    pressItem = m_Obj.AddComponent<UIPressingItem>();
                }
            }
            return pressItem;
        }
    }

    /// <summary>
    /// Looks the sprite up through UITool.GetUISprite first and falls back to the UISprite on m_Obj
    /// itself when that gives null.
    /// </summary>
    public UISprite MySprite
    {
        get
        {
            if (null == uiSprite)
            {
                uiSprite = UITool.GetUISprite(m_Obj);
            }
            if (uiSprite == null)
            {
                uiSprite = m_Obj.GetComponent<UISprite>();
            }
            return uiSprite;
        }
    }
}
