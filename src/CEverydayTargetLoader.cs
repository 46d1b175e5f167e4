/*
 * Reads a daily target row through properties over entries 1 to 11: target type and factor, name
 * and text, formula index, the diamond, gold and experience rewards, item parameters, time range
 * and goto type. Ints and strings go through base helpers with a backing field each. Entries 9 and
 * 10 are split on '~' into uint and float lists.
 */
using System.Collections.Generic;
using XLua;

[LuaCallCSharp, Hotfix]
public class CEverydayTargetLoader : CBaseLoader
{
    private int targetType              = 0;       //目标类型
    private int targetFactor            = 0;       //目标参数
    private string targetName           = string.Empty;//目标名称
    private string targetText           = string.Empty;//文本描述
    private int formulaIndex            = 0;           //公式对应下标
    private int rewardDiamond           = 0;          //奖励钻石
    private int rewardGold              = 0;         //奖励金币
    private int rewardExp               = 0;         //奖励经验
    private List<uint> itemAndFactor    = new List<uint>(); //获取道具的参数
    private List<float> timeInterval    = new List<float>();// 时间范围
    private int gotoType                = 0;           //前往类型
    public int TargetType               { get { return GetInt32(ref targetType, list[1]);} }
    public int TargetFactor             { get { return GetInt32(ref targetFactor, list[2]);} }
    public string TargetName      { get { return GetString(ref targetName, list[3]); } }
    public string TargetText      { get { return GetString(ref targetText, list[4]); } }
    public int FormulaIndex             { get { return GetInt32(ref formulaIndex, list[5]);} }
    public int RewardDiamond            { get { return GetInt32(ref rewardDiamond, list[6]);} }
    public int RewardGold               { get { return GetInt32(ref rewardGold, list[7]);} }
    public int RewardExp                { get { return GetInt32(ref rewardExp, list[8]);} }
    public List<uint> ItemAndFactor     { get { return TransStrToUintList(itemAndFactor, list[9], '~'); } }
    /// <summary>
    /// The float list parsed from entry 10 is stored back into timeInterval before it is returned,
    /// so later reads hand that same list to the helper.
    /// </summary>
    public List<float> TimeInterval     
    {
        get 
        {
            timeInterval = TransStrToFloatList(timeInterval, list[10], '~');
            return timeInterval; 
        }
    }
    public int GotoType { get { return GetInt32(ref gotoType, list[11]); } }
}
