/*
 * Reads one tech row whose columns 1 to 22 each hold a type~value pair of ints, and turns those
 * pairs into display values, a combat score and a name-to-text dictionary. CalculateAttributeValue
 * is the shared converter: it scales ten-thousandths values down and passes point values through.
 * GetAttribute walks a fixed order of columns and stops at the first positive value, and
 * GetGSValue sums weighted conversions. GetTechNameAndValueDic maps each populated column to a
 * localized name taken from guiTextIdList, which the static constructor fills once before any use.
 */
using Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XLua;

[LuaCallCSharp, Hotfix]
public class CTechLoader : CBaseLoader
{

    private uint m_techid;
    private List<int> m_livevaluemax = new List<int>();
    private List<int> m_jinlivaluemax = new List<int>();
    private List<int> m_attackvalumax = new List<int>();
    private List<int> m_fangyuvalue = new List<int>();
    private List<int> m_mingzhongvalue = new List<int>();
    private List<int> m_mingzhonglv = new List<int>();
    private List<int> m_shanbi = new List<int>();
    private List<int> m_shanbilv = new List<int>();
    private List<int> m_baoji = new List<int>();
    private List<int> m_baojilv = new List<int>();
    private List<int> m_movespeed = new List<int>();
    private List<int> m_shengminghuifu = new List<int>();
    private List<int> m_jinglihuifu = new List<int>();
    private List<int> m_baojishanghai = new List<int>();
    private List<int> m_shanghaijianmian = new List<int>();
    private List<int> m_shanghaizengjia = new List<int>();
    private List<int> m_xixue = new List<int>();
    private List<int> m_shanghaifantan = new List<int>();
    private List<int> m_pugongtoselfbuff = new List<int>();
    private List<int> m_pugongtootherbuff = new List<int>();
    private List<int> m_skilladdbuftoself = new List<int>();
    private List<int> m_skilladdbuftoother = new List<int>();

    #region 名称
    /// <summary>
    /// Shared by all rows: entry k holds the text id naming column k+1, so its 18 entries cover
    /// columns 1 to 18 only.
    /// </summary>
    private static List<uint> guiTextIdList;
    #endregion
    /// <summary>
    /// Runs once, before the type is first used, so guiTextIdList is set before
    /// GetTechNameAndValueDic reads it.
    /// </summary>
    static CTechLoader()
    {
        var textIdList = new List<uint>();
        textIdList.Add(9900001);
        textIdList.Add(9900002);
        textIdList.Add(9900003);
        textIdList.Add(9900004);
        textIdList.Add(9900005);
        textIdList.Add(9900006);
        textIdList.Add(9900007);
        textIdList.Add(9900008);
        textIdList.Add(9900009);
        textIdList.Add(9900010);
        textIdList.Add(9900011);
        textIdList.Add(9900012);
        textIdList.Add(9900013);
        textIdList.Add(9900014);
        textIdList.Add(9900015);
        textIdList.Add(9900016);
        textIdList.Add(9900017);
        textIdList.Add(9900018);
        // Published only after all 18 ids are added, in column order.
        guiTextIdList = textIdList;
    }
    public uint techid { get { return GetUInt32(ref m_techid, list[0]); } }

    #region 属性
    /// <summary>
    /// 生命
    /// </summary>
    public List<int> livevaluemax { get { return TransStrToIntList(m_livevaluemax, list[1], '~'); } }

