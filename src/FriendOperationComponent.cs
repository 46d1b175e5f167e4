/*
 * Friend-list row components, one class per list page. Each binds its own controls inside the row
 * panel built by FriendOperationComponent and reports user actions to FriendManager or to the
 * page's mediator. GLFriendComponent keeps FriendManager's deletion list in step with its
 * checkbox, and BattleFriendComponent picks or clears the single fight friend.
 * SearchFriendComponent and TJFriendComponent send friend requests and can switch their button to
 * a disabled applied look, while YZFriendComponent accepts requests and shows an agreed label.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

internal class GLFriendComponent : FriendOperationComponent
{
    CCheckbox mCheck;
    public GLFriendComponent(CDynamicComponent parent, FriendOperationScrollView scrollview, string itemName = "component_guanlifrienditem")
        : base(parent, scrollview, itemName)
    {
        mCheck          = mPanel.GetElementBase("(Toggle)checkbox") as CCheckbox;
        if (mCheck != null)
        {
            mCheck.SetStateChange(OnCheckStateChange);
        }
        mCheck.IsChecked = false;
    }

    /// <summary>
    /// Checking adds the row's player ID to FriendManager.DeleteItemList and unchecking removes it,
    /// so the list mirrors the checked rows.
    /// </summary>
    private void OnCheckStateChange(CCheckbox checkbox , bool state)
    {
        if (state == true)
        {
            SingletonObject<FriendManager>.GetInst().DeleteItemList.Add(mStFriendInfo.uiPlayerID);
        }
        else 
        {
            SingletonObject<FriendManager>.GetInst().DeleteItemList.Remove(mStFriendInfo.uiPlayerID);
        }
    }

    

}

internal class BattleFriendComponent : FriendOperationComponent
{
    CCheckbox mCheck;
    private stFriendInfo m_info;
    CButton m_btnThis;
    private bool m_isThis;
    /// <summary>
    /// Rows stack downward 118 units apart by index, so index 2 sits at y = -236. A row starts
    /// checked when its player ID equals the current fight friend's.
    /// </summary>
    public BattleFriendComponent(CDynamicComponent parent, FriendOperationScrollView scrollview, stFriendInfo info, int index, string itemName = "component_battleifrienditem")
        : base(parent, scrollview, itemName)
    {
        initFriend(info);
        m_info = info;
        mCheck = mPanel.GetElementBase("(Toggle)checkbox") as CCheckbox;
        m_btnThis = mPanel.GetElementBase("(Button)frame") as CButton;
        m_btnThis.SetClickDelegate(OnSelectlick);
        mCheck.IsChecked = false;
        mPanel.LocalPosition = new Vector3(0, -118 * index, 0);
        if (SingletonObject<FriendManager>.GetInst().GetFightFriend().uiPlayerID == info.uiPlayerID)
        {
            mCheck.IsChecked = true;
            m_isThis = true;
        }
    }
    /// <summary>
    /// An unselected row becomes the fight friend, and a selected one replaces it with a default
    /// stFriendInfo. The flag tracks only this row, and the battle friend window closes after
    /// either choice.
    /// </summary>
    private void OnSelectlick(CButton source)
    {
        if (m_isThis == false)
        {
            SingletonObject<FriendManager>.GetInst().SetFightFriend(m_info);
            mCheck.IsChecked = true;
        }
        else
        {
            SingletonObject<FriendManager>.GetInst().SetFightFriend(new stFriendInfo());
            mCheck.IsChecked = false;
        }
        m_isThis = !m_isThis;
        SingletonObject<FriendBattleMediator>.GetInst().CloseThis();
    }
}

/// <summary>
/// 搜索
/// </summary>
[Hotfix]
[LuaCallCSharp]
public class SearchFriendComponent : FriendOperationComponent
{
    CButton mAddFriend;
    public SearchFriendComponent(CDynamicComponent parent, FriendOperationScrollView scrollview, string itemName = "component_searchfrienditem")
        : base(parent, scrollview, itemName)
    {
        mAddFriend          = mPanel.GetElementBase("(Button)addfriend") as CButton;
        if (mAddFriend != null)
        {
            mAddFriend.SetClickDelegate(OnAddFriendClick);
        }
        // Sets the starting look: the button's second child holds a UILocalize whose key is set
        // and localized at once, and the button is enabled.
        mAddFriend.MySprite.spriteName      = "anniu04";
        mAddFriend.ElementObj.transform.GetChild(1).gameObject.GetComponent<UILocalize>().key        = "jiaweihaoyou";
        mAddFriend.ElementObj.transform.GetChild(1).gameObject.GetComponent<UILocalize>().Localize();
        mAddFriend.Enabled = true;
    }

    /// <summary>
    /// Sends the friend request and records this row as
    /// FriendOperationMediator.curApplySearchFriend. SetApplyState swaps to the other sprite and
    /// key and disables the button.
    /// </summary>
    private void OnAddFriendClick(CButton source)
    {
        SingletonObject<FriendManager>.GetInst().ApplyFriend(mStFriendInfo.uiPlayerID);
        SingletonObject<FriendOperationMediator>.GetInst().curApplySearchFriend = this;
    }

    public void SetApplyState()
    {
        mAddFriend.MySprite.spriteName      = "anniu04a";
        mAddFriend.ElementObj.transform.GetChild(1).gameObject.GetComponent<UILocalize>().key        = "shenqingzhong......";
        mAddFriend.ElementObj.transform.GetChild(1).gameObject.GetComponent<UILocalize>().Localize();
        mAddFriend.Enabled = false;
    }
}

/// <summary>
/// 推荐
/// </summary>
[LuaCallCSharp]
[Hotfix]
public class TJFriendComponent : FriendOperationComponent
{
    CButton mAddFriend;
    public TJFriendComponent(CDynamicComponent parent, FriendOperationScrollView scrollview, string itemName = "component_tuijianfrienditem")
        : base(parent, scrollview, itemName)
    {
        mAddFriend          = mPanel.GetElementBase("(Button)addfriend") as CButton;
        if (mAddFriend != null)
        {
            mAddFriend.SetClickDelegate(OnAddFriendClick);
        }
        mAddFriend.MySprite.spriteName      = "anniu04";
        mAddFriend.ElementObj.transform.GetChild(1).gameObject.GetComponent<UILocalize>().key        = "jiaweihaoyou";
        mAddFriend.ElementObj.transform.GetChild(1).gameObject.GetComponent<UILocalize>().Localize();
        mAddFriend.Enabled = true;
    }

    /// <summary>
    /// Same flow as the search row, except the row is recorded in curApplyTJFriend.
    /// </summary>
    private void OnAddFriendClick(CButton source)
    {
        SingletonObject<FriendManager>.GetInst().ApplyFriend(mStFriendInfo.uiPlayerID);
        SingletonObject<FriendOperationMediator>.GetInst().curApplyTJFriend = this;
    }

    public void SetApplyState()
    {
        mAddFriend.MySprite.spriteName      = "anniu04a";
        mAddFriend.ElementObj.transform.GetChild(1).gameObject.GetComponent<UILocalize>().key        = "shenqingzhong......";
        mAddFriend.ElementObj.transform.GetChild(1).gameObject.GetComponent<UILocalize>().Localize();
        mAddFriend.Enabled = false;
    }
}

/// <summary>
/// 验证
/// </summary>
[LuaCallCSharp]
[Hotfix]
public class YZFriendComponent : FriendOperationComponent
{
    CButton mAgree;
    private CLabel m_Agreed;
    public YZFriendComponent(CDynamicComponent parent, FriendOperationScrollView scrollview, string itemName = "component_yanzhengfrienditem")
        : base(parent, scrollview, itemName)
    {
        mAgree              = mPanel.GetElementBase("(Button)agree") as CButton;
        m_Agreed            = mPanel.GetElementBase("(Label)agreed") as CLabel;
        if (mAgree != null)
        {
            mAgree.SetClickDelegate(OnAgreeClick);
        }
    }

    /// <summary>
    /// Accepts one request by passing a single-ID list to AgreeAddFriend. The row is appended to
    /// the mediator's yzList before that call.
    /// </summary>
    private void OnAgreeClick(CButton source)
    {
        List<ulong> agreeID = new List<ulong>();
        agreeID.Add(mStFriendInfo.uiPlayerID);
        SingletonObject<FriendOperationMediator>.GetInst().yzList.Add(this);
        SingletonObject<FriendManager>.GetInst().AgreeAddFriend(agreeID);
    }

    public void SetAgreedState()
    {
        mAgree.SetActive(false);
        m_Agreed.SetActive(true);
    }

    /// <summary>
    /// After the base binding, shows either the agree button or the agreed label, never both,
    /// according to FriendManager.AgreeStateDic for this player ID.
    /// </summary>
    public override void initFriend(stFriendInfo info)
    {
        base.initFriend(info);
        if (SingletonObject<FriendManager>.GetInst().AgreeStateDic[mStFriendInfo.uiPlayerID])
        {
            mAgree.SetActive(false);
            m_Agreed.SetActive(true);
        }
        else
        {
            mAgree.SetActive(true);
            m_Agreed.SetActive(false);
        }
    }
}
