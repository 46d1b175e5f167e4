/*
 * Evaluates the trigger conditions of static script records and hands the outcome to whoever runs
 * them. Both RequestScript overloads look up the CScriptLoader record by ID, ask the NPC or the
 * TriggerManager whether the condition holds, and pass that result, true or false, on to
 * DoScriptResult. The bCheck helpers test up to two conditions, each a comparison sign plus a
 * value from the record, and combine the two flags by the record's relation code.
 */
using System.Collections.Generic;
using XLua;

/// <summary>
/// CNpc脚本管理器
/// </summary>
[Hotfix]
[LuaCallCSharp]
public class ScriptManager
{
	public static void RequestScript(uint uiScriptID, CBaseNpc pNpc, CSkillupInfo pSkillupInfo = null, int nDoScriptCount = 0, uint uiSkillLoaderKey = 0)
	{
		// An unknown script ID ends the request without running anything.
		CScriptLoader pScriptInfo = SingletonObject<CStaticDownload<CScriptLoader>>.GetInst().GetStaticInfo(uiScriptID);
		if (pScriptInfo == null)
			return;
		
		//检测出发条件是否满足
		bool ret = pNpc.isCheckScriptValue(pScriptInfo);
		
		//执行脚本
		pNpc.DoScriptResult(pScriptInfo, ret, pSkillupInfo, nDoScriptCount, uiSkillLoaderKey);
	}

    /// <summary>
    /// 触发器调用脚本
    /// </summary>
    /// <param name="uiScriptID"></param>
    /// <param name="pTrigger"></param>
    public static void RequestScript(uint uiScriptID, BaseTrigger pTrigger)
    {
        CScriptLoader pScriptInfo = SingletonObject<CStaticDownload<CScriptLoader>>.GetInst().GetStaticInfo(uiScriptID);
        if (pScriptInfo == null)
            return;

        TriggerManager manager = SingletonObject<TriggerManager>.GetInst();

        //检测出发条件是否满足
        bool ret = manager.isCheckScriptValue(pScriptInfo);

        //执行脚本
        manager.DoScriptResult(pScriptInfo, ret, pTrigger);
    }

	//属性比较
	public static bool bCheckAttribute(int fMyValue, CScriptLoader pScriptInfo, float fPercent=0)
	{
		bool bFlag1 = false;
		bool bFlag2 = false;

        //百分比计算
        if (fPercent != 0)
        {
            // A nonzero fPercent switches to ratio mode, where record values are read as
            // percentages: fPercent 0.3 against value 50 with sign Less compares 0.3 < 0.5 and
            // passes. A fPercent of exactly zero compares the integer fMyValue instead.
            bFlag1 = bCheckSign<float>(fPercent, pScriptInfo.GetSign1(), pScriptInfo.GetValue1() / 100f);
            bFlag2 = bCheckSign<float>(fPercent, pScriptInfo.GetSign2(), pScriptInfo.GetValue2() / 100f);
        }
        else
        {
            bFlag1 = bCheckSign<int>(fMyValue, pScriptInfo.GetSign1(), pScriptInfo.GetValue1());
            bFlag2 = bCheckSign<int>(fMyValue, pScriptInfo.GetSign2(), pScriptInfo.GetValue2());
        }

		return bCheckNexus(bFlag1, bFlag2, pScriptInfo.GetRelation());
	}

	//检测范围内的npc
	public static bool bCheckArea(CBaseNpc selfNpc, CScriptLoader pScriptInfo)
	{
		bool bFlag1 = false;
		bool bFlag2 = false;

		List<CBaseNpc> npcList = selfNpc.GetRangeNpcList();

		// Each flag latches once any living enemy meets its condition, so the two conditions may
		// be met by different NPCs; an empty list leaves both flags false.
		foreach (CBaseNpc tempNpc in npcList)
		{
			// 一个满足两个都返回
			if (!bFlag1 && tempNpc.NpcGroup != selfNpc.NpcGroup && !tempNpc.IsDead())
			{
				// Condition 1 is the straight-line distance to the enemy, e.g. 4.5 units with sign
				// Less and value 5 passes.
				float fDistance = UnityEngine.Vector3.Distance(selfNpc.GetPosition(), tempNpc.GetPosition());
				bFlag1 = bCheckSign<float>(fDistance, pScriptInfo.GetSign1(), pScriptInfo.GetValue1());
			}

			// Condition 2 tests the angle from selfNpc's facing, between 0 and 180 degrees, and
			// counts only living enemies.
			if (!bFlag2 && tempNpc.NpcGroup != selfNpc.NpcGroup && !tempNpc.IsDead())
			{
				float fAngle = UnityEngine.Vector3.Angle(tempNpc.GetPosition() - selfNpc.GetPosition(),selfNpc.GetTransform().forward);
				bFlag2 = bCheckSign<float>(fAngle, pScriptInfo.GetSign2(), pScriptInfo.GetValue2());
			}
		}

		return bCheckNexus(bFlag1, bFlag2, pScriptInfo.GetRelation());
	}

