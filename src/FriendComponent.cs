/*
 * Row views for friend lists. FriendComponent builds a "component_frienditem" row, stacks rows 100
 * units apart and links the row's drag button to the scroll view. Its give button records the row
 * on FriendWindowMediator and asks FriendManager to give vigor, and SetGivenState switches the
 * buttons afterwards. FriendOperationComponent builds a row from a caller-chosen item name with no
 * give button and leaves placement to its caller. Both shorten names, show the level, fight value
 * and VIP mark, and pick a head icon from the player ID.
 */
using UnityEngine;
using XLua;

[Hotfix()]
[LuaCallCSharp()]
public class FriendComponent
{
    private CPanel mPanel;
    private CLabel mName;
    private CLabel mLevel;
    private CLabel m_fightValue;
    private CLabel m_given;
    private CSprite mHead;
    private CSprite m_Vip;
    private CButton mDrag;
    private CButton mGive;
    private stFriendInfo mStFriendInfo;

    public FriendComponent(CDynamicComponent parent, FriendScrollView scrollview, int index)
    {
        mPanel = parent.AddItem("component_frienditem", true);

        mName = mPanel.GetElementBase("(Label)name") as CLabel;
        mLevel = mPanel.GetElementBase("(Label)level") as CLabel;
        m_fightValue = mPanel.GetElementBase("(Label)fight") as CLabel;
        m_given = mPanel.GetElementBase("(Label)given") as CLabel;
        m_Vip = mPanel.GetElementBase("(Sprite)vip") as CSprite;
        mHead = mPanel.GetElementBase("(Sprite)headicon") as CSprite;
        mDrag = mPanel.GetElementBase("(Button)drag") as CButton;

        // UIDragScrollView lets dragging the row scroll the list; an existing component is reused
        // rather than added twice.
        if (mDrag != null)
        {
            
            UIDragScrollView drag = mDrag.ElementObj.GetComponent<UIDragScrollView>();
            if (null == drag)
            {
                drag = mDrag.ElementObj.AddComponent<UIDragScrollView>();
            }
            drag.scrollView = scrollview;
        }


        mGive = mPanel.GetElementBase("(Button)give") as CButton;
        if (mGive != null)
        {
            mGive.SetClickDelegate(OnGiveClick);
        }

        // Index 0 sits at y 0 and index 3 at y -300.
        mPanel.LocalPosition = new Vector3(0, -100 * index, 0);
    }

    /// <summary>
    /// Needs initFriend to have run first, since the request uses mStFriendInfo.uiPlayerID. The row
    /// is stored as curFriendComponent before the request is sent.
    /// </summary>
    private void OnGiveClick(CButton source)
    {
        SingletonObject<FriendWindowMediator>.GetInst().curFriendComponent = this;
        SingletonObject<FriendManager>.GetInst().GiveVigor(mStFriendInfo.uiPlayerID);
    }

    public void initFriend(stFriendInfo info)
    {
        mStFriendInfo = info;
        string name = Common.SetPlayerName(info.scPlayerName);
        // Names of 10 or more characters are cut to their first 10.
        mName.Text = name.Length >= 10 ? name.Substring(0, 10) : name;
        mLevel.Text = "LV" + info.uiLevel.ToString();
        m_fightValue.Text = info.uiFightValue.ToString();
        if (info.uiVip > 0)
        {
            m_Vip.SetActive(true);
        }
        else
        {
            m_Vip.SetActive(false);
        }

        // The icon depends on the last decimal digit of the player ID: 1234562 gives 11000002 and
        // "zs". Digits other than 1–4 leave spriteName null.
        uint prof = (uint)(11000000ul + info.uiPlayerID % 10ul);
        string spriteName = null;
        switch (prof)
        {
            case 11000001:
                spriteName = "ck";
                break;
            case 11000004:
                spriteName = "professionicon_kuangzh";
                break;
            case 11000002:
                spriteName = "zs";
                break;
            case 11000003:
                spriteName = "fs";
                break;
        }
        mHead.spriteName = spriteName;

        // A non-zero todayGiveVigor hides the give button and shows the given label.
        if (info.todayGiveVigor != 0)
        {
            mGive.SetActive(false);
            m_given.SetActive(true);
        }
        else
        {
            mGive.SetActive(true);
            m_given.SetActive(false);
        }
    }

