/*
 * Drives a tab-style toggle button built from NGUI components found on m_Obj: a toggle, a label, a
 * collider and the toggled-objects lists. Each component is looked up lazily and cached. Clicks
 * come through a ButtonEvent on the same object and state changes come through the toggle's
 * onChange; both are forwarded to delegates set from Lua. Setting Enabled or ToggleValue calls
 * ToggleObj afterwards, so the activate and deactivate lists follow the toggle.
 */
using System.Collections.Generic;
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CTabButton : CElementBase
{
    private UILabel uiLabel;
    private UIToggle uiToggle;
    private UIToggledObjects toggledObj;

    private TabButtonClickDelegate m_ClickDelegate;
    private TabButtonStateChange m_StateChangeDelegate;
    private UIToggledComponents uiToggleComp;
    private BoxCollider collider;

    public CTabButton()
    {
        m_elementType = EElementType.TabButton;
    }




    /// <summary>
    /// Target for ButtonEvent.ClickCallback; forwards the click with this element as sender.
    /// </summary>
    private void ClickCallback()
    {
        if (m_ClickDelegate != null)
        {
            m_ClickDelegate(this);
        }
    }

    /// <summary>
    /// Registered on the toggle's onChange and reports the toggle's value at that moment.
    /// </summary>
    private void ToggleCallback()
    {
        if (m_StateChangeDelegate != null)
        {
            m_StateChangeDelegate(this, MyUIToggle.value);
        }
    }

    private void StateChange(bool state)
    {
        if (m_StateChangeDelegate != null)
        {
            m_StateChangeDelegate(this, MyUIToggle.value);
        }
    }

    /// <summary>
    /// Reuses the object's ButtonEvent or adds one. The ButtonEvent is wired to ClickCallback even
    /// when clickDelegate is null, in which case clicks are simply not reported.
    /// </summary>
    public void SetClickDelegate(TabButtonClickDelegate clickDelegate = null)
    {
        ButtonEvent btn = m_Obj.GetComponent<ButtonEvent>();
        if (btn == null)
        {
            btn = m_Obj.AddComponent<ButtonEvent>();
        }
        btn.ClickCallback = ClickCallback;
        m_ClickDelegate = clickDelegate;
    }

    public void SetStateChange(TabButtonStateChange stateChange)
    {
        m_StateChangeDelegate = stateChange;
        EventDelegate.Add(MyUIToggle.onChange, ToggleCallback);
    }

    public override void Init()
    {
    }

    /// <summary>
    /// Does nothing while the toggle is disabled or the object has no UIToggledObjects. For
    /// example, a value of true shows every activate object and hides every deactivate object.
    /// </summary>
    public void ToggleObj()
    {
        if (MyUIToggle.enabled && MyToggleObj != null)
        {
            for (int i = 0; i < ActivateElement.Count; i++)
            {
                NGUITools.SetActive(ActivateElement[i], MyUIToggle.value);
            }
            for (int i = 0; i < DeactivateElement.Count; i++)
            {
                NGUITools.SetActive(DeactivateElement[i], !MyUIToggle.value);
            }
        }
    }

    /// <summary>
    /// Only the activate list is touched, and the toggle value is set inside the loop, so an empty
    /// activate list leaves the toggle value unchanged.
    /// </summary>
    public void ToggleObj(bool bShow)
    {
        if (MyUIToggle.enabled && MyToggleObj != null)
        {
            for (int i = 0; i < ActivateElement.Count; i++)
            {
                NGUITools.SetActive(ActivateElement[i], bShow);
                MyUIToggle.value = bShow;
            }
        }
    }

    /// <summary>
    /// uilabel文本显示
    /// </summary>
    public override string Text
    {
        get { return MyLabel.text; }
        set { MyLabel.text = value; }
    }

    public bool Enabled
    {
        get
        {
            return MyUIToggle.enabled;
        }
        // Disabling the toggle makes the following ToggleObj a no-op, so the lists keep their
        // current state.
        set
        {
            MyUIToggle.enabled = value;
            ToggleObj();
        }
    }

    public bool EnableCollider
    {
        get
        {
            return MyBoxCollider.enabled;
        }
        set
        {
            MyBoxCollider.enabled = value;
        }
    }

    public bool ToggleValue
    {
        get
        {
            return MyUIToggle.value;
        }
        set
        {
            MyUIToggle.value = value;
            ToggleObj();
        }
    }

    //得到当前的对象
    private UILabel MyLabel
    {
        get
        {
            if (null == uiLabel)
            {
                // Goes through UITool.GetUILabel instead of GetComponent; the result is cached
                // once it is not null.
                uiLabel = UITool.GetUILabel(m_Obj);
            }
            return uiLabel;
        }
    }

    //得到当前的对象
    private UIToggle MyUIToggle
    {
        get
        {
            if (uiToggle == null)
            {
                uiToggle = m_Obj.GetComponent<UIToggle>();
            }
            return uiToggle;
        }
    }

    private UIToggledObjects MyToggleObj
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

    private BoxCollider MyBoxCollider
    {
        get
        {
            if (collider == null)
            {
                collider = m_Obj.GetComponent<BoxCollider>();
            }
            return collider;
        }
    }

    /// <summary>
    /// Reads straight from the UIToggledObjects component; ToggleObj checks that it exists before
    /// iterating this list or DeactivateElement.
    /// </summary>
    public List<GameObject> ActivateElement
    {
        get
        {
            return MyToggleObj.activate;
        }
    }

    /// <summary>
    /// 失活列表
    /// </summary>
    public List<GameObject> DeactivateElement
    {
        get
        {
            return MyToggleObj.deactivate;
        }
    }
}
