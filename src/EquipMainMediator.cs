/*
 * Runs the equipment screen: six part cards on a centering scroll view, a strengthen panel for the
 * first two parts, and a change panel listing pack items for the rest. As the scroll moves,
 * EquipOnCenter picks the card nearest the centre. When that card changes, AfterOncenter switches
 * panels, arrows and covers, and setEquipData or showTypeParts fills them. Picking a listed item
 * stores its pack index and fills the new-versus-equipped popups. The equip and strengthen buttons
 * send requests, and EquipComplete and SetIntensifyEquip reload the cards from ItemManager; Update
 * steps a tween drawn as six digit sprites.
 */
using XLua;
using Protocol;
using System;
using UnityEngine;
using System.Collections.Generic;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class EquipMainMediator : CommonAssetsMediator
{

    /// <summary>
    /// Role equipment from ItemManager; each entry's uiIndex selects the card in mPanelList it is
    /// loaded into, so uiIndex must fall in 0..5.
    /// </summary>
    List<PackItemInfo> m_piiPackInfoList = new List<PackItemInfo>();
    /// <summary>
    /// The six part cards. onClickLeft and onClickRight index this list by part type, which holds
    /// because Open places cards with x growing with their part index, so the x sort in
    /// EquipOnCenter keeps part order.
    /// </summary>
    List<EquipCardComponent> mPanelList = new List<EquipCardComponent>();
    /// <summary>
    /// Icons built by showTypeParts for the centred part; guide step 24 in onCenterOnFinished
    /// targets the first one.
    /// </summary>
    List<EquipIconComponent> m_equipCompnentList = new List<EquipIconComponent>();
    /// <summary>
    /// Game objects of the six cards, named from partname and put on layer 20 so only EquipCamera
    /// draws them.
    /// </summary>
    GameObject[] m_goGameobject ;//自己的实体数组
    /// <summary>
    /// Used by SetIntensifyEquip to release and recreate the avatar after a strengthen.
    /// </summary>
    PlayerInfoCommonMediator m_picmMainMediator;
    private CLabel DQwugong;
    private CLabel DQbaoji;
    private CLabel Nextwugong;
    private CLabel Nextbaoji;
    private CLabel Attr1name;
    private CLabel Attr2name;
    private CSprite PlayerIcon;
    private CLabel Needlevel;
    private CLabel Needcoin;
    private CSprite Needstone1Icon;
    private CLabel Needstone1;
    private CSprite Needstone2Icon;
    private CLabel Needstone2;
    private CLabel Nextlbl;
    public CButton QHbtn;
    private CLabel qh_dengji;
    public CButton Leftbtn;
    public CButton Rightbtn;
    private TweenPosition[] m_tpOpenTweenp;
    //比武换装
    private CSprite NewIcon;
    private CLabel Newname;
    private CLabel Newlevel;
    private CLabel Newdesc;
    private CLabel Newattname1;
    private CLabel Newattname2;
    private CLabel Newatt1;
    private CLabel Newatt2;
    private CSprite EquippedIcon;
    private CSprite EquippedQualty;
    private CLabel Equippedname;
    private CLabel Equippedlevel;
    private CLabel Equippeddesc;
    private CLabel Equippedattname1;
    private CLabel Equippedattname2;
    private CLabel Equippedatt1;
    private CLabel Equippedatt2;
    private CButton NewequipBtn;
    private UIPanel mUIPanel;
    private CDynamicComponent mEquipComponent;
    private CDynamicComponent mEquipIcon;
    public EquipScrollView mScrollView;
    private UICenterOnChild mCenterScrollView;
    public EquipCardComponent m_curPanel;
    private Transform tf;
    /// <summary>
    /// Working values for EquipOnCenter: the centre distance of the card being checked and the
    /// previous one.
    /// </summary>
    private float mPositionX;
    private float lastTf = float.MaxValue;
    /// <summary>
    /// Centre slot used when placing cards in Open; it is never assigned here, so it stays 0 and
    /// card i lands at (150i, 85i, 800i).
    /// </summary>
    private int initIndex;
    /// <summary>
    /// Name of the last centred card; AfterOncenter runs only when the centred card's name differs.
    /// It starts empty, so the first centring always runs it.
    /// </summary>
    private string tempstr = string.Empty;
    private Camera EquipCamera;
    public GameObject EquippedObj;
    public GameObject NewEquipObj;
    public GameObject QHpanelObj;
    public GameObject Changepanel;
    public GameObject UpNeedObj;
    /// <summary>
    /// Pack slot index of the item last picked in the change list; onClickZhuangbei sends it with
    /// the install request.
    /// </summary>
    public ushort curPartsIndex;
    /// <summary>
    /// Equip table id of the weapon or clothes, read from home avatar info in setEquipData; other
    /// part types leave the previous value.
    /// </summary>
    uint curEquipId;
    /// <summary>
    /// Names given to the card objects in part order, so index 0 is the weapon card and 1 the armor
    /// card.
    /// </summary>
    string[] partname = { "weapon", "armor", "helm", "shoe", "ring", "necklace" };  //装備部件
    /// <summary>
    /// Six digit sprites, left to right, filled by SetFightValue.
    /// </summary>
    CSprite[] fightingIcon;
    /// <summary>
    /// Counts the displayed fight value from the stored one to the new one; RefreshAllEquip sets it
    /// up and TweenNumber steps it each frame.
    /// </summary>
    private CShowPveSucess.TweenResult m_fightValueTween = new CShowPveSucess.TweenResult();
    /// <summary>
    /// Fight value shown before the last refresh; it becomes the start of the next tween, then is
    /// overwritten with the new value.
    /// </summary>
    private uint m_curFightValue = 0;

    protected override void AddEvent()
    {
        base.AddEvent();
        // One slot per part card, filled in Open.
        m_goGameobject=new GameObject[6];
        mPanelList = new List<EquipCardComponent>();
        m_picmMainMediator = SingletonObject<PlayerInfoCommonMediator>.GetInst();
        GameObject mContainer = panel.FindChild("right/null/Panel");
        Nextlbl = panel.GetElementBase("(Label)Next") as CLabel;  				//下一级的属性加值
        //----------属性--------------------
        DQwugong = panel.GetElementBase("(Label)WG") as CLabel;
        DQbaoji = panel.GetElementBase("(Label)BJZ") as CLabel;
        Nextwugong = panel.GetElementBase("(Label)NextWG") as CLabel;
        Nextbaoji = panel.GetElementBase("(Label)NextBJZ") as CLabel;
        //------------强化部分-------------------
        Needlevel = panel.GetElementBase("(Label)needlevel") as CLabel;
        Needstone1Icon = panel.GetElementBase("(Sprite)stone1") as CSprite;
        Needstone2Icon = panel.GetElementBase("(Sprite)stone2") as CSprite;
        PlayerIcon = panel.GetElementBase("(Sprite)needicon") as CSprite;
        Needcoin = panel.GetElementBase("(Label)costgold") as CLabel;
        Needstone1 = panel.GetElementBase("(Label)coststone1") as CLabel;
        Needstone2 = panel.GetElementBase("(Label)coststone2") as CLabel;
        //属性名称
        Attr1name = panel.GetElementBase("(Label)Wugong") as CLabel;
        Attr2name = panel.GetElementBase("(Label)Baoji") as CLabel;
        // The next-level caption is static text, set once here.
        Nextlbl.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999075);
        QHbtn = panel.GetElementBase("(Button)QH") as CButton;
        QHbtn.SetClickDelegate(onClickQianghua);
        Leftbtn = panel.GetElementBase("(Button)left") as CButton;
        Leftbtn.SetClickDelegate(onClickLeft);
        Rightbtn = panel.GetElementBase("(Button)right") as CButton;
        Rightbtn.SetClickDelegate(onClickRight);
        mEquipIcon = panel.GetElementBase("(DynamicComponent)Equipitem") as CDynamicComponent;
        // The strengthen panel is the QH button's grandparent, and the cost block (UpNeedObj) is
        // its parent, so HideNextAtt can hide only the costs.
        QHpanelObj = QHbtn.ElementObj.transform.parent.parent.gameObject;
        UpNeedObj = QHbtn.ElementObj.transform.parent.gameObject;
        EquippedObj = panel.FindChild("right/ChangePanel/Equipped");
        NewEquipObj = panel.FindChild("right/ChangePanel/NewEquip");
        // The change panel is the grandparent of the equip icon list; it and both popups start
        // hidden until AfterOncenter picks a panel.
        Changepanel = mEquipIcon.ElementObj.transform.parent.parent.gameObject;
        EquippedObj.SetActive(false);
        NewEquipObj.SetActive(false);
        Changepanel.SetActive(false);
        NewIcon = panel.GetElementBase("(Sprite)Icon1") as CSprite;
        Newname = panel.GetElementBase("(Label)Ename") as CLabel;
        Newname.SetColor(Color.white);
        Newlevel = panel.GetElementBase("(Label)Level") as CLabel;
        Newdesc = panel.GetElementBase("(Label)des1") as CLabel;
        Newattname1 = panel.GetElementBase("(Label)Attr1") as CLabel;
        Newattname2 = panel.GetElementBase("(Label)Attr2") as CLabel;
        Newatt1 = panel.GetElementBase("(Label)num1") as CLabel;
        Newatt2 = panel.GetElementBase("(Label)num2") as CLabel;
        EquippedIcon = panel.GetElementBase("(Sprite)Icon2") as CSprite;
        EquippedQualty = panel.GetElementBase("(Sprite)Color2") as CSprite;
        Equippedname = panel.GetElementBase("(Label)Ename2") as CLabel;
        Equippedname.SetColor(Color.white);
        Equippedlevel = panel.GetElementBase("(Label)Level2") as CLabel;
        Equippeddesc = panel.GetElementBase("(Label)des2") as CLabel;
        Equippedattname1 = panel.GetElementBase("(Label)EquippedAttr1") as CLabel;
        Equippedattname2 = panel.GetElementBase("(Label)EquippedAttr2") as CLabel;
        Equippedatt1 = panel.GetElementBase("(Label)Equippednum1") as CLabel;
        Equippedatt2 = panel.GetElementBase("(Label)Equippednum2") as CLabel;
        Equippedatt1.SetColor(Color.white);
        Equippedatt2.SetColor(Color.white);

        NewequipBtn = panel.GetElementBase("(Button)ZBbtn") as CButton;
        NewequipBtn.SetClickDelegate(onClickZhuangbei);

        // The container, cards and card list share layer 20, and the camera mask below selects
        // only that layer, so this camera draws just the card carousel.
        mContainer.layer = 20;

        EquipCamera = panel.FindChild("right/null/Camera").GetComponent<Camera>();
        EquipCamera.cullingMask = 1 << 20;

        mEquipComponent = panel.GetElementBase("(DynamicComponent)equiplist") as CDynamicComponent;
        mEquipComponent.ElementObj.layer = 20;

        if (null != mContainer)
        {
            mUIPanel = mContainer.GetComponent<UIPanel>();
            if (null != mUIPanel)
            {
                // One step above the screen so the cards draw over it; clipping is off so cards
                // pushed outside the panel bounds still render.
                mUIPanel.depth = panel.Depth + 1;
                mUIPanel.clipping = UIDrawCall.Clipping.None;
            }

            // Reuses an existing scroll component or adds one. Its move callback is EquipOnCenter,
            // which runs as the cards move.
            mScrollView = mContainer.GetComponent<EquipScrollView>();
            if (null == mScrollView)
            {
                mScrollView = mContainer.AddComponent<EquipScrollView>();
            }

            mScrollView.DynamicComponent = mEquipComponent.ElementObj.transform;
            mScrollView.mMovePanelCallBack = EquipOnCenter;
        }

        if (mEquipComponent != null)
        {
            // Adds a centering component if absent. onFinished fires once a card has been centred,
            // which drives the guide in onCenterOnFinished.
            mCenterScrollView = mEquipComponent.ElementObj.GetComponent<UICenterOnChild>();
            if (null == mCenterScrollView)
            {
                mCenterScrollView = mEquipComponent.ElementObj.AddComponent<UICenterOnChild>();
            }
            mCenterScrollView.onFinished = onCenterOnFinished;
            mCenterScrollView.enabled = true;
        }
        // Sprites named fighting1 to fighting6 hold the six fight value digits.
        fightingIcon = new CSprite[6];
        for (int i = 0; i < fightingIcon.Length; i++)
        {
            fightingIcon[i] = panel.GetElementBase("(Sprite)fighting" + (i + 1)) as CSprite;
        }
    }
    /// <summary>
    /// 强化按钮对
    /// </summary>
    /// <returns></returns>
    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue2()
    {
        // Gives the battle guide the strengthen button and its handler, so the guide can highlight
        // it and forward the click.
        return new KeyValuePair<GameObject, ClickDelegate>(QHbtn.ElementObj, onClickQianghua);
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    public override void Open()
    {
        base.Open();

        // The list is cleared just above, so the Count check below is always true and the cards
        // are rebuilt on every open.
        mEquipComponent.ClearItem();
        mPanelList.Clear();

        if (isOpen)
        {
            Common.SetPlayerIcon(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob, PlayerIcon);
            base.SetValue();
            // Shows the current fight value, then stores it so the next RefreshAllEquip tween
            // starts from it.
            SetFightValue(SingletonObject<CPlayer>.GetInst().GetPlayerGS());
            m_curFightValue = (uint)SingletonObject<CPlayer>.GetInst().GetPlayerGS();
            mScrollView.CenterOnFirst(Vector3.zero);
            // Per-step offsets; each card moves further right, up and back by its distance from
            // initIndex.
            float gsx = 150f;
            float gsy = 85f;
            float gsz = 800f;

            if (mPanelList.Count == 0)
            {
                for (int i = 0; i < 6; i++)
                {

                    EquipCardComponent ec = new EquipCardComponent(this, mEquipComponent, (byte)i);  
                    m_goGameobject[i] = ec.GetGameObject();
                    //实体赋层
                    m_goGameobject[i].layer = 20;
                    m_goGameobject[i].name = partname[i].ToString();//装备名称
                    //实体绑定
                    ec.SetPosition(new Vector3(gsx * Mathf.Abs(initIndex - i), gsy * Mathf.Abs(initIndex - i), gsz * Mathf.Abs(initIndex - i)));

                    mPanelList.Add(ec);

                }
                // Loads each equipped item into the card matching its uiIndex.
                RefreshAllEquip();
            }


            // The screen always opens on the weapon card: strengthen data for part 0, no cover on
            // it, and no left arrow.
            m_curPanel = mPanelList[0];
            mScrollView.CenterOnFirst(Vector3.zero);
            mScrollView.Init(mPanelList);

            setEquipData(0);
 
            m_curPanel.SetCover(false);     
            Leftbtn.SetActive(false);
            CenterOn(mPanelList[0].GetTransform());

        }
    }
    /// <summary>
    /// 换装按钮对
    /// </summary>
    /// <returns></returns>
    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        // Gives the battle guide the centred card's button paired with onClickRight, so a guided
        // click moves to the next card.
        return new KeyValuePair<GameObject, ClickDelegate>(m_curPanel.GetButton().ElementObj, onClickRight);
    }
    /// <summary>
    /// 更新装备数据
    /// </summary>
    public void RefreshAllEquip()
    {
        // A role equipment entry whose uiIndex lies outside 0..5 makes mPanelList[index] below
        // throw.
        m_piiPackInfoList = ItemManager.GetInst().GetRoleEquipList();
        Debug.Log(m_curFightValue);
        Debug.Log((uint)SingletonObject<CPlayer>.GetInst().GetPlayerGS());
        // Sets up the tween with the current fight value and the previously stored one, then
        // stores the current value as the start for next time.
        m_fightValueTween.Init(1, (uint)SingletonObject<CPlayer>.GetInst().GetPlayerGS(), m_curFightValue);
        m_curFightValue = (uint)SingletonObject<CPlayer>.GetInst().GetPlayerGS();

        for (int i = 0; i < m_piiPackInfoList.Count; i++)
        {
            int index = m_piiPackInfoList[i].uiIndex;
            mPanelList[index].InitEquip(m_piiPackInfoList[i]);

        }


    }

    /// <summary>
    /// Refreshes after an equip change: reloads the cards, rebuilds the item list for the centred
    /// part, hides both popups, and during the first home guide points the guide at the card button
    /// to scroll right. At step 27 it also shows an icon and marks the guide finished.
    /// </summary>
    public void EquipComplete()
    {
        RefreshAllEquip();
        showTypeParts(m_curPanel.GetEquipType());
        EquippedObj.SetActive(false);
        NewEquipObj.SetActive(false);
        Debug.Log("battlestep" + SingletonObject<BattleGuideManager>.GetInst().CurStep);
        if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))
        {
            SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Scroll;
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0, -0, 0), new Vector3(2f, 3.5f, 1f), new Vector3(0, 0, 90));
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<EquipMainMediator>.GetInst().GetKeyValue(), SingletonObject<EquipMainMediator>.GetInst(), false, false, 1);
            SingletonObject<BattleGuideMediator>.GetInst().SetTipText(CGUITextLoader.GetText(UITextConst.UI_TEXT_9999015), new Vector3(-111, -160, 0));
            if (SingletonObject<BattleGuideManager>.GetInst().CurStep == 27)
            {
                SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(UITextConst.UI_TEXT_9999349), new Vector3(-835, -327, 0), Vector3.zero, true, true);
                SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType = eGuideType.Finish;
            }

            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(90, -100, 0), 4);
        }
    }
    private void GuideEndEquip(CButton button)
    {

        SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<PlayerInfoCommonMediator>.GetInst().GetKeyValue(), SingletonObject<EquipMainMediator>.GetInst(), false, false, 1);
        SingletonObject<BattleGuideMediator>.GetInst().Close();
    }
    /// <summary>
    /// 显示所选装备的详细信息
    /// </summary>
    /// <param name="curID"></param>
    public void showEquipDetails(uint curID,ushort curIndex)
    {

        //newEquip
        CPartsLoader NewEquipload = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(curID);
        // Without static data for the picked item, the popups are left unchanged.
        if (NewEquipload == null)
        {
            return;
        }
        UITool.LoadSprite(NewIcon, NewEquipload.GetAtlasPath(), NewEquipload.GetIcon());
        Newname.Text = NewEquipload.GetItemColorName();
        Newlevel.Text = "Lv." + NewEquipload.GetUseLevel();
        Newdesc.Text = NewEquipload.GetDescribe().ToString();
        ShowAttName(NewEquipload, Newattname1, Newattname2);
        // Finds the pack item whose slot index matches. Its first base attribute fills Newatt1,
        // and its first random attribute fills Newatt2 only when present and nonzero; otherwise
        // Newatt2 reads "0" and its name is hidden.
        List<PackItemInfo> pip = ItemManager.GetInst().GetEquipItemList(false);
        if (pip != null)
        {
            for (int i = 0; i < pip.Count; i++)
            {
                if (pip[i].uiIndex == curIndex)
                {
                    PackItemInfo pii = pip[i];
                    Newatt1.Text = pii.uiBaseAtt[0].v3.ToString();
                    if ((pii.uiRandAtt.Count > 0)&&(pii.uiRandAtt[0].v3!=0))
                    {
                        Newatt2.Text = pii.uiRandAtt[0].v3.ToString();
                        Newattname2.SetActive(true);
                    }
                    else
                    {
                        Newatt2.Text = "0";
                        Newattname2.SetActive(false);
                    }
                    break;//用break可以提升效率， 不必每次都去判断i是否大于list.count
                }
            }
        }

        //oldequip
        NewEquipObj.SetActive(true);
        // The equipped popup appears only when the centred card has an item; the new values are
        // then coloured against it.
        if (m_curPanel.GetEquipID() != 0)
        {
            CPartsLoader prefeb = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(m_curPanel.GetEquipID());
            UITool.LoadSprite(EquippedIcon, prefeb.GetAtlasPath(), prefeb.GetIcon());
            Equippedname.Text = prefeb.GetItemColorName();
            SetQuality(prefeb.GetQuality(), EquippedQualty);
            Equippedlevel.Text = "Lv." + prefeb.GetUseLevel();
            Equippeddesc.Text = prefeb.GetDescribe();
            ShowAttName(prefeb, Equippedattname1, Equippedattname2);
      
            PackItemInfo pivalue = m_curPanel.PIteImnfo;
            Equippedatt1.Text = pivalue.uiBaseAtt[0].v3.ToString();
            // Green when the new value is higher, red when lower, white when equal; for example
            // new 120 against equipped 100 gives green.
            if (int.Parse(Newatt1.Text) > pivalue.uiBaseAtt[0].v3)
            {
                Newatt1.SetColor(Color.green);
            }
            else if (int.Parse(Newatt1.Text) < pivalue.uiBaseAtt[0].v3)
            {
                Newatt1.SetColor(Color.red);
            }
            else
            {
                Newatt1.SetColor(Color.white);
            }
            //有第二属性
            if ((pivalue.uiRandAtt.Count > 0) && (pivalue.uiRandAtt[0].v3 != 0))
            {
                Equippedatt2.Text = pivalue.uiRandAtt[0].v3.ToString();
                // Newatt2 holds 0 when the new piece has no second attribute.
                if (int.Parse(Newatt2.Text) > pivalue.uiRandAtt[0].v3)
                {
                    Newatt2.SetColor(Color.green);
                }
                else if (int.Parse(Newatt2.Text) < pivalue.uiRandAtt[0].v3)
                {
                    Newatt2.SetColor(Color.red);
                }
                else
                {
                    Newatt2.SetColor(Color.white);
                }
                Equippedattname2.SetActive(true);
            }
            else
            {
                Equippedattname2.SetActive(false);
            }
            // Places the equipped popup at x = -470, keeping its current y and z.
            EquippedObj.transform.localPosition = new Vector3(-470, EquippedObj.transform.localPosition.y, EquippedObj.transform.localPosition.z);
            EquippedObj.SetActive(true);
        }
        else
        {
            // With nothing equipped in this part, any new item counts as better, so both values
            // are green.
            Newatt1.SetColor(Color.green);
            Newatt2.SetColor(Color.green);
            EquippedObj.SetActive(false);
        }
        // The equip button shows only when the player level reaches the item's level.
        ushort playerlevel = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel;
        if (playerlevel < NewEquipload.GetLevel())
        {
            NewequipBtn.SetActive(false);
        }
        else
        {
            NewequipBtn.SetActive(true);
        }
        // During the first home guide, the guide is pointed at the equip button.
        if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))
        {
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(NewequipBtn.ElementObj, onClickZhuangbei), SingletonObject<EquipMainMediator>.GetInst(), false, false, 1);

        }
    }
    /// <summary>
    /// 属性名称
    /// </summary>
    /// <param name="myloader"></param>
    /// <param name="label1"></param>
    /// <param name="label2"></param>
    private void ShowAttName(CPartsLoader myloader, CLabel label1, CLabel label2)
    {
        // Chooses the attribute captions by equip type 2 to 5. For types 4 and 5, job limits 1-2
        // and 3-4 pick different captions; other types or job limits leave the labels with their
        // previous text.
        switch (myloader.GetEquipType())
        {
            case 2:
                {
                    label1.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999078);
                    label2.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999079);
                }
                break;
            case 3:
                {
                    label1.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999080);
                    label2.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999081);
                }
                break;
            case 4:
                {
                    label1.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999082);
                    if (myloader.GetJobLimit() == 1 || myloader.GetJobLimit() == 2)
                    {
                        label2.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999083);
                    }
                    else if (myloader.GetJobLimit() == 3 || myloader.GetJobLimit() == 4)
                    {
                        label2.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999084);
                    }
                }
                break;
            case 5:
                {
                    if (myloader.GetJobLimit() == 1 || myloader.GetJobLimit() == 2)
                    {
                        label1.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999085);
                        label2.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999083);
                    }
                    else if (myloader.GetJobLimit() == 3 || myloader.GetJobLimit() == 4)
                    {
                        label1.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999082);
                        label2.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999084);
                    }

                }

                break;
            default:
                {
                    break;
                }
        }
    }
    private void SetQuality(int quality, CSprite sprite)
    {
        // The quality sprite name comes from Common.GetQualityBaoShi.
        sprite.SetSprite(Common.GetQualityBaoShi(quality));
    }
    /// <summary>
    /// 设置战力值
    /// </summary>
    private void SetFightValue(float fGS)
    {

        // Six sprites fit at most six digits, so the value is capped at 999999.
        if (fGS > 999999)
        {
            fGS = 999999;
        }
        // "f0" rounds to a whole number with no separators, so each character is a single digit.
        string Gs = fGS.ToString("f0"); //将战力值转化为字符串
        int i;
        // Digits are right-aligned: for 12345, k = 1, sprite 0 is hidden and sprites 1 to 5 get
        // number_power_1 to number_power_5.
        int k = 6 - Gs.Length;//文本的长度是固定6位，用Gs的长度和6位做差，可以得出图片的坐标。
        if (k < 0)
        {
            k = 0;
        }
        for (i = 0; i < k; i++)
        {
            fightingIcon[i].SetActive(false);//设置左侧（空白处）无Icon
        }
        for (int j = 0, l = Gs.Length; j < l; j++)
        {
            fightingIcon[k].SetSprite("number_power_" + Gs[j]);//图片赋值
            if (!fightingIcon[k].IsActive())  //没有激活 则激活
            {
                fightingIcon[k].SetActive(true);
            }
            k++;
        }
    }
    /// <summary>
    /// 控件切换结束后操作
    /// </summary>
    private void onCenterOnFinished()
    {
        // Sets the spring strength used for later centring moves.
        mCenterScrollView.springStrength = 8f;

        Debug.Log("step" + SingletonObject<BattleGuideManager>.GetInst().CurStep);
        // At guide steps 20 or 22 the guide targets the strengthen button. The step is read again
        // after entering the guide, and the icon is shown only if it is then 21.
        if ((SingletonObject<BattleGuideManager>.GetInst().CurStep == 20) || (SingletonObject<BattleGuideManager>.GetInst().CurStep == 22))
        {

            if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))
            {
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(QHbtn.ElementObj, onClickQianghua), SingletonObject<EquipMainMediator>.GetInst(), false, false, 2);
                if (SingletonObject<BattleGuideManager>.GetInst().CurStep == 21)
                {

                    SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(UITextConst.UI_TEXT_9999346), new Vector3(-859, 128, 0), Vector3.zero, true, true);
                }
            }
        }
        // At step 24, with items listed, the guide targets the first item icon.
        if ((SingletonObject<BattleGuideManager>.GetInst().CurStep == 24) && (m_equipCompnentList.Count > 0))
        {
            if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))
            {
                SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0, 1.36f, 0), new Vector3(0.75f, 1.85f, 1f), new Vector3(0, 0, 0));
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(m_equipCompnentList[0].GetKeyValue(), SingletonObject<EquipMainMediator>.GetInst(), false, false, 1);
                SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(65, 70, 0), 1);
            }
        }

    }

    /// <summary>
    /// 控件居中显示到
    /// </summary>
    public void CenterOn(Transform target)
    {
        // Without the centering component, nothing moves.
        if (mCenterScrollView == null)
        {
            return;
        }

        mCenterScrollView.CenterOn(target);
    }
 
    private void EquipOnCenter()
    {
        if (mPanelList == null || mPanelList.Count == 0)
        {
            return;
        }

        // Reset so the first card is always taken as a candidate.
        lastTf = float.MaxValue;
        // Sorting by local x makes the distances below fall and then rise along the list.
        mPanelList.Sort((EquipCardComponent a, EquipCardComponent b) => { return a.GetTransform().localPosition.x.CompareTo(b.GetTransform().localPosition.x); });//依x坐标排序,a,b为传入的参数
        for (int i = 0, imax = mPanelList.Count; i < imax; i++)
        {
           //在centeroncenter的时候的x和scroll的x叠减,再求绝对值，得出最接近中点的装备
            tf = mPanelList[i].GetTransform();
            // Distance from the centre is the card's x plus the scroll's x. For example, with the
            // scroll at -300 and cards at 0, 150, 300 and 450, the distances are 300, 150, 0 and
            // 150, so the card at 300 is chosen. On a tie the later card wins, because the test is
            // >=.
            mPositionX = Mathf.Abs(tf.localPosition.x + mScrollView.transform.localPosition.x);
            if (lastTf >= mPositionX)
            {
                lastTf = mPositionX;
                m_curPanel = mPanelList[i];
            }
            else
            {
                lastTf = mPositionX;
            }

        }

        if (m_curPanel == null)
        {
            return;
        }

        string panelName = m_curPanel.GetGameObject().name;
        // Panel refresh happens only when a different card is centred, not on every scroll move.
        if (panelName != tempstr)
        {
            AfterOncenter();
        }


        tempstr = m_curPanel.GetGameObject().name;
    }



    public void AfterOncenter()
    {
        // The part type 0..5 drives the arrows, covers and panel choice.
        int index = (int)m_curPanel.GetEquipType();

        uint id = m_curPanel.GetEquipID();
        Leftbtn.SetActive(true);
        Rightbtn.SetActive(true);
        // The arrows are hidden at the ends, so onClickLeft and onClickRight never index past 0 or
        // 5.
        if (index == 0 )
        {
            Leftbtn.SetActive(false);
        }
        else if (index == 5)
        {
            Rightbtn.SetActive(false);
        }
        // Every card is covered except the centred one.
        foreach (EquipCardComponent item in mPanelList)
        {
            item.SetCover(true);
        }
        m_curPanel.SetCover(false);

        switch (index)
        {
            case 0:
                {
                    setEquipData(0);
                }
                break;
            case 1:
                {
                    setEquipData(1);
                }
                break;
        }
        // Parts above 1 show the change panel with their pack items and hide the strengthen panel
        // and popups. Parts 0 and 1 show the strengthen panel, with the cost block only when a
        // next level exists.
        if (index > 1)
        {
            Changepanel.SetActive(true);
            QHpanelObj.SetActive(false);
            EquippedObj.SetActive(false);
            NewEquipObj.SetActive(false);
            showTypeParts(index);
        }
        else
        {
            HideNextAtt(id);
            if (!QHpanelObj.activeSelf)
            {
                QHpanelObj.SetActive(true);
                Changepanel.SetActive(false);
            }
        }

    }
    /// <summary>
    /// 强化成功
    /// </summary>
    public void SetIntensifyEquip(ushort index)
    {
        // Runs after a strengthen succeeds: reloads the cards and the strengthen numbers, shows a
        // green tip, updates the inherited values at once, and rebuilds the avatar.
        RefreshAllEquip();
        AfterOncenter();
        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9923001u), Color.green);
        SetValueImmediate();
        m_picmMainMediator.ReleaseAvatar();
        m_picmMainMediator.CreateAvatar();
    }


    //装备位置切换时的属性加值
    public void setEquipData(ushort equiptype)
    {

        CPlayer player = SingletonObject<CPlayer>.GetInst();
        if (player == null) return;

        stHomeAvatarInfo HA = player.GetHomeAvatarInfo();
        // Only types 0 (weapon) and 1 (clothes) read an id; other values keep the previous
        // curEquipId.
        if (equiptype == 0)
        {
            curEquipId = HA.uiWeaponID;     //获得武器等级
        }
        else if (equiptype == 1)
        {
            curEquipId = HA.uiClothesID;    //获得衣服等级
        }


        //显示添加后的攻击和暴击值
        CEquipLoader ceload = CStaticDownload<CEquipLoader>.GetInst().GetStaticInfo(curEquipId);

        if (null == ceload)
        {
            MyLog.LogError("装备信息为空");
            return;
        }
        uint att;
        // Row 0, column 1 of GettextID1 holds the attribute type that picks the captions. Column 2
        // of rows 0 and 1 holds the two values shown below; types not listed leave the captions
        // unchanged.
        att = ceload.GettextID1()[0][1];
        switch(att)
        {
            case 3:
                
                Attr1name.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999089);//物攻
                Attr2name.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999086);
                break;
            case 4:
                Attr1name.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999087);
                Attr2name.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999088);//魔攻
                break;
            case 19:
                Attr1name.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999090);//物暴
                Attr2name.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999086);
                break;
            case 20:
                Attr1name.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999087);
                Attr2name.Text = CGUITextLoader.GetText(UITextConst.UI_TEXT_9999087);//魔暴
                break;
        }
        DQwugong.Text = ceload.GettextID1()[0][2].ToString();
        DQbaoji.Text = ceload.GettextID1()[1][2].ToString();
        CEquipLoader ceload1;
        // Next-level data is shown only when a next id exists; otherwise the cost block and next
        // caption are hidden.
        ceload1 = CStaticDownload<CEquipLoader>.GetInst().GetStaticInfo(ceload.GetNextEquipID());
        if (ceload.GetNextEquipID() != 0)
        {
            Nextwugong.Text = ceload1.GettextID1()[0][2].ToString();
            Nextbaoji.Text = ceload1.GettextID1()[1][2].ToString();
            Needlevel.Text = "Lv." + ceload.limitLevel;
            if (SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel < ceload.limitLevel)
            {
                // Costs the player cannot meet are wrapped in red colour markup.
                Needlevel.Text = "[ff0000]" + Needlevel.Text + "[-]";
            }
            // GetIntensifyUse row 0, column 1 is the coin cost. Rows 1 and 2, when present, are
            // [item id, count] for the two stones.
            Needcoin.Text = ceload.GetIntensifyUse()[0][1].ToString();
            stPlayerInfo pinfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
            if (pinfo.uiGoldCoin < ceload.GetIntensifyUse()[0][1])
            {
                Needcoin.Text = "[ff0000]" + Needcoin.Text + "[-]";
            }
            // Both stone icons are hidden first, so a stone row absent from the table stays
            // hidden.
            Needstone1Icon.SetActive(false);
            Needstone2Icon.SetActive(false);
            if (ceload.GetIntensifyUse().Count > 1)
            {
                CItemLoader item1 = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(ceload.GetIntensifyUse()[1][0]);
                Needstone1Icon.SetSprite(item1.GetIcon());
                Needstone1.Text = ceload.GetIntensifyUse()[1][1].ToString();
                if (ItemManager.GetInst().GetItemNum(ceload.GetIntensifyUse()[1][0]) < ceload.GetIntensifyUse()[1][1])
                {
                    Needstone1.Text = "[ff0000]" + Needstone1.Text + "[-]";
                }
                // The owned count is appended in brackets; for example, needing 5 with 3 owned
                // shows "[ff0000]5[-](3)".
                Needstone1.Text = Needstone1.Text + "(" + ItemManager.GetInst().GetItemNum(ceload.GetIntensifyUse()[1][0]) + ")";
                Needstone1Icon.SetActive(true);
            }

            if (ceload.GetIntensifyUse().Count > 2)
            {
                CItemLoader item2 = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(ceload.GetIntensifyUse()[2][0]);
                Needstone2Icon.SetSprite(item2.GetIcon());
                Needstone2.Text = ceload.GetIntensifyUse()[2][1].ToString();
                if (ItemManager.GetInst().GetItemNum(ceload.GetIntensifyUse()[2][0]) < ceload.GetIntensifyUse()[2][1])
                {
                    Needstone2.Text = "[ff0000]" + Needstone2.Text + "[-]";
                }
                Needstone2.Text = Needstone2.Text + "(" + ItemManager.GetInst().GetItemNum(ceload.GetIntensifyUse()[2][0]) + ")";
                Needstone2Icon.SetActive(true);
            }

        }
        else
        {
            UpNeedObj.SetActive(false);
            Nextlbl.SetActive(false);
        }

    }

    /// <summary>
    /// 显示强化需求
    /// </summary>
    /// <param name="id"></param>
    private void HideNextAtt(uint id)
    {
        // Shows the cost block and next caption only while the item has a next level.
        CEquipLoader ce = CStaticDownload<CEquipLoader>.GetInst().GetStaticInfo(id);
        if (ce.GetNextEquipID() != 0)
        {
            UpNeedObj.SetActive(true);
            Nextlbl.SetActive(true);
        }
        else
        {
            UpNeedObj.SetActive(false);
            Nextlbl.SetActive(false);
        }
    }
    /// <summary>
    /// 显示该部位的所有装备
    /// </summary>
    /// <param name="type"></param>
    public void showTypeParts(int type)
    {
        // Clears the old icons and list, then builds one icon per pack item of this type, each
        // given its pack slot index, and re-lays out the grid.
        mEquipIcon.ClearItem();
        m_equipCompnentList.Clear();
        List<PackItemInfo> piis = EquipItemManager.GetInst().GetTypeList((byte)type);
        if (piis != null)
        {
            for (int i = 0; i < piis.Count; i++)
            {
                CPartsLoader myloader = CStaticDownload<CPartsLoader>.GetInst().GetStaticInfo(piis[i].uiItemId);
                EquipIconComponent eic = new EquipIconComponent(this, mEquipIcon, myloader, piis[i].uiIndex);
                m_equipCompnentList.Add(eic);
            }
            mEquipIcon.RepositionNow(true);
        }
    }

    //选择该部位装备
    public void SetSelectPart(uint id, ushort index)
    {
        // Stores the pack index for the install request, then fills the compare popups for that
        // item.
        curPartsIndex = index;
        showEquipDetails(id, curPartsIndex);
    }

    private void onClickLeft(CButton button)
    {
        // Centres the previous part's card; the move then reaches EquipOnCenter through the scroll
        // callback.
        CenterOn(mPanelList[(int)(m_curPanel.GetEquipType()) - 1].GetTransform());
    }

    private void onClickRight(CButton button)
    {

        // Centres the next part's card; the battle guide also routes clicks here through
        // GetKeyValue.
        CenterOn(mPanelList[(int)(m_curPanel.GetEquipType()) + 1].GetTransform());
    }

    //开始换装
    private void onClickZhuangbei(CButton button)
    {
        EquipItemManager eim = EquipItemManager.GetInst();
        // Sends the install request for the pack slot picked last in the change list.
        eim.InstallEquipRequest(curPartsIndex);
    }
    private void onClickQianghua(CButton button)
    {
        // Checks run in order: max level shows a tip, then too low a player level shows another,
        // and only then is the coin cost checked.
        CEquipLoader nextequip = CStaticDownload<CEquipLoader>.GetInst().GetStaticInfo(m_curPanel.GetEquipID());
        if (nextequip.GetNextEquipID()==0)
        {
            string arg = CGUITextLoader.GetText(9923004u);
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(arg, Color.red);
            return;
        }
        ushort playerlevel = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel;

        if (nextequip.limitLevel > playerlevel)
        {
            string arg = CGUITextLoader.GetText(9100046u);
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(arg, Color.red);
            return;
        }

        // The coin cost is row 0, column 1 of the strengthen cost table.
        int cost = (int)nextequip.GetIntensifyUse()[0][1];

        RefreshUI();


        // The coin check uses the coin row cost, and the button is disabled until the server answers, which
        // stops a second request from being sent while one is waiting. SetQHBtnEnable(true) must
        // be called again from outside this class.
        if (CheckGoldCoin(cost))
        {
            SetQHBtnEnable(false);
            SingletonObject<EquipItemManager>.GetInst().StrengthenEquipRequese(m_curPanel.GetEquipType());
        }
    }
    public void SetQHBtnEnable(bool enable)
    {
        // Sets whether the strengthen button accepts clicks; onClickQianghua turns it off while a
        // request waits.
        QHbtn.Enabled = enable;
    }
    private int GetPrice(uint id)
    {
        CEquipLoader equiploader = CStaticDownload<CEquipLoader>.GetInst().GetStaticInfo(id);

        int cost = 0;
        if (equiploader.GetIntensifyUse().Count > 0)
        {
            for (int i = 0; i < equiploader.GetIntensifyUse().Count; i++)
            {
                if (equiploader.GetNextEquipID() != 0)
                {
                    cost = (int)equiploader.GetIntensifyUse()[i][1];
                }

            }
        }
        return cost;
    }
    public override void Update()
    {
        base.Update();
        // A click or touch outside NGUI closes both compare popups.
        if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
        {
            if (!SingletonObject<UIManager>.GetInst().MouseInNGUI())
            {
                EquippedObj.SetActive(false);
                NewEquipObj.SetActive(false);
            }
        }
        // Advances the fight value tween every frame.
        TweenNumber();
    }
    public override void Close(CButton source = null)
    {
        base.Close(null);
    }

    private void TweenNumber()
    {
        // Steps the tween and draws its current value, rounded and capped by SetFightValue.
        m_fightValueTween.UpData();
        SetFightValue((float)m_fightValueTween.GetCurrentValue());
    }
}
