/// <summary>
/// One chat line: channel, sender name and id, text content and a float time.
/// </summary>
public struct stChatData
{
    public eChatType   szChatType; 
    public string      szPlayerName;
    public string      szContent;
    public float       szTime;
    public ulong      szPlayerID;
}
