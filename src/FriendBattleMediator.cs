/*
 * Lists the player's battle friends. Open sets the "no friend" label from FriendManager's full
 * friend data, then rebuilds one BattleFriendComponent per entry of the operation list for
 * curFriendType, sorted by fight value. AddEvent binds the elements that Open uses. Closing
 * reopens BattlePrewarChoseMediator.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using XLua;

[Hotfix]
[LuaCallCSharp]
class FriendBattleMediator : BaseMediator
{
    private CButton m_btnClose = null;
    private UIScrollView m_scroll = null;
    private CDynamicComponent m_DynamicGLFriend = null;
    private FriendManager m_FriendManager = null;
    private CLabel m_noFriend = null;
    private List<stFriendInfo> mFriendList = new List<stFriendInfo>();
    private eFriendOperationType curFriendType = eFriendOperationType.BattleFriend;
    private List<FriendOperationComponent> mGLFriendComponent = new List<FriendOperationComponent>();

    public FriendBattleMediator() { }

    protected override void AddEvent()
    {
        base.AddEvent();
        m_btnClose = panel.GetElementBase("(Button)close") as CButton;
        m_btnClose.SetClickDelegate(OnCloseClick);
        m_noFriend = panel.GetElementBase("(Label)nofriend") as CLabel;
        m_DynamicGLFriend = panel.GetElementBase("(DynamicComponent)battlefriend") as CDynamicComponent;
        m_FriendManager = SingletonObject<FriendManager>.GetInst();
    }

    public override void Open()
    {
        base.Open();
        // The label follows GetFriendData, while the rows come from
        // GetFriendOperationData(curFriendType).
        if (m_FriendManager.GetFriendData().Count == 0)
        {
            m_noFriend.SetActive(true);
        }
        else
        {
            m_noFriend.SetActive(false);
        }
        updataFriendInfo(curFriendType, mGLFriendComponent, m_DynamicGLFriend);
    }

    /// <summary>
    /// Sorting works on a copy, so the manager's list keeps its order. Rows run from the lowest
    /// fight value up, so 500 and 200 give 200 first. Both the component list and the dynamic items
    /// are cleared before rebuilding, so rows never pile up. No scroll view is passed, so drag
    /// wiring is skipped.
    /// </summary>
    public void updataFriendInfo(eFriendOperationType type, List<FriendOperationComponent> friendComponent, CDynamicComponent dynamicComponent)
    {
        FriendManager friendMng = SingletonObject<FriendManager>.GetInst();
        mFriendList.Clear();
        List<stFriendInfo> stList = friendMng.GetFriendOperationData(type);
        for (int i = 0; i < stList.Count; ++i)
        {
            mFriendList.Add(stList[i]);
        }
        mFriendList.Sort(delegate (stFriendInfo a, stFriendInfo b) { return a.uiFightValue.CompareTo(b.uiFightValue); });

        int num = mFriendList.Count;
        friendComponent.Clear();
        dynamicComponent.ClearItem();
        FriendOperationComponent component = null;
        for (int i = 0; i < num; ++i)
        {
            component = new BattleFriendComponent(dynamicComponent, null, mFriendList[i], i, "component_battleifrienditem");
            friendComponent.Add(component);
        }
    }

    /// <summary>
    /// Closes this window first, then shows the pre-battle choice window.
    /// </summary>
    public void CloseThis()
    {
        Close();
        SingletonObject<BattlePrewarChoseMediator>.GetInst().Show();
    }
    private void OnCloseClick(CButton source)
    {
        CloseThis();
    }
}
