/// <summary>
/// Which animation layer a CAnimator drives; Animation is the base layer.
/// </summary>
public enum AvatarMask
{
    Animation = 0,
}
