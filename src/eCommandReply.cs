/// <summary>
/// Three command replies valued 0 to 2; YesSir, at 0, is the default.
/// </summary>
public enum eCommandReply
{
    YesSir,
    ICantDoThatYet,
    YouFuckOff
}
