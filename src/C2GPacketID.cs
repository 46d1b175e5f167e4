using Protocol;

/// <summary>
/// Sign-in and gift-code requests of SignManager, numbered as the ProCG sign codes.
/// </summary>
public enum C2GPacketID
{
    PACKET_C2G_SINGSEVENDAYS = (int)ProCG.CLIENT_REQUEST_SEVEN_DAYS_SIGN,
    PACKET_C2G_SINGMONTHDAYS = (int)ProCG.CLIENT_REQUEST_MONTH_SIGN,
    // The re-sign ("bu qian") of a missed day of the month.
    PACKET_C2G_CHECK_SIGNRESULT_FROM_BU = (int)ProCG.CLIENT_REQUEST_MONTH_TRAP_SIGN,
    PACKET_C2G_GIFT_CODE = (int)ProCG.CLIENT_REQUEST_GIFT_CODE,
}
