/// <summary>
/// Mechanism kinds, from NONE = 0 through DropOut = 6.
/// </summary>
public enum eMechanism
{
    NONE,
    MoveMechanism,
    PrickMechanism,
    AnimationMechanism,
    TriggerMechanism,
    ColliderMechanism,
    DropOut
}
