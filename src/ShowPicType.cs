/// <summary>
/// Whose full picture ShowPicMediator shows.
/// </summary>
public enum ShowPicType
{
    Avatar,
    Partner,
}
