/// <summary>
/// Layers of battle units, the same numbers as DEFINE's layer constants: the player on the avatar
/// layer, the soul companion on the pet layer so that its collisions with the player can be
/// switched off.
/// </summary>
public enum eLayerMask
{
    PlayerNpc = DEFINE.AVATAR_LAYER,
    Soul = DEFINE.PET_LAYER,
}
