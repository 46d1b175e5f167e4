using Protocol;

/// <summary>
/// Activity answers HuodongManager handles, numbered as the ProCG codes.
/// </summary>
public enum GS2CProtocol
{
    GS2C_ACTIVITY_REWARD_RESULT = (int)ProCG.GAME_ACK_CLIENT_GET_ACTIVITY_REWAED_RESULT,
    GS2C_GET_ACTIVITY_DATA = (int)ProCG.GAME_NOTIGY_ACTIVITY_DATA_CHANGE,
}
