using XLua;

/// <summary>
/// Plain record of a skill's id, level, slot and carried flag.
/// </summary>
[Hotfix, LuaCallCSharp]
/// <summary>
/// 技能信息
/// </summary>
public class stSkillInfo
{
    public uint uiSkillID;          //技能ID
    public ushort uiLvl;            //技能等级
    public ushort uiPos;            //技能位置
    public bool isCarry;            //是否携带

    public stSkillInfo()
    {
    }
}
