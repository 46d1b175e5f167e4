/// <summary>
/// Pet contexts: None = 0, Home = 1, Battle = 2.
/// </summary>
public enum ePetOccasion
{
    None,
    Home,
    Battle,
}
