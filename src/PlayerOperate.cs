/// <summary>
/// What the player has asked of the login: clickScreen is the start button, clickBegin entering
/// the game with a role. 0, LoginScene's starting value, means nothing asked yet.
/// </summary>
public enum PlayerOperate
{
    clickScreen = 1,
    clickBegin = 2,
}
