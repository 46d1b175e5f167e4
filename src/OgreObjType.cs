/// <summary>
/// Owner groups of the objects on a map, as the battle's eNpcGroup values: MAP_OWNER_SELF is the
/// local player's side.
/// </summary>
public static class OgreObjType
{
    public const eNpcGroup MAP_OWNER_SELF = eNpcGroup.Justice;
}
