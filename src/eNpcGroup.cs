/// <summary>
/// NPC groups, from Justice = 0 through GameStory = 3.
/// </summary>
public enum eNpcGroup
{
    Justice,
    Evil,
    Neutral,
    GameStory
}
