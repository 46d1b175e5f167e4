public enum eAvatarEffect
{
}
