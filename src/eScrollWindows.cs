/// <summary>
/// Scroll window kinds: None = 0, Partner = 1, Smilt = 2.
/// </summary>
public enum eScrollWindows
{
    None,
    Partner,
    Smilt,  
}
