using Protocol;

/// <summary>
/// Sign-in and gift-code answers SignManager handles, numbered as the ProCG sign codes.
/// </summary>
public enum G2CPacketID
{
    PACKET_G2C_NOTIFY_SEVENDAYSIGNCHANGED = (int)ProCG.GAME_NOTIFY_SEVEN_DAYS_SIGN_CHANGED,
    PACKET_G2C_NOTIFY_MONTHDAYSIGNCHANGED = (int)ProCG.GAME_NOTIFY_MONTH_SIGN_CHANGED,
    PACKET_G2C_ACK_SIGNRESULT = (int)ProCG.GAME_ACK_SIGN_SEVEN_RESULT,
    // Answers both the month sign and the month re-sign.
    PACKET_G2C_ACK_SIGNRESULT_FROM_BU = (int)ProCG.GAME_ACK_SIGN_MONTH_RESULT,
    PACKET_G2C_ACK_GIFT_CODE_RESULT = (int)ProCG.GAME_ACK_GIFT_CODE_RESULT,
}
