/*
 * AI-controlled battle partner. LoadAI reads partner record 12011001 and hands its skill IDs to
 * the AI. Update removes the HP panel once the game is over, and moves the partner next to the
 * enemy avatar when that avatar steps off a platform.
 */
using System.Collections.Generic;
using UnityEngine;

internal class AIEnemyPartner : BaseBattlePlayer
{
	protected bool m_bAvatarLastFrameInPlatform;

	protected override void LoadAI()
	{
		base.LoadAI();
		// Keys are skill IDs and the values stay null, so only the key set reaches SetAI; the
		// active skill is added only if its static skill data exists.
		Dictionary<uint, CSkillupInfo> dictionary = new Dictionary<uint, CSkillupInfo>();
		CPlayer inst = SingletonObject<CPlayer>.GetInst();
		stPartnerinfo partnerInfoma = SingletonObject<PartnerManager>.GetInst().GetPartnerInfoma(12011001u);
		uint[] array = new uint[1] { partnerInfoma.yb_activeSkillID };
		foreach (uint num in array)
		{
			CSkillLoader staticInfo = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(num);
			if (staticInfo != null)
			{
				dictionary.Add(num, null);
			}
		}
		// The normal skill is added without a check, and Dictionary.Add throws if it equals the
		// active skill ID already added.
		dictionary.Add(partnerInfoma.yb_normalSkillID, null);
		if (m_pAI != null)
		{
			m_pAI.SetAI(1011u, null, dictionary);
		}
	}

	public override void InitPlayer(BattleScene battlescene, uint index, uint npcTypeID, stCharacterCard playerAttr, eNpcSort sort, Vector3 position, Quaternion rotation, eNpcGroup group, int layer, PartnerSortItem partnerInfo, string tag = "AIFriend")
	{
		base.InitPlayer(battlescene, index, npcTypeID, playerAttr, sort, position, rotation, group, layer, partnerInfo, tag);
	}

	public override void Update()
	{
		base.Update();
		if (Input.GetKeyDown(KeyCode.K))
		{
			// Adds minus one more than max HP, e.g. -501 when max HP is 500.
			AddHp(-GetMaxHp() - 1, false);
		}
		if (m_pBattleScene != null && m_pBattleScene.IsGameOver() && m_pHpPanel != null)
		{
			RemoveHpPanel();
		}
		EnemyAvatar inst = SingletonObject<EnemyAvatar>.GetInst();
		if (inst != null)
		{
			// The flag makes the move happen once, on the first frame the avatar is off a platform
			// after being on one.
			if (inst.InPlatform)
			{
				m_bAvatarLastFrameInPlatform = true;
			}
			else if (m_bAvatarLastFrameInPlatform)
			{
				Vector3 position = m_pBattleScene.SummonPosition(inst.GetPosition(), CharacterRadius, false, inst, inst.NpcCollider, false, 1f);
				SetPosition(position, false);
				m_bAvatarLastFrameInPlatform = false;
			}
		}
	}
}
