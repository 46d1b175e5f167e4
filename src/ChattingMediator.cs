/*
 * Drives a chat panel that slides up from below the screen, lists the stored messages of the
 * chosen channel and sends new ones. AddEvent binds the send button, the channel toggles, the
 * input and the scroll list. Open selects the all channel and tweens the panel into place. Each
 * toggle sets m_ChatType and calls Refresh, and addupdate then pulls that channel's messages from
 * ChatRoomManager and rebuilds one ChatComponent per message, each stacked using the height of the
 * one before. Update runs a five-second cooldown after a send, and while the panel is open it
 * starts a closing tween when the mouse is held outside a centred rectangle; the tween's finish
 * leads to CloseWindow, which clears the list and resets the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocol;
using System;
using System.Text;
using XLua;

[Hotfix, LuaCallCSharp]
public class ChattingMediator : BaseMediator
{
    /// <summary>
    /// Channel whose messages are listed and whose send request OnSubmit picks; only the four
    /// toggle handlers set it.
    /// </summary>
    eChatType m_ChatType;
    CButton m_cbSpeak; 
    CButton m_cbClose; 
    CInput m_ciInput;
    private Rect mailRect = new Rect();
    /// <summary>
    /// One ChatComponent per listed message, in the same order as the stored data, so entry n-1 is
    /// the message drawn just above entry n.
    /// </summary>
    private List<ChatComponent> m_chatComponentList = new List<ChatComponent>();
    private List<stChatData> m_lcdChatInfo = new List<stChatData>();

    CCheckbox allCheckBox;
    CCheckbox cityCheckBox;
    CCheckbox unionCheckBox;
    CCheckbox privateCheckBox;//不开放私聊

    CDynamicComponent m_chattingComponent;
    UIPanel m_uiscrollPanel;
    UIScrollView m_uiScrolView;             //是否可再滚动
    /// <summary>
    /// Cleared after a non-empty send; Update sets it back once TimerEx.CurTime reaches
    /// m_fButtonTime + 5.
    /// </summary>
    bool m_bCanSpeak = false;       //是否可以再说话了
    /// <summary>
    /// Lets Update start the closing tween; InitAvatar sets it true on each Open, and CanNotClose
    /// reads and writes this same field.
    /// </summary>
    public  bool m_CanClose;
    /// <summary>
    /// Set true by Update when the close tween starts, so a held click does not restart the tween
    /// every frame; WhenCloseWindow closes only while it is true, and Open resets it to false.
    /// </summary>
    bool open;
    /// <summary>
    /// addupdate sets it true before its loop and the first added entry clears it, so it stays true
    /// only when the loop added nothing.
    /// </summary>
    bool m_bfull;                    //是否已经显示了30条
    float m_fButtonTime = 0;
    float scale;
    float curWidht;
    float curHeight;
    /// <summary>
    /// Both controls come from panel.GetTweenPosition; positionPanel drives the close slide with a
    /// finish delegate, startpositionPanel drives the open slide.
    /// </summary>
    UITweenControl<TweenPosition> positionPanel = null;      //打开窗口使用的动画组件
    UITweenControl<TweenPosition> startpositionPanel = null;
    /// <summary>
    /// Count of ChatComponents added since the last reset; it is also the list index the next one
    /// takes and the position passed to its constructor.
    /// </summary>
    int m_idistance = 0;
    /// <summary>
    /// Index of the next component to hide once more than 30 are listed.
    /// </summary>
    int m_iDelete_Num = 0;
    string m_csInputContent;    //用户输入的值
    ChatComponent m_ccComponent = null;

    /// <summary>
    /// Finds the panel's elements by name and wires their callbacks; this must run before Open,
    /// since Open, Update and the handlers use the fields it sets. The private toggle is hidden but
    /// still gets a handler.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();

        //  加按钮
        m_cbSpeak = panel.GetElementBase("(Button)send") as CButton;
        m_cbSpeak.SetClickDelegate(OnSubmit);

        // 加关闭窗口的按钮
        m_cbClose = panel.GetElementBase("(Button)nothing") as CButton;

        allCheckBox = panel.GetElementBase("(Toggle)zonghe") as CCheckbox;
        cityCheckBox = panel.GetElementBase("(Toggle)world") as CCheckbox;
        unionCheckBox = panel.GetElementBase("(Toggle)juntuan") as CCheckbox;
        privateCheckBox = panel.GetElementBase("(Toggle)private") as CCheckbox;
        privateCheckBox.SetActive(false);

        allCheckBox.SetStateChange(OnAllChange);
        cityCheckBox.SetStateChange(OnCityChange);
        unionCheckBox.SetStateChange(OnUnionChange);
        privateCheckBox.SetStateChange(OnPrivateChange);

        //Input 这个显示输入内容的地方加个Validate的回调
        m_ciInput = panel.GetElementBase("(Input)chatcontent") as CInput;
        m_ciInput.SetValidator(OnInputSpeakValidator);

        // 这个是用来显示聊天记录的组建
        m_chattingComponent = panel.GetElementBase("(DynamicComponent)chatgroup") as CDynamicComponent;
        // The chat list needs a UIPanel because CloseWindow resets its clipping offset, so one is
        // added when the element has none.
        m_uiscrollPanel = m_chattingComponent.ElementObj.GetComponent<UIPanel>();
        if (m_uiscrollPanel == null)
        {
            m_uiscrollPanel = m_chattingComponent.ElementObj.AddComponent<UIPanel>();
        }

        if (m_chattingComponent != null)
        {
            m_uiScrolView = m_chattingComponent.ElementObj.GetComponent<UIScrollView>();
        }
        m_uiScrolView.enabled = true;

        m_bCanSpeak = true;
        m_bfull = false;
        m_idistance = 0;
        m_iDelete_Num = 0;

        positionPanel = panel.GetTweenPosition();
        startpositionPanel = panel.GetTweenPosition();
    }

    public override void Open()
    {
        base.Open();

        // Calling OnAllChange directly runs Refresh, so the list is filled before the panel slides
        // from y -540 to 0 over 0.4 seconds.
        if (startpositionPanel != null)
        {
            OnAllChange(allCheckBox,true);
            InitAvatar();
            open = false;
            startpositionPanel.Begin(panel.ElementObj, new Vector3(0f, -540f, 0f), new Vector3(0f, 0f, 0f), 0.4f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear);
        }
    }

    /// <summary>
    /// Runs on each Open: allows closing again, sets the input's placeholder from the text table
    /// and resets the hide index.
    /// </summary>
    private void InitAvatar()
    {
        m_CanClose = true;
        UIInput input = m_ciInput.ElementObj.GetComponent<UIInput>();
        input.defaultText = CGUITextLoader.GetText(9939004u);
        m_iDelete_Num = 0;

        CacualHeight();
    }

    #region       聊天频道
    /// <summary>
    /// Each of the four toggle handlers acts only when its toggle turns on, so the toggle being
    /// switched off at the same time changes nothing; the new channel's list is then rebuilt
    /// through Refresh.
    /// </summary>
    private void OnAllChange(CCheckbox checkBox, bool state)
    {
        if (checkBox == null)
        {
            return;
        }

        if (state == true)
        {         
            m_ChatType = eChatType.All;
            Refresh();
        }
    }
    private void OnCityChange(CCheckbox checkBox, bool state)
    {
        if (checkBox == null)
        {
            return;
        }

        if (state == true)
        {       
            m_ChatType = eChatType.City;
            Refresh();
        }
    }

    private void OnUnionChange(CCheckbox checkBox, bool state)
    {
        if (checkBox == null)
        {
            return;
        }

        if (state == true)
        {       
            m_ChatType = eChatType.Union;
            Refresh();
        }
    }
    private void OnPrivateChange(CCheckbox checkBox, bool state)
    {
        if (checkBox == null)
        {
            return;
        }

        if (state == true)
        {         
            m_ChatType = eChatType.Private;
            Refresh();
        }
    }
    #endregion

    /// <summary>
    /// Turns scrolling on when the content bounds are taller than 428 units; it never turns it off.
    /// </summary>
    public void CacualHeight()
    {
        float scrollHight = ScrollView.bounds.size.y;

        if (scrollHight > 428)
        {
            ScrollView.enabled = true;
        }
    }

    /// <summary>
    /// Builds one ChatComponent for a message and appends it; a message with empty content is
    /// skipped, so m_idistance does not advance for it.
    /// </summary>
    void addinfo(string name, string content, float settime, ulong id)
    {
        if (content != string.Empty)
        {
            // Both names go through Common.SetPlayerName before they are compared, so the
            // own-player check compares the same formatted forms; a match passes true to the
            // constructor.
            string playerName = Common.SetPlayerName(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().szPlayerName);
            name = Common.SetPlayerName(name);
            if (name == playerName)
            {
                m_ccComponent = new ChatComponent(this, m_idistance, true);
            }
            else
            {
                m_ccComponent = new ChatComponent(this, m_idistance, false);
            }

            m_chatComponentList.Add(m_ccComponent);
            // The first entry gets offset 0, and each later one gets the text height of the entry
            // before it; for example the third message (m_idistance 2) uses TextHight of entry 1.
            if (m_idistance <= 0)
            {
                m_ccComponent.SetCharInfo(name, content, 0, id);
            }
            else
            {         
                float lasthigh = m_chatComponentList[m_idistance - 1].TextHight();//返回这条数据的Background显示文本的高度
                m_ccComponent.SetCharInfo(name, content, lasthigh, id);
            }
            m_idistance++;
        }
    }

    /// <summary>
    /// Clears the list and the counter, then lets addupdate reload the current channel.
    /// </summary>
    private void Refresh()
    {
        m_idistance = 0;
        m_chattingComponent.ClearItem();//移除这个item版面上的所有component
        m_chatComponentList.Clear();
        addupdate();
    }

    //打开窗口更新一次聊天数据，不需要更新滚动框位置。
    public void addupdate()
    {
        // Does nothing before the first open or while the panel is closed, so toggle callbacks
        // fired at those times leave the list empty.
        if (isFirstOpen)
            return;
        if (!isOpen)              //这个界面没有打开不显示
        {
            return;
        }

        // Replaces the cached list with the manager's data for the current channel; every rebuild
        // starts from an empty list and from counters at 0.
        m_lcdChatInfo = SingletonObject<ChatRoomManager>.GetInst().GetChatData(m_ChatType); //获得存储的数据
        m_idistance = 0;
        m_iDelete_Num = 0;
        m_chattingComponent.ClearItem();                    //移除这个item版面上的所有component
        m_chatComponentList.Clear();

        //获得现有memo的总数
        if (m_lcdChatInfo.Count > 0)
        {
            int i = 0;

            m_bfull = true;
            // m_idistance was just reset to 0, so every stored message goes through addinfo in
            // order.
            for (i = m_idistance; i < m_lcdChatInfo.Count; i++)
            {
                addinfo(m_lcdChatInfo[i].szPlayerName, m_lcdChatInfo[i].szContent, m_lcdChatInfo[i].szTime, m_lcdChatInfo[i].szPlayerID);
                m_bfull = false;
            }

            if (m_bfull)
            {
                addinfo(m_lcdChatInfo[29].szPlayerName, m_lcdChatInfo[29].szContent, m_lcdChatInfo[29].szTime, m_lcdChatInfo[i].szPlayerID);
            }

            // When more than 30 components were added, the one at m_iDelete_Num (0 after the
            // reset), the oldest, is hidden; for example 35 messages give 35 components and entry
            // 0 is hidden.
            if (m_idistance > 30)
            {
                //将聊天组件正在显示的字符串隐藏起来
                m_chatComponentList[m_iDelete_Num].RemoveChattingComponent();
                m_iDelete_Num++;
            }
        }
    }

    public override void Update()
    {
        base.Update();
        if (m_bCanSpeak == false)                     //如果按了button键，5秒计时
        {
            // For example a send at time 100.0 allows speaking again from 105.0.
            if (TimerEx.CurTime >= (m_fButtonTime + 5))
            {
                m_bCanSpeak = true;
            }
        }

        if (IsOpen == true)
        {
            // While the left button is held, a rectangle 605 by 685 times the UI scale is built,
            // centred across the screen and starting at screen y 0; with scale 1 on a 1920-wide
            // screen it spans x 657.5 to 1262.5 and y 0 to 685, and a press outside it starts the
            // close.
            if (Input.GetMouseButton(0))
            {
                scale = SingletonObject<UIManager>.GetInst().GetUIScale();
                curWidht = 605 * scale;
                curHeight = 685 * scale;
                float startx = (Screen.width - curWidht) / 2;

                mailRect = new Rect(startx, 0, curWidht, curHeight);//看看鼠标位置，即你点击的位置是不是在里面
                if (mailRect.Contains(Input.mousePosition) == false)
                {
                    //已经打开了才能关闭。
                    if (m_CanClose && !open)
                    {
                        open = true;
                        positionPanel.SetFinishDelegate(WhenCloseWindow, true);
                        // Slides the panel from y 0 to -640 over 0.4 seconds; WhenCloseWindow runs
                        // when the tween finishes.
                        positionPanel.Begin(panel.ElementObj, new Vector3(0f, 0f, 0f), new Vector3(0f, -640f, 0f), 0.4f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear);
                    }

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Encodes the text as UTF-8 and decodes those bytes as ASCII, which gives one character per
    /// byte, so the Length the callers check against 127 is the UTF-8 byte count; "hi" gives 2, and
    /// a three-byte character counts as 3.
    /// </summary>
    public string GetASCII(string sText)
    {
        string strText = sText;
        byte[] temp = Encoding.UTF8.GetBytes(strText);
        StringBuilder t = new StringBuilder();
        t.Append(System.Text.Encoding.ASCII.GetString(temp, 0, temp.Length));
        strText = t.ToString();
        return strText;
    }

    /// <summary>
    /// Finish callback of the close tween; the open check lets only a close started from Update go
    /// on.
    /// </summary>
    private void WhenCloseWindow()
    {
        if (open)
        {
            CloseWindow();
        }
    }

    /// <summary>
    /// Resets each listed component's position before dropping it, clears the list and the input,
    /// enables the home screen's chat button again and puts the panel back at y -540, the start of
    /// the open tween, before closing.
    /// </summary>
    public void CloseWindow()
    {
        m_idistance = 0;

        if (m_chatComponentList != null)
        {
            for (int i = 0, count = m_chatComponentList.Count; i < count; ++i)
            {
                m_chatComponentList[i].ResetPosition();
            }
            m_chatComponentList.Clear();
        }
        if (ChattingComponent != null)
            ChattingComponent.ClearItem();        
        m_csInputContent = string.Empty;
        // Without an input the method returns here, before the home button and Close.
        if (m_ciInput == null)
        {
            return;
        }

        m_ciInput.Text = string.Empty;
        m_uiscrollPanel.CalculateConstrainOffset(Vector2.zero, Vector2.zero);

        //恢复主界面上的button都可用
        SingletonObject<HomeMainMediator>.GetInst().ChatButtonEnable(true);//聊天button可用。
        panel.LocalPosition = new Vector3(0f, -540f, 0f);
        Close((CButton)null);
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
    }

    /// <summary>
    /// Accepts every typed character unchanged.
    /// </summary>
    private char OnInputSpeakValidator(string text, int charIndex, char addedChar)
    {
        return addedChar;
    }
  
    /// <summary>
    /// Makes the same cooldown and length checks as OnSubmit, but reads the given CInput and always
    /// sends through Requestptalk, whatever the channel.
    /// </summary>
    private void OnSubmitContent(CInput cinput)
    {
        if (m_bCanSpeak == true)
        {
            if (cinput == null)
            {
                return;
            }

            m_csInputContent = cinput.Text;
            string strCount = GetASCII(m_csInputContent);
            if (strCount.Length > 127)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9939009u), Color.red);
                return;
            }
            else
            {
                cinput.Text = null;

                SingletonObject<ChatRoomManager>.GetInst().Requestptalk(m_csInputContent);
                if (m_csInputContent != string.Empty)
                {
                    m_bCanSpeak = false;
                }

                m_fButtonTime = TimerEx.CurTime;
            }
        }
        else
        {
            m_csInputContent = cinput.Text;
            if (m_csInputContent != string.Empty)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9939010u), Color.red);

            }
            return;

        }

    }
    //这里我们给发送button分配了onclick的点击事件
    private void OnSubmit(CButton button)
    {
        // During the cooldown a non-empty input only shows a tip and nothing is sent; otherwise
        // text over 127 bytes (measured by GetASCII) is refused with a tip and stays in the box,
        // and accepted text is cleared from the input and sent for the current channel.
        if (m_bCanSpeak == true)
        {
            if (button == null)
            {
                return;
            }

            m_csInputContent = m_ciInput.Text;
            string strCount = GetASCII(m_csInputContent);
            if (strCount.Length > 127)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9939009u), Color.red);
                return;
            }
            else
            {
                m_ciInput.Text = null;

                //是根据文本频道发送消息的，根据文本频道调用相应的接口发送聊天消息
                switch (m_ChatType)
                {
                    // All and City both send through Requestptalk, Union through RequestUnionTalk,
                    // and Private sends nothing.
                    case eChatType.All:
                        SingletonObject<ChatRoomManager>.GetInst().Requestptalk(m_csInputContent);
                        break;
                    case eChatType.City:
                        SingletonObject<ChatRoomManager>.GetInst().Requestptalk(m_csInputContent);
                        break;
                    case eChatType.Union:
                        SingletonObject<ChatRoomManager>.GetInst().RequestUnionTalk(m_csInputContent);
                        break;
                    case eChatType.Private:

                        break;
                    default:
                        break;
                }

                // Only a non-empty message starts the cooldown, but m_fButtonTime is updated
                // either way, and empty text is still passed to the send request.
                if (m_csInputContent != string.Empty)
                {
                    m_bCanSpeak = false;
                }

                m_fButtonTime = TimerEx.CurTime;
            }
        }
        else
        {
            m_csInputContent = m_ciInput.Text;
            if (m_csInputContent != string.Empty)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9939010u), Color.red);

            }            
            return;
            
        }

    }

    public UIScrollView ScrollView
    {
        get
        {
            return m_uiScrolView;
        }
    }

    public CDynamicComponent ChattingComponent
    {
        get
        {
            return m_chattingComponent;
        }
    }

    /// <summary>
    /// Returns the last text read from the input, including text refused by the length check.
    /// </summary>
    public string GetContent
    {
        get
        {
            return m_csInputContent;
        }
    }

    /// <summary>
    /// Reads and writes m_CanClose directly, so true means Update may close the panel.
    /// </summary>
    public bool CanNotClose
    {
        get
        {
            return m_CanClose;
        }
        set
        {
            m_CanClose = value;
        }
    }
}
