/// <summary>
/// Player view contexts, from BaseType = 0 through ChatType = 3.
/// </summary>
public enum eLookPlayerType
{
    BaseType,
    RodeoType,
    RankType,
    ChatType
}
