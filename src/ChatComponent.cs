/*
 * Builds and manages one row in a ChattingMediator's chat list. The constructor adds a panel to
 * the mediator's ChattingComponent and wires the name button. SetCharInfo then fills the row,
 * places it at a given height and schedules a re-layout of the mediator, scrolling to the end once
 * the scroll content is taller than 428. TextHight reports where the next row can go, and OnName
 * opens profile information for the speaker.
 */
using XLua;

/// <summary>
/// 聊天框内每一条消息的处理。
/// ChattingMediator 中会使用ChatComponent
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class ChatComponent
{
    public string m_stName;
    private CButton m_cbSpeak_Name_Button;
    private ChattingMediator m_cmChattingMediator;
    private CLabel m_clSpeaker_Name;
    private CLabel m_clSpeak_Content;
    private CPanel m_cpPanel;

    private ulong m_ulPlayerID;
    private float m_fheight;

    /// <summary>
    /// 
    /// </summary>
    /// <param name="chattingmediator">ChatComponent所属的chatmediator </param>
    public ChatComponent(ChattingMediator chattingmediator, int x, bool isself)
    {
        m_cmChattingMediator = chattingmediator;

        m_cpPanel = chattingmediator.ChattingComponent.AddItem("component_nchatinfo");

        m_clSpeaker_Name = m_cpPanel.GetElementBase("(Label)fname") as CLabel;
        m_clSpeak_Content = m_cpPanel.GetElementBase("(Label)fcontent") as CLabel;
        m_cbSpeak_Name_Button = m_cpPanel.GetElementBase("(Button)fname") as CButton;
        m_cbSpeak_Name_Button.SetClickDelegate(OnName);

        m_cpPanel.LocalPosition = UnityEngine.Vector3.zero;
        // Zero stands for no player until SetCharInfo stores the real id.
        m_ulPlayerID = 0;
    }

    /// <summary>
    /// 移除聊天消息及button 按钮的事件
    /// </summary>
    public void RemoveChattingComponent()
    {
        m_cmChattingMediator.ChattingComponent.RemoveItem(m_cpPanel);
    }


    /// <summary>
    /// 设置聊天内容的高度，使得消息不被遮盖
    /// </summary>
    /// <param name="name"></param>
    /// <param name="text"></param>
    /// <param name="fHeight"></param>
    public void SetCharInfo(string name, string text, float fHeight,ulong id)
    {
        m_stName = name;
        m_ulPlayerID = id;
        // The name is wrapped in an NGUI colour tag, so name "A" and text "hi" give
        // "[ffff00]A：[-]hi", with only the name and colon coloured.
        string Content = "[ffff00]";
        string selfname = Common.SetPlayerName(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().szPlayerName);
        name = Common.SetPlayerName(name);

        m_clSpeak_Content.setY = 5;
        m_cpPanel.LocalPosition = new UnityEngine.Vector3(m_cpPanel.LocalPosition.x, fHeight, m_cpPanel.LocalPosition.z);
        Content += name;
        Content += "：[-]";
        Content += text;
        m_clSpeaker_Name.Text = name;
        m_clSpeak_Content.Text = Content;

        float size = m_cmChattingMediator.ScrollView.bounds.size.y;
        // The mediator's layout pass runs 0.25 later through the callback manager, and
        // CacualHeight checks the height again after it.
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(0.25f, CacualHeight);

        // This size is the content height before the new row has been laid out; if it is already
        // over 428, a scroll to the end is also scheduled after 0.5.
        if (size > 428f)
        {
            SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(0.5f, UpdateChat, true);
        }

    }

    /// <summary>
    /// Re-runs the mediator's layout, then scrolls to the newest row when the content has grown
    /// past 428.
    /// </summary>
    public void CacualHeight(params object[] args)
    {
        m_cmChattingMediator.CacualHeight();
        float size = m_cmChattingMediator.ScrollView.bounds.size.y;
        if (size > 428f)
        {
            UpdateChat();
        }
    }


    public void UpdateChat(params object[] args)
    {
        // A drag amount of 1 on both axes moves the view to the far end of its content, where the
        // newest row is; the second call also updates the scroll bars.
        m_cmChattingMediator.ScrollView.SetDragAmount(1, 1, false);
        m_cmChattingMediator.ScrollView.SetDragAmount(1, 1, true);
    }

    /// <summary>
    /// 重置位置
    /// </summary>
    public void ResetPosition()
    {
        m_cpPanel.LocalPosition = UnityEngine.Vector3.zero;
    }
    /// <summary>
    /// 返回高度
    /// </summary>
    public float TextHight()
    {
        // Returns the y just below this row: a row at -40 with a label 30 high gives -70.
        m_fheight = m_cpPanel.LocalPosition.y;
        m_fheight -= m_clSpeak_Content.LabelSize.y;
        return m_fheight;
    }
    /// <summary>
    /// 查看角色信息
    /// </summary>
    /// <param name="button"></param>
    private void OnName(CButton button)
    {
        if (button == null)
        {
            return;
        }
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        if (player == null)
        {
            return;
        }
        stHomeAvatarInfo Info = player.GetHomeAvatarInfo();
        // Both names pass through Common.SetPlayerName so they are compared in the same form. For
        // another player, the id is sent to the server and the profile opens when
        // ChatRoomManager.ResultPlayerInfo gets the reply.
        if (Common.SetPlayerName(m_stName) != Common.SetPlayerName(Info.szPlayerName))
        {
            SingletonObject<PlayerBaseInforMediator>.GetInst().Name = m_stName;
            SingletonObject<ChatRoomManager>.GetInst().Requestpplayerinfo(m_ulPlayerID);
        }
        else
        {
            SingletonObject<PlayerBaseInforMediator>.GetInst().Open();
            SingletonObject<PlayerBaseInforMediator>.GetInst().SetPlayerInfo(eLookPlayerType.BaseType);
        }
        // Cleared in both branches; ResultPlayerInfo sets it back to true when the requested
        // player is offline.
        SingletonObject<ChattingMediator>.GetInst().CanNotClose = false;
    }

}
