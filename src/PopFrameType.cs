/// <summary>
/// The layouts of PopFrameMediator's message box. Callers that write Protocol.PopFrameType mean
/// this same enum. None is 0, the value of an unset entry.
/// </summary>
public enum PopFrameType
{
    None = 0,
    singleOkButton,
    okCancelButton,
    buyVigor,
    shopingButton,
    reconnectButton,
    tips,
    rewards,
    signRewards,
    exchange,
}
