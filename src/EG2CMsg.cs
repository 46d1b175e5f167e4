using Protocol;

/// <summary>
/// Chat and player-detail answers ChatRoomManager handles, numbered as the ProCG codes.
/// </summary>
public enum EG2CMsg
{
    EG2CMsgSendPublicChat = (int)ProCG.GAME_SEND_CLIENT_PUBLIC_CHAT,
    EG2CMsgSendOtherInfo = (int)ProCG.GAME_SEND_OTHER_PLAYER_DETAIL_INFO,
    EG2CMsgSendUnionChat = (int)ProCG.GAME_NOTIFY_UNION_CHAT,
}
