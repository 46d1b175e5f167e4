/// <summary>
/// Destroy kinds: Memory = 0, Normal = 1, UnloadAll = 2.
/// </summary>
public enum eObjectDestroyType
{
    Memory,
    Normal,
    UnloadAll
}
