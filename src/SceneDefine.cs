/// <summary>
/// Constants of the scene tables.
/// </summary>
public static class SceneDefine
{
    /// <summary>
    /// Separator between the numbers of a colour cell, e.g. a fog colour "0.5~0.6~0.7~1".
    /// </summary>
    public const char START_FALG = '~';
}
