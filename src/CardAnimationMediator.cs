/*
 * Plays the reward reveal for a card draw or a melt: Open scales the panel in, and its tween
 * callback branches on ChoukaMediator.randomChestType. A single draw flips one card and then
 * builds its ScrollCardItem. A ten draw lets Update create one card per step, each flying into a
 * two-row grid, with the next step unlocked only when both its scale and position tweens have
 * finished. Any objects in EpicGoldObjs are then flipped and pulsed one by one before
 * SetButtonStyle shows the buttons. Close undoes the shared tween delegates and lists and returns
 * control to ChoukaMediator or SmeltMediator.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Protocol;
using XLua;

[Hotfix(HotfixFlag.Stateless), LuaCallCSharp(GenFlag.No)]
public class CardAnimationMediator : BaseMediator
{
    public delegate void AnimationFinished();
    public delegate void SmletFinished();

    /// <summary>
    /// Resting scale of cards in the ten-card grid, 0.7 on each axis; epic cards grow from it to 1
    /// and shrink back to it.
    /// </summary>
    private Vector3 m_cardFixScale = new Vector3(0.7f, 0.7f, 0.7f);
    private Camera imageCamera;
    /// <summary>
    /// Reward id shown by a single draw; onPanelScaleFinished turns it into the only entry of
    /// tempidlist.
    /// </summary>
    public uint tempItemID;
    /// <summary>
    /// Count passed to SetItemInfo for every non-partner entry that InitComponent builds.
    /// </summary>
    public uint tempItemCount;
    /// <summary>
    /// Decides where Close hands control back to and which buttons SetButtonStyle leaves visible.
    /// </summary>
    public eCardOpenType CardOpenType;

    public AnimationFinished onAnimationFinished;
    /// <summary>
    /// Called from Close on every close when set, whatever CardOpenType is.
    /// </summary>
    public SmletFinished onSmeltFinished;

    /// <summary>
    /// Backing list for boxItemsList; the ten-draw path in Update reads the id and count of each
    /// entry from it, and SetButtonStyle reads the first entry for a single draw.
    /// </summary>
    private List<ShowReward> tempItemList = new List<ShowReward>();
    public List<uint> tempIDList = new List<uint>();
    /// <summary>
    /// Set by SetButtonStyle once a single draw is shown, and consumed by onExit whether or not it
    /// closes.
    /// </summary>
    private bool m_bAllowClose;

    public bool isAllowClick = false;
    private CDynamicComponent m_cdynamicCard;
    /// <summary>
    /// Seconds for the panel to scale from zero to full size in SetPanelScaleTo.
    /// </summary>
    private float scaleTime = 0.2f;
    /// <summary>
    /// Seconds an epic card stays at full size before ScaleAndPositionTo shrinks it again.
    /// </summary>
    private float waitTime = 0.5f;
    /// <summary>
    /// Seconds for each ten-draw card's scale and position tweens; delayTime is the start delay
    /// passed with it.
    /// </summary>
    private float moveTime = 0.15f;
    private float delayTime = 0.0f;

    /// <summary>
    /// Used as the progress curve of the flip tweens: it climbs from 0 to 1 three times, dropping
    /// back to 0 at 0.25 and 0.55, and holds 1 from 0.9 to the end.
    /// </summary>
    private AnimationCurve m_animationCurv = new AnimationCurve(new Keyframe[]
    {
        new Keyframe(0f, 0f),
        new Keyframe(0.25f, 1f),
        new Keyframe(0.25f, 0f),
        new Keyframe(0.55f, 1f),
        new Keyframe(0.55f, 0f),
        new Keyframe(0.9f, 1f)
    });

    private CButton m_btnGoOnTen;
    private CButton m_btnOk;
    private CButton m_btnOk1;
    private CButton m_btnOk2;
    private CButton m_btnGoOnOne;
    private CButton m_btnFullScreen;

    private CLabel m_labCostNum;
    private CLabel m_labCostNum2;
    private CSprite m_sprCostItemIcon;
    private CSprite m_sprCostItemIcon2;

    private GameObject m_cardObj;
    private GameObject m_rootObj;

    private UITweenControl<TweenScale> tweenScaleControl;
    private UITweenControl<TweenRotation> tweenRotationControl;
    private UITweenControl<TweenPosition> tweenPositionControl;

    /// <summary>
    /// Filled only by InitComponent on the single-draw path; Close nulls its slots.
    /// </summary>
    private ScrollCardItem[] cardItems;
    /// <summary>
    /// Set by onAgain so that the following Close does not show ChoukaMediator again; Close resets
    /// it.
    /// </summary>
    private bool m_isAgain = false;

    protected override void AddEvent()
    {
        base.AddEvent();

        m_cdynamicCard = panel.GetElementBase("(DynamicComponent)partnercardlist") as CDynamicComponent;
        m_btnGoOnTen = panel.GetElementBase("(Button)again") as CButton;
        // Every result button starts hidden and only SetButtonStyle reveals them; both continue
        // buttons share onAgain.
        m_btnGoOnTen.SetActive(false);
        m_btnGoOnTen.SetClickDelegate(onAgain);

        m_btnGoOnOne = panel.GetElementBase("(Button)againone") as CButton;
        m_btnGoOnOne.SetActive(false);
        m_btnGoOnOne.SetClickDelegate(onAgain);

        m_btnFullScreen = panel.GetElementBase("(Button)showbg") as CButton;
        // An alpha of 1 out of 255 leaves this full-screen sprite almost transparent.
        m_btnFullScreen.MySprite.color = new Color32(255, 255, 255, 1);
        m_btnFullScreen.SetFullScreenButton();

        m_btnOk = panel.GetElementBase("(Button)ok") as CButton;
        m_btnOk.SetActive(false);
        m_btnOk.SetClickDelegate(Close);

        m_btnOk1 = panel.GetElementBase("(Button)ok1") as CButton;
        m_btnOk1.SetActive(false);
        m_btnOk1.SetClickDelegate(Close);

        m_btnOk2 = panel.GetElementBase("(Button)ok2") as CButton;
        m_btnOk2.SetActive(false);
        m_btnOk2.SetClickDelegate(Close);

        m_labCostNum = panel.GetElementBase("(Label)costnum") as CLabel;
        m_labCostNum2 = panel.GetElementBase("(Label)costnum2") as CLabel;

        m_sprCostItemIcon = panel.GetElementBase("(Sprite)costicon") as CSprite;
        m_sprCostItemIcon2 = panel.GetElementBase("(Sprite)costicon2") as CSprite;

        m_cardObj = panel.ElementObj.transform.FindChild("center/card").gameObject;
        m_cardObj.SetActive(false);

        m_rootObj = panel.ElementObj.transform.FindChild("center/root").gameObject;
        // With StartAt, NGUI numbers this panel's draw calls from startingRenderQueue, 4000 here.
        panel.GetUIPanel.renderQueue = UIPanel.RenderQueue.StartAt;
        panel.GetUIPanel.startingRenderQueue = 4000;
    }

    private void onShowPartner(CButton source = null)
    {

    }

    private void onExit(CButton source = null)
    {
        // The flag is cleared even when the chest type is not One, so each allowed call is used up
        // once.
        if (!m_bAllowClose)
            return;
        eRandomChestType randomChestType = SingletonObject<ChoukaMediator>.GetInst().randomChestType;
        if (randomChestType == eRandomChestType.One)
        {
            Close(source);
        }
        m_bAllowClose = false;
    }

    private void onAgain(CButton source = null)
    {
        // The next chest is opened before Close runs, and m_isAgain makes Close skip
        // ChoukaMediator.Show for this one close.
        SingletonObject<ChoukaMediator>.GetInst().OpenChest();
        m_isAgain = true;
        Close(source);
    }

    public override void Open()
    {
        base.Open();
        panel.CreateParticle(10002303u);
        // Starts the whole reveal chain: the scale tween's finish delegate is
        // onPanelScaleFinished.
        SetPanelScaleTo();
        m_btnFullScreen.SetActive(false);
        m_btnFullScreen.SetActive(true);

        BoxCollider panelCollider = panel.ElementObj.GetComponent<BoxCollider>();
        if (panelCollider != null)
        {
            panelCollider.enabled = false;
        }
    }

    public override void Close(CButton source = null)
    {
        panel.ReleaceParticle(eObjectDestroyType.Memory);
        // A draw returns to ChoukaMediator unless onAgain already opened another chest; an equip
        // melt reopens the SmeltMediator that onPanelScaleFinished closed.
        switch (CardOpenType)
        {
            case eCardOpenType.DrawCard:
                if (!m_isAgain)
                {
                    SingletonObject<ChoukaMediator>.GetInst().Show();
                }
                else
                    m_isAgain = false;
                break;
            case eCardOpenType.EquipMelting:
                SingletonObject<SmeltMediator>.GetInst().Open();
                break;

        }
        isAllowClick = false;
        m_btnGoOnTen.SetActive(false);
        m_btnOk.SetActive(false);
        m_btnOk2.SetActive(false);
        m_btnOk1.SetActive(false);
        m_btnGoOnOne.SetActive(false);
        // Puts the grid back at the origin after the ten-draw path shifted it.
        if (CdynamicCardComponent != null)
            CdynamicCardComponent.ElementObj.transform.localPosition = Vector3.zero;

        if (onSmeltFinished != null)
        {
            onSmeltFinished();
        }

        // The three tween controls are shared with the next Open, so their event delegates are
        // removed here.
        if (tweenScaleControl != null)
        {
            tweenScaleControl.RemoveEventDelegate();
        }
        if (tweenPositionControl != null)
        {
            tweenPositionControl.RemoveEventDelegate();
        }
        if (tweenRotationControl != null)
        {
            tweenRotationControl.RemoveEventDelegate();
        }
        // The epic lists are cleared so the next reveal starts with an empty EpicGoldObjs and
        // OnCheckHasEpicGold counts only the new objects.
        if (EpicGoldObjs != null)
        {
            for (int i = 0, count = EpicGoldObjs.Count; i < count; i++)
            {
                EpicGoldObjs[i] = null;
            }
        }
        if (EpicGoldObjs != null)
        {
            EpicGoldObjs.Clear();
        }
        if (EpicGoldObjTypes != null)
        {
            EpicGoldObjTypes.Clear();
        }
        if (EpicGoldObjTypesisSuipian != null)
        {
            EpicGoldObjTypesisSuipian.Clear();
        }
        if (cardItems != null)
        {
            for (int i = 0, count = cardItems.Length; i < count; i++)
            {
                if (cardItems[i] != null)
                {
                    cardItems[i] = null;
                }
            }
        }
        // Removes the grid's items, then drops its reposition callback and every callback on the
        // shared UnityCallBackManager, including a ScaleAndPositionTo that RotationEnd may have
        // queued.
        ReleaseCardComponent();
        CdynamicCardComponent.CDynamicUIGrid.onReposition = null;
        SingletonObject<UnityCallBackManager>.GetInst().ClearCallBack();
        base.Close(source);

        //新手引导需求20150618
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
        {
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(-3.61f, -1.12f, 0), new Vector3(0.59F, 1.3f, 1f), new Vector3(0f, 0f, 0f));
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<ChoukaMediator>.GetInst().GetKeyValue(), SingletonObject<ChoukaMediator>.GetInst(), false, false, 3);
        }
    }

    private void SetPanelScaleTo()
    {
        tweenScaleControl = panel.GetTweenScale();
        // Scale is set to zero before Begin so that the panel does not show at full size for a
        // frame; the old delegate is removed so only onPanelScaleFinished fires.
        MyTrans.localScale = Vector3.zero;
        tweenScaleControl.RemoveEventDelegate();
        tweenScaleControl.Begin(MyTrans.gameObject, Vector3.zero, Vector3.one, scaleTime, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
        tweenScaleControl.SetFinishDelegate(onPanelScaleFinished, true);
    }

    private void onPanelScaleFinished()
    {

        // A draw keeps its screen open, but an equip melt closes SmeltMediator while the result
        // plays.
        switch (CardOpenType)
        {
            case eCardOpenType.DrawCard:
                break;
            case eCardOpenType.EquipMelting:
                SingletonObject<SmeltMediator>.GetInst().Close();
                break;

        }

        var tempMediator = SingletonObject<ChoukaMediator>.GetInst();
        // A fresh list per reveal, so a single draw always has exactly one id in it.
        tempidlist = new List<uint>();
        if (tempMediator.randomChestType == eRandomChestType.One)
        {
            tempidlist.Add(tempItemID);
            SetCardRotationTo();
        }
        else if (tempMediator.randomChestType == eRandomChestType.Ten)
        {
            // The cards' slot offsets run from 0 to 800 in x in steps of 200, so this -400 shift
            // centres the five columns.
            m_cdynamicCard.ElementObj.transform.localPosition = new Vector3(-400, 115, 0);
            tweenPositionControl = panel.GetTweenPosition();
            creatListCount = tempItemList.Count;

            // tweenScaleControl is reused for every card in Update, so its finish delegate is
            // cleared here to keep onPanelScaleFinished from firing again.
            tweenScaleControl.RemoveEventDelegate();
            tweenScaleControl.SetFinishDelegate(null, true);

            // Lets the next Update create card index creatIndex; creatListCount is taken from
            // boxItemsList's size at this moment.
            isAllowCreate = true;
            m_cardObj.SetActive(false);

        }
    }

    private List<uint> tempidlist;

    private void SetCardRotationTo()
    {
        tweenRotationControl = panel.GetTweenRotation();
        m_cardObj.SetActive(true);
        m_cardObj.transform.eulerAngles = Vector3.zero;
        // The card turns from 360 to 180 degrees over 0.5 s, and m_animationCurv makes it spin
        // three times before it stops; InitComponent runs when it ends.
        tweenRotationControl.Begin(m_cardObj, Quaternion.Euler(new Vector3(0, 360, 0)), Quaternion.Euler(new Vector3(0, 180, 0)), 0.5f, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, m_animationCurv);

        tweenRotationControl.SetFinishDelegate(InitComponent, true);

    }

    private void InitComponent()
    {
        // The short panel shake marks the moment the flipped card gives way to the real item.
        iTween.ShakePosition(panel.ElementObj, iTween.Hash("amount", new Vector3(0.2f, 0.1f, 0), "time", 0.2f, "looptype", iTween.LoopType.none, "space", Space.Self));
        m_cardObj.SetActive(false);

        int count = tempidlist.Count;

        // One ScrollCardItem per id; on this path that is always one, the tempItemID added in
        // onPanelScaleFinished.
        cardItems = new ScrollCardItem[count];

        for (int i = 0; i < count; i++)
        {
            cardItems[i] = new ScrollCardItem(this, count);
            // A partner's card as the ten draw builds it; otherwise every entry gets the same tempItemCount.
            if (Common.GetRewardTypeFromID(tempidlist[i]) == 2)
                cardItems[i].InitDataByID(tempidlist[i]);
            else
                cardItems[i].SetItemInfo(tempidlist[i], tempItemCount);
            cardItems[i].panel.ElementObj.transform.localPosition = Vector3.zero;
        }

        // The grid is laid out now and then put back at the origin, since the single draw never
        // moved it.
        CdynamicCardComponent.RepositionNow(true);

        m_cdynamicCard.ElementObj.transform.localPosition = Vector3.zero;

        // Shows the buttons at once, because a single draw has no epic sequence.
        SetButtonStyle(true);
        //新手引导需求20150618
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
        {
            // The guide targets m_btnOk1, which SetButtonStyle has just activated for a single
            // draw.
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_btnOk1.ElementObj, Close), this, false, false, 1);
        }

    }

    private void SetButtonStyle(bool flag)
    {
        // Callers pass true once the reveal has finished; false would swap every visibility below.
        isAllowClick = flag;

        ChoukaMediator tempMediator = SingletonObject<ChoukaMediator>.GetInst();

        if (tempMediator.randomChestType == eRandomChestType.One)
        {
            // The single draw shows its cost on costnum2: 5000 with the gold icon for Normal, or
            // 50 with the diamond icon for Advance.
            if (tempMediator.type == JiuYanType.Normal)
            {
                m_labCostNum2.Text = 5000.ToString();
                m_sprCostItemIcon2.SetSprite("game_icon_gold", false);
            }
            else if (tempMediator.type == JiuYanType.Advance)
            {
                m_labCostNum2.Text = 50.ToString();
                m_sprCostItemIcon2.SetSprite("game_icon_diamonds", false);
            }
            // With flag true a single draw leaves only the continue-one button and m_btnOk1
            // visible.
            m_btnGoOnTen.SetActive(!flag);
            m_btnOk.SetActive(!flag);
            m_btnOk2.SetActive(!flag);
            m_btnGoOnOne.SetActive(flag);
            if (tempItemList[0] != null)
            {
                if (Common.GetRewardTypeFromID(tempItemList[0].id) == 2)
                {
                    m_btnOk1.SetActive(true);
                }
                else
                {
                    m_btnOk1.SetActive(false);
                }
            }
            m_btnOk1.SetActive(true);
            m_bAllowClose = true;
        }
        else if (tempMediator.randomChestType == eRandomChestType.Ten)
        {
            // The ten draw shows its cost on costnum: 50000 with the gold icon, or 480 with the
            // diamond icon.
            if (tempMediator.type == JiuYanType.Normal)
            {
                m_labCostNum.Text = 50000.ToString();
                m_sprCostItemIcon.SetSprite("game_icon_gold", false);
            }
            else if (tempMediator.type == JiuYanType.Advance)
            {
                m_labCostNum.Text = 480.ToString();
                m_sprCostItemIcon.SetSprite("game_icon_diamonds", false);
            }
            // With flag true a ten draw shows the continue-ten button and ok, and hides ok2 and
            // the continue-one button.
            m_btnGoOnTen.SetActive(flag);
            m_btnOk.SetActive(flag);
            m_btnOk2.SetActive(!flag);
            m_btnGoOnOne.SetActive(!flag);
        }

        // Melt results override the chest layout above: only ok2 is shown, plus ok1 for a partner
        // melt.
        if (CardOpenType == eCardOpenType.EquipMelting || CardOpenType == eCardOpenType.PartnerMelting)
        {
            m_btnGoOnTen.SetActive(!flag);
            m_btnOk.SetActive(!flag);
            m_btnOk2.SetActive(flag);
            m_btnGoOnOne.SetActive(!flag);

            if (CardOpenType == eCardOpenType.PartnerMelting)
            {
                m_btnOk1.SetActive(true);
            }
            else
            {
                m_btnOk1.SetActive(false);
            }
        }
    }

    /// <summary>
    /// creatIndex walks boxItemsList from 0 to creatListCount - 1; CheckNext resets it to 0 after
    /// the last card.
    /// </summary>
    private int creatIndex;
    private int creatListCount;
    private bool isAllowCreate;
    /// <summary>
    /// The objects to flip after the grid is built; index i of EpicGoldObjTypes and
    /// EpicGoldObjTypesisSuipian describes EpicGoldObjs[i]. This class only reads and clears them.
    /// </summary>
    public List<GameObject> EpicGoldObjs = new List<GameObject>();
    public List<ushort> EpicGoldObjTypes = new List<ushort>();
    public List<bool> EpicGoldObjTypesisSuipian = new List<bool>();
    private bool isShowEpicGoldObj;
    /// <summary>
    /// epicGoldIndex walks EpicGoldObjs from 0 to epicGoldCount - 1 and is reset to 0 after the
    /// last one.
    /// </summary>
    private int epicGoldIndex;
    private int epicGoldCount;
    private Vector3 tempPos;

    public override void Update()
    {
        base.Update();

        if (isAllowCreate)
        {
            // The flag is consumed at once, so at most one card starts per frame, and the next
            // only after CheckNext sets it again. With creatListCount 0 nothing starts.
            isAllowCreate = false;
            if (creatIndex < creatListCount)
            {
                // Reward type 2 is built with InitDataByID, 1 with SetEquipBox, and the rest with
                // SetItemInfo and the entry's count; the branches differ otherwise only in where
                // the card starts flying from.
                ushort type = Common.GetRewardTypeFromID(boxItemsList[creatIndex].id);
                switch (type)
                {
                    //武将
                    case 2:
                        cardItem = new ScrollCardItem(this, creatListCount);
                        cardItem.panel.LocalScale = Vector3.zero;
                        cardItem.InitDataByID(boxItemsList[creatIndex].id);
                        cardItem.RefreshComponent();
                        tweenScaleControl.RemoveEventDelegate();
                        tweenPositionControl.RemoveEventDelegate();

                        tweenScaleControl.Begin(cardItem.panel.ElementObj, Vector3.zero, m_cardFixScale, moveTime, delayTime, AnimationCurveTool.CurveBaseType.VariableCurve);
                        // Indices 0-4 fill the top row at y 0 and 5-9 the row at y -210, 200
                        // apart; index 7, for example, goes to ((7-5)*200, -210) = (400, -210).
                        if (creatIndex >= 5)
                            tweenPositionControl.Begin(cardItem.panel.ElementObj, new Vector3(0, 0, 0), new Vector3((creatIndex - 5) * 200, -210, 0f), moveTime, delayTime, AnimationCurveTool.CurveBaseType.VariableCurve);
                        else
                            tweenPositionControl.Begin(cardItem.panel.ElementObj, new Vector3(0, 0, 0), new Vector3(creatIndex * 200, 0f, 0f), moveTime, delayTime, AnimationCurveTool.CurveBaseType.VariableCurve);
                        // Both flags are reset before the delegates are attached, so CheckNext
                        // waits for both tweens of this card.
                        TweenPositionEnd = false;
                        TweenScaleEnd = false;
                        tweenPositionControl.SetFinishDelegate(ToPositionEnd);
                        tweenScaleControl.SetFinishDelegate(ToScaleEnd);
                        break;
                    //套装
                    case 1:
                        cardItem = new ScrollCardItem(this, creatListCount);
                        cardItem.panel.LocalScale = Vector3.zero;
                        cardItem.SetEquipBox(boxItemsList[creatIndex].id);
                        tweenScaleControl.RemoveEventDelegate();
                        tweenPositionControl.RemoveEventDelegate();

                        tweenScaleControl.Begin(cardItem.panel.ElementObj, Vector3.zero, m_cardFixScale, moveTime, delayTime, AnimationCurveTool.CurveBaseType.VariableCurve);
                        // Type 1 cards fly in from (400, 200); the default branch starts at (400,
                        // -180), and types 2 and 0 start from the origin.
                        if (creatIndex >= 5)
                            tweenPositionControl.Begin(cardItem.panel.ElementObj, new Vector3(400, 200, 0), new Vector3((creatIndex - 5) * 200, -210, 0f), moveTime, delayTime, AnimationCurveTool.CurveBaseType.VariableCurve);
                        else
                            tweenPositionControl.Begin(cardItem.panel.ElementObj, new Vector3(400, 200, 0), new Vector3(creatIndex * 200, 0f, 0f), moveTime, delayTime, AnimationCurveTool.CurveBaseType.VariableCurve);
                        TweenPositionEnd = false;
                        TweenScaleEnd = false;
                        tweenPositionControl.SetFinishDelegate(ToPositionEnd);
                        tweenScaleControl.SetFinishDelegate(ToScaleEnd);
                        break;

                    //碎片
                    case 0:
                        cardItem = new ScrollCardItem(this, creatListCount);
                        cardItem.panel.LocalScale = Vector3.zero;
                        cardItem.SetItemInfo(boxItemsList[creatIndex].id, boxItemsList[creatIndex].count);
                        tweenScaleControl.RemoveEventDelegate();
                        tweenPositionControl.RemoveEventDelegate();

                        tweenScaleControl.Begin(cardItem.panel.ElementObj, Vector3.zero, m_cardFixScale, moveTime, delayTime, AnimationCurveTool.CurveBaseType.VariableCurve);
                        if (creatIndex >= 5)
                            tweenPositionControl.Begin(cardItem.panel.ElementObj, new Vector3(0, 0, 0), new Vector3((creatIndex - 5) * 200, -210, 0f), moveTime, delayTime, AnimationCurveTool.CurveBaseType.VariableCurve);
                        else
                            tweenPositionControl.Begin(cardItem.panel.ElementObj, new Vector3(0, 0, 0), new Vector3(creatIndex * 200, 0f, 0f), moveTime, delayTime, AnimationCurveTool.CurveBaseType.VariableCurve);
                        TweenPositionEnd = false;
                        TweenScaleEnd = false;
                        tweenPositionControl.SetFinishDelegate(ToPositionEnd);
                        tweenScaleControl.SetFinishDelegate(ToScaleEnd);
                        break;
                    //物品
                    default:
                        cardItem = new ScrollCardItem(this, creatListCount);
                        cardItem.panel.LocalScale = Vector3.zero;
                        cardItem.SetItemInfo(boxItemsList[creatIndex].id, boxItemsList[creatIndex].count);
                        tweenScaleControl.RemoveEventDelegate();
                        tweenPositionControl.RemoveEventDelegate();

                        tweenScaleControl.Begin(cardItem.panel.ElementObj, Vector3.zero, m_cardFixScale, moveTime, delayTime, AnimationCurveTool.CurveBaseType.VariableCurve);
                        if (creatIndex >= 5)
                            tweenPositionControl.Begin(cardItem.panel.ElementObj, new Vector3(400, -180, 0), new Vector3((creatIndex - 5) * 200, -210, 0f), moveTime, delayTime, AnimationCurveTool.CurveBaseType.VariableCurve);
                        else
                            tweenPositionControl.Begin(cardItem.panel.ElementObj, new Vector3(400, -180, 0), new Vector3(creatIndex * 200, 0f, 0f), moveTime, delayTime, AnimationCurveTool.CurveBaseType.VariableCurve);
                        TweenPositionEnd = false;
                        TweenScaleEnd = false;
                        tweenPositionControl.SetFinishDelegate(ToPositionEnd);
                        tweenScaleControl.SetFinishDelegate(ToScaleEnd);
                        break;
                }
            }
        }

        if (isShowEpicGoldObj)
        {
            isShowEpicGoldObj = false;
            if (epicGoldIndex < epicGoldCount)
            {
                // tweenRotationControl is fetched only by SetCardRotationTo on the single-draw
                // path, so a ten draw gets it here on first use.
                if (tweenRotationControl == null)
                {
                    tweenRotationControl = panel.GetTweenRotation();
                }
                tweenRotationControl.RemoveEventDelegate();
                tweenRotationControl.SetFinishDelegate(null, true);
                // The same triple flip used for the single card, now on the current epic object;
                // RotationEnd runs when it ends.
                tweenRotationControl.Begin(EpicGoldObjs[epicGoldIndex], Quaternion.Euler(new Vector3(0, 360, 0)), Quaternion.Euler(new Vector3(0, 180, 0)), 0.5f, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, m_animationCurv);
                tweenRotationControl.SetFinishDelegate(RotationEnd);
            }
        }
    }

    private void RotationEnd()
    {
        tweenRotationControl.SetFinishDelegate(null, true);
        tweenRotationControl.RemoveEventDelegate();
        // The child revealed follows the type: 1 shows equip, 2 shows partner, and 0 shows
        // itemsuipian when the matching flag is true and item otherwise; any other type shows
        // item.
        switch (EpicGoldObjTypes[epicGoldIndex])
        {
            case 1:
                EpicGoldObjs[epicGoldIndex].transform.FindChild("equip").gameObject.SetActive(true);
                break;
            case 2:
                EpicGoldObjs[epicGoldIndex].transform.FindChild("partner").gameObject.SetActive(true);
                break;
            case 0:
                if (EpicGoldObjTypesisSuipian[epicGoldIndex])
                {
                    EpicGoldObjs[epicGoldIndex].transform.FindChild("itemsuipian").gameObject.SetActive(true);
                }
                else
                {
                    EpicGoldObjs[epicGoldIndex].transform.FindChild("item").gameObject.SetActive(true);
                }
                break;
            default:
                EpicGoldObjs[epicGoldIndex].transform.FindChild("item").gameObject.SetActive(true);
                break;
        }

        // The card back is hidden and the object squared up, and the depth is raised by 30 so it
        // draws above its neighbours while it is enlarged.
        EpicGoldObjs[epicGoldIndex].transform.FindChild("card").gameObject.SetActive(false);
        EpicGoldObjs[epicGoldIndex].transform.localEulerAngles = Vector3.zero;
        SetDepth(EpicGoldObjs[epicGoldIndex], 30);

        tweenPositionControl.RemoveEventDelegate();
        tweenPositionControl.SetFinishDelegate(null, true);
        tweenScaleControl.RemoveEventDelegate();
        tweenScaleControl.SetFinishDelegate(null, true);

        tempPos = EpicGoldObjs[epicGoldIndex].transform.localPosition;
        // The card grows from 0.7 to full size over 0.3 s, and waitTime (0.5 s) later
        // ScaleAndPositionTo shrinks it back.
        tweenScaleControl.Begin(EpicGoldObjs[epicGoldIndex], m_cardFixScale, Vector3.one, 0.3f, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear);

        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(waitTime, ScaleAndPositionTo, null);
    }

    /// <summary>
    /// The params array only matches the UnityCallBackManager callback shape; it is not read.
    /// </summary>
    private void ScaleAndPositionTo(params object[] args)
    {
        tweenPositionControl.RemoveEventDelegate();
        tweenPositionControl.SetFinishDelegate(null, true);
        tweenScaleControl.RemoveEventDelegate();
        tweenScaleControl.SetFinishDelegate(null, true);
        // A quick 0.1 s shrink back to the grid scale, then BackToRootPosition.
        tweenScaleControl.Begin(EpicGoldObjs[epicGoldIndex], Vector3.one, m_cardFixScale, 0.1f, 0F, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear);
        tweenScaleControl.SetFinishDelegate(BackToRootPosition);
    }

    private void BackToRootPosition()
    {
        iTween.ShakePosition(panel.ElementObj, iTween.Hash("amount", new Vector3(0.2f, 0.1f, 0), "time", 0.2f, "looptype", iTween.LoopType.none, "space", Space.Self));
        tweenPositionControl.RemoveEventDelegate();
        tweenPositionControl.SetFinishDelegate(null, true);
        tweenScaleControl.RemoveEventDelegate();
        tweenScaleControl.SetFinishDelegate(null, true);

        // Takes back the +30 from RotationEnd, so the object ends at its original depth.
        SetDepth(EpicGoldObjs[epicGoldIndex], -30);
        // After the last object the buttons appear; otherwise the flag makes the next Update flip
        // the next one.
        if (epicGoldIndex == epicGoldCount - 1)
        {
            CardAnimationFinish();
            epicGoldIndex = 0;
        }
        else
        {
            epicGoldIndex++;
            isShowEpicGoldObj = true;
        }
    }

    private void SetDepth(GameObject obj, int depth)
    {
        NGUITools.AdjustDepth(obj, depth);
    }

    private void CardAnimationFinish()
    {
        SetButtonStyle(true);
        isAllowClick = true;
    }

    /// <summary>
    /// The card being tweened right now; CheckNext refreshes it and lets go of it.
    /// </summary>
    private ScrollCardItem cardItem;
    private bool TweenPositionEnd = false;
    private bool TweenScaleEnd = false;

    private void ToPositionEnd()
    {
        tweenPositionControl.SetFinishDelegate(null, true);
        tweenPositionControl.RemoveEventDelegate();
        TweenPositionEnd = true;
        CheckNext();
    }

    private void ToScaleEnd()
    {
        tweenScaleControl.SetFinishDelegate(null, true);
        tweenScaleControl.RemoveEventDelegate();
        TweenScaleEnd = true;
        CheckNext();
    }

    private void CheckNext()
    {
        // Runs only when both tweens of the current card have ended, whichever finishes second.
        if (TweenPositionEnd && TweenScaleEnd)
        {
            // With ten cards, indices 0 to 8 each unlock the next one, and index 9 moves on to the
            // epic check.
            if (creatIndex == creatListCount - 1)
            {
                OnCheckHasEpicGold();
                creatIndex = 0;
            }
            else
            {
                creatIndex++;
                isAllowCreate = true;
            }
            if (cardItem != null)
            {
                cardItem.RefreshComponent();
                cardItem = null;
            }
        }
    }

    private void OnCheckHasEpicGold()
    {
        if (EpicGoldObjs != null)
        {
            // The count is fixed here, so objects added to EpicGoldObjs after this point are not
            // flipped in this pass.
            epicGoldCount = EpicGoldObjs.Count;
            if (epicGoldCount > 0)
            {
                isShowEpicGoldObj = true;
            }
            else
            {
                CardAnimationFinish();
            }
        }
    }

    #region Api
    public CDynamicComponent CdynamicCardComponent
    {
        get { return m_cdynamicCard; }
    }

    private void ReleaseCardComponent()
    {
        if (CdynamicCardComponent != null)
        {
            CdynamicCardComponent.ClearItem();
        }
    }

    public List<ShowReward> boxItemsList
    {
        get { return tempItemList; }
        // Keeps the caller's list itself rather than a copy; Close does not clear it.
        set
        {
            tempItemList = value;
        }
    }

    #endregion

}
