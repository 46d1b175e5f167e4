/// <summary>
/// Collider phases Enter, Stay and Exit, valued 0 to 2.
/// </summary>
public enum eMonsterColliderType
{
    Enter,
    Stay,
    Exit
}
