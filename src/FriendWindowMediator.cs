/*
 * Friend window that shows either the friend list or, when no phone number is bound, a
 * phone-binding form. Open starts a blur effect, rebuilds the list from FriendManager and checks
 * for new entries, while UpdatePanel switches views by CPlayer.PhoneNumber. updataFriendInfo
 * creates one FriendComponent per friend, and the grid's reposition callback binds each component
 * to the friend whose index matches its vertical position. Closing clears the components, grid
 * items and cached list, and the close button also tears down the blur.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class FriendWindowMediator : BaseMediator {

    CButton mClose;
    CButton mChange;
    CSprite mBackframe1;
    CSprite mBackframe2;
    CLabel  bindingtitle1;
    CLabel  bindingtitle2;
    CLabel  binding1;
    CLabel  binding2;
    CLabel  binding3;
    CLabel  binding4;
    CLabel  value;
    CLabel  warn;
    CLabel  m_noFriend;
    CLabel  m_friendNum;
    CButton mBinding;
    CButton mSendcode;
    CInput  mPhone;
    CInput  mCode;
    CDynamicComponent mDynamicFriend;
    FriendScrollView mFriendScrollView;
    GameObject mFriendObj;
    GameObject mBindingObj;
	/// <summary>
	/// Row components and the sorted friend copy they are bound from. Both are rebuilt by
	/// updataFriendInfo and emptied by Release.
	/// </summary>
	List<FriendComponent> mFriendComponent = new List<FriendComponent>();
	List<stFriendInfo>    mFirendList      = new List<stFriendInfo>();
	public FriendComponent curFriendComponent;
    /// <summary>
    /// Camera found by its scene path in AddEvent and blurred by Open through ImageEffectManager.
    /// </summary>
    Camera imageCamera;
    CSprite m_spNewTip;

    public FriendWindowMediator()
        : base() {

    }

    protected override void AddEvent() {
        base.AddEvent();
        mChange             = panel.GetElementBase("(Button)change") as CButton;
        mClose              = panel.GetElementBase("(Button)close") as CButton;
        mBackframe1         = panel.GetElementBase("(Sprite)backframe1") as CSprite;
        mBackframe2         = panel.GetElementBase("(Sprite)backframe2") as CSprite;
        bindingtitle1       = panel.GetElementBase("(Label)bindingtitle1") as CLabel;
        bindingtitle2       = panel.GetElementBase("(Label)bindingtitle2") as CLabel;
        binding1            = panel.GetElementBase("(Label)binding1") as CLabel;
        binding2            = panel.GetElementBase("(Label)binding2") as CLabel;
        binding3            = panel.GetElementBase("(Label)binding3") as CLabel;
        binding4            = panel.GetElementBase("(Label)binding4") as CLabel;
        value               = panel.GetElementBase("(Label)value") as CLabel;
        warn                = panel.GetElementBase("(Label)warn") as CLabel;
        m_noFriend          = panel.GetElementBase("(Label)nofriend") as CLabel;
        m_friendNum         = panel.GetElementBase("(Label)friendnum") as CLabel;
        mBinding            = panel.GetElementBase("(Button)bingding") as CButton;
        mSendcode           = panel.GetElementBase("(Button)sencod") as CButton;
        mPhone              = panel.GetElementBase("(Input)phonenumber") as CInput;
        mCode               = panel.GetElementBase("(Input)code") as CInput;
        mDynamicFriend      = panel.GetElementBase("(DynamicComponent)friend") as CDynamicComponent;

        GameObject scrollObj = null;
        if (mDynamicFriend != null)
        {
            // The scroll view lives on the "friend/Panel" child. It is reused if already present,
            // scrolls vertically, and reports page turns to TurnPage.
            scrollObj = panel.FindChild("friend/Panel");
            mFriendScrollView = scrollObj.GetComponent<FriendScrollView>();
            if (null == mFriendScrollView) {
                mFriendScrollView = scrollObj.AddComponent<FriendScrollView>();
            }
            mFriendScrollView.movement = UIScrollView.Movement.Vertical;
            mFriendScrollView.DynamicComponent = mDynamicFriend.ElementObj.transform;
            mFriendScrollView.mTurnPage = TurnPage;
        }
        mFriendObj          = panel.FindChild("friend");
        mBindingObj         = panel.FindChild("binding");
        
        if (mClose != null) {
            mClose.SetClickDelegate(OnCloseClick);
        }

        if (mBinding != null) {
            mBinding.SetClickDelegate(OnSendbindingClick);
        }

        if (mSendcode != null) {
            mSendcode.SetClickDelegate(OnSendcodeClick);
        }
        if (mChange != null) {
            mChange.SetClickDelegate(OnFriendClick);
        }
        imageCamera = GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<Camera>();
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
    /// <summary>
    /// Direction 1 requests the previous page and -1 the next; any other value is ignored. Both
    /// pass updataFriendInfo as the callback.
    /// </summary>
    private void TurnPage(int dir)
    {
        if (dir == 1)
        {
            SingletonObject<FriendManager>.GetInst().LastPage(updataFriendInfo, 1);
        }
        else if (dir == -1)
        {
            SingletonObject<FriendManager>.GetInst().NextPage(updataFriendInfo, 1);
        }
    }
    /// <summary>
    /// The blur is stopped and released here, because Close itself does not touch the effect.
    /// </summary>
    void OnCloseClick(CButton source) {
        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();
        Close(source);
    }

    /// <summary>
    /// Empty input and any non-numeric character each show their own popup and stop. Otherwise the
    /// trimmed text is parsed as a uint and sent, and the field is cleared.
    /// </summary>
    void OnSendbindingClick(CButton source) {
        string text = mCode.Text.Trim();
        uint verificati = 0;
        if (string.IsNullOrEmpty(text))
        {
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9938020), PopFrameType.singleOkButton);
            return;
        }
        for (int i = 0; i < text.Length; i++)
        {
            if (!char.IsNumber(text[i]))
            {
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9938021), PopFrameType.singleOkButton);
                return;
            }
        }
        verificati = uint.Parse(text);
        SingletonObject<FriendManager>.GetInst().SendVerficationCode(verificati);
        mCode.Text = string.Empty;
    }
    /// <summary>
    /// Checks run in order: empty input, non-numeric characters, then the pattern of one or more
    /// 1s, one or more of the listed characters, and exactly nine digits. For example,
    /// "13812345678" matches as 1, 3 and 812345678. Only input that passes all three checks is
    /// sent, after which the field is cleared.
    /// </summary>
    void OnSendcodeClick(CButton source) {
        string text = mPhone.Text.Trim();
        if (string.IsNullOrEmpty(text))
        {
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9938022), PopFrameType.singleOkButton);
            return;
        }
        for (int i = 0; i < text.Length; i++)
        {
            if (!char.IsNumber(text[i]))
            {
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9938023), PopFrameType.singleOkButton);
                return;
            }
        }
        if (!System.Text.RegularExpressions.Regex.IsMatch(text, @"^[1]+[3,4,5,8]+\d{9}$"))
        {
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9938024), PopFrameType.singleOkButton);
            return;
        }
        SingletonObject<FriendManager>.GetInst().SendPhoneNumber(text);
        mPhone.Text = string.Empty;
    }
    /// <summary>
    /// Opens the friend operation window first, then closes this one.
    /// </summary>
    void OnFriendClick(CButton source) {
        SingletonObject<FriendOperationMediator>.GetInst().Open();
        Close();
    }
    public override void Open()
    {
        base.Open();
        // Blurs the camera found in AddEvent; OnCloseClick undoes this.
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(imageCamera, eImageEffect.FastBlur, 8);
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3, 0.25f);
        FriendManager inst = SingletonObject<FriendManager>.GetInst();
        if (inst.GetFriendData().Count == 0)
        {
            m_noFriend.SetActive(true);
        }
        else
        {
            m_noFriend.SetActive(false);
        }
        updataFriendInfo();
        SingletonObject<FriendManager>.GetInst().CheckHasNew();
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();
        // A non-zero PhoneNumber counts as bound and shows the friend area and the change button.
        // Otherwise the binding form and its frames are shown and filled with text.
        if (SingletonObject<CPlayer>.GetInst().PhoneNumber > 0)
        {
            mBindingObj.SetActive(false);
            mBackframe1.SetActive(false);
            mBackframe2.SetActive(false);
            mFriendObj.SetActive(true);
            mChange.SetActive(true);
        }
        else
        {
            mBindingObj.SetActive(true);
            mBackframe1.SetActive(true);
            mBackframe2.SetActive(true);
            mFriendObj.SetActive(false);
            mChange.SetActive(false);
            // Text 9938001 is split on '$' into a title and a remainder, and the remainder is
            // split on '%' into the four binding labels. For example, "T$a%b%c%d" gives title "T"
            // and labels a, b, c and d. The remainder needs at least four parts.
            string str      = CGUITextLoader.GetText(9938001);
            string[] strs   = null;
            char[] ch       = {'$'};
            strs            = str.Split(ch);
            if (strs != null)
            {
                bindingtitle1.Text = strs[0];
            }
            if (strs.Length > 1)
            {
                ch[0]   = '%';
                strs    = strs[1].Split(ch);
                if (strs != null)
                {
                    binding1.Text   = strs[0];
                    binding2.Text   = strs[1];
                    binding3.Text   = strs[2];
                    binding4.Text   = strs[3];
                }
            }
            value.Text              = "500";
            bindingtitle2.Text      = CGUITextLoader.GetText(9938007);
            warn.Text               = CGUITextLoader.GetText(9938006);
            mSendcode.Text          = CGUITextLoader.GetText(9938008);
            mBinding.Text           = CGUITextLoader.GetText(9938009);
            mCode.MyInput.defaultText = CGUITextLoader.GetText(9938002);
            mPhone.MyInput.defaultText = CGUITextLoader.GetText(9938003);
        }
    }

    /// <summary>
    /// Copies FriendManager's friends, sorts them by uiFightValue in ascending order, and recreates
    /// one FriendComponent per friend with its index. Data is bound later by
    /// OnFriendGridReposition, which is set as the grid's onReposition before RepositionNow.
    /// </summary>
    public void updataFriendInfo()
    {
        FriendManager Inst = SingletonObject<FriendManager>.GetInst();
        mFirendList.Clear();
        List<stFriendInfo> source = Inst.GetFriendData();
        for (int i = 0, count = source.Count; i < count; i++)
        {
            mFirendList.Add(source[i]);
        }
        mFirendList.Sort(delegate(stFriendInfo a, stFriendInfo b) { return a.uiFightValue.CompareTo(b.uiFightValue); });
        int cnt = mFirendList.Count;
        mFriendComponent.Clear();
        mDynamicFriend.ClearItem();
        FriendComponent component = null;
        for (int i = 0; i < cnt; ++i) {
            component = new FriendComponent(mDynamicFriend, mFriendScrollView, i);
            mFriendComponent.Add(component);
        }
        // Shows the friend count over a fixed 100, for example "37/100".
        m_friendNum.Text = Inst.GetFriendData().Count.ToString() + "/100";
        mDynamicFriend.CDynamicUIGrid.onReposition = OnFriendGridReposition;
        mDynamicFriend.RepositionNow(true);
    }

    /// <summary>
    /// Ignored while the window is closed.
    /// </summary>
    public void SetFriendNum(int num)
    {
        if (isOpen == false)
        {
            return;
        }
        m_friendNum.Text = num.ToString() + "/100";
    }


    /// <summary>
    /// Rebinds the existing components to freshly sorted data without recreating them, using the
    /// same position-to-index rule as OnFriendGridReposition. The new list must cover every index a
    /// component maps to.
    /// </summary>
    public void RefreshFriend() {
		FriendManager Inst = SingletonObject<FriendManager>.GetInst();
        mFirendList.Clear();
        List<stFriendInfo> source = Inst.GetFriendData();
        for (int i = 0, count = source.Count; i < count; i++)
        {
            mFirendList.Add(source[i]);
        }
        mFirendList.Sort(delegate(stFriendInfo a, stFriendInfo b) { return a.uiFightValue.CompareTo(b.uiFightValue); });
        int n = 0;
        for (int i = 0, imax = mFriendComponent.Count; i < imax; i++) {
            // The index is the absolute row position divided by 100 and truncated: y = -300 gives
            // 3, and y = -250 gives 2.
            n = Mathf.Abs((int)(mFriendComponent[i].GetPositionX().y / 100));
            mFriendComponent[i].initFriend(mFirendList[n]);
        }
    }

    /// <summary>
    /// Resets the scroll position and hands the scroll view the components and list, then binds
    /// each component to the entry at its position.
    /// </summary>
    void OnFriendGridReposition() {
        mFriendScrollView.ResetPosition();
        mFriendScrollView.Init(mFriendComponent,mFirendList);
        int n = 0;
        for (int i = 0, imax = mFriendComponent.Count; i < imax; i++) {
            n = Mathf.Abs((int)(mFriendComponent[i].GetPositionX().y / 100));
            mFriendComponent[i].initFriend(mFirendList[n]);
        }
    }
	
    /// <summary>
    /// Release clears components, grid items and the friend copy before the base close runs.
    /// </summary>
    public override void Close(CButton source = null)
    {
        Release();
        base.Close(source);
    }

    void Release() {
		if (mFriendComponent != null) {
			mFriendComponent.Clear();
		}
        if (mDynamicFriend != null)
        {
            mDynamicFriend.ClearItem();
        }
        if (mFirendList != null) {
            mFirendList.Clear();
        }
    }

    public override void Update()
    {
        base.Update();
    }
}
