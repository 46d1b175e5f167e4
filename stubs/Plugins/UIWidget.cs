// Stand-in for NGUI's widgets: UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, plus
// UIAtlas and UIDrawCall. Nothing is drawn; each widget keeps what is set on it and gives it back.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public Transform cachedTransform { get { return transform; } }
    public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(transform); } }
    public abstract float alpha { get; set; }
}

public class UIDrawCall
{
    public enum Clipping { None, SoftClip }

    internal UIDrawCall(int queue) { renderQueue = queue; }

    public int renderQueue { get; private set; }
}

/// <summary>
/// Holds no sprites or texture in this stub, unlike NGUI's atlas.
/// </summary>
public class UIAtlas : MonoBehaviour
{
}

public class UIWidget : UIRect
{
    Color mColor = Color.white;
    int mDepth;
    int mWidth = 100;
    int mHeight = 100;
    Texture mTexture;
    Shader mShader;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public int width { get { return mWidth; } set { mWidth = Mathf.Max(0, value); } }
    public int height { get { return mHeight; } set { mHeight = Mathf.Max(0, value); } }
    public virtual Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
    public virtual Shader shader { get { return mShader; } set { mShader = value; } }

    // One draw call per panel: it renders at the panel's queue.
    public UIDrawCall drawCall
    {
        get
        {
            UIPanel panel = NGUITools.FindInParents<UIPanel>(transform);
            return panel == null ? null : new UIDrawCall(panel.ActiveRenderQueue());
        }
    }

    // Snaps the position to whole units and the scale to +/-1, as NGUI does for pixel-perfect widgets.
    public virtual void MakePixelPerfect()
    {
        Transform t = transform;
        Vector3 pos = t.localPosition;
        t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
        Vector3 ls = t.localScale;
        t.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
    }
}

public class UIBasicSprite : UIWidget
{
    float mFillAmount = 1f;

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
    public UIAtlas atlas;
}

public class UITexture : UIBasicSprite
{
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

    // Takes the texture's own size.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        Texture tex = mainTexture;
        if (tex == null) return;
        width = tex.width;
        height = tex.height;
    }
}

public class UILabel : UIWidget
{
    public enum Effect { None }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely }

    string mText = "";
    int mFontSize = 16;
    int mSpacingX;
    int mSpacingY;
    Overflow mOverflow = Overflow.ShrinkContent;

    public Font trueTypeFont;
    public Effect effectStyle = Effect.None;
    public Effect effectStylePart = Effect.None;
    public Color effectColor = Color.black;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public bool supportEncoding = true;
    public NGUIText.SymbolStyle symbolStyle = NGUIText.SymbolStyle.Normal;

    public string text { get { return mText; } set { mText = value ?? ""; Fit(); } }
    public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Max(0, value); Fit(); } }
    public int spacingX { get { return mSpacingX; } set { mSpacingX = value; Fit(); } }
    public int spacingY { get { return mSpacingY; } set { mSpacingY = value; Fit(); } }
    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; Fit(); } }

    // ResizeFreely sizes the label to its text.
    void Fit()
    {
        if (mOverflow != Overflow.ResizeFreely) return;
        Vector2 size = NGUIText.Measure(mText, mFontSize, mSpacingX, mFontSize + mSpacingY, 0);
        width = Mathf.CeilToInt(size.x);
        height = Mathf.CeilToInt(size.y);
    }
}
