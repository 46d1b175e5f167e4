/*
 * Drives the seven-day panel. AddEvent caches the close button, the UI camera and the dynamic
 * list. Open builds seven SevenDayComponent rows from table ids 1 to 7, may start a guide step on
 * the first row's claim button, blurs the camera and refreshes every row. Close releases the
 * effect and drops all rows, so each Open rebuilds them. SignManager calls ifSucess after a
 * successful claim.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class SevendayMediator : BaseMediator
{
    private CButton closeBtn;
    private Camera imageCamera;

    private CDynamicComponent sevenDynamic;
    /// <summary>
    /// Holds the rows built by Open. Close empties it together with the dynamic list, so the two
    /// stay one-to-one.
    /// </summary>
    private List<SevenDayComponent> sevenPanelComponents = new List<SevenDayComponent>();
    protected override void AddEvent()
    {
        base.AddEvent();

        closeBtn = (panel.GetElementBase("(Button)close") as CButton);
        imageCamera = (GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<Camera>());
        closeBtn.SetClickDelegate(Close);
        sevenDynamic = panel.GetElementBase("(DynamicComponent)sevendayRewards") as CDynamicComponent;
    }

    private void Refresh()
    {
        foreach (var v in sevenPanelComponents)
        {
            v.Refresh();
        }
    }
    public void ifSucess()
    {
        Refresh();
        // At exactly seven signed days, the home screen's m_qiandaoButton is hidden.
        if (SignManager.GetInst().signNum == 7)
        {
            SingletonObject<HomeMainMediator>.GetInst().m_qiandaoButton.SetActive(false);
        }
    }
    public override void Open()
    {
        base.Open();
        for (int i = 0; i < 7; i++)
        {
            // Row i uses table entry i+1, which matches the row's one-based m_Day.
            var Loader = CStaticDownload<CSevenLoader>.GetInst().GetStaticInfo((uint)i + 1);
            SevenDayComponent temp = new SevenDayComponent(sevenDynamic, i, Loader);
            sevenPanelComponents.Add(temp);
        }

        // The guide runs only when the FirstHomeMain check passes, and it targets row 0's claim
        // button.
        if (BattleGuideManager.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))
        {
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect(
            new Vector3(0, 0, 0),
            new Vector3(1.0f, 1.0f, 1.0f),//scale
            new Vector3(0.0f, 0, 0));
            BattleGuideManager.GetInst().EnterBattleGuide(sevenPanelComponents[0].GetKeyValue(), this,false,false,1);
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(340, 45, 0),1);
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(1, 1, 1));
        }
        // The blur is created after the rows and guide; Close undoes it with CloseEffect and
        // Release.
        ImageEffectManager.GetInst().CreateImageEffect(this.imageCamera, eImageEffect.FastBlur, 8);

        ImageEffectManager.GetInst().SetFastBlurParam(1, 3.0f, 0.25f);
        Refresh();
    }
   
    #region BattleGuide
    public  KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        return new KeyValuePair<GameObject, ClickDelegate>(closeBtn.ElementObj, Close);
    }
    
    #endregion
    public override void Close(CButton source = null)
    {
        base.Close(source);

        ImageEffectManager.GetInst().CloseEffect();
        ImageEffectManager.GetInst().Release();

        // Clearing both the list and the dynamic items keeps a later Open from stacking seven more
        // rows.
        sevenPanelComponents.Clear();
        sevenDynamic.ClearItem();

        // If the same guide check passes on close, the guide moves on to the home screen's Pack
        // button.
        if (BattleGuideManager.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))
        {
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect(
                new Vector3(-3.0f, -0.5f, 0.0f),
                new Vector3(1.1f, 1.1f, 1.0f),//scale
                new Vector3(0.0f, 0, 0));
            BattleGuideManager.GetInst().EnterBattleGuide(SingletonObject<HomeMainMediator>.GetInst().GetKeyValue(eButtonType.Pack), SingletonObject<HomeMainMediator>.GetInst(),false,true,1);
            SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999342), new Vector3(-850, 145, 0), new Vector3(0, 0, 0), true, false);
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(-216, 85, 0), 2);
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(-1, 1, 1));
        }
    }
}