    public CPanel GetCPanel()
    {
        return mPanel;
    }

    public void SetPositionX(Vector3 p)
    {
        mPanel.ElementObj.transform.localPosition = p;
    }

    public Vector3 GetPositionX()
    {
        return mPanel.ElementObj.transform.localPosition;
    }

    public Transform GetTransform()
    {
        return mPanel.ElementObj.transform;
    }

    /// <summary>
    /// Gives the same visible state as initFriend with a non-zero todayGiveVigor.
    /// </summary>
    public void SetGivenState()
    {
        mGive.SetActive(false);
        m_given.SetActive(true);
    }
}

[Hotfix()]
[LuaCallCSharp()]
public class FriendOperationComponent
{
    protected CPanel mPanel;
    protected CLabel mName;
    protected CLabel mLevel;
    protected CLabel m_fightValue;
    protected CSprite mHead;
    protected CSprite m_Vip;
    protected CButton mDrag;
    protected stFriendInfo mStFriendInfo;

    /// <summary>
    /// Unlike FriendComponent, it sets no position and wires no give button. A null scrollview
    /// skips drag wiring.
    /// </summary>
    public FriendOperationComponent(CDynamicComponent parent, FriendOperationScrollView scrollview, string itemName)
    {
        mPanel = parent.AddItem(itemName, true);

        mName = mPanel.GetElementBase("(Label)name") as CLabel;
        m_fightValue = mPanel.GetElementBase("(Label)fight") as CLabel;
        mLevel = mPanel.GetElementBase("(Label)level") as CLabel;
        m_Vip = mPanel.GetElementBase("(Sprite)vip") as CSprite;
        mHead = mPanel.GetElementBase("(Sprite)headicon") as CSprite;
        mDrag = mPanel.GetElementBase("(Button)drag") as CButton;

        if (mDrag != null && scrollview != null)
        {
            UIDragScrollView drag = mDrag.ElementObj.GetComponent<UIDragScrollView>();
            if (null == drag)
            {
                drag = mDrag.ElementObj.AddComponent<UIDragScrollView>();
            }
            drag.scrollView = scrollview;
        }
    }

    /// <summary>
    /// Virtual so that derived rows can extend it; the formatting matches
    /// FriendComponent.initFriend apart from the give state.
    /// </summary>
    public virtual void initFriend(stFriendInfo info)
    {
        mStFriendInfo = info;
        string name = Common.SetPlayerName(info.scPlayerName);
        mName.Text = name.Length >= 10 ? name.Substring(0, 10) : name;
        m_fightValue.Text = info.uiFightValue.ToString();
        mLevel.Text = "LV" + info.uiLevel.ToString();
        if (info.uiVip > 0)
        {
            m_Vip.SetActive(true);
        }
        else
        {
            m_Vip.SetActive(false);
        }
        // The same last-digit icon mapping as FriendComponent.
        uint prof = (uint)(11000000ul + info.uiPlayerID % 10ul);
        string spriteName = null;
        switch (prof)
        {
            case 11000001:
                spriteName = "ck";
                break;
            case 11000004:
                spriteName = "professionicon_kuangzh";
                break;
            case 11000002:
                spriteName = "zs";
                break;
            case 11000003:
                spriteName = "fs";
                break;
        }
        mHead.spriteName = spriteName;
    }

    public CPanel GetCPanel()
    {
        return mPanel;
    }

    public void SetPositionX(Vector3 p)
    {
        mPanel.ElementObj.transform.localPosition = p;
    }

    public Vector3 GetPositionX()
    {
        return mPanel.ElementObj.transform.localPosition;
    }

    public Transform GetTransform()
    {
        return mPanel.ElementObj.transform;
    }

    /// <summary>
    /// Returns whatever the last initFriend stored.
    /// </summary>
    public stFriendInfo GetFriendInfo()
    {
        return mStFriendInfo;
    }
}
