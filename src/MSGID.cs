using Protocol;

/// <summary>
/// Ids of the player messages CPlayer sends and handles. Each takes its wire number from the
/// matching ProCG code.
/// </summary>
public enum MSGID
{
    MSG_G2C_SetUserNameResult = (int)ProCG.GAME_ACK_CLIENT_SET_USERNAME_RESULT,
    MSG_C2G_DropPlayer = (int)ProCG.CLIENT_REQUEST_GAME_BACK_TO_SELECT,
    MSG_G2C_SendAvatarInfo = (int)ProCG.GAME_SEND_CLIENT_AVATAR_INFO,
    MSG_C2G_RequestOperBattle = (int)ProCG.CLIENT_REQUEST_BATTLE_OPER,
    MSG_G2C_ResponseOperBattle = (int)ProCG.GAME_ACK_REQUEST_BATTLE_OPER,
    MSG_G2C_RespondAttrInfo = (int)ProCG.GAME_ASYN_ATTR_INFO,
    MSG_G2C_ShowRewardSomething = (int)ProCG.GAME_ACK_CLIENT_SHOW_REWARD,
    MSG_G2C_Send_ACK_Phonenum = (int)ProCG.GAME_ACK_PHONE_NUM,
    MSG_G2C_ReportServerTime = (int)ProCG.GAME_NOTIFY_CLIENT_SERVER_TIME,
    MSG_C2G_GuideStep = (int)ProCG.CLIENT_REQUEST_GUIDE_STEP,
    MSG_G2C_NotifyBattleTimeOut = (int)ProCG.GAME_NOTIFY_BATTLETIMEOUT,
    MSG_G2C_Battle_Info = (int)ProCG.GAME_SEND_CLIENT_BATTLEINFO,
    MSG_C2G_EnterHome = (int)ProCG.CLIENT_REQUEST_ENTER_HOME,
    MSG_G2C_EnterHomeResult = (int)ProCG.GAME_ACK_CLIENT_ENTER_HOME_RESULT,
    MSG_C2G_ClientAsynPos = (int)ProCG.CLIENT_ASYN_GAME_POSITION,
    MSG_M2M_UpdateAvatarInfo = (int)ProCG.GAME_NOTIFY_CLIENT_UPDATE_AVATAR_INFO,
    MSG_G2C_NotifyAwardItem = (int)ProCG.GAME_SEND_CLIENT_AWARDITEMS,
    MSG_G2C_SetVigorCount = (int)ProCG.GAME_NOTIFY_CLIENT_RESET_BUY_VIGOR_COUNT,
    MSG_C2G_Notice = (int)ProCG.CLIENT_REQUEST_GET_NOTICE,
    MSG_G2C_NoticeResult = (int)ProCG.GAME_ACK_CLIENT_NOTICE_RESULT,
    // C2GRequestAttr asks for one player's attributes: the attribute query of the rank group.
    MSG_C2G_Request_ACK_Attr = (int)ProCG.CLIENT_REQUEST_ATTR_INFO,
    // The VIP reach chest (VIPMediator "baoxiang") and the VIP daily gift.
    MSG_G2C_BuyVipReachAward = (int)ProCG.GAME_ACK_CLIENT_GET_VIP_REACH_REWARD,
    MSG_G2C_GetReachBaseReward = (int)ProCG.GAME_ACK_CLIENT_GET_VIP_DAILY_REWARD,
    MSG_G2C_TowerItems = (int)ProCG.GAME_ACK_CLIENT_TOWER_ITEMS,
    MSG_G2C_NotifyRechargeDataChanged = (int)ProCG.GAME_NOTIFY_CLIENT_RECHARGE_CHANGED,
    MSG_G2C_NotifyNewNotice = (int)ProCG.GAME_NOTIFY_CLIENT_NEW_NOTICE,
    MSG_C2G_GetChanpterBox = (int)ProCG.CLIENT_REQUEST_GET_CHANPTER_BOX,
    MSG_G2C_GetChanpterBoxResult = (int)ProCG.GAME_ACK_CHANGE_GET_CHANPTER_BOX_RESULT,
    MSG_G2C_NotifyChanpterBoxChanged = (int)ProCG.GAME_NOTIFY_CHANPTER_BOX_CHANGED,
}
