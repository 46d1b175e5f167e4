/*
 * Pools NPC objects by asset path. GetMemoryObj reuses an idle pooled instance that still has
 * skinned meshes and calls back at once. Otherwise it stores the callback under a fresh index and
 * starts a load that finishes in LoadCompleted.
 */
using System;
using UnityEngine;
using XLua;

[Hotfix, LuaCallCSharp(GenFlag.No)]
public class NpcFactory : ObjectFactory
{
	private SkinnedMeshRenderer[] m_skinMeshRenderers;

	public NpcFactory()
		: base("Npc")
	{
	}

	public override void GetMemoryObj(string sPath, LoadDelegate callback)
	{
		GameObject gameObject = null;
		bool flag = false;
		int count = m_memoryList.Count;
		for (int i = 0; i < count; i++)
		{
			FactoryObject factoryObject = m_memoryList[i];
			if (!(factoryObject.path == sPath) || factoryObject.bUsing)
			{
				continue;
			}
			gameObject = factoryObject.obj;
			// Destroyed entries are removed, and decrementing count and i makes the loop revisit
			// the element that shifted into this slot.
			if (gameObject == null)
			{
				m_memoryList.RemoveAt(i);
				count--;
				i--;
				continue;
			}
			m_skinMeshRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			// A pooled NPC with no SkinnedMeshRenderer, inactive children included, is destroyed
			// and dropped instead of reused.
			if (m_skinMeshRenderers == null || m_skinMeshRenderers.Length <= 0)
			{
				UnityEngine.Object.Destroy(gameObject);
				m_memoryList.RemoveAt(i);
				count--;
				i--;
				m_skinMeshRenderers = null;
				continue;
			}
			m_skinMeshRenderers = null;
			gameObject.transform.parent = null;
			factoryObject.bUsing = true;
			flag = true;
			break;
		}
		if (!flag)
		{
			uint emptyIndexBase = GetEmptyIndexBase();
			m_callbackDict.Add(emptyIndexBase, callback);
			// The load key joins path, "$" and index, e.g. "npc/a" with index 7 gives "npc/a$7".
			LoadHelp.LoadObject(sPath + "$" + emptyIndexBase, sPath, UnityEngine.ThreadPriority.Normal, LoadCompleted, false, true);
		}
		else
		{
			SetActive(gameObject, active: true);
			// A reused object is reactivated and handed back synchronously with "true".
			callback("true", gameObject);
		}
	}
}
