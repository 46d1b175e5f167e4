/*
 * Queues pop-up dialog requests and shows them one at a time on a single panel whose child objects
 * each hold one dialog layout. Callers add a PopInfo through the SetPopFrame methods or
 * SetCallBack. Open peeks at the head entry, setPopFrameShow enables the matching layout and fills
 * it, and a scale tween plays; OnComplete may then pause a battle and hand buttons to the guide
 * system. A button handler dequeues the head, runs its callbacks and calls Close, which clears the
 * pause and reopens the panel while entries remain, so the queue drains in arrival order. Open
 * relies on the widget fields and layout lookup that AddEvent fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parameterless callback stored in PopInfo.mCallBack; it runs only from the two OK handlers and
/// never on cancel.
/// </summary>
public delegate void PopFrameCallBack();

// 确定/取消回调
public delegate void ButtonClickCallBack(PopFrameMediator.ClickType clickType);

/// <summary>
/// Holds one queue shared by every show request. The head entry is the one on screen, and it stays
/// queued until a button handler removes it.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class PopFrameMediator : BaseMediator
{
    // 按钮
    #region WidgetBehaviour
    CButton msgCancel;
    /// <summary>
    /// The msg pair serves both singleOkButton and okCancelButton; the single-button case hides
    /// msgCancel and moves msgOk.
    /// </summary>
    CButton msgOk;

    /// <summary>
    /// Buttons of the net layout, shown for reconnectButton entries.
    /// </summary>
    CButton netCancel;
    CButton netOk;

    /// <summary>
    /// Buttons of the shop layout, shown for shopingButton entries.
    /// </summary>
    CButton shopCancel;
    CButton shopOk;

    /// <summary>
    /// tipOk, rewardOk and signRewardOk are the lone OK buttons of the tip, rewards and signRewards
    /// layouts, and all of them route to OkBtnOnClick.
    /// </summary>
    CButton tipOk;
    CButton rewardOk;
    CButton signRewardOk;

    /// <summary>
    /// Buttons of the buyVigor layout; they use the Buy handlers rather than the shared OK and
    /// cancel handlers.
    /// </summary>
    CButton buyOk;
    CButton buyCancel;

    /// <summary>
    /// exchangeOk goes to the shared OK handler, while exchangeCancel shares BuyCancelBtnOnClick
    /// with the buyVigor cancel button.
    /// </summary>
    CButton exchangeOk;
    CButton exchangeCancel;

    // 标签
    CLabel msgText, netText, shopText;
    /// <summary>
    /// RefreshBuyVigor fills buyPrice, buyNum and buyCount, and buQianLabel is toggled together
    /// with the cumulative reward strip in the signRewards case.
    /// </summary>
    CLabel tipText,tipTitle, buyPrice, buyNum, buyCount, buQianLabel,  exchangeNameLabel, exchangeNumLabel, exchangePackNumLabel, exchangeDesLabel;

    // 图标
    CSprite mIcon,exchangeIcon, exchangeFrame;

    /// <summary>
    /// Root of every dialog layout. Its direct children are indexed by name into mMessageObj, and
    /// it is the object the open tween scales.
    /// </summary>
    GameObject mObjBox;

    /// <summary>
    /// Taken from the panel once and reused on every Open; the null check keeps a repeated AddEvent
    /// from replacing it.
    /// </summary>
    UITweenControl<TweenScale> tweenControl;

    /// <summary>
    /// Item containers that setPopFrameShow clears and refills with one ChapterRewardComponent per
    /// reward.
    /// </summary>
    CDynamicComponent libaoDynamic, signDynamic, leijiDynamic;

#endregion

    /// <summary>
    /// Maps each child name under box to its object, so setPopFrameShow can hide all layouts and
    /// then enable one by key (msg, net, shop, tip, rewards, signRewards, buyVigor, exchange).
    /// Dictionary.Add throws on a repeated key, so child names must be unique, and a second
    /// AddEvent on the same instance would throw.
    /// </summary>
    Dictionary<string, GameObject> mMessageObj = new Dictionary<string, GameObject>();

    /// <summary>
    /// FIFO of pending dialogs whose head is the one displayed. Entries leave only through the four
    /// button handlers, and Close reopens the panel while any remain.
    /// </summary>
    Queue<PopInfo> mPopList = new Queue<PopInfo>();
    /// <summary>
    /// One queued dialog: the text or rewards to show, the layout type, and up to two callbacks run
    /// when it is dismissed.
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class PopInfo
    {
        /// <summary>
        /// For shopingButton the text may carry an item id between two %p markers, and
        /// setPopFrameShow rewrites this field without them. For tips a single $ splits the title
        /// from the body. The SetPopFrame methods also compare this field to drop duplicates.
        /// </summary>
        public string mText;
        public PopFrameType mType;
        /// <summary>
        /// Read by the rewards, signRewards and exchange layouts; exchange reads only the first
        /// element.
        /// </summary>
        public List<Protocol.ShowReward> mRewards;
        public PopFrameCallBack mCallBack;
        public ButtonClickCallBack mBtnCallBack;
    }

    /// <summary>
    /// Confirm and clickAgree are aliases of clickOk (value 0), so all three compare equal;
    /// clickCancel is 1.
    /// </summary>
    public enum ClickType
    {
        clickOk = 0,
        clickCancel,
        Confirm = clickOk,
        clickAgree = clickOk
    }
    public PopFrameMediator() { }

    /// <summary>
    /// Resolves every widget by its element path, caches the scale tween, wires the click handlers
    /// and builds the layout lookup. The casts use as, so a renamed element or a wrong type leaves
    /// its field null instead of throwing at lookup.
    /// </summary>
    protected override void AddEvent()
    {
        msgCancel = panel.GetElementBase("(Button)msg_cancel") as CButton;
        msgOk = panel.GetElementBase("(Button)msg_ok") as CButton;

        netCancel = panel.GetElementBase("(Button)net_cancel") as CButton;
        netOk = panel.GetElementBase("(Button)net_ok") as CButton;

        shopCancel = panel.GetElementBase("(Button)shop_cancel") as CButton;
        shopOk = panel.GetElementBase("(Button)shop_ok") as CButton;

        tipOk = panel.GetElementBase("(Button)tip_ok") as CButton;
        exchangeOk = panel.GetElementBase("(Button)exchange_ok") as CButton;
        exchangeCancel = panel.GetElementBase("(Button)exchange_cancel") as CButton;
        rewardOk = panel.GetElementBase("(Button)rewards_ok") as CButton;
        signRewardOk = panel.GetElementBase("(Button)signrewards_ok") as CButton;

        buyOk = panel.GetElementBase("(Button)buyVigor_ok") as CButton;
        buyCancel = panel.GetElementBase("(Button)buyVigor_cancel") as CButton;

        msgText = panel.GetElementBase("(Label)msg_text") as CLabel;
        netText = panel.GetElementBase("(Label)net_text") as CLabel;
        shopText = panel.GetElementBase("(Label)shop_text") as CLabel;
        tipText = panel.GetElementBase("(Label)tip_text") as CLabel;
        tipTitle = panel.GetElementBase("(Label)tip_title") as CLabel;
        buyPrice = panel.GetElementBase("(Label)buyVigor_text3") as CLabel;
        buyNum = panel.GetElementBase("(Label)buyVigor_text2") as CLabel;
        buyCount = panel.GetElementBase("(Label)buyVigor_text6") as CLabel;

        exchangeIcon= panel.GetElementBase("(Sprite)itemicon1") as CSprite;
        exchangeFrame = panel.GetElementBase("(Sprite)itemqualityfloor1") as CSprite;
        exchangeNameLabel = panel.GetElementBase("(Label)itemname1") as CLabel;
        exchangeNumLabel = panel.GetElementBase("(Label)itemnumber1") as CLabel;
        exchangePackNumLabel = panel.GetElementBase("(Label)itempacknum") as CLabel;
        exchangeDesLabel = panel.GetElementBase("(Label)itemexchangenum") as CLabel;
        libaoDynamic = panel.GetElementBase("(DynamicComponent)msgrewards") as CDynamicComponent;
        signDynamic = panel.GetElementBase("(DynamicComponent)msgsignrewards") as CDynamicComponent;
        leijiDynamic = panel.GetElementBase("(DynamicComponent)msgleijirewards") as CDynamicComponent;

        mIcon = panel.GetElementBase("(Sprite)icon") as CSprite;
        buQianLabel = panel.GetElementBase("(Label)buqian") as CLabel;
        // Looks up a child of the panel root named box; .gameObject throws if there is none.
        mObjBox = panel.ElementObj.transform.FindChild("box").gameObject;
        if (tweenControl == null)
        {
            tweenControl = panel.GetTweenScale();
        }

        // Several dialogs share the same handlers, so the handler learns which dialog was answered
        // only from the queue head, not from the button.
        msgCancel.SetClickDelegate(CancelBtnOnClick);
        msgOk.SetClickDelegate(OkBtnOnClick);

        netCancel.SetClickDelegate(CancelBtnOnClick);
        netOk.SetClickDelegate(OkBtnOnClick);

        shopCancel.SetClickDelegate(CancelBtnOnClick);
        shopOk.SetClickDelegate(OkBtnOnClick);

        tipOk.SetClickDelegate(OkBtnOnClick);

        exchangeOk.SetClickDelegate(OkBtnOnClick);
        exchangeCancel.SetClickDelegate(BuyCancelBtnOnClick);
        rewardOk.SetClickDelegate(OkBtnOnClick);
        signRewardOk.SetClickDelegate(OkBtnOnClick);
        buyOk.SetClickDelegate(BuyOkBtnOnClick);
        buyCancel.SetClickDelegate(BuyCancelBtnOnClick);

        // Each direct child of box is one dialog layout; grandchildren are not indexed.
        Transform trMask = mObjBox.transform;
        for (int i = 0, count = trMask.childCount; i < count; ++i)
        {
            mMessageObj.Add(trMask.GetChild(i).name, trMask.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Opens the panel and shows the queue head without removing it. Everything after base.Open
    /// runs only when isOpen is set. With an empty queue it logs and returns before any tween
    /// starts.
    /// </summary>
    public override void Open()
    {
        base.Open();
        if (isOpen)
        {
            // Starts at zero scale so the tween grows the box from nothing; on the empty-queue
            // return the box also stays hidden this way.
            mObjBox.transform.localScale = Vector3.zero;

            if (mPopList.Count > 0)
            {
                PopInfo mInfo = mPopList.Peek();
                setPopFrameShow(mInfo);
            }
            else
            {
                MyLog.LogWarning("Error : mPopList count is 0");
                return;
            }
            tweenControl.AddTweener(mObjBox);
            // Drops the finish and event delegates left from an earlier run before Begin;
            // OnComplete is attached only after the new tween has started.
            tweenControl.SetFinishDelegate(null);
            tweenControl.RemoveEventDelegate();
            // Reaches full size at 0.2, dips to 0.9 at 0.4 and returns to 1 at 0.5, a small bounce
            // over the 0.5 duration passed to Begin.
            AnimationCurve cure = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f), new Keyframe(0.4f, 0.9f), new Keyframe(0.5f, 1f));
            tweenControl.Begin(mObjBox, Vector3.zero, Vector3.one, 0.5f, 0, AnimationCurveTool.CurveBaseType.ConstantCurve, UITweener.Method.EaseIn, UITweener.Style.Once, 0, cure);
            tweenControl.SetFinishDelegate(OnComplete);
            // Closes the loading-circle mediator through RealClose once the dialog starts opening.
            SingletonObject<LoadingCircleMediator>.GetInst().RealClose();
        }
    }
    /// <summary>
    /// Runs when the open tween finishes. It first detaches itself so it fires once per open. It
    /// then pauses a battle that is running, not over and not already paused, and, when the
    /// seven-day, pack or sign screens are open at the matching guide step, points the guide at
    /// this dialog's reward button.
    /// </summary>
    private void OnComplete()
    {
        tweenControl.SetFinishDelegate(null);
        tweenControl.RemoveEventDelegate();
        if (!SingletonObject<CGameConfig>.GetInst().Pause  && SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Battle && !SingletonObject<BattleScene>.GetInst().IsGameOver())
        {
            // Close later sets Pause to false whatever set it, so the battle resumes when the
            // dialog closes.
            SingletonObject<CGameConfig>.GetInst().Pause = true;
        }
        if (SingletonObject<SevendayMediator>.GetInst().IsOpen ||SingletonObject<PackMediator>.GetInst().IsOpen)
        {
            if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))
            {
                SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0,0,0),new Vector3(1.2f,1.2f,1.0f),new Vector3(0f,0f,0f));
                // Registers rewardOk with OkBtnOnClick as the guided target, so a guided click
                // follows the same path as a normal one.
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(rewardOk.ElementObj, OkBtnOnClick), this, false, false, 1);
                SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(87, -108, 0),1);
                SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(1, 1, 1));
            }
        }
        if (SingletonObject<SIGNMediator>.GetInst().IsOpen && SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.FuLi)
        {
            // The same guide hand-off for the sign-reward layout while the FuLi guide is current.
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(signRewardOk.ElementObj, OkBtnOnClick), this, false, false, 1);
        }

        //当有多个按钮存在引导，防止onclick重复
        if (msgCancel.IsActive())
        {
            // Each block turns events off and then back on for a visible button, leaving it
            // enabled; hidden buttons are left untouched.
            msgCancel.EnabledEvent(false);
            msgCancel.EnabledEvent();
        }
        if (msgCancel.IsActive())
        {
            msgCancel.EnabledEvent(false);
            msgCancel.EnabledEvent();
        }
        if (msgOk.IsActive())
        {
            msgOk.EnabledEvent(false);
            msgOk.EnabledEvent();
        }
        if (netCancel.IsActive())
        {
            netCancel.EnabledEvent(false);
            netCancel.EnabledEvent();
        }
        if (netOk.IsActive())
        {
            netOk.EnabledEvent(false);
            netOk.EnabledEvent();
        }
        if (shopCancel.IsActive())
        {
            shopCancel.EnabledEvent(false);
            shopCancel.EnabledEvent();
        }
        if (shopOk.IsActive())
        {
            shopOk.EnabledEvent(false);
            shopOk.EnabledEvent();
        }
        if (tipOk.IsActive())
        {
            tipOk.EnabledEvent(false);
            tipOk.EnabledEvent();
        }
        if (rewardOk.IsActive())
        {
            rewardOk.EnabledEvent(false);
            rewardOk.EnabledEvent();
        }
        if (signRewardOk.IsActive())
        {
            signRewardOk.EnabledEvent(false);
            signRewardOk.EnabledEvent();
        }
        if (buyOk.IsActive())
        {
            buyOk.EnabledEvent(false);
            buyOk.EnabledEvent();
        }

    }
    /// <summary>
    /// Closes the panel, clears the game pause and reopens at once if entries remain, which is how
    /// queued dialogs appear one after another. Handlers dequeue before calling Close, so the new
    /// Open sees the following entry.
    /// </summary>
    public override void Close(CButton source = null)
    {
        base.Close(source);
        SingletonObject<CGameConfig>.GetInst().Pause = false;
        if (mPopList.Count > 0)
        {
            Open();
        }
    }
    #region Button Event
    /// <summary>
    /// Dismisses the head dialog by dequeuing it and running mCallBack, then mBtnCallBack with
    /// clickOk. A buyVigor entry returns before Close, so the panel stays open with that entry
    /// already removed. Other types close and may then resume the seven-day, pack or sign guides.
    /// With an empty queue it only closes.
    /// </summary>
    private void OkBtnOnClick(CButton source)
    {
        if (mPopList.Count > 0)
        {
         
            // Dequeued before the callbacks run, so a callback that queues another dialog adds it
            // behind the rest, is not matched against the removed text, and is shown when Close
            // reopens.
            PopInfo info = mPopList.Dequeue();
            
            if (info.mCallBack != null)
            {
                info.mCallBack.Invoke();
            }
            if (info.mBtnCallBack != null)
            {
                info.mBtnCallBack(ClickType.clickOk);
            }
            if (info.mType == PopFrameType.buyVigor)
            {
                return;  
            }
        }
        // Closing comes before the guide checks, so the panel is closed, or reopened for the next
        // entry, before a guide targets another screen.
        Close();
        
        // After the dialog closes, a first-home guide in progress moves on to the target that the
        // seven-day screen supplies.
        if (SingletonObject<SevendayMediator>.GetInst().IsOpen )
        {
            
            
            if ( SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))
            {
                SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0, 1, 0), new Vector3(0.8f, 1.2f, 1.0f), new Vector3(0f, 0f, 0f));
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<SevendayMediator>.GetInst().GetKeyValue(), SingletonObject<SevendayMediator>.GetInst(), false, false, 1);
                SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(-124,-89,0),3);
                SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiRotate(new Vector3(0, 0, 90));
                SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(-1, 1, 1));
            }
        }
        if (SingletonObject<PackMediator>.GetInst().IsOpen &&SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))
        {
            SingletonObject<PackMediator>.GetInst().EnterPackGuide();
        }
        // Any OK while the sign screen is open sets the guide to Finish, after first handing off
        // to the sign screen's target if FuLi was current.
        if (SingletonObject<SIGNMediator>.GetInst().IsOpen)
        {
            if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.FuLi)
            {
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<SIGNMediator>.GetInst().GetKeyValue(), SingletonObject<SIGNMediator>.GetInst(), false, false, 3);
            }            
            SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType = eGuideType.Finish;
        }
    }
    /// <summary>
    /// Same dequeue and callback order as OkBtnOnClick, but it always closes and never touches the
    /// guides.
    /// </summary>
    private void BuyOkBtnOnClick(CButton source)
    {
        if (mPopList.Count > 0)
        {
            PopInfo info = mPopList.Dequeue();

            if (info.mCallBack != null)
            {
                info.mCallBack.Invoke();
            }
            if (info.mBtnCallBack != null)
            {
                info.mBtnCallBack(ClickType.clickOk);
            }
        }
        Close();
    }

    /// <summary>
    /// Dequeues and reports clickCancel; mCallBack is not run on cancel. Shared by the buyVigor and
    /// exchange cancel buttons.
    /// </summary>
    private void BuyCancelBtnOnClick(CButton source)
    {
        if (mPopList.Count > 0)
        {
            PopInfo info = mPopList.Dequeue();
            if (info.mBtnCallBack != null)
            {
                info.mBtnCallBack(ClickType.clickCancel);
            }
        }
        Close();
    }

    /// <summary>
    /// Cancel for the msg, net and shop layouts: reports clickCancel to mBtnCallBack and closes
    /// without running mCallBack.
    /// </summary>
    private void CancelBtnOnClick(CButton source)
    {
        if (mPopList.Count > 0)
        {
            PopInfo info = mPopList.Dequeue();
            if (info.mBtnCallBack != null)
            {
                info.mBtnCallBack(ClickType.clickCancel);
            }
        }
        Close();
    }

#endregion

#region 回调可见内容 
    /// <summary>
    /// Hides every layout under box, then enables and fills the one for info.mType. Text layouts
    /// size their label by measuring the string through NGUIText's static settings, which are set
    /// just before each measurement because they are shared. A type with no case, such as None from
    /// SetCallBack, leaves every layout hidden.
    /// </summary>
    private void setPopFrameShow(PopInfo info)
    {
        // Ids compared against 20001 plus the sign count in the signRewards case to decide whether
        // the cumulative reward strip is shown.
        int[] test = new int[] { 20002, 20003, 20005, 20007, 20010, 20017, 20026 };
        foreach (var keyValue in mMessageObj)
        {
            keyValue.Value.SetActive(false);
        }

        switch (info.mType)
        {
            case PopFrameType.singleOkButton:
                mMessageObj["msg"].SetActive(true);
                // Same msg layout as okCancelButton, with the cancel button hidden and OK moved.
                msgCancel.SetActive(false);

                msgOk.LocalPosition = new Vector3(20f, -2.2f);
                // When mText is null, the label keeps whatever text the previous dialog left.
                // finalSize is fontSize divided by pixelDensity and rounded (24 at density 1 gives
                // 24), and the label gets 5 extra units per axis: a printed size of 312×48 becomes
                // 317×53.
                if (info.mText != null)
                {
                    msgText.MyLabel.overflowMethod = UILabel.Overflow.ClampContent;
                    NGUIText.rectWidth = 400;
                    NGUIText.finalSize = Mathf.RoundToInt(msgText.MyLabel.fontSize / NGUIText.pixelDensity);
                    NGUIText.finalSpacingX = msgText.MyLabel.spacingX;
                    NGUIText.finalLineHeight = msgText.MyLabel.fontSize + msgText.MyLabel.spacingY;
                    Vector2 size = NGUIText.CalculatePrintedSize(info.mText);
                    msgText.MyLabel.width = (int)size.x + 5;
                    msgText.MyLabel.height = (int)size.y + 5;
                    msgText.Text = info.mText;
                }
                break;
            case PopFrameType.okCancelButton:
                mMessageObj["msg"].SetActive(true);
                msgCancel.SetActive(true);
                msgOk.SetActive(true);

                msgCancel.LocalPosition = new Vector3(-73f, -2.2f);
                msgOk.LocalPosition = new Vector3(113f, -2.2f);
                if (info.mText != null)
                {
                    msgText.MyLabel.overflowMethod = UILabel.Overflow.ClampContent;
                    NGUIText.rectWidth = 400;
                    NGUIText.finalSize = Mathf.RoundToInt(msgText.MyLabel.fontSize / NGUIText.pixelDensity);
                    NGUIText.finalSpacingX = msgText.MyLabel.spacingX;
                    NGUIText.finalLineHeight = msgText.MyLabel.fontSize + msgText.MyLabel.spacingY;
                    Vector2 size = NGUIText.CalculatePrintedSize(info.mText);
                    msgText.MyLabel.width = (int)size.x + 5;
                    msgText.MyLabel.height = (int)size.y + 5;
                    msgText.Text = info.mText;
                }
                break;
            // Reads the player's purchase count at display time, so the price matches the current
            // count.
            case PopFrameType.buyVigor:
                mMessageObj["buyVigor"].SetActive(true);
                buyOk.SetActive(true);
                buyCancel.SetActive(true);
                RefreshBuyVigor();
                break;
            case PopFrameType.shopingButton:
                // 这种按钮类型有点特殊，掌管着商城确认购买逻辑，所以分开来写
                mMessageObj["shop"].SetActive(true);
                shopCancel.SetActive(true);
                shopOk.SetActive(true);

                shopCancel.LocalPosition = new Vector3(-115f, -70f, 0f);
                shopOk.LocalPosition = new Vector3(115f, -70f, 0f);


                NGUIText.rectWidth = 400;
                NGUIText.finalSize = Mathf.RoundToInt(shopText.MyLabel.fontSize / NGUIText.pixelDensity);
                NGUIText.finalSpacingX = shopText.MyLabel.spacingX;
                NGUIText.finalLineHeight = shopText.MyLabel.fontSize + shopText.MyLabel.spacingY;


                // ResizeFreely stays for the %p path; the plain path switches to ClampContent
                // below.
                shopText.MyLabel.overflowMethod = UILabel.Overflow.ResizeFreely;


                if (info.mText != null)
                {
                    // Needs at least two %p markers so that str[2] exists: str[0] comes before the
                    // icon, str[1] is an item id and str[2] follows. "Buy %p123%p for 50?" becomes
                    // "Buy " plus seven spaces plus " for 50?" with item id 123, and the spaces
                    // leave room for the icon.
                    if (info.mText.Contains("%p"))      // 购买道具
                    {
                        string[] strs = new string[]
                        {
                            "%p"
                        };

                        string[] str = info.mText.Split(strs, System.StringSplitOptions.None);

                        // Writes back into the queued entry, so while this dialog stays at the
                        // head its stored text no longer has the markers.
                        info.mText = str[0] + "       " + str[2];
                        // size1 is the width of the text before the gap, and the icon is placed
                        // that far right of the label's left edge.
                        Vector2 size1 = NGUIText.CalculatePrintedSize(str[0]);
                        Vector2 size = NGUIText.CalculatePrintedSize(info.mText);

                        shopText.MyLabel.width = (int)size.x + 5;
                        shopText.MyLabel.height = (int)size.y + 5;
                        shopText.Text = info.mText;
                        // Shifts the label left by half its measured width.
                        shopText.LocalPosition = new Vector3(-size.x / 2, 0);

                        mIcon.SetActive(true);

                        uint itemId = 0;
                        // A non-numeric id leaves itemId at 0, and the icon sprite is loaded only
                        // if the loader returns an entry.
                        uint.TryParse(str[1], out itemId);

                        CItemLoader item = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(itemId);
                        if (null != item)
                        {
                            UITool.LoadSprite(mIcon, "atlas_icon_items_v2", item.GetIcon(), false, false);
                        }

                        // A label at x = -150 with a prefix 60 wide puts the icon at x = -90; y is
                        // half the text height less 10.
                        mIcon.LocalPosition = new Vector3(shopText.LocalPosition.x + size1.x, size.y / 2 - 10);
                    }
                    else                                // 都是消费货币数值
                    {
                        // Plain currency text: the icon is hidden and the label is measured and
                        // placed the same way.
                        mIcon.SetActive(false);

                        Vector2 size = NGUIText.CalculatePrintedSize(info.mText);
                        shopText.MyLabel.overflowMethod = UILabel.Overflow.ClampContent;
                        shopText.MyLabel.width = (int)size.x + 5;
                        shopText.MyLabel.height = (int)size.y + 5;
                        shopText.Text = info.mText;
                        shopText.LocalPosition = new Vector3(-size.x / 2, 0);
                    }

                }
                break;
            case PopFrameType.reconnectButton:
                mMessageObj["net"].SetActive(true);
                netCancel.SetActive(true);
                netOk.SetActive(true);

                // Net buttons sit at ±115 and the label is measured and shifted like the shop
                // text.
                netCancel.LocalPosition = new Vector3(-115f, -90);
                netOk.LocalPosition = new Vector3(115f, -90f);
                if (info.mText != null)
                {
                    netText.MyLabel.overflowMethod = UILabel.Overflow.ClampContent;
                    NGUIText.rectWidth = 400;
                    NGUIText.finalSize = Mathf.RoundToInt(netText.MyLabel.fontSize / NGUIText.pixelDensity);
                    NGUIText.finalSpacingX = netText.MyLabel.spacingX;
                    NGUIText.finalLineHeight = netText.MyLabel.fontSize + netText.MyLabel.spacingY;
                    Vector2 size = NGUIText.CalculatePrintedSize(info.mText);
                    netText.MyLabel.width = (int)size.x + 5;
                    netText.MyLabel.height = (int)size.y + 5;
                    netText.Text = info.mText;
                    netText.LocalPosition = new Vector3(-size.x / 2, 0);
                }
                break;
            case PopFrameType.tips:
                mMessageObj["tip"].SetActive(true);
                tipOk.SetActive(true);
                tipOk.LocalPosition = new Vector3(0f, -90);
                if (info.mText != null)
                {
                    tipText.MyLabel.overflowMethod = UILabel.Overflow.ClampContent;
                    tipTitle.MyLabel.overflowMethod = UILabel.Overflow.ClampContent;
                    // Exactly one $ yields a title and a body. Otherwise the text before the first
                    // $, or the whole text when there is no $, becomes the body in a fixed 400×150
                    // label with an empty title.
                    string[] tipStr = info.mText.Split('$');
                    if (tipStr.Length == 2)
                    {
                        NGUIText.rectWidth = 400;
                        NGUIText.finalSize = Mathf.RoundToInt(tipText.MyLabel.fontSize / NGUIText.pixelDensity);
                        NGUIText.finalSpacingX = tipText.MyLabel.spacingX;
                        NGUIText.finalLineHeight = tipText.MyLabel.fontSize + tipText.MyLabel.spacingY;
                        Vector2 size1 = NGUIText.CalculatePrintedSize(tipStr[1]);
                        tipTitle.Text = tipStr[0];
                        tipText.MyLabel.width = (int)size1.x + 5;
                        tipText.MyLabel.height = (int)size1.y + 5;
                        tipText.Text = tipStr[1];
                        // The body is shifted left by half its width and raised 32.
                        tipText.LocalPosition = new Vector3(-size1.x / 2, 32f, 0);
                    }
                    else
                    {
                        tipTitle.Text = string.Empty;
                        tipText.MyLabel.width = 400;
                        tipText.MyLabel.height = 150;
                        tipText.Text = tipStr[0];
                    }
                }
                break;
            // Cleared before the refill so items from a previous reward dialog do not remain; each
            // reward becomes one ChapterRewardComponent at index i with its count and id.
            case PopFrameType.rewards:
                libaoDynamic.ClearItem();
                mMessageObj["rewards"].SetActive(true);
                rewardOk.SetActive(true);

                if (info.mRewards != null)
                {

                    for (int i = 0; i < info.mRewards.Count; ++i)
                    {
                        CItemBaseLoader param = null;
                        // Integer division keeps the digits above the seventh: id 40000012 gives 4
                        // and uses the item loader, and 3 uses the parts loader.
                        uint type = (uint)(info.mRewards[i].id / 10000000);
                        switch (type)
                        {
                            case 3:
                                if (param == null)
                                {
                                    param = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(info.mRewards[i].id);
                                }
                                break;
                            case 4:
                                param = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(info.mRewards[i].id);
                                break;
                        }

                        new ChapterRewardComponent(libaoDynamic, i, info.mRewards[i].count, info.mRewards[i].id);
                    }
                }
                break;
            // Shows the sign rewards, then decides from the total sign count whether the
            // cumulative strip is also shown.
            case PopFrameType.signRewards:

                signDynamic.ClearItem();
                mMessageObj["signRewards"].SetActive(true);
                signRewardOk.SetActive(true);

                if (info.mRewards != null)
                {

                    for (int i = 0; i < info.mRewards.Count; ++i)
                    {
                        new ChapterRewardComponent(signDynamic, i, info.mRewards[i].count, info.mRewards[i].id);
                    }

                    // sevenID is 20001 plus the total sign count. With 4 signs it is 20005, which
                    // is in test, so the strip and buQianLabel are shown and filled from that
                    // CSevenLoader entry; otherwise both are hidden.
                    int signNum = SingletonObject<SIGNMediator>.GetInst().GetAllSignNum();
                    int sevenID = 20001 + signNum;
                    bool isSeven = false;
                    for (int m = 0; m < 7; ++m)
                    {
                        if (test[m] == sevenID)
                        {
                            isSeven = true;
                        }
                    }

                    if (isSeven)
                    {
                        // Each GerewardID entry is read as a pair, [0] the id and [1] the count.
                        // Every id in test needs a loader entry, since the result is used without
                        // a check.
                        CSevenLoader info1 = SingletonObject<CStaticDownload<CSevenLoader>>.GetInst().GetStaticInfo((uint)sevenID);
                        leijiDynamic.ElementObj.SetActive(true);
                        buQianLabel.ElementObj.SetActive(true);
                        leijiDynamic.ClearItem();
                        for (int i = 0; i < info1.GerewardID().Count; ++i)
                        {
                            new ChapterRewardComponent(leijiDynamic, i, info1.GerewardID()[i][1], info1.GerewardID()[i][0]);
                        }
                    }
                    else
                    {
                        buQianLabel.ElementObj.SetActive(false);
                        leijiDynamic.ElementObj.SetActive(false);
                    }
                }
                break;
            // Shows the exchange layout and reads only the first reward, so a non-null list needs
            // at least one entry.
            case PopFrameType.exchange:
                mMessageObj["exchange"].SetActive(true);
                if (info.mRewards != null)
                {
                    CItemBaseLoader param = null;
                    uint type = (uint)(info.mRewards[0].id / 10000000);
                    switch (type)
                    {
                        case 3:
                            if (param == null)
                            {
                                param = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(info.mRewards[0].id);
                            }
                            break;
                        case 4:
                            param = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(info.mRewards[0].id);
                            break;
                    }
                }
                break;
        }

    }

    /// <summary>
    /// The price is 10 plus 5 for each purchase already made today, capped at 50: 0 buys cost 10, 3
    /// cost 25, and 8 or more cost 50. The amount shown is a fixed 20, and the remaining count
    /// comes from the player info.
    /// </summary>
    public void RefreshBuyVigor()
    {
        int todayBuyCount = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiTodayBuyVigorCount;
        int needGold = 10 + (todayBuyCount) * 5;
        if (needGold > 50)
        {
            needGold = 50;
        }
        buyPrice.Text = needGold.ToString();
        buyNum.Text = "20";
        buyCount.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().GetLeftBuyVigor().ToString();
    }
    #endregion

#region Extend Method
    /// <summary>
    /// Queues a text dialog with a parameterless OK callback and opens the panel if it is closed.
    /// Empty text is ignored, and text equal to any queued entry's text is dropped, so a repeated
    /// message shows once while it is pending.
    /// </summary>
    public void SetPopFrameText(string text, PopFrameType frameType = PopFrameType.singleOkButton, PopFrameCallBack callBack = null)
    {
        if (String.IsNullOrEmpty(text))
        {
            return;
        }
        foreach (PopInfo item in mPopList)
        {
            if (text == item.mText)
            {
                return;
            }
        }
        PopInfo info = new PopInfo();
        info.mCallBack = callBack;
        info.mBtnCallBack = null;
        info.mText = text;
        info.mType = frameType;
        mPopList.Enqueue(info);

        if (!IsOpen)
        {
            Open();
        }
    }

    /// <summary>
    /// Like the overload above but stores a ButtonClickCallBack, which also learns of cancel; the
    /// different parameter order tells the two overloads apart.
    /// </summary>
    public void SetPopFrameText(PopFrameType frameType, string text , ButtonClickCallBack callBack)
    {
        if (String.IsNullOrEmpty(text))
        {
            return;
        }
        foreach (PopInfo item in mPopList)
        {
            if (text == item.mText)
            {
                return;
            }
        }
        PopInfo info = new PopInfo();
        info.mCallBack = null;
        info.mBtnCallBack = callBack;
        info.mText = text;
        info.mType = frameType;
        mPopList.Enqueue(info);

        if (!IsOpen)
        {
            Open();
        }
    }

    /// <summary>
    /// When the queue is not empty, this replaces the text and type of the head entry and keeps its
    /// callbacks, so a SetCallBack placeholder or the dialog on screen takes the text. A closed
    /// panel is opened; an open one is not redrawn.
    /// </summary>
    public void SetPopFrameTips(string text, PopFrameType frameType = PopFrameType.singleOkButton)
    {
        if (String.IsNullOrEmpty(text))
        {
            return;
        }
        foreach (PopInfo item in mPopList)
        {
            if (text == item.mText)
            {
                return;
            }
        }
        if (mPopList.Count > 0)
        {
            PopInfo i = mPopList.Peek();
            i.mText = text;
            i.mType = frameType;
        }
        else
        {
            PopInfo i = new PopInfo();
            i.mCallBack = null;
            i.mBtnCallBack = null;
            i.mText = text;
            i.mType = frameType;
            mPopList.Enqueue(i);
        }

        if (!IsOpen)
        {
            Open();
        }
    }

    /// <summary>
    /// Same head-reuse pattern with rewards instead of text. A reused head keeps its old mText, so
    /// that text still counts in the duplicate check.
    /// </summary>
    public void SetPopFrameSignReward(List<Protocol.ShowReward> rewards, PopFrameType frameType = PopFrameType.signRewards)
    {
        if (rewards == null || rewards.Count == 0)
        {
            return;
        }

        if (mPopList.Count > 0)
        {
            PopInfo i = mPopList.Peek();
            i.mRewards = rewards;
            i.mType = frameType;
        }
        else
        {
            PopInfo i = new PopInfo();
            i.mCallBack = null;
            i.mBtnCallBack = null;
            i.mRewards = rewards;
            i.mType = frameType;
            mPopList.Enqueue(i);
        }

        if (!IsOpen)
        {
            Open();
        }
    }

    /// <summary>
    /// Same as SetPopFrameSignReward except that the default type is rewards.
    /// </summary>
    public void SetPopFrameReward(List<Protocol.ShowReward> rewards, PopFrameType frameType = PopFrameType.rewards)
    {
        if (rewards == null || rewards.Count == 0)
        {
            return;
        }

        if (mPopList.Count > 0)
        {
            PopInfo i = mPopList.Peek();
            i.mRewards = rewards;
            i.mType = frameType;
        }
        else
        {
            PopInfo i = new PopInfo();
            i.mCallBack = null;
            i.mBtnCallBack = null;
            i.mRewards = rewards;
            i.mType = frameType;
            mPopList.Enqueue(i);
        }

        if (!IsOpen)
        {
            Open();
        }
    }

    /// <summary>
    /// Queues an entry of type None that carries only a callback and does not open the panel. When
    /// this entry is the head, a later SetPopFrameTips or SetPopFrameReward fills it, so the
    /// callback runs on that dialog's OK.
    /// </summary>
    public void SetCallBack(PopFrameCallBack callBack = null)
    {
        PopInfo i = new PopInfo();
        i.mCallBack = callBack;
        i.mBtnCallBack = null;
        i.mText = null;
        i.mType = PopFrameType.None;
        mPopList.Enqueue(i);
    }
#endregion
}
