/// <summary>
/// Guide behaviours Free, Lock and Wait, valued 0 to 2.
/// </summary>
public enum eGuideBehavior
{
    Free,
    Lock,
    Wait,
}
