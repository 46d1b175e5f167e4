/// <summary>
/// Buttons of the home screen that a guide can point at.
/// </summary>
public enum eButtonType
{
    QiRi,
    Pack,
    PlayerInfo,
}
