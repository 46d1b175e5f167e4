/// <summary>
/// NPC behaviours with explicit values 0 to 8, where None is 0.
/// </summary>
public enum eNpcBehaviour
{
    None = 0,
    Attack = 1,
    Chase = 2,
    Stay = 3,
    Escape = 4,
    KeepAway = 5,
    GameStory = 6,
    RunTo = 7,
    Scaunter = 8,
}
