/*
 * Runs a chest-draw screen with a normal and an advanced box, each of which can be opened once or
 * ten times. AddEvent wires the toggles and buttons and shows the normal box's prices. Open blurs
 * the UI camera's image, checks the toggle that matches type and refreshes the free-draw label,
 * and during the JiuGuan guide it hands the advanced toggle to the guide. Toggling a box swaps
 * icons, prices and type, and ClickOne or ClickTen set randomChestType before OpenChest sends a
 * free, gold or diamond request to OpenBoxManager, or calls Show when the balance check fails.
 * Close removes the blur and, during the guide, has OpenManager check first-open steps.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using XLua;

public enum JiuYanType
{
    Normal = 0,
    Advance = 1,
}

[Hotfix, LuaCallCSharp]
public class ChoukaMediator : CommonAssetsMediator
{
    Camera imageCamera;
  
    CButton duihuanCheckbox;
    CCheckbox putongCheckbox;
    CCheckbox gaojiCheckbox;
    /// <summary>
    /// Read by RefreshFree and OpenChest, and by the toggle handlers to skip reselecting the box
    /// that is already chosen.
    /// </summary>
    public JiuYanType type = JiuYanType.Normal;     //用于指示开的是哪一种箱子
    public eRandomChestType randomChestType = eRandomChestType.One;//用于指示开多少次箱子
    CSprite Sprite1ciicon;
    CSprite Sprite10ciicon;
    CLabel Label1ciPrice;
    CLabel Label10ciPrice;
    CButton Button1ci;
    CButton Button10ci;
    CLabel LabelFree;
    CLabel LabelFree1;
    /// <summary>
    /// RefreshFree sets these, and each call updates only the flag of the current type.
    /// </summary>
    public bool isNormalFreeNow = false;
    public bool isAdvanceFreeNow = false;
    CSprite role;
    CButton closeButton;
    GameObject TopObj;
    GameObject rightObj;
    protected override void AddEvent()
    {       
        base.AddEvent();

        duihuanCheckbox = panel.GetElementBase("(Button)duihuan") as CButton;
        closeButton = panel.GetElementBase("(Button)fanhui") as CButton;
        role = panel.GetElementBase("(Sprite)role") as CSprite;

        duihuanCheckbox.SetClickDelegate(OnDuiHuanChange);
        closeButton.SetClickDelegate(Close);

        // The blur camera is found by its path in the scene hierarchy.
        imageCamera = GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<Camera>();
        putongCheckbox = panel.GetElementBase("(Toggle)putong") as CCheckbox;
        gaojiCheckbox = panel.GetElementBase("(Toggle)gaoji") as CCheckbox;

        putongCheckbox.SetStateChange(OnPutongChange);
        gaojiCheckbox.SetStateChange(OnGaojiChange);

        Sprite1ciicon = panel.GetElementBase("(Sprite)1ciicon") as CSprite;
        Sprite10ciicon = panel.GetElementBase("(Sprite)10ciicon") as CSprite;
        Label1ciPrice = panel.GetElementBase("(Label)1ciprice") as CLabel;
        Label10ciPrice = panel.GetElementBase("(Label)10ciprice") as CLabel;
        Button1ci = panel.GetElementBase("(Button)1ci") as CButton;
        Button10ci = panel.GetElementBase("(Button)10ci") as CButton;
        LabelFree = panel.GetElementBase("(Label)putongfree") as CLabel;
        LabelFree1 = panel.GetElementBase("(Label)gaojifree1") as CLabel;
        LabelFree.SetActive(true);
        LabelFree1.SetActive(false);
		// rightObj is the parent of the free label; Hide and Show toggle it together with TopObj.
		rightObj = LabelFree.ElementObj.transform.parent.gameObject;
		TopObj = panel.ElementObj.transform.Find ("top").gameObject;
        // The starting prices belong to the normal box, 5000 gold for one and 50000 for ten;
        // OnPutongChange restores these when switching back from advanced.
        Label1ciPrice.Text = 5000.ToString();
        Label10ciPrice.Text = 50000.ToString();
        Button1ci.SetClickDelegate(ClickOne);
        Button10ci.SetClickDelegate(ClickTen);
    }

    /// <summary>
    /// Shadow runs before InitPanleUI, so the blur is set up before the toggle and the free label
    /// are refreshed.
    /// </summary>
    public override void Open()
    {
        base.Open();
        Shadow();
        InitPanleUI();

        //一键进引导
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
        {
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, OnCheckBoxStateChange>(gaojiCheckbox.ElementObj, OnGaojiChange), this,false,false,1);
        }
    }
  
    /// <summary>
    /// Pairs the close button with Close so a caller, such as a guide step, can target it.
    /// </summary>
    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        return new KeyValuePair<GameObject, ClickDelegate>(closeButton.ElementObj, Close);
    }

    /// <summary>
    /// Undoes Shadow by closing and releasing the image effect.
    /// </summary>
    public override void Close(CButton source = null)
    {
        base.Close(source);
        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();

        //引导回调
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
        {
            SingletonObject<OpenManager>.GetInst().CheckFirstOpen();
        }
    }

    /// <summary>
    /// Applies FastBlur to imageCamera with the parameters as given.
    /// </summary>
    public void Shadow()
    {
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(imageCamera, eImageEffect.FastBlur, 8);
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3, 0.25f);
    }
    /// <summary>
    /// Calls SetValueImmediate and shows again the four objects that Hide turns off.
    /// </summary>
    public void Show()
    {
        SetValueImmediate();
        role.SetActive(true);
        closeButton.SetActive(true);

        rightObj.SetActive(true);
        TopObj.SetActive(true);
    }
    public void Hide()
    {
        role.SetActive(false);
        closeButton.SetActive(false);

        rightObj.SetActive(false);
        TopObj.SetActive(false);
    }
    /// <summary>
    /// Opens UnionShopMediator with argument 2, but only for a real button.
    /// </summary>
    private void OnDuiHuanChange(CButton checkBox = null)
    {
        if (checkBox == null)
        {
            return;
        }
        SingletonObject<UnionShopMediator>.GetInst().Open(2);
    }


    /// <summary>
    /// Checks the toggle that matches the current type, then refreshes the free label.
    /// </summary>
    private void InitPanleUI()
    {
        switch (type)
        {
            case JiuYanType.Normal:
                putongCheckbox.IsChecked = true;
                break;
            case JiuYanType.Advance:
                gaojiCheckbox.IsChecked = true;
                break;
            default:
                break;
        }

        RefreshFree();
    }

    /// <summary>
    /// Normal box: with uiRaffleNormalFreeCount under 10 the label shows 10 minus that count (count
    /// 3 gives 7), the free flag is set and the single-draw price row is hidden; from 10 on, the
    /// flag clears and the price row shows. The advanced box does the same with a limit of 1. The
    /// label is moved to a fixed position for each box.
    /// </summary>
    public void RefreshFree()
    {
        switch (type)
        {
            case JiuYanType.Normal:
                LabelFree.LocalPosition = new Vector3(-573.22f, -162.0f, 0f);
                if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiRaffleNormalFreeCount < 10)
                {
                    isNormalFreeNow = true;
                    LabelFree.Text = CGUITextLoader.GetText(9999093u) + (10 - SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiRaffleNormalFreeCount);
                    LabelFree1.SetActive(true);
                    Label1ciPrice.ElementObj.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    isNormalFreeNow = false;
                    LabelFree.Text = CGUITextLoader.GetText(9999094u);
                    LabelFree1.SetActive(false);
                    Label1ciPrice.ElementObj.transform.parent.gameObject.SetActive(true);
                }
                break;
            case JiuYanType.Advance:
                LabelFree.LocalPosition = new Vector3(-246.88f, -162.0f, 0f);
                if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiRaffleSeniorFreeCount < 1)
                {
                    isAdvanceFreeNow = true;
                    LabelFree.Text = CGUITextLoader.GetText(9999093u) + (1 - SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiRaffleSeniorFreeCount);
                    LabelFree1.SetActive(true);
                    Label1ciPrice.ElementObj.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    isAdvanceFreeNow = false;
                    LabelFree.Text = CGUITextLoader.GetText(9999094u);
                    LabelFree1.SetActive(false);
                    Label1ciPrice.ElementObj.transform.parent.gameObject.SetActive(true);
                }
                break;
            default:
                break;
        }
    }
    private void OnPutongChange(CCheckbox checkBox, bool state)
    {
        if (checkBox == null)
        {
            return;
        }

        if (state)
        {
            switch (type)
            {
                // When normal is already chosen the handler returns before RefreshFree; from
                // advanced it restores the gold icons and prices.
                case JiuYanType.Normal:        
                    return;
                case JiuYanType.Advance:
                    Sprite1ciicon.SetSprite("game_icon_gold", false);
                    Sprite10ciicon.SetSprite("game_icon_gold", false);
                    Label1ciPrice.Text = 5000.ToString();
                    Label10ciPrice.Text = 50000.ToString();
                    break;
                default:
                    break;
            }

            type = JiuYanType.Normal;
            RefreshFree();
        }
    }

    /// <summary>
    /// Unlike OnPutongChange there is no null check, since the guide also calls it. From normal it
    /// sets the diamond icons and the prices 50 and 480, and when already advanced it returns
    /// early.
    /// </summary>
    private void OnGaojiChange(CCheckbox checkBox, bool state)
    {      
        if (state)
        {
            switch (type)
            {
                case JiuYanType.Normal:
                        Sprite1ciicon.SetSprite("game_icon_diamonds", false);
                        Sprite10ciicon.SetSprite("game_icon_diamonds", false);
                        Label1ciPrice.Text = 50.ToString();
                        Label10ciPrice.Text = 480.ToString();
                    break;
                case JiuYanType.Advance:                  
                    return;
                default:
                    break;
            }
            type = JiuYanType.Advance;
            RefreshFree();

            // During the guide the next step points at the single-draw button with ClickOne.
            if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
            {
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(Button1ci.ElementObj, ClickOne), this, false, false, 1);
            }
        }
    }

    private void ClickOne(CButton button)
    {
        randomChestType = eRandomChestType.One;
        OpenChest();
    }
    private void ClickTen(CButton button)
    {
        randomChestType = eRandomChestType.Ten;
        OpenChest();
    }

    /// <summary>
    /// Sets the card animation to DrawCard first. A single draw uses the free flag first, then the
    /// balance check (5000 gold or 50 diamonds), and otherwise calls Show. A ten draw has no free
    /// path and sends OpenTenBoxReq with 2 for normal or 3 for advanced, while a single draw sends
    /// (ushort)type, which is 0 or 1.
    /// </summary>
    public void OpenChest()
    {
        SingletonObject<CardAnimationMediator>.GetInst().CardOpenType = eCardOpenType.DrawCard;

        if ((int)type == (int)JiuYanType.Normal)
        {
            if (randomChestType == eRandomChestType.One)
            {
                if (isNormalFreeNow == true)
                {
                    //免费请求一把
                    SingletonObject<OpenBoxManager>.GetInst().OpenOneBoxReq((ushort)type);
                }
                else if (CheckGoldCoin(5000))
                {
                    //请求一把
                    SingletonObject<OpenBoxManager>.GetInst().OpenOneBoxReq((ushort)type);
                }
                else
                {
                    // When the balance check fails, Show runs on the singleton instance.
                    SingletonObject<ChoukaMediator>.GetInst().Show();
                }
            }
            else if (randomChestType == eRandomChestType.Ten)
            {
                if (CheckGoldCoin(50000))
                {
                    //请求十连
                    SingletonObject<OpenBoxManager>.GetInst().OpenTenBoxReq((ushort)(2));
                }
                else
                {
                    SingletonObject<ChoukaMediator>.GetInst().Show();
                }
            }
        }
        else if (type == JiuYanType.Advance)
        {
            if (randomChestType == eRandomChestType.One)
            {
                if (isAdvanceFreeNow == true)
                {
                    //免费请求一把
                    SingletonObject<OpenBoxManager>.GetInst().OpenOneBoxReq((ushort)type);
                }
                else if (CheckDiamond(50))
                {
                    //请求一把
                    SingletonObject<OpenBoxManager>.GetInst().OpenOneBoxReq((ushort)type);
                }
                else
                {
                    SingletonObject<ChoukaMediator>.GetInst().Show();
                }
            }
            else if (randomChestType == eRandomChestType.Ten)
            {
                if (CheckDiamond(480))
                {
                    //请求十连
                    SingletonObject<OpenBoxManager>.GetInst().OpenTenBoxReq((ushort)(3));
                }
                else
                {
                    SingletonObject<ChoukaMediator>.GetInst().Show();
                }
            }
        }
    }
}
