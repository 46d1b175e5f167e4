/// <summary>
/// Monster creation modes All, Along and Random, valued 0 to 2.
/// </summary>
public enum eCreateMonsterType
{
    All,
    Along,
    Random,
}
