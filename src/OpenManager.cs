/*
 * Decides whether a feature id is unlocked, using the id's row from the table served by
 * SingletonObject<CStaticDownload<COpenLoader>>, and checking the player's level or whether a map
 * has been passed. For ShowUI rows a locked check shows the row's Description as a red tip unless
 * onlyCheck is set; for HideUI rows the result also switches the given element on or off.
 * CheckFirstOpen walks the same table, asks CheckOpen silently, and picks at most one open row
 * whose guide settings match the current guide type or step, handing it to CheckOpenEffect.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class OpenManager : SingletonObject<OpenManager>
{
	Dictionary<uint, COpenLoader> m_LoaderDic = new Dictionary<uint, COpenLoader>();

	public OpenManager()
	{
	}

	public bool CheckOpen(uint id, CElementBase element = null, bool onlyCheck = false)
	{
		// The table is fetched on the first call rather than in the constructor, and is fetched
		// again on each call while it stays empty.
		if (m_LoaderDic.Count == 0)
			m_LoaderDic = SingletonObject<CStaticDownload<COpenLoader>>.GetInst().GetDict();

		// Id 0 and ids that have no row in the table both count as open, so unknown features are
		// never blocked here.
		if (id == 0)
			return true;

		if (!m_LoaderDic.ContainsKey(id))
			return true;

		COpenLoader loader = m_LoaderDic[id];
		// openKind 1 counts as open without any condition check.
		if (loader.openKind == 1)
			return true;

		eOpenType type = (eOpenType)loader.openKind;
		eOpenCondition condition = (eOpenCondition)loader.condition;
		uint unlockId = loader.conditionId;

		// Any open type other than ShowUI and HideUI reaches the final return false.
		switch (type)
		{
			case eOpenType.ShowUI:
				{
					switch (condition)
					{
						case eOpenCondition.Level:
							{
								if (SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel >= unlockId)
								{
									return true;
								}
								else
								{
									// onlyCheck suppresses the tip so callers such as
									// CheckFirstOpen can query without showing anything to the
									// player.
									if (onlyCheck == false)
										SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(loader.Description, Color.red);

									return false;
								}
							}
						case eOpenCondition.CompleteQuest:
							{
								break;
							}
						case eOpenCondition.GetQuest:
							{
								break;
							}
						case eOpenCondition.PassMap:
							{
								if (SingletonObject<CPlayer>.GetInst().GetCurLevelPassed(unlockId))
								{
									return true;
								}
								else
								{
									if (onlyCheck == false)
										SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(loader.Description, Color.red);

									return false;
								}
							}
						case eOpenCondition.EnterMap:
							{
								break;
							}
					}
					break;
				}
			case eOpenType.HideUI:
				{
					switch (condition)
					{
						case eOpenCondition.Level:
							{
								if (SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel >= unlockId)
								{
									if (element != null)
										element.SetActive(true);

									return true;
								}
								else
								{
									if (element != null)
										element.SetActive(false);

									return false;
								}
							}
						case eOpenCondition.CompleteQuest:
							{
								break;
							}
						case eOpenCondition.GetQuest:
							{
								break;
							}
						case eOpenCondition.PassMap:
							{
								if (SingletonObject<CPlayer>.GetInst().GetCurLevelPassed(unlockId))
								{
									if (element != null)
										element.SetActive(true);

									return true;
								}
								else
								{
									if (element != null)
										element.SetActive(false);

									return false;
								}
							}
						case eOpenCondition.EnterMap:
							{
								break;
							}
					}

					// For HideUI, conditions other than Level and PassMap hide the element and
					// return false.
					if (element != null)
						element.SetActive(false);

					break;
				}
		}

		return false;
	}

	public void CheckFirstOpen()
	{
		foreach (KeyValuePair<uint, COpenLoader> pair in SingletonObject<CStaticDownload<COpenLoader>>.GetInst().GetDict())
		{
			// Only rows whose icon is not "0" and that CheckOpen reports as open go on, checked
			// with onlyCheck true so no tip appears.
			if (pair.Value.icon != "0" && CheckOpen(pair.Value.GetKey(), null, true))
			{
				if (pair.Value.openKind == 1)
					continue;


				// Every branch that calls CheckOpenEffect then breaks, so at most one effect is
				// started per call.
				if (pair.Value.modle == 4 && SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.SecondHomeMain)
				{
					CheckOpenEffect(pair.Value);
					break;
				}
				else if (pair.Value.modle == 6 && SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
				{
					CheckOpenEffect(pair.Value);
					break;
				}
				else if (pair.Value.modle == 5 && SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
				{
					continue;
				}
				else
				{
					// For modle above 6 the guide step is compared with modle minus 1: modle 8
					// fires while the step is below 7. modle 6 outside the JiuGuan guide matches
					// neither branch and is skipped.
					if (pair.Value.modle > 6)
					{
						uint step = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGuideStep;
						if (step < pair.Value.modle - 1)
						{
							CheckOpenEffect(pair.Value);
							break;
						}
					}
					if (pair.Value.modle < 6)
					{
						uint step = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGuideStep;
						if (step < pair.Value.modle)
						{
							CheckOpenEffect(pair.Value);
							break;
						}
					}
				}
			}
			else
			{
				continue;
			}
		}
	}

	void CheckOpenEffect(COpenLoader loader)
	{
		if (loader.icon != "0")
		{
			SingletonObject<BattleGuideMediator>.GetInst().OpenNewOpen(loader);
			// modle 5 and above also start a battle guide whose type value is modle, except 6,
			// which maps to 5; for example modle 7 starts guide type 7.
			if (loader.modle > 4)
			{
				int value = (int)loader.modle;
				if (value == 6)
					value = 5;

				SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide((eGuideType)value);
			}
		}
	}
}
