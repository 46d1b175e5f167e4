/*
 * A panel mediator that only adds behaviour to Close: after the base close, if the panel still
 * counts as open, every child of its root object is destroyed.
 */
using UnityEngine;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class DragDropRoot3DMediator : BaseMediator
{
    public DragDropRoot3DMediator()
    {

    }

    public override void Open()
    {
        base.Open();
    }

    protected override void AddEvent()
    {
        base.AddEvent();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
        // Continues only when IsOpen is still true after base.Close.
        if (!IsOpen)
        {
            return;
        }
        Transform trans = panel.ElementObj.transform;
        if (trans == null)
        {
            return;
        }
        int i = trans.childCount;
        // Object.Destroy is deferred until the end of the frame, so childCount and the indices
        // stay stable for the whole loop.
        for (int j = 0; j < i; j++)
        {
            GameObject child = trans.GetChild(j).gameObject;
            GameObject.Destroy(child);
        }
    }
}
