/// <summary>
/// Chat channels; All is 0, so an unset field reads as All.
/// </summary>
public enum eChatType
{
    All,
    City,
    Union,
    Private,
}
