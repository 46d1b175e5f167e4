/*
 * Adds one "component_buygem" item to a wheel's container and labels it with its quantity. It also
 * makes sure the item's drag button has a UIDragScrollView, so dragging the item scrolls the
 * enclosing wheel.
 */
#region

using UnityEngine;
using XLua;

#endregion

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class BuygemComponent
{
    private CPanel mPanel;

    private CButton mButton;

    private CLabel mText;

    public BuygemComponent(CDynamicComponent mComponent, int mValue)
    {
        mPanel = mComponent.AddItem("component_buygem", true); 
        mButton = mPanel.GetElementBase("(Button)drag") as CButton;
        mText = mPanel.GetElementBase("(Label)value") as CLabel;
        mText.Text = mValue.ToString();
        UIDragScrollView di = mButton.ElementObj.GetComponent<UIDragScrollView>();
        if (di == null)
        {
            di = mButton.ElementObj.AddComponent<UIDragScrollView>();
        }
    }
}
