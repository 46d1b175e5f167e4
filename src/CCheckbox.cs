/*
 * Wraps a toggle GameObject in m_Obj, reading and writing its NGUI UIToggle state and lazily
 * fetching or adding the BoxCollider, ButtonEvent, UIToggledObjects and UIDragDropItemExtend it
 * needs. State changes reach the caller through OnTransit registered on UIToggle.onChange, clicks
 * arrive through ButtonEvent, and drags through UIDragDropItemExtend. Each forwarder passes this
 * checkbox and the current checked value. IsChecked and ToggleObj keep the objects listed in
 * UIToggledObjects shown or hidden to match that value.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;
[LuaCallCSharp]
public	delegate	void	CheckboxClickDelegate(CCheckbox sender);
[LuaCallCSharp]
public	delegate	void	OnCheckBoxStateChange(CCheckbox checkbox, bool state);	
[LuaCallCSharp]
public delegate void OnCheckBoxDragDropStartDelegate(CCheckbox button, bool state, GameObject clone);
[LuaCallCSharp]
public delegate void OnCheckBoxDragDropMoveDelegate(CCheckbox button, bool state, Vector3 delta, GameObject clone = null);
[LuaCallCSharp]
public delegate void OnCheckBoxDragDropReleaseDelegate(CCheckbox button, bool state, GameObject surface = null, GameObject clone = null);

[LuaCallCSharp]
[Hotfix]
public class CCheckbox : CElementBase
{
    private UIToggle uiCheckbox;

    private CheckboxClickDelegate m_ClickDelegate;
    private OnCheckBoxStateChange m_stateChangeDelegate;

    private OnCheckBoxDragDropStartDelegate DragDropStartDelegate;
    private OnCheckBoxDragDropMoveDelegate DragDropMoveDelegate;
    private OnCheckBoxDragDropReleaseDelegate DragDropReleaseDelegate;
    private UIDragDropItemExtend drag;

    private BoxCollider collider;

    private UIToggledObjects toggledObj;

    /// <summary>
    /// True until the first state change is forwarded to a registered delegate; OnTransit clears
    /// it, and callers may also set it.
    /// </summary>
    bool isStartCheck = true;
    public CCheckbox()
    {
        m_elementType = EElementType.Checkbox;
        isStartCheck = true;
    }

    /// <summary>
    /// Adds OnTransit to the toggle's onChange list and stores the delegate; OnTransit calls it
    /// with this checkbox and the new value.
    /// </summary>
    public void SetStateChange(OnCheckBoxStateChange onStateChange)
    {
        EventDelegate.Add(MyCheckBox.onChange, OnTransit);
        m_stateChangeDelegate = onStateChange;
    }

    // 设置
    public void SetClickDelegate(CheckboxClickDelegate clickDelegate = null)
    {
        // Get-or-add for ButtonEvent without caching it in a field; the default null clickDelegate
        // leaves clicks hooked but silent.
        var evt = m_Obj.GetComponent<ButtonEvent>();
        if (null == evt)
            evt = m_Obj.AddComponent<ButtonEvent>();
        evt.ClickCallback = ClickCallback;
        m_ClickDelegate = clickDelegate;

    }

    /// <summary>
    /// As in CButton, every drag setter creates the drag component if needed and forces Vertical
    /// restriction; the forwarders report MyCheckBox.value as the state.
    /// </summary>
    public void SetDragDropStart(OnCheckBoxDragDropStartDelegate OnDragDropStart)
    {
        AddDragDropComponent();
        drag.restriction = UIDragDropItem.Restriction.Vertical;
        drag.DragDropStartCallBack = DragDropStartCallBack;
        DragDropStartDelegate = OnDragDropStart;
    }
    //Drag Move
    public  void    SetDragDropMove(OnCheckBoxDragDropMoveDelegate OnDragDropMove)
    {
        AddDragDropComponent();
        drag.restriction = UIDragDropItem.Restriction.Vertical;
        drag.DragDropMoveCallBack = DragDropMoveCallBack;
        DragDropMoveDelegate = OnDragDropMove;
    }
    //Drag  Release
    public  void    SetDragDropRelease(OnCheckBoxDragDropReleaseDelegate OnDragDropRelease)
    {
        AddDragDropComponent();
        drag.restriction = UIDragDropItem.Restriction.Vertical;
        drag.DragDropReleaseCallBack = DragDropReleaseCallBack;
        DragDropReleaseDelegate = OnDragDropRelease;
    }


    /// <summary>
    /// Returns only a component already created by a drag setter or a DragPrefab read; otherwise
    /// logs an error and returns null.
    /// </summary>
    public UIDragDropItemExtend GetDragComponent()
    {
        if (drag != null)
        {
            return drag;
        }
        Debug.LogError("Drag Drop Item component is null ");
        return null;
    }

    public override string Text
    {
        get { return this.MyUILabel.text; }
        set { this.MyUILabel.text = value; }
    }

    /// <summary>
    /// Toggles the UIToggle component's enabled flag, which ToggleObj checks before touching any
    /// objects.
    /// </summary>
    public bool Enable
    {
        get { return this.MyCheckBox.enabled; }
        set { this.MyCheckBox.enabled = value; }
    }

    /// <summary>
    /// Setting writes the toggle value and then syncs the toggled objects via ToggleObj, which does
    /// nothing if the toggle is disabled or m_Obj has no UIToggledObjects.
    /// </summary>
    public bool IsChecked
    {
        get { return MyCheckBox.value; }
        set 
        { 
            MyCheckBox.value = value;
            ToggleObj();
        }
    }

    UIToggledObjects MyToggleObj
    {
        get 
        {
            if (toggledObj == null)
            {
                toggledObj = m_Obj.GetComponent<UIToggledObjects>();
            }
            return toggledObj;
        }
    }

    public  bool IsStartCheck
    {
        get 
        {
            return isStartCheck;
        }
        set 
        {
            isStartCheck = value;
        }
    }
    public bool EnalbeCollider
    {
        get
        {
            return MyCollider.enabled;
        }
        set
        {
            MyCollider.enabled = value;
        }
    }
    private UIToggle MyCheckBox
    {
        get 
        {
            if (null == uiCheckbox)
                uiCheckbox = m_Obj.GetComponent<UIToggle>();
            return this.uiCheckbox; 
        }
    }
    /// <summary>
    /// Not cached: each read calls UITool.GetUILabel again.
    /// </summary>
    private UILabel MyUILabel
    {
        get
        {
           return UITool.GetUILabel(m_Obj);
        }
    }
    private BoxCollider MyCollider
    {
        get
        {
            if (null == collider)
            {
                collider = m_Obj.GetComponent<BoxCollider>();
            }
            return this.collider;
        }
    }

    public override void Init()
    {
    }

    /// <summary>
    /// Getter and setter are offset: setting 5 puts the active sprite at 6 and the label at 7, and
    /// reading back then gives 6.
    /// </summary>
    public int Depth
    {
        get 
        {
            return MyCheckBox.activeSprite.depth;
        }
        set 
        {
            MyCheckBox.activeSprite.depth = value + 1;

            MyUILabel.depth = value + 2;
        }
    }
    public  GameObject  DragPrefab
    {
        get
        {
            if (drag == null)
            {
                AddDragDropComponent();
            }
            return drag.prefab;
        }

        set
        {
            if (drag != null)
            {
                drag.prefab = value;
            }
        }
    }

    /// <summary>
    /// Checked true shows every object in ActivateElement and hides every one in DeactivateElement;
    /// false does the reverse.
    /// </summary>
    public void ToggleObj()
    {
        if (MyCheckBox.enabled && MyToggleObj != null)
        {
            for (int i = 0; i < ActivateElement.Count; i++)
            {
                NGUITools.SetActive(ActivateElement[i], MyCheckBox.value);
            }

            for (int i = 0; i < DeactivateElement.Count; i++)
            {
                NGUITools.SetActive(DeactivateElement[i], !MyCheckBox.value);
            }
        }

    }

    /// <summary>
    /// Applies bShow to ActivateElement only, leaving DeactivateElement as it is, and writes bShow
    /// into the toggle value while walking that list.
    /// </summary>
    public void ToggleObj(bool bShow)
    {
        if (MyCheckBox.enabled && MyToggleObj != null)
        {
            for (int i = 0; i < ActivateElement.Count; i++)
            {
                NGUITools.SetActive(ActivateElement[i], bShow);
                MyCheckBox.value = bShow;
            }
        }
    }

    //add Drag Drop Component
    private void AddDragDropComponent()
    {
        if(drag == null)
        {
            drag = m_Obj.GetComponent<UIDragDropItemExtend>();
            if (null == drag)
            {
                drag = m_Obj.AddComponent<UIDragDropItemExtend>();
            }
        }
    }
    /// <summary>
    /// Ignores changes while no delegate is set, so isStartCheck stays true until a delegate has
    /// received one.
    /// </summary>
    private void OnTransit()
    {
        if (m_stateChangeDelegate != null)
        {
            m_stateChangeDelegate(this, MyCheckBox.value);
            this.isStartCheck = false;
        }
    }

    private void ClickCallback()
    {
        if (m_ClickDelegate != null)
        {
            m_ClickDelegate(this);
        }
    }

    private void DragDropStartCallBack(GameObject clone= null)
    {
        if (DragDropStartDelegate != null)
        {
            DragDropStartDelegate(this,MyCheckBox.value, clone);
        }
    }

    private void DragDropMoveCallBack(Vector3 delta, GameObject clone = null)
    {
        if (DragDropMoveDelegate != null)
        {
            DragDropMoveDelegate(this, MyCheckBox.value, delta, clone);
        }
    }

    private void DragDropReleaseCallBack(GameObject surface = null, GameObject clone = null)
    {
        if (DragDropReleaseDelegate != null)
        {
            DragDropReleaseDelegate(this, MyCheckBox.value, surface, clone);
        }
    }
    /// <summary>
    /// Both lists come straight from UIToggledObjects, and reading them throws if m_Obj has none,
    /// since MyToggleObj does not add it.
    /// </summary>
    public   List<GameObject> ActivateElement
    {
        get
        {
            return MyToggleObj.activate;
        }
    }

    public  List<GameObject> DeactivateElement
    {
        get
        {
            return MyToggleObj.deactivate;
        }
    }

}
