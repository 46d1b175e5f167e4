public enum eAffectEffect
{
}
