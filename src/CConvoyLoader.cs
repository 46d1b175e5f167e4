/*
 * Reads a convoy cart row: ID, name, type, quality, escort time and plunder loss from entries 0 to
 * 5, refresh cost and tool awards as '~'-separated lists from entries 6 and 9, and the next cart
 * ID from entry 7. GetProcessList builds a list of uint lists from entry 8, with '$' separating
 * tasks and '~' the values within each, and keeps the result once it is non-empty.
 */
using System.Collections.Generic;


class CConvoyLoader : CBaseLoader
{
    private int            maCheId = 0;              
    private string         maCheName;         
    private int            maCheType = 0;          
    private int            maCheQuality = 0;         /// <马车品质>
    private int            maCheConvoyTime = 0;      /// <马车护送时间>
    private int            plunderLose = 0;          /// <马车被劫损失金币>
    private List<int>      refreshCost = new List<int>();         /// <刷新马车消费规则>
    private uint           nextMaCheId = 0;          /// <下一个马车的ID>
    private List<List<uint>> m_processList = new List<List<uint>>();/// <主要任务完成（ID，完成条件，完成数量，完成奖励）>
    private List<string>   tmpList = new List<string>();
    private List<uint>     toolAwards = new List<uint>();

    /// <summary>
    /// Each property wraps a base helper and passes its own backing field by reference, so reads go
    /// through the same path as the getter methods of the other loaders.
    /// </summary>
    public int MaCheID      { get { return GetInt32(ref maCheId, list[0]); } }               
    public string MaCheName  { get { return GetString(ref maCheName, list[1]); } }  
    public int MaCheType    { get { return GetInt32(ref maCheType, list[2]); } }               
    public int MaCheQuality { get { return GetInt32(ref maCheQuality, list[3]); } }               
    public int MaCheConvoyTime { get { return GetInt32(ref maCheConvoyTime, list[4]); } }               
    public int PlunderLose { get { return GetInt32(ref plunderLose, list[5]); } }         
    public List<int> RefreshCost     { get { return TransStrToIntList(refreshCost, list[6], '~'); } }
    public uint NextMaCheId { get { return GetUInt32(ref nextMaCheId, list[7]); } }
    public List<List<uint>> GetProcessList()/// <可用于任务完成>
    {
        // tmpList is cleared first because TransStrToStringList fills the list it is given, which
        // is iterated next. A parse that yields nothing is retried on the next call.
        if (m_processList.Count == 0)
        {
            tmpList.Clear();
            TransStrToStringList(tmpList, list[8], '$');

            foreach (string behavior in tmpList)
            {
                List<uint> values = new List<uint>();
                TransStrToUintList(values, behavior, '~');
                m_processList.Add(values);
            }
        }
        return m_processList;
    }
    public List<uint> ToolAwards { get { return TransStrToUintList(toolAwards, list[9], '~'); } }               

}
