public enum eActionType
{
}