	//检测方向上
	public static bool bCheckDirection(CBaseNpc selfNpc, CScriptLoader pScriptInfo)
	{
		bool bFlag1 = false;
		bool bFlag2 = false;
		int iQuadrant = 0;

		Dictionary<uint, CBaseNpc> npcDict = selfNpc.BattleScene.GetNpcDict();

		foreach(KeyValuePair<uint, CBaseNpc> kvp in npcDict)
		{
			CBaseNpc otherNpc = kvp.Value;
			if (otherNpc.NpcGroup == selfNpc.NpcGroup || otherNpc.IsDead()) 
				continue;

			// Converts the enemy position into selfNpc's local space, so the quadrant is judged by
			// its local x and y axes.
			UnityEngine.Vector3 localPosition = selfNpc.GetTransform().InverseTransformPoint(otherNpc.GetPosition());

			if (localPosition.y > 0 && localPosition.x > 0)
				iQuadrant = 1;
			else if (localPosition.y > 0 && localPosition.x < 0)
				iQuadrant = 2;
			else if (localPosition.y < 0 && localPosition.x < 0)
				iQuadrant = 3;
			else if (localPosition.y < 0 && localPosition.x > 0)
				iQuadrant = 4;

            iQuadrant = 1; // 只支持第1象限

            // The loop stops at the first enemy that passes; otherwise the flag holds the result
            // for the last enemy checked.
            bFlag1 = bCheckSign<float>(iQuadrant, pScriptInfo.GetSign1(), pScriptInfo.GetValue1());
			
			if (true == bFlag1)
				break;
		}
		
		return bCheckNexus(bFlag1, bFlag2, pScriptInfo.GetRelation());
	}
	
	/// <summary>
	/// 比较操作，等于，小于等于，大于，大于等于，小于，不等于
	/// </summary>
	/// <typeparam name="T">比较值的类型，如int,float等</typeparam>
	/// <param name="dwMyValue">我的属性值</param>
	/// <param name="cSign">比较符号在STATIC文件中字段含义对应的值</param>
	/// <param name="dwValue">要比较的值</param>
	/// <returns></returns>
	private static bool bCheckSign<T>(T dwMyValue, byte cSign, T dwValue)
	{
		// Comparer<T>.Default uses the type's IComparable, so int and float compare numerically.
		System.Collections.Generic.IComparer<T> stComparer = System.Collections.Generic.Comparer<T>.Default;
		
		switch ((eScriptSign)cSign)
		{
			case eScriptSign.Equal:
				return stComparer.Compare(dwMyValue, dwValue) == 0;
			case eScriptSign.Less:
				return stComparer.Compare(dwMyValue, dwValue) < 0;
			case eScriptSign.More:
				return stComparer.Compare(dwMyValue, dwValue) > 0;
			case eScriptSign.MoreAndEqual:
				return stComparer.Compare(dwMyValue, dwValue) >= 0;
			case eScriptSign.LessAndEqual:
				return stComparer.Compare(dwMyValue, dwValue) <= 0;
			case eScriptSign.UnEqual:
				return !(stComparer.Compare(dwMyValue, dwValue) == 0);
		}
		// A sign code outside the six cases counts as satisfied.
		return true;
	}

	private static bool bCheckNexus(bool bFlag1, bool bFlag2, byte cNexus)
	{
		// Relation 0 uses condition 1 alone, 1 requires both and 2 either; any other code returns
		// true whatever the flags.
		switch (cNexus)
		{
			case 0:
				return bFlag1;
			case 1:
				return bFlag1 & bFlag2;
			case 2:
				return bFlag1 | bFlag2;

		}
		return true;
	}
}
