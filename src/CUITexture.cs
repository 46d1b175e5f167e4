/*
 * Controls an NGUI UITexture element: its texture, size, UV rect and shader, and whether it can be
 * rotated by dragging through a SpinWithMouse on the same object. Setting Drag creates the
 * collider, and on enabling also the spinner, if they are missing. CheckDrag, run after SetTexture
 * and after the DragTarget setter, only adjusts components that already exist: both are turned on
 * when the spinner has a target, and the collider is turned off when it has none.
 */
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CUITexture : CElementBase
{
    private UITexture uiTexture;
    private Shader mShader;

    private SpinWithMouse spin;
    private BoxCollider collider;
    private bool bDrag;

    public CUITexture()
    {
        m_elementType = EElementType.UITexture;
    }

    private void DragControl(bool drag)
    {
        // Turning drag on adds any missing BoxCollider and SpinWithMouse, but the spinner only
        // runs once it has a target.
        if (drag)
        {
            collider = m_Obj.GetComponent<BoxCollider>();
            if (collider == null)
            {
                collider = m_Obj.AddComponent<BoxCollider>();
            }
            collider.enabled = true;
            Bounds currBounds = collider.bounds;
            currBounds.size = new Vector3(Size.x, Size.y, 1);
            spin = m_Obj.GetComponent<SpinWithMouse>();
            if (spin == null)
            {
                spin = m_Obj.AddComponent<SpinWithMouse>();
            }

            if (spin.target == null)
            {
                Debug.LogWarning("the spin target is null  ,can't drag");
                spin.enabled = false;
            }
            else
            {
                spin.enabled = true;
            }
        }
        else
        {
            // Turning drag off disables the collider and leaves the spinner's state as it is.
            collider = m_Obj.GetComponent<BoxCollider>();
            if (collider == null)
            {
                collider = m_Obj.AddComponent<BoxCollider>();
            }
            collider.enabled = drag;
        }
    }

    private void CheckDrag()
    {
        collider = m_Obj.GetComponent<BoxCollider>();
        // Returns early when either component is missing, so SetTexture never adds components.
        if (collider == null) { return; }

        spin = m_Obj.GetComponent<SpinWithMouse>();
        if (spin == null) { return; }

        if (spin.target == null)
        {
            Debug.LogWarning("the spin target is null  ,can't drag");
            collider.enabled = false;
        }
        else
        {
            collider.enabled = true;
            spin.enabled = true;
        }
    }

    public void SetTexture(Texture renderTarget)
    {
        MyTexture.mainTexture = renderTarget;

        CheckDrag();
    }

    public Texture texture
    {
        get { return MyTexture.mainTexture; }
        // Unlike SetTexture, this setter does not run CheckDrag.
        set { MyTexture.mainTexture = value; }
    }

    public void ResetTexture()
    {
        MyTexture.mainTexture = null;
    }

    public void MakePixelPerfect()
    {
        MyTexture.MakePixelPerfect();
    }


    public Rect uvRect
    {
        set
        {
            MyTexture.uvRect = value;
        }
    }

    /// <summary>
    /// 设置宽高
    /// </summary>
    public Vector2 Size
    {
        get
        {
            Vector2 size = Vector2.one;
            size.x = MyTexture.width;
            size.y = MyTexture.height;
            return size;
        }
        set
        {
            // Casting truncates the fractional part, so a width of 100.7 becomes 100.
            MyTexture.width = (int)value.x;
            MyTexture.height = (int)value.y;
        }
    }

    /// <summary>
    /// 设置Shader
    /// </summary>
    public Shader SetShader
    {
        set { MyTexture.shader = value; }
    }

    public bool Drag
    {
        get
        {
            return bDrag;
        }
        set
        {
            bDrag = value;
            DragControl(bDrag);
        }
    }

    public Transform DragTarget
    {
        get
        {
            // Relies on spin having been set earlier by Drag, CheckDrag or the setter; with no
            // target it falls back to the spinner's own transform.
            if (spin.target != null)
            {
                return spin.target;
            }
            else
            {
                return spin.gameObject.transform;
            }
        }
        set
        {
            // Expects a SpinWithMouse already on the object, for example one added by setting Drag
            // to true.
            spin = m_Obj.GetComponent<SpinWithMouse>();
            if (spin.target != value)
            {
                spin.target = value;
            }
            CheckDrag();
        }
    }




    //得到当前的对象
    public UITexture MyTexture
    {
        get
        {
            // Stays null and is queried again while m_Obj is null or has no UITexture.
            if (uiTexture == null && m_Obj != null)
            {
                uiTexture = m_Obj.GetComponent<UITexture>();
            }
            return uiTexture;
        }
    }
}
