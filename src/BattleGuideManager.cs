/*
 * Tracks which battle guide stage the player is in and hands highlighted controls to the guide
 * mediator. CheckEnterBattleGuide either counts another step within the current guide type or,
 * when the player's saved guide step is exactly one below the requested type, starts that type at
 * step 1, saves it through CPlayer and notifies the home mediator. Each EnterBattleGuide overload
 * stores its target object and callback in the matching public pair, then opens
 * BattleGuideMediator over the caller's panel with the matching delegate kind.
 */
using System.Collections.Generic;
using UnityEngine;

///<summary>
///获取准备引导信息
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
internal class BattleGuideManager : SingletonObject<BattleGuideManager>
{
    /// <summary>
    /// Guide type currently active; a repeated check for this same type only advances CurStep.
    /// </summary>
    public eGuideType CurrentGuideType;

    public eGestureType Gesture;
    

    /// <summary>
    /// Reset to 1 when a type starts and incremented by each repeated check of the same type.
    /// </summary>
    public int CurStep;
    /// <summary>
    /// Last started guide type as an int, returned by GetLocalGuide; it stays 0 until a type
    /// starts.
    /// </summary>
    private int guide;

    //引导按钮对象
    public KeyValuePair<GameObject, ClickDelegate> ButtonKeyValue = new KeyValuePair<GameObject, ClickDelegate>();
    /// <summary>
    /// Only the Key of each pair is passed to the mediator here; the callback stays stored in the
    /// field.
    /// </summary>
    public KeyValuePair<GameObject, CheckboxClickDelegate> CheckBoxKeyValue = new KeyValuePair<GameObject, CheckboxClickDelegate>();
    public KeyValuePair<GameObject, OnCheckBoxStateChange> OnStateChangeKeyValue = new KeyValuePair<GameObject, OnCheckBoxStateChange>();

    //------------------------------------------------------
    //判断引导状态
    //------------------------------------------------------
    public bool CheckEnterBattleGuide(eGuideType guideType)
    {
        // A repeat call for the active type succeeds without checking login or saved progress.
        if (CurrentGuideType == guideType)
        {
            CurStep++;

            return true;
        }

        var login = SingletonObject<LoginScene>.GetInst().GetCurrentLoginAvatar();

        if (login == null)
        {
            Debug.Log("login null");

            return false;
        }

        var curCount = (int) SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGuideStep;
        // Types must be entered in order: a saved uiGuideStep of 3 accepts only the type whose
        // value is 4, and any other value returns false with nothing changed.
        if (curCount == (int) guideType - 1)
        {
            CurrentGuideType = guideType;
            CurStep = 1;
            guide = (int) guideType;

            // Saving the new type as the guide step means the next check accepts only the
            // following type.
            SingletonObject<CPlayer>.GetInst().SaveBattleGuide((uint)guideType);

            //知识库，到达新手引导
            SingletonObject<CPlayer>.GetInst().SetGuideStep((uint) guideType);
            SingletonObject<HomeMainMediator>.GetInst().SetNextOpen();
            
            return true;
        }

        return false;
    }

    public int GetLocalGuide()
    {
        return guide;
    }

    public void EnterBattleGuide(KeyValuePair<GameObject, ClickDelegate> keyValue, BaseMediator baseMediator,
        bool dynamic = false, bool bCircle = false,int dir = 1)
    {
        ButtonKeyValue = keyValue;

        // The eDelegateType value tells the mediator which kind of stored pair this target belongs
        // to.
        SingletonObject<BattleGuideMediator>.GetInst().Open(baseMediator.panel, ButtonKeyValue.Key,
            eDelegateType.Click, dynamic, bCircle,dir);
    }

    public void EnterBattleGuide(KeyValuePair<GameObject,CheckboxClickDelegate> keyValue,BaseMediator baseMediator, bool dynamic = false, bool bCircle = false, int dir = 1)
    {
        CheckBoxKeyValue = keyValue;

        SingletonObject<BattleGuideMediator>.GetInst().Open(baseMediator.panel,CheckBoxKeyValue.Key,eDelegateType.CheckboxClick,dynamic,bCircle,dir);
    }

    public void EnterBattleGuide(KeyValuePair<GameObject, OnCheckBoxStateChange> keyValue, BaseMediator baseMediator, bool dynamic = false, bool bCircle = false, int dir = 1)
    {
        OnStateChangeKeyValue = keyValue;
        SingletonObject<BattleGuideMediator>.GetInst().Open(baseMediator.panel, OnStateChangeKeyValue.Key, eDelegateType.OnStateChange, dynamic, bCircle, dir);
    }
}
