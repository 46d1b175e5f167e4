/*
 * Particle factory whose SetActive override does nothing, so the base's activation calls leave
 * particle objects unchanged. ResetAnimationDelay resets every AnimationDelay child's timer before
 * toggling their objects.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No), Hotfix]
public class ParticleSystemFactory : ObjectFactory
{
	private AnimationDelay[] anidelay;

	public ParticleSystemFactory()
		: base("Particle")
	{
	}

	protected override void SetActive(GameObject o, bool active)
	{
	}

	private void ResetAnimationDelay(GameObject o, bool active)
	{
		anidelay = o.GetComponentsInChildren<AnimationDelay>();
		if (anidelay != null && anidelay.Length != 0)
		{
			int num = anidelay.Length;
			for (int i = 0; i < num; i++)
			{
				anidelay[i].ResetTime();
			}
			for (int j = 0; j < num; j++)
			{
				anidelay[j].gameObject.SetActive(active);
			}
		}
	}
}
