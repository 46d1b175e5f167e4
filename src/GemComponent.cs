/*
 * Moves an icon item along a four-point Bezier curve inside a dynamic component. The constructor
 * adds a "component_gem" item at the icon's world position and gives it the icon. Init builds the
 * curve from the item's current local position to a target, and must run before Update, which
 * reads mBezier. Each Update moves one step and reports arrival. Release removes the item.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class GemComponent
{
    private CDynamicComponent mCDynamicComponent;

    private CPanel mPanel;
    private Bezier mBezier;
    private float mIndex;


    public GemComponent(CDynamicComponent mComponent, CSprite mIcon)
    {
        mCDynamicComponent = mComponent;
        mPanel = mComponent.AddItem("component_gem", true);
        mPanel.ElementObj.transform.position = mIcon.ElementObj.transform.position;

        // If the item already has children, only the first child UISprite gets the icon's sprite
        // name, so no second copy of the icon is added.
        if (mPanel.ElementObj.transform.childCount == 0)
        {
            NGUITools.AddChild(mPanel.ElementObj, mIcon.ElementObj);
        }
        else
        {
            UISprite temp = mPanel.ElementObj.GetComponentInChildren<UISprite>();
            if (temp != null)
            {
                temp.spriteName = mIcon.spriteName;
            }
        }
    }

    public void Init(Vector3 to)
    {
        Vector3 from = LocalPosition;
        mIndex = 0;
        mBezier = new Bezier();
        mBezier.Init(from, from + new Vector3(200, -100, 0), to + new Vector3(-200, 200, 0), to);
    }

    private Vector3 LocalPosition
    {
        get
        {
            return mPanel.ElementObj.transform.localPosition;
        }
        set
        {
            mPanel.ElementObj.transform.localPosition = value;
        }
    }

    public void Release()
    {
        if (mPanel != null)
        {

            mCDynamicComponent.RemoveItem(mPanel);
            mPanel = null;
            mCDynamicComponent = null;
            mBezier = null;
        }
    }

    public bool Update()
    {
        Vector3 mPos = mBezier.GetPointAtTime(mIndex);
        LocalPosition = mPos;
        // Steps of 0.05 end the trip after about 20 calls; the last point placed is near parameter
        // 0.95, so the item stops close to the target, not exactly on it.
        mIndex += 0.05f;
        if (mIndex >= 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