    /// <summary>
    /// Each attribute column is split on '~' into ints with its field as the target;
    /// CalculateAttributeValue expects the result as exactly [type, value].
    /// </summary>
    public List<int> jinlivaluemax { get { return TransStrToIntList(m_jinlivaluemax, list[2], '~'); } }
    /// <summary>
    /// 攻击
    /// </summary>
    public List<int> attackvaluemax { get { return TransStrToIntList(m_attackvalumax, list[3], '~'); } }
    /// <summary>
    /// 防御
    /// </summary>
    public List<int> fangyuvalue { get { return TransStrToIntList(m_fangyuvalue, list[4], '~'); } }
    /// <summary>
    /// 命中值
    /// </summary>
    public List<int> mingzhongvalue { get { return TransStrToIntList(m_mingzhongvalue, list[5], '~'); } }
    /// <summary>
    /// 命中率
    /// </summary>
    public List<int> mingzhonglv { get { return TransStrToIntList(m_mingzhonglv, list[6], '~'); } }
    /// <summary>
    /// 闪避值
    /// </summary>
    public List<int> shanbivalue { get { return TransStrToIntList(m_shanbi, list[7], '~'); } }
    /// <summary>
    /// 闪避率
    /// </summary>
    public List<int> shanbilvvalue { get { return TransStrToIntList(m_shanbilv, list[8], '~'); } }
    /// <summary>
    /// 暴击值
    /// </summary>
    public List<int> baoji { get { return TransStrToIntList(m_baoji, list[9], '~'); } }
    /// <summary>
    /// 暴击率
    /// </summary>
    public List<int> baojilv { get { return TransStrToIntList(m_baojilv, list[10], '~'); } }
    /// <summary>
    /// 移动速度
    /// </summary>
    public List<int> movespeed { get { return TransStrToIntList(m_movespeed, list[11], '~'); } }
    /// <summary>
    /// 生命回复
    /// </summary>
    public List<int> shengminghuifu { get { return TransStrToIntList(m_shengminghuifu, list[12], '~'); } }
    /// <summary>
    /// 复力回复
    /// </summary>
    public List<int> jinglihuifu { get { return TransStrToIntList(m_jinglihuifu, list[13], '~'); } }
    /// <summary>
    /// 暴击伤害
    /// </summary>
    public List<int> baojishanghai { get { return TransStrToIntList(m_baojishanghai, list[14], '~'); } }
    /// <summary>
    /// 伤害减免
    /// </summary>
    public List<int> shanghaijianmian { get { return TransStrToIntList(m_shanghaijianmian, list[15], '~'); } }
    /// <summary>
    /// 伤害增加
    /// </summary>
    public List<int> shanghaizengjia { get { return TransStrToIntList(m_shanghaizengjia, list[16], '~'); } }
    /// <summary>
    /// 吸血
    /// </summary>
    public List<int> xixue { get { return TransStrToIntList(m_xixue, list[17], '~'); } }
    /// <summary>
    /// 伤害反弹
    /// </summary>
    public List<int> shanghaifantan { get { return TransStrToIntList(m_shanghaifantan, list[18], '~'); } }
    /// <summary>
    /// 普攻自身buff
    /// </summary>
    public List<int> pugongbufftoself { get { return TransStrToIntList(m_pugongtoselfbuff, list[19], '~'); } }
    /// <summary>
    /// 普攻他人buff
    /// </summary>
    public List<int> pugongbufftoother { get { return TransStrToIntList(m_pugongtootherbuff, list[20], '~'); } }
    /// <summary>
    /// 技能自身buff
    /// </summary>
    public List<int> skilladdbuftoself { get { return TransStrToIntList(m_skilladdbuftoself, list[21], '~'); } }
    /// <summary>
    /// 技能他人buff
    /// </summary>
    public List<int> skilladdbuftoother { get { return TransStrToIntList(m_skilladdbuftoother, list[22], '~'); } }
    #endregion
    /// <summary>
    /// 计算某一数值类型
    /// </summary>
    /// <param name="curAttri"></param>
    /// <returns></returns>
    public static float CalculateAttributeValue(List<int> curAttri)
    {
        // Anything but exactly two entries, including an empty cell, converts to 0, so
        // GetAttribute skips the column and GetGSValue adds nothing for it.
        if (curAttri.Count != 2)
        {
            return 0;
        }

        int valuetype = curAttri[0];
        int valueNum = curAttri[1];
        float showValue = 0;

        // 0 未知属性
        // 1 数值点
        // 2 万分比

        //  属性计算方式：
        //  数值点： 直接显示数值
        //  万分比： 数值/10000 计算出来是个百分比
        switch (valuetype)
        {
            // Ten-thousandths: a value of 2500 becomes 0.25.
            case (int)TechRecord.TechRecord_ValueTypeEqual.TechRecord_ValueTypeEqualVALUE_RADIX:
                showValue = valueNum / 10000f;
                break;
            // VALUE_MAX and VALUE_UNKNOW both pass the number through, e.g. 150 stays 150.0; a
            // type matching no case leaves showValue at 0.
            case (int)TechRecord.TechRecord_ValueTypeEqual.TechRecord_ValueTypeEqualVALUE_MAX:
                showValue = valueNum;
                break;
            case (int)TechRecord.TechRecord_ValueTypeEqual.TechRecord_ValueTypeEqualVALUE_UNKNOW:
                showValue = valueNum;
                break;
        }

        return showValue;
    }

    /// <summary>
    /// 获得属性值>0的属性名字和属性值
    /// </summary>
    /// <param name="attributeName"></param>
    /// <returns></returns>
    public float GetAttribute(ref string attributeName)
    {
        float attributeValue = 0;
        // Cleared first, so the caller's variable never keeps an earlier name when no column
        // qualifies.
        attributeName = string.Empty;

        // Columns are tried in this fixed order and the first positive value wins. For example, if
        // life, jinli and attack convert to 0 and defence is [VALUE_MAX,30], the method returns 30
        // with defence's text and never reads the later columns.
        attributeValue = CalculateAttributeValue(livevaluemax);
        if (attributeValue > 0)
        {
            attributeName = CGUITextLoader.GetText(9910807);
            return attributeValue;
        }

        attributeValue = CalculateAttributeValue(jinlivaluemax);
        if (attributeValue > 0)
        {
            attributeName = CGUITextLoader.GetText(9910807);
            return attributeValue;
        }

        attributeValue = CalculateAttributeValue(attackvaluemax);
        if (attributeValue > 0)
        {
            attributeName = CGUITextLoader.GetText(9910805);
            return attributeValue;
        }

        attributeValue = CalculateAttributeValue(fangyuvalue);
        if (attributeValue > 0)
        {
            attributeName = CGUITextLoader.GetText(9910806);
            return attributeValue;
        }

        attributeValue = CalculateAttributeValue(mingzhongvalue);
        if (attributeValue > 0)
        {

            attributeName = CGUITextLoader.GetText(9910809);
            return attributeValue;
        }

        attributeValue = CalculateAttributeValue(shanbivalue);
        if (attributeValue > 0)
        {
            attributeName = CGUITextLoader.GetText(9910807);
            return attributeValue;
        }

        attributeValue = CalculateAttributeValue(baoji);
        if (attributeValue > 0)
        {
            attributeName = CGUITextLoader.GetText(9910810);
            return attributeValue;
        }

        attributeValue = CalculateAttributeValue(shengminghuifu);
        if (attributeValue > 0)
        {
            attributeName = CGUITextLoader.GetText(9900012);
            return attributeValue;
        }

        // No column was positive: this returns the last conversion, which is 0 or below, with
        // attributeName left empty.
        return attributeValue;
    }

