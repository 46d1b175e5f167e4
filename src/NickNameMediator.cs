/*
 * Handles entering a character name. Open fills the input with a random name from CNameLoader, and
 * the random button replaces it. Confirm checks the trimmed name, then passes it to
 * LoginScene.JoinGame and closes the panel. Each failed check shows a single-button popup with its
 * own text id and leaves the panel open. The validator, submit and change callbacks accept every
 * input and do nothing else.
 */
using UnityEngine;
using System.Text.RegularExpressions;

[XLua.Hotfix]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class NickNameMediator : BaseMediator
{
    private CButton confirmCreatName;
    private CButton randomName;
    private CButton closeName;
    private CInput inputName;

    public NickNameMediator()
    {
    }

    protected override void AddEvent()
    {
        confirmCreatName = panel.GetElementBase("(Button)queding") as CButton;
        randomName = panel.GetElementBase("(Button)suiji") as CButton;
        inputName = panel.GetElementBase("(Input)shurukuang") as CInput;
        closeName = panel.GetElementBase("(Button)closeBT") as CButton;

        confirmCreatName.SetClickDelegate(confirmCreatNameOnclick);
        randomName.SetClickDelegate(randomNameOnClick);
        closeName.SetClickDelegate(closeNameOnClick);

        inputName.SetValidator(OnInputNameValidator);
        inputName.SetSubmitDelegate(OnSubmitCallBack);
        inputName.SetChangeDelegate(OnInputChangeCallBack);
    }

    void confirmCreatNameOnclick(CButton source)
    {
        string name = inputName.Text.Trim();   
        PopFrameMediator _popFrameMediator = SingletonObject<PopFrameMediator>.GetInst();
        // Trim does not return null, so the empty test is what stops input; input that is only
        // whitespace ends here.
        if (name == null || name == string.Empty)
        {    
            _popFrameMediator.SetPopFrameText(CGUITextLoader.GetText(9100094),PopFrameType.singleOkButton,null);
            return;
        }
        Regex r = new Regex(@"^[0-9a-zA-Z_\u4e00-\u9fa5]+$");
        if (!r.IsMatch(name))
        {
            _popFrameMediator.SetPopFrameText(CGUITextLoader.GetText(9100095),PopFrameType.singleOkButton,null);
            return;
        }
        // A leading digit is refused, even though digits are allowed later in the name.
        if (char.IsNumber(name[0]))
        {
            _popFrameMediator.SetPopFrameText(CGUITextLoader.GetText(9100096),PopFrameType.singleOkButton,null);
            return;
        }
        // Counts any character above \xff as two units and every other character as one. For
        // example, "ab中文" is 1+1+2+2 = 6. The limit of 12 therefore allows 12 ASCII characters or
        // 6 ideographs.
        r = new Regex(@"[^\x00-\xff]");
        int length = 0;
        for (int i = 0, iLength = name.Length; i < iLength; i++)
        {
            if (r.IsMatch(name[i].ToString()))
            {
                length += 2;
            }
            else
            {
                length += 1;
            }
        }
        if (length < 1)
        {
            _popFrameMediator.SetPopFrameText(CGUITextLoader.GetText(9100097),PopFrameType.singleOkButton,null);
            return;
        }
        if (length > 12)
        {
            _popFrameMediator.SetPopFrameText(CGUITextLoader.GetText(9100097),PopFrameType.singleOkButton,null);
            return;
        }
        // The panel closes only after JoinGame has been requested with the checked name.
        SingletonObject<LoginScene>.GetInst().JoinGame(name);
        Close(null);
       
    }

    public override void Open()
    {
        base.Open();
        randomNameOnClick(null);
    }

    void randomNameOnClick(CButton source)
    {
        inputName.Text = CNameLoader.GetRandomName();       
    }

    void closeNameOnClick(CButton source)
    {
        Close(null);
    }

    private char OnInputNameValidator(string text, int charIndex, char addedChar)
    {
        return addedChar;
    }

    // 按下回车键，回调函数
    public void OnSubmitCallBack(CInput inpute)
    {
    }
    // 改变输入框文本时，回调函数
    public void OnInputChangeCallBack(CInput inpute, string text)
    {
    }
}
