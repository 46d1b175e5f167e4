using Protocol;

/// <summary>
/// Activity requests of HuodongManager, numbered as the ProCG codes.
/// </summary>
public enum CS2GProtocol
{
    CS2G_REQ_GET_ACTIVITY_REWARD = (int)ProCG.CLIENT_REQUEST_GET_ACTIVITY_REWAED,
}
