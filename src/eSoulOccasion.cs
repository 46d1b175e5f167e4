/// <summary>
/// Soul contexts: None = 0, Home = 1, Battle = 2.
/// </summary>
public enum eSoulOccasion
{
    None,
    Home,
    Battle,
}
