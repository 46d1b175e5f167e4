using Network;
using Protocol;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// The tavern draws ("chouka"): one or ten cards from the normal or the advanced box
/// (EnumBoxType). The server answers the request and then shows what was drawn as a reward
/// (EnumShowReward_Raffle*), which CPlayer hands to onOpenBoxAck.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class OpenBoxManager : SingletonObject<OpenBoxManager>
{
    // Free draws a day: ten normal, one advanced (ChoukaMediator.RefreshFree).
    private const uint NORMAL_FREE_COUNT = 10;
    private const uint SENIOR_FREE_COUNT = 1;

    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_OPEN_BOX, OpenBoxResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_TEN_BOX_RESULT, TenBoxResult, true);
    }

    /// <summary>
    /// Draws one card from the normal (0) or the advanced (1) box, free while free draws are left.
    /// </summary>
    public void OpenOneBoxReq(ushort boxType)
    {
        stPlayerInfo info = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        bool free = boxType == (ushort)EnumBoxType.BoxType_NormalBox
            ? info.uiRaffleNormalFreeCount < NORMAL_FREE_COUNT
            : info.uiRaffleSeniorFreeCount < SENIOR_FREE_COUNT;
        C2GReqOpenBox msg = new C2GReqOpenBox();
        msg.uiBoxType = boxType;
        msg.bFree = free ? (byte)1 : (byte)0;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_GAME_OPEN_BOX, (ushort)ProCG.GAME_ACK_CLIENT_OPEN_BOX, msg);
    }

    /// <summary>
    /// Draws ten cards from the normal (2) or the advanced (3) box.
    /// </summary>
    public void OpenTenBoxReq(ushort boxType)
    {
        C2GReqTenBox msg = new C2GReqTenBox();
        msg.uiOpenBoxType = boxType;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_GAME_TEN_BOX, (ushort)ProCG.GAME_ACK_CLIENT_TEN_BOX_RESULT, msg);
    }

    /// <summary>
    /// What a draw gave: the cards are turned over in the card screen.
    /// </summary>
    public void onOpenBoxAck(int boxType, ShowRewardVec rewards)
    {
        CardAnimationMediator cards = SingletonObject<CardAnimationMediator>.GetInst();
        cards.CardOpenType = eCardOpenType.DrawCard;
        cards.boxItemsList = new List<ShowReward>(rewards);
        cards.tempItemID = rewards[0].id;   // a single draw's card
        cards.tempItemCount = rewards[0].count;
        cards.Open();
        ChoukaMediator chouka = SingletonObject<ChoukaMediator>.GetInst();
        if (chouka.IsOpen)
        {
            chouka.RefreshFree();
        }
    }

    /// <summary>
    /// A refused draw: the tavern shows again what it hid for the draw.
    /// </summary>
    private static void Refused(uint result)
    {
        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(result), Color.red);
        SingletonObject<ChoukaMediator>.GetInst().Show();
    }

    private void OpenBoxResult(BinaryReader br)
    {
        G2COpenBoxResult msg = new G2COpenBoxResult();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumErrorType.EnumErrorType_Success)
        {
            Refused(msg.uiResult);
            return;
        }
        if (msg.ItemInfo.uiItemId != 0)
        {
            SingletonObject<ItemManager>.GetInst().UpdateItem(msg.ItemInfo);
        }
    }

    private void TenBoxResult(BinaryReader br)
    {
        G2CAckTenBoxResult msg = new G2CAckTenBoxResult();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumErrorType.EnumErrorType_Success)
        {
            Refused(msg.uiResult);
            return;
        }
        for (int i = 0; i < msg.ItemInfoVec.Count; i++)
        {
            SingletonObject<ItemManager>.GetInst().UpdateItem(msg.ItemInfoVec[i]);
        }
    }
}
