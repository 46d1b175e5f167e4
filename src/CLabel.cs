/*
 * Wraps an NGUI UILabel on m_Obj, passing text, depth, colour, effects, spacing, alpha and size
 * straight through to it. The colour the label has when first accessed is kept so that
 * ResetDefaultColor can restore it later. CalculatePrintedSize measures the current text through
 * NGUIText.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp]
[Hotfix]
public class CLabel : CElementBase 
{
    private UILabel uiLabel;
    /// <summary>
    /// Captured once, on the first MyLabel read, which comes before any SetColor through this
    /// wrapper can change it.
    /// </summary>
    private Color defaultColor;
	public CLabel()
	{
		m_elementType = EElementType.Label;
	}

	public override void Init()
	{
	}

    public override string Text
    {
        get { return MyLabel.text; }
        set { MyLabel.text = value;}
    }

    public  int    Depth
    {
        get { return MyLabel.depth; }
        set
        {
            MyLabel.depth = value;
        }
    }
    public  void    SetColor(Color color)
    {
        MyLabel.color = color;
    }
    public  void    SetEffectType(UILabel.Effect effect)
    {
        MyLabel.effectStyle = effect;
    }
    public void SetEffectPartType(UILabel.Effect effect)
    {
        MyLabel.effectStylePart = effect;
    }
    public  Color  GetColor()
    {
        return MyLabel.color;
    }

    public  void    ResetDefaultColor()
    {
        MyLabel.color = defaultColor;
    }
    public  int   setX
    {
        get { return MyLabel.spacingX; }
        set { MyLabel.spacingX = value; }
    }
    public int setY
    {
        get { return MyLabel.spacingY; }
        set { MyLabel.spacingY = value; }
    }

    public float  SetAlpha
    {
        get { return MyLabel.alpha; }
        set { MyLabel.alpha = value; }
    }

    public UILabel MyLabel
    {
        get
        {
            if (null == uiLabel)
            {
                uiLabel = m_Obj.GetComponent<UILabel>();
                defaultColor = uiLabel.color;
            }
            return uiLabel;
        }
    }

    public void MakePixelPerfect()
    {
        MyLabel.MakePixelPerfect();
    }
    //Get Lable size
    public  Vector2 GetRect()
    {
        // Returns x and y of the label transform's local scale, not its width and height;
        // LabelSize gives those.
        Vector3 rectSize = MyLabel.cachedTransform.localScale;
        return new Vector2(rectSize.x, rectSize.y);
    }
    //Label current size
    public  Vector2 LabelSize
    {
        get 
        {
            Vector2 size = Vector2.zero;
            size.x = this.MyLabel.width;
            size.y = this.MyLabel.height;
            return size;
        }
        // Fractions are truncated by the int casts, e.g. 120.9 becomes 120.
        set
        {
            MyLabel.width = (int)value.x;
            MyLabel.height = (int)value.y;
        }
    }
    public void SetWordSpace(int spacingX, int spacingY)
    {
        MyLabel.spacingX = spacingX;
        MyLabel.spacingY = spacingY;
    }
    //Calculate Print Size
    public  Vector2 CalculatePrintedSize()
    {
        //Calculate Font Size
        NGUIText.rectWidth = MyLabel.width;
        // Writes shared static NGUIText settings before measuring: wrap width from the label, font
        // size divided by pixel density and rounded (e.g. 24 at density 2 gives 12), and zero X
        // spacing.
        NGUIText.finalSize = Mathf.RoundToInt(MyLabel.fontSize / NGUIText.pixelDensity);
        NGUIText.finalSpacingX = 0;
        Vector2 size = NGUIText.CalculatePrintedSize(MyLabel.text);
        return size;
    }
}
