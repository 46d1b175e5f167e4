public enum eAffectType
{
}
