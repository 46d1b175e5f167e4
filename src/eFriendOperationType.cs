/// <summary>
/// Five friend operation kinds, from TJFriend = 0 through BattleFriend = 4.
/// </summary>
public enum eFriendOperationType
{
    TJFriend,
    SearchFriend,
    YZFriend,
    GLFriend,
    BattleFriend,
}
