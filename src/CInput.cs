/*
 * Wraps an NGUI UIInput on m_Obj. Text, character limit and validation pass straight through to
 * it, while submit and change events are registered on the input's onSubmit and onChange lists and
 * forwarded to Lua-callable delegates with this input.
 */
using XLua;

[LuaCallCSharp]
[Hotfix]
public class CInput : CElementBase
{

    [CSharpCallLua]
    public delegate void OnInputChange(CInput input, string text = null);
    [CSharpCallLua]
    public delegate void OnSubmitDelegate(CInput input = null);

    /// <summary>
    /// Public fields: assigning them directly does not register the forwarders on the UIInput; the
    /// setters below do that.
    /// </summary>
    public OnSubmitDelegate SubmitDelegate;
    public OnInputChange InputChangeDelegate;

    UIInput uiInput;
    public CInput()
    {
        m_elementType = EElementType.Input;
    }

    public void SetSubmitDelegate(OnSubmitDelegate onSubmit)
    {
        // 设置
        var evt = m_Obj.GetComponent<UIEventListener>();
        if (null == evt)
            evt = m_Obj.AddComponent<UIEventListener>();

        EventDelegate.Add(MyInput.onSubmit, OnSubmitCallBack);
        this.SubmitDelegate = onSubmit;
    }

    //Add Change Event
    public void SetChangeDelegate(OnInputChange onInputChange)
    {
        var evt = m_Obj.GetComponent<UIEventListener>();
        if (null == evt)
            evt = m_Obj.AddComponent<UIEventListener>();
        EventDelegate.Add(MyInput.onChange, OnInputChangeCallBack);
        this.InputChangeDelegate = onInputChange;
    }

    public override string Text
    {
        get { return MyInput.value; }
        set { MyInput.value = value; }
    }

    public string GetValue()
    {
        return MyInput.value;
    }

    public int MaxChars
    {
        get { return MyInput.characterLimit;}
        set { MyInput.characterLimit = value;}
    }

    public void SetValidator(UIInput.OnValidate validator)
	{
		MyInput.onValidate			= validator;
	}


    /// <summary>
    /// Sends the text as it is after the change, read from MyInput.value at call time.
    /// </summary>
    private void OnInputChangeCallBack()
    {
        if (InputChangeDelegate != null)
        {
            InputChangeDelegate(this, MyInput.value);
        }
    }

    private void OnSubmitCallBack()
    {
        if (SubmitDelegate != null)
        {
            SubmitDelegate(this);
		}
	}


	/// <summary>
	/// Cached GetComponent only; it never adds a UIInput, so every member needs one on m_Obj.
	/// </summary>
	public  UIInput MyInput
		{
			get
			{
            if(null == uiInput)
            {
                uiInput = m_Obj.GetComponent<UIInput>();
            }
            return uiInput;
		}
	}
    
	public  void	SetInputValidator( UIInput.Validation validator)
	{
		MyInput.validation			= validator;
	}
}
