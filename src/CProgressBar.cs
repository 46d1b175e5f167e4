/*
 * Drives an NGUI UISlider on m_Obj and tints or hides its foreground sprite. SetValueWithAnim
 * advances the slider one step per call, so repeated calls first run looptimes full fills and then
 * climb to a target value. It calls fillFineshed at the end of each full fill and again when the
 * target is reached.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp]
[Hotfix]
public class CProgressBar : CElementBase {
    [CSharpCallLua]
    public delegate void FillFineshed();

    private UISlider uiSlider;
    public bool isValueChange;
    public int looptimes;
    public FillFineshed fillFineshed;

    public  CProgressBar()
	{
		m_elementType = EElementType.ProgressBar;
	}
	/// <summary>
	/// Gets or adds a TweenColor on the foreground, restarts it, and ping-pongs between the two
	/// colours over duc seconds.
	/// </summary>
	public	void	SetFGColorTo(Color startColor,Color endColor,float duc)
	{
        TweenColor tweenColor = GetForeground().gameObject.GetComponent<TweenColor>();
        if (tweenColor == null)
        {
            tweenColor = GetForeground().gameObject.AddComponent<TweenColor>();
        }
        tweenColor.ResetToBeginning();
        tweenColor.from = startColor;
        tweenColor.to = endColor;
        tweenColor.duration = duc;
        tweenColor.style = UITweener.Style.PingPong;
        tweenColor.enabled = true;
	}
    /// <summary>
    /// Resets the foreground to white before enabling or disabling the tween.
    /// </summary>
    public void SetFGColorEnable(bool falg)
    {
        TweenColor tweenColor = GetForeground().gameObject.GetComponent<TweenColor>();
        if (tweenColor == null)
        {
            tweenColor = GetForeground().gameObject.AddComponent<TweenColor>();
        }
        GetForeground().color = Color.white;
        tweenColor.enabled = falg;
    }

    /// <summary>
    /// Each call adds TimerEx.DeltaTime * speed, e.g. 0.1 * 2 = 0.2. With looptimes 2, the bar
    /// fills to 1 twice, firing the callback and resetting to 0 each time. It then climbs to
    /// targetValue and snaps to it once reached, stopping the tint, clearing isValueChange and
    /// firing the callback again.
    /// </summary>
    public void SetValueWithAnim(float targetValue, float speed)
    {
        if (looptimes < 1)
        {
            if (MySlider.value < targetValue)
            {
                MySlider.value += TimerEx.DeltaTime * speed;
            }
            else
            {
                MySlider.value = targetValue;
                SetFGColorEnable(false);
                isValueChange = false;
                OnFillFineshed();
            }
        }
        else
        {
            if (MySlider.value < 1f)
            {

                MySlider.value += TimerEx.DeltaTime * speed;
            }
            else
            {
                OnFillFineshed();
                MySlider.value = 0;
                looptimes--;
            }
        }
    }

    private void OnFillFineshed()
    {
        if(fillFineshed !=null)
        {
            fillFineshed();
        }
    }

    // 设置百分比
    public void SetValue(float sliderValue)
    {
        // Clamps to 0..1, e.g. 1.3 becomes 1; a result of 0 also hides the foreground, and any
        // positive value shows it.
        if (sliderValue <= 0)
           sliderValue = 0;

        if (sliderValue >= 1)
            sliderValue = 1;

        MySlider.value = sliderValue;

        if (sliderValue <= 0)
        {
            GetForeground().gameObject.SetActive(false);
        }
        else           
        {
            GetForeground().gameObject.SetActive(true);
        }
    }
    // 获取size
    public	Vector2	GetSize()
	{
		Vector2	size			= Vector2.zero;
        size.x = GetForeground().width;
        size.y = GetForeground().height;
		return	size;
	}
	public	float	GetValuePercent()
	{
        return MySlider.value;
	}

	public	UISlider MySlider
	{
        get
        {
            if (null == uiSlider)
            {
                uiSlider = m_Obj.GetComponent<UISlider>();
            }
            return uiSlider;
        }
	}
    /// <summary>
    /// The as cast gives null when the slider's widget is not a UISprite.
    /// </summary>
    public  UISprite  GetBackground()
    {
        UISprite backGround =      MySlider.backgroundWidget as UISprite;
        return backGround;
    }
    public  UISprite  GetForeground()
    {
        UISprite foreGround = MySlider.foregroundWidget as UISprite;
        return foreGround;
    }
}
