/*
 * A plain data holder for a started flag, an original length and a start time.
 */
using XLua;

[Hotfix(HotfixFlag.Stateless), LuaCallCSharp(GenFlag.No)]
public class CAnimatorStateInfo
{
    public bool bStartPlay;
    public float originalLength;
    public float startTime;
}
