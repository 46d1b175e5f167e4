using Protocol;

/// <summary>
/// Convoy results and log types (ConvoyManager), as the server's EnumConvoy and
/// EnumConvoyLogType number them.
/// </summary>
public enum EnumGameSvrErrorCode
{
    BLE_CONVOY_FRESH_SUCCESS = (int)EnumConvoy.EnumConvoyRefresh_Success,
    // The refresh dice are used up.
    BLE_CONVOY_TYPE_LOW = (int)EnumConvoy.EnumConvoyRefresh_ItemNotEnough,
    BLE_CONVOY_NO_MONEY = (int)EnumErrorType.EnumErrorType_GoldNotEnough,
    // No convoy run left today.
    BLE_CONVOY_TIME_OVER = (int)EnumConvoy.EnumConvoyStart_CountLimit,
    // A run is still under way.
    BLE_CONVOY_TYPE_TIME_UNEND = (int)EnumConvoy.EnumConvoyStart_Convoying,
    BLE_CONVOY_START_SUCCESS = (int)EnumConvoy.EnumConvoyStart_Success,
    // The target is protected after being plundered three times.
    BLE_CONVOY_ALREADY_PLUNDERED_3 = (int)EnumConvoy.EnumConvoyPlunder_Protect,
    // The player has plundered as often as allowed.
    BLE_CONVOY_PLUNDERED_OTHER = (int)EnumConvoy.EnumConvoyPlunder_CountLimit,
    // Someone else is plundering the target.
    BLE_CONVOY_PLONDER_LOCKED = (int)EnumConvoy.EnumConvoyPlunder_PlunderFull,
    BLE_CONVOY_DELIVER_GAIN = (int)EnumConvoyLogType.EnumConvoyLogType_ConvoyFinish,
    // Both the plunder answer and the log entry of a plunder carry this one code.
    BLE_CONVOY_PLUNDER_SUCCESS = (int)EnumConvoyLogType.EnumConvoyLogType_Plunder,
}
