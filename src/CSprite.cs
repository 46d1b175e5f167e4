using UnityEngine;
using XLua;

/// <summary>
/// Wraps a UISprite on m_Obj (or, failing that, the first one below it).
/// </summary>
[LuaCallCSharp]
[Hotfix]
public class CSprite : CElementBase
{
    // Tints standing in for grey: a locked icon is dimmed, a locked map area darker still.
    private static readonly Color GRAY_COLOR = new Color(0.35f, 0.35f, 0.35f, 1f);
    private static readonly Color GRAY_MAP_COLOR = new Color(0.2f, 0.2f, 0.2f, 1f);

    private UISprite uiSprite;
    private bool m_bGray;
    private Color m_normalColor = Color.white;

    public UISprite MySprite
    {
        get
        {
            if (null == uiSprite && null != m_Obj)
            {
                uiSprite = m_Obj.GetComponent<UISprite>();
                if (null == uiSprite)
                {
                    uiSprite = UITool.GetUISprite(m_Obj);
                }
            }
            return uiSprite;
        }
    }

    public string spriteName
    {
        get { return MySprite.spriteName; }
        set { MySprite.spriteName = value; }
    }

    public int Depth
    {
        get { return MySprite.depth; }
        set { MySprite.depth = value; }
    }

    /// <summary>
    /// Shows the named sprite of the current atlas; an empty name shows nothing. With perfect the
    /// widget takes the sprite's own size.
    /// </summary>
    public void SetSprite(string name, bool perfect = true)
    {
        MySprite.spriteName = name;
        if (perfect && !string.IsNullOrEmpty(name))
        {
            MySprite.MakePixelPerfect();
        }
    }

    public void SetSprite(UIAtlas atlas, string name, bool perfect = true)
    {
        MySprite.atlas = atlas;
        SetSprite(name, perfect);
    }

    /// <summary>
    /// Empties a sprite that UITool.LoadSprite filled: no atlas, no sprite name.
    /// </summary>
    public void ResetSprite()
    {
        MySprite.atlas = null;
        MySprite.spriteName = string.Empty;
    }

    public void SetSpriteColor(Color color)
    {
        MySprite.color = color;
        if (m_bGray)
        {
            // The new colour is the one to come back to when the grey is lifted.
            m_normalColor = color;
            m_bGray = false;
        }
    }

    public void SetGrayscale(bool gray)
    {
        SetGray(gray, GRAY_COLOR);
    }

    public void SetGrayMapscale(bool gray)
    {
        SetGray(gray, GRAY_MAP_COLOR);
    }

    private void SetGray(bool gray, Color tint)
    {
        if (gray)
        {
            if (!m_bGray)
            {
                m_normalColor = MySprite.color;
            }
            m_bGray = true;
            MySprite.color = new Color(tint.r, tint.g, tint.b, m_normalColor.a);
        }
        else if (m_bGray)
        {
            m_bGray = false;
            MySprite.color = m_normalColor;
        }
    }

    /// <summary>
    /// Filled part of a filled sprite, 0 to 1.
    /// </summary>
    public void SetFillAmount(float amount)
    {
        MySprite.fillAmount = Mathf.Clamp01(amount);
    }

    public void SetAlpha(float alpha)
    {
        MySprite.alpha = alpha;
    }

    public float GetAlpha()
    {
        return MySprite.alpha;
    }

    public void SetSpriteSize(Vector2 size)
    {
        // Whole pixels; fractions are dropped.
        MySprite.width = (int)size.x;
        MySprite.height = (int)size.y;
    }

    public Vector2 GetSpriteSize()
    {
        return new Vector2(MySprite.width, MySprite.height);
    }

    public void MakePixelPerfect()
    {
        MySprite.MakePixelPerfect();
    }
}