    /// <summary>
    /// 获得属性字典
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, float> GetPropertyDic()
    {
        return null;
    }

    /// <summary>
    /// 求技能贡献的综合战斗力
    /// </summary>
    /// <returns></returns>
    public float GetGSValue()
    {
        float value = 0;
        // Weighted sum of converted values. A ten-thousandths movespeed of 500 converts to 0.05
        // and adds 0.05 × 50000 = 2500, while a point attack of 120 adds 120 unchanged.
        value = 0.8f * CalculateAttributeValue(livevaluemax);
        value += CalculateAttributeValue(attackvaluemax);
        value += CalculateAttributeValue(fangyuvalue);
        value += 4.8f * CalculateAttributeValue(mingzhongvalue);     // 命中值
        value += 4.8f * CalculateAttributeValue(shanbivalue);        // 闪避值
        value += 6.7f * CalculateAttributeValue(baoji);              // 暴击值
        value += 10000.0f * CalculateAttributeValue(baojishanghai);  // 暴击伤害
        value += 50000.0f * CalculateAttributeValue(movespeed);      // 移动速度
        return value;
    }

    public static Dictionary<string, string> GetTechNameAndValueDic(uint techid)
    {
        // Looks the row up by id through the static download singleton, then formats it with the
        // overload below, which returns null for a null loader.
        CTechLoader techloader = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(techid);
        return GetTechNameAndValueDic(techloader);
    }

    public static Dictionary<string, string> GetTechNameAndValueDic(CTechLoader loader)
    {
        if (loader != null)
        {
            var attributeIdAndValueDic = new Dictionary<int, List<int>>();
            // Column i pairs with guiTextIdList[i-1], and the bound stops at whichever runs out
            // first. With 23 columns and 18 ids, i runs from 1 to 18, so columns 19 to 22 never
            // appear.
            for (int i = 1, max = Math.Min(loader.list.Count(), guiTextIdList.Count + 1); i < max; i++)
            {
                List<int> ids = new List<int>();
                loader.TransStrToIntList(ids, loader.list[i], '~');
                // A first entry of 0 drops the column; the keys are column indices, so they never
                // collide here.
                if (ids != null && ids[0] != 0)
                {
                    attributeIdAndValueDic.Add(i, ids);
                }
            }

            Dictionary<string, string> attributeNameAndValueDic = new Dictionary<string, string>();
            
            foreach (KeyValuePair<int, List<int>> data in attributeIdAndValueDic)
            {
                int index = data.Value[0];
                int value = data.Value[1];
                string attributeAdd = string.Empty;
                // VALUE_MAX prints the raw number; VALUE_RADIX prints hundredths with a percent
                // sign, e.g. 2500 gives "25%"; any other type leaves the string empty.
                if (index == (int)TechRecord.TechRecord_ValueTypeEqual.TechRecord_ValueTypeEqualVALUE_MAX)
                {
                    attributeAdd = value.ToString();
                }
                else if (index == (int)TechRecord.TechRecord_ValueTypeEqual.TechRecord_ValueTypeEqualVALUE_RADIX)
                {
                    attributeAdd = (value / 100.0f).ToString() + "%";
                }

                uint attributeNameTextID = guiTextIdList[data.Key - 1];
                // Column 14, whose name text id is 9900014, is reformatted by parsing the text
                // built above and dividing by 100, e.g. a VALUE_MAX 2500 becomes "25%".
                if (attributeNameTextID == 9900014)
                {
                    attributeAdd = (float.Parse(attributeAdd) / 10000.0f * 100.0f).ToString() + "%";
                }
                string attributeName = CGUITextLoader.GetText(attributeNameTextID);
                // Dictionary.Add throws ArgumentException if two columns resolve to the same
                // localized name.
                attributeNameAndValueDic.Add(attributeName, attributeAdd);
            }

            return attributeNameAndValueDic;
        }

        // A null loader gives null rather than an empty dictionary, so callers of either overload
        // must check for null.
        return null;
    }
}
