/*
 * Drives a friend-operations panel with four toggle tabs (TJ, search, YZ, GL), each backed by a
 * dynamic grid and a recycling FriendOperationScrollView. AddEvent binds the buttons, toggles and
 * scroll views once. Open starts a blur on the UI camera, shows the friend count and asks
 * FriendManager for TJ data. Every tab refresh goes through updataFriendInfo, which copies and
 * sorts the manager's data into the shared mFriendList, rebuilds one component per entry and
 * repositions the grid. The grid's reposition callback then uses curFriendType to pick the scroll
 * view that binds components to rows, so callers set curFriendType before rebuilding.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class FriendOperationMediator : BaseMediator
{
    private CButton m_btnClose;
    private CButton m_btnSearch;
    private CButton m_btnClearYzList;
    private CButton m_btnAllAgree;
    private CButton m_btnDeleteSelect;
    private CButton m_btnDeleteAll;

    private CCheckbox m_checkTuiJian;
    private CCheckbox m_checkSearch;
    private CCheckbox m_checkYanZheng;
    private CCheckbox m_checkGuanLi;

    private CDynamicComponent m_DynamicTJFriend;
    private CDynamicComponent m_DynamicSearchFriend;
    private CDynamicComponent m_DynamicYZFriend;
    private CDynamicComponent m_DynamicGLFriend;

    private FriendOperationScrollView m_YZFriendScrollView;
    private FriendOperationScrollView m_SearchFriednScrollView;
    private FriendOperationScrollView m_TJFriendScrollView;
    private FriendOperationScrollView m_GLFriendScrollView;
    private CLabel m_lbTJFriendNum;
    private CLabel m_lbYZFriendNum;
    private CLabel m_lbGLFriendNum;

    private CLabel m_lbNoFind;

    private CInput m_ipSearch;

    /// <summary>
    /// Sorted copy of the data for whichever tab was rebuilt last. All four tabs share it, and each
    /// scroll view's Init keeps a reference to this same list, so a later rebuild of any tab
    /// changes the rows those scroll views bind.
    /// </summary>
    private List<stFriendInfo> mFriendList = new List<stFriendInfo>();
    /// <summary>
    /// One component list per tab. updataFriendInfo clears and refills the list it is given, and
    /// that tab's scroll view takes the same list in Init.
    /// </summary>
    private List<FriendOperationComponent> mTJFriendComponent = new List<FriendOperationComponent>();
    private List<FriendOperationComponent> mSearchFriendComponent = new List<FriendOperationComponent>();
    private List<FriendOperationComponent> mYZFriendComponent = new List<FriendOperationComponent>();
    private List<FriendOperationComponent> mGLFriendComponent = new List<FriendOperationComponent>();

    public TJFriendComponent curApplyTJFriend;
    public SearchFriendComponent curApplySearchFriend;
    /// <summary>
    /// YZ components from the latest YZ build, walked by SetAgreeState. updataFriendInfo only
    /// appends to it, so callers clear it before each YZ rebuild.
    /// </summary>
    public List<YZFriendComponent> yzList = new List<YZFriendComponent>();

    /// <summary>
    /// Tab that the grid reposition callback serves. OnFriendGridReposition reads it, and so do the
    /// button handlers that rebuild the current tab.
    /// </summary>
    private eFriendOperationType curFriendType;
    private FriendManager m_FriendManager = SingletonObject<FriendManager>.GetInst();
    private UnityEngine.Camera imageCamera;
    private CSprite m_spNewTip;
    public FriendOperationMediator()
    {

    }

    protected override void AddEvent()
    {
        base.AddEvent();

        // Each element is looked up by its name in the panel. The buttons and toggles are
        // dereferenced right away, so the panel must contain every one of them.
        m_btnClose = panel.GetElementBase("(Button)close") as CButton;
        m_btnClose.SetClickDelegate(OnCloseClick);

        m_btnSearch = panel.GetElementBase("(Button)search") as CButton;
        m_btnSearch.SetClickDelegate(Search);

        m_btnClearYzList = panel.GetElementBase("(Button)clearyzlist") as CButton;
        m_btnClearYzList.SetClickDelegate(ClearList);

        m_btnAllAgree = panel.GetElementBase("(Button)allagree") as CButton;
        m_btnAllAgree.SetClickDelegate(AllAgree);

        m_btnDeleteSelect = panel.GetElementBase("(Button)deleteselected") as CButton;
        m_btnDeleteSelect.SetClickDelegate(DeleteSelect);

        m_btnDeleteAll = panel.GetElementBase("(Button)deleteall") as CButton;
        m_btnDeleteAll.SetClickDelegate(DeleteAll);

        m_checkTuiJian = panel.GetElementBase("(Toggle)tuijian") as CCheckbox;
        m_checkTuiJian.SetClickDelegate(OnTuijianClick);

        m_checkSearch = panel.GetElementBase("(Toggle)search") as CCheckbox;
        m_checkSearch.SetClickDelegate(OnSearchClick);

        m_checkYanZheng = panel.GetElementBase("(Toggle)yanzheng") as CCheckbox;
        m_checkYanZheng.SetClickDelegate(OnYanZhengClick);

        m_checkGuanLi = panel.GetElementBase("(Toggle)guanli") as CCheckbox;
        m_checkGuanLi.SetClickDelegate(OnGuanLiClick);

        m_DynamicTJFriend = panel.GetElementBase("(DynamicComponent)tuijianfriend") as CDynamicComponent;
        m_DynamicSearchFriend = panel.GetElementBase("(DynamicComponent)searchfriend") as CDynamicComponent;
        m_DynamicYZFriend = panel.GetElementBase("(DynamicComponent)yanzhengfriend") as CDynamicComponent;
        m_DynamicGLFriend = panel.GetElementBase("(DynamicComponent)guanlifriend") as CDynamicComponent;

        m_lbTJFriendNum = panel.GetElementBase("(Label)friendnum") as CLabel;
        m_lbYZFriendNum = panel.GetElementBase("(Label)yzfriendnum") as CLabel;
        m_lbGLFriendNum = panel.GetElementBase("(Label)glfriendnum") as CLabel;

        m_lbNoFind = panel.GetElementBase("(Label)nofind") as CLabel;

        m_ipSearch = panel.GetElementBase("(Input)searchcontent") as CInput;
        m_ipSearch.ElementObj.GetComponent<UIInput>().defaultText = CGUITextLoader.GetText(9999362)/*id = 9999362, zh = 请输入玩家ID*/;

        GameObject scrollViewObj = null;

        // Each tab's scroll view sits on a fixed child path; an existing FriendOperationScrollView
        // is reused, otherwise one is added. DynamicComponent hands it the grid's transform, whose
        // offset it adds to item positions when deciding which rows are on screen. A tab whose
        // grid is not found gets no scroll view.
        if (m_DynamicTJFriend != null)
        {
            scrollViewObj = panel.FindChild("tuijian/tuijianfriend/Panel");
            m_TJFriendScrollView = scrollViewObj.GetComponent<FriendOperationScrollView>();
            if (null == m_TJFriendScrollView)
            {
                m_TJFriendScrollView = scrollViewObj.AddComponent<FriendOperationScrollView>();
            }

            m_TJFriendScrollView.movement = UIScrollView.Movement.Vertical;
            m_TJFriendScrollView.DynamicComponent = m_DynamicTJFriend.ElementObj.transform;
            m_TJFriendScrollView.mTurnPage = TurnPage;
        }

        if (m_DynamicSearchFriend != null)
        {
            scrollViewObj = panel.FindChild("search/searchfriend/Panel");
            m_SearchFriednScrollView = scrollViewObj.GetComponent<FriendOperationScrollView>();
            if (null == m_SearchFriednScrollView)
            {
                m_SearchFriednScrollView = scrollViewObj.AddComponent<FriendOperationScrollView>();
            }

            m_SearchFriednScrollView.movement = UIScrollView.Movement.Vertical;
            m_SearchFriednScrollView.DynamicComponent = m_DynamicSearchFriend.ElementObj.transform;
            m_SearchFriednScrollView.mTurnPage = TurnPage;
        }

        if (m_DynamicYZFriend != null)
        {
            scrollViewObj = panel.FindChild("yanzheng/yanzhengfriend/Panel");
            m_YZFriendScrollView = scrollViewObj.GetComponent<FriendOperationScrollView>();
            if (null == m_YZFriendScrollView)
            {
                m_YZFriendScrollView = scrollViewObj.AddComponent<FriendOperationScrollView>();
            }

            m_YZFriendScrollView.movement = UIScrollView.Movement.Vertical;
            m_YZFriendScrollView.DynamicComponent = m_DynamicYZFriend.ElementObj.transform;
            m_YZFriendScrollView.mTurnPage = TurnPage;
        }

        if (m_DynamicGLFriend != null)
        {
            scrollViewObj = panel.FindChild("guanli/guanlifriend/Panel");
            m_GLFriendScrollView = scrollViewObj.GetComponent<FriendOperationScrollView>();
            if (null == m_GLFriendScrollView)
            {
                m_GLFriendScrollView = scrollViewObj.AddComponent<FriendOperationScrollView>();
            }

            m_GLFriendScrollView.movement = UIScrollView.Movement.Vertical;
            m_GLFriendScrollView.DynamicComponent = m_DynamicGLFriend.ElementObj.transform;
            m_GLFriendScrollView.mTurnPage = TurnPage;
        }

        m_FriendManager = SingletonObject<FriendManager>.GetInst();

        // The blur in Open is applied to this camera, which is found by its scene path.
        // GameObject.Find returns null when the path is absent, and GetComponent would then throw.
        imageCamera = UnityEngine.GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<UnityEngine.Camera>();
        // The new-item marker starts hidden until SetNewTipActive shows it.
        m_spNewTip = panel.GetElementBase("(Sprite)friendnewtip") as CSprite;
        m_spNewTip.SetActive(false);
    }

    public void SetNewTipActive(bool bActive)
    {
        if (m_spNewTip != null)
        {
            m_spNewTip.SetActive(bActive);
        }
    }

    public CLabel NoFindFriendLabel
    {
        get { return m_lbNoFind; }
    }

    /// <summary>
    /// Starts a FastBlur on the camera found in AddEvent, fills the three count labels from the
    /// current friend data count, asks FriendManager for TJ data and a new-item check, then checks
    /// the TJ toggle. Within this class, the TJ list is rebuilt only by RefreshFriendOperation(1).
    /// </summary>
    public override void Open()
    {
        base.Open();
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(
            imageCamera,
            eImageEffect.FastBlur,
            8);
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3.0f, 0.25f);
        SetFriendNum(m_FriendManager.GetFriendData().Count);
        m_FriendManager.GetTJFriend();
        SingletonObject<FriendManager>.GetInst().CheckHasNew();
        m_checkTuiJian.IsChecked = true;
    }

    protected override void FirstOpen()
    {
        base.FirstOpen();
    }

    private void TurnPage(int dir)
    {

    }

    /// <summary>
    /// Writes the same count into the TJ, YZ and GL labels against a fixed cap, so num 37 shows
    /// "37/100" in each. Calls made while the panel is closed are dropped.
    /// </summary>
    public void SetFriendNum(int num)
    {
        if (!isOpen)
        {
            return;
        }
        m_lbTJFriendNum.Text = num.ToString() + "/100";
        m_lbYZFriendNum.Text = num.ToString() + "/100";
        m_lbGLFriendNum.Text = num.ToString() + "/100";
    }

    /// <summary>
    /// Rebuilds one tab. The manager's data for type is copied into mFriendList and sorted. The
    /// tab's component list and grid are cleared, then one item is created per entry using the
    /// prefab name for that type; YZ items also go into yzList. An empty data list leaves the grid
    /// empty. The new items are unbound until the grid repositions.
    /// </summary>
    public void updataFriendInfo(eFriendOperationType type, List<FriendOperationComponent> friendComponent, CDynamicComponent dynamicComponent, FriendOperationScrollView scrollView)
    {
        FriendManager friendManager = SingletonObject<FriendManager>.GetInst();
        mFriendList.Clear();
        List<stFriendInfo> friendInfo = friendManager.GetFriendOperationData(type);
        for (int i = 0, count = friendInfo.Count; i < count; i++)
        {
            mFriendList.Add(friendInfo[i]);
        }

        // Ascending by uiFightValue: the values 900, 300 and 600 become 300, 600 and 900, so row 0
        // has the lowest value.
        mFriendList.Sort((stFriendInfo a, stFriendInfo b) => {
            return a.uiFightValue.CompareTo(b.uiFightValue);
        });
        int dataCount = mFriendList.Count;

        // Both the component list and the grid items are cleared before new items are made, which
        // keeps the list and the grid one-to-one.
        friendComponent.Clear();
        dynamicComponent.ClearItem();

        FriendOperationComponent mComponent = null;
        for (int i = 0; i < dataCount; i++)
        {
            switch (type)
            {
                case eFriendOperationType.TJFriend:
                    mComponent = new TJFriendComponent(dynamicComponent, scrollView, "component_tuijianfrienditem");
                    break;
                case eFriendOperationType.SearchFriend:
                    mComponent = new SearchFriendComponent(dynamicComponent, scrollView, "component_searchfrienditem");
                    break;
                case eFriendOperationType.YZFriend:
                    YZFriendComponent tpYZ = new YZFriendComponent(dynamicComponent, scrollView, "component_yanzhengfrienditem");
                    mComponent = tpYZ;
                    yzList.Add(tpYZ);
                    break;
                case eFriendOperationType.GLFriend:
                    mComponent = new GLFriendComponent(dynamicComponent, scrollView, "component_guanlifrienditem");
                    break;
            }
            friendComponent.Add(mComponent);
        }

        // The hook is set before RepositionNow, so when the grid reports a reposition,
        // OnFriendGridReposition binds rows to the new items. That callback chooses the tab from
        // curFriendType, not from the type argument.
        dynamicComponent.CDynamicUIGrid.onReposition = OnFriendGridReposition;

        dynamicComponent.RepositionNow(true);
    }

    /// <summary>
    /// Picks the tab's scroll view, component list and clip region from curFriendType. The clip
    /// region is centre x, centre y, width and height, as NGUI's baseClipRegion uses. TJ and search
    /// share the first region, and YZ and GL share the second.
    /// </summary>
    private void OnFriendGridReposition()
    {
        Vector4 cr = new Vector4(-159.0f, -69.0f, 676, 570);
        switch (curFriendType)
        {
            case eFriendOperationType.TJFriend:
                OnFriendOperationGridReposition(m_TJFriendScrollView , mTJFriendComponent, cr);
                break;
            case eFriendOperationType.SearchFriend:
                OnFriendOperationGridReposition(m_SearchFriednScrollView, mSearchFriendComponent, cr);
                break;
            case eFriendOperationType.YZFriend:
                cr = new Vector4(-156f, -21f, 690f, 482f);
                OnFriendOperationGridReposition(m_YZFriendScrollView, mYZFriendComponent, cr);
                break;
            case eFriendOperationType.GLFriend:
                cr = new Vector4(-156f, -21f, 690f, 482f);
                OnFriendOperationGridReposition(m_GLFriendScrollView, mGLFriendComponent, cr);
                break;
        }
    }

    /// <summary>
    /// Resets the scroll position and passes the components, the shared mFriendList and the clip
    /// region to the scroll view. Each component is then bound to the row its y names: y = -300
    /// gives |(int)(-300 / 100)| = 3, which shows mFriendList[3]. The divisor matches the scroll
    /// view's item height of 100.
    /// </summary>
    private void OnFriendOperationGridReposition(FriendOperationScrollView scrollview, List<FriendOperationComponent> components, Vector4 cr)
    {
        scrollview.ResetPosition();
        scrollview.Init(components, mFriendList, cr);

        int dataIndex = 0;
        int componentCount = components.Count;
        for (int i = 0; i < componentCount; i++)
        {
            dataIndex = Mathf.Abs((int)(components[i].GetPositionX().y / 100));
            components[i].initFriend(mFriendList[dataIndex]);
        }
    }

    /// <summary>
    /// The blur created in Open is closed and released before the panel closes, and the friend
    /// window opens afterwards.
    /// </summary>
    private void OnCloseClick(CButton source)
    {
        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();

        Close(null);
        SingletonObject<FriendWindowMediator>.GetInst().Open();
    }

    /// <summary>
    /// Sets the tab type but rebuilds nothing here.
    /// </summary>
    private void OnTuijianClick(CCheckbox source)
    {
        curFriendType = eFriendOperationType.TJFriend;
        m_FriendManager.GetTJFriend();
    }


    private void OnSearchClick(CCheckbox source)
    {
        curFriendType = eFriendOperationType.SearchFriend;
        updataFriendInfo(curFriendType, mSearchFriendComponent, m_DynamicSearchFriend, m_SearchFriednScrollView);
    }

    /// <summary>
    /// yzList is cleared first because updataFriendInfo only appends YZ items to it.
    /// </summary>
    private void OnYanZhengClick(CCheckbox source)
    {
        curFriendType = eFriendOperationType.YZFriend;
        yzList.Clear();
        updataFriendInfo(curFriendType, mYZFriendComponent, m_DynamicYZFriend, m_YZFriendScrollView);
    }

    /// <summary>
    /// The manager's delete selection is emptied before each GL rebuild. DeleteSelect then shows no
    /// prompt until something is picked again.
    /// </summary>
    private void OnGuanLiClick(CCheckbox source)
    {
        curFriendType = eFriendOperationType.GLFriend;
        m_FriendManager.DeleteItemList.Clear();
        updataFriendInfo(curFriendType, mGLFriendComponent, m_DynamicGLFriend, m_GLFriendScrollView);
    }

    /// <summary>
    /// kind 1 to 4 selects TJ, search, YZ or GL. Each case repeats the matching toggle handler's
    /// preparation before rebuilding. Any other kind, or a closed panel, does nothing.
    /// </summary>
    public void RefreshFriendOperation(int kind)
    {
        if (!isOpen)
        {
            return;
        }
        switch (kind)
        {
            case 1:
                curFriendType = eFriendOperationType.TJFriend;
                updataFriendInfo(eFriendOperationType.TJFriend, mTJFriendComponent, m_DynamicTJFriend, m_TJFriendScrollView);
                break;
            case 2:
                curFriendType = eFriendOperationType.SearchFriend;
                updataFriendInfo(curFriendType, mSearchFriendComponent, m_DynamicSearchFriend, m_SearchFriednScrollView);
                break;
            case 3:
                curFriendType = eFriendOperationType.YZFriend;
                yzList.Clear();
                updataFriendInfo(curFriendType, mYZFriendComponent, m_DynamicYZFriend, m_YZFriendScrollView);
                break;
            case 4:
                curFriendType = eFriendOperationType.GLFriend;
                m_FriendManager.DeleteItemList.Clear();
                updataFriendInfo(curFriendType, mGLFriendComponent, m_DynamicGLFriend, m_GLFriendScrollView);
                break;
        }
    }

    /// <summary>
    /// Only null text is rejected; an empty string still goes to FriendManager.SearchFriend.
    /// </summary>
    private void Search(CButton source)
    {
        if (m_ipSearch.Text == null)
        {
            return;
        }

        SingletonObject<FriendManager>.GetInst().SearchFriend(m_ipSearch.Text);
    }

    /// <summary>
    /// After the manager clears its data, the YZ component list and grid are rebuilt with data
    /// fetched for curFriendType.
    /// </summary>
    private void ClearList(CButton source)
    {
        m_FriendManager.ClearAll();
        updataFriendInfo(curFriendType, mYZFriendComponent, m_DynamicYZFriend, m_YZFriendScrollView);
    }

    private void AllAgree(CButton source)
    {
        m_FriendManager.AgreeAll();
    }

    /// <summary>
    /// Asks for confirmation first. Delete receives whichever button the user clicked.
    /// </summary>
    private void DeleteAll(CButton source)
    {
        SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(PopFrameType.okCancelButton, CGUITextLoader.GetText(9999143) /*id = 9999143, zh = 确定要执行该操作？*/, Delete);

    }

    /// <summary>
    /// Acts only on Confirm: the manager deletes all friends and the GL grid is rebuilt from its
    /// data for curFriendType. Any other click type changes nothing.
    /// </summary>
    private void Delete(PopFrameMediator.ClickType mClickType)
    {
        if (mClickType == PopFrameMediator.ClickType.Confirm)
        {
            m_FriendManager.DeleteAllFriend();
            updataFriendInfo(curFriendType, mGLFriendComponent, m_DynamicGLFriend, m_GLFriendScrollView);
        }
    }

    private void DeleteSelected(PopFrameMediator.ClickType mClickType)
    {
        if (mClickType == PopFrameMediator.ClickType.Confirm)
        {
            m_FriendManager.DeleteSelectFriend();
            updataFriendInfo(curFriendType, mGLFriendComponent, m_DynamicGLFriend, m_GLFriendScrollView);
        }
    }

    /// <summary>
    /// With DeleteItemList empty, no prompt appears. Otherwise a confirmation leads to
    /// DeleteSelected, which deletes through the manager and rebuilds the GL grid.
    /// </summary>
    private void DeleteSelect(CButton source)
    {
        if (m_FriendManager.DeleteItemList.Count > 0)
        {
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(PopFrameType.okCancelButton, CGUITextLoader.GetText(9999143) /*id = 9999143, zh = 确定要执行该操作？*/, DeleteSelected);
        }
    }

    /// <summary>
    /// Marks every YZ item from the latest YZ build as agreed. This relies on yzList having been
    /// cleared before that build.
    /// </summary>
    public void SetAgreeState()
    {
        for (int i = 0; i < yzList.Count; i++)
        {
            yzList[i].SetAgreedState();
        }
    }
}
