/*
 * Pools render-avatar roots by path, each with a disabled child camera named "RenderCamema".
 * GetMemoryObj returns an idle pooled root and finds its camera, or builds a new root and camera
 * and adds it to the pool as in use. Callers receive the camera and its object through the ref
 * parameters.
 */
using System;
using UnityEngine;
using XLua;

[Hotfix, LuaCallCSharp(GenFlag.No)]
public class RenderAvatarFactory : ObjectFactory
{
	public RenderAvatarFactory()
		: base("RenderAvatar")
	{
	}

	public GameObject GetMemoryObj(string sPath, ref Camera cam, ref GameObject cameraObj)
	{
		GameObject gameObject = null;
		bool flag = false;
		int count = m_memoryList.Count;
		for (int i = 0; i < count; i++)
		{
			FactoryObject factoryObject = m_memoryList[i];
			if (!factoryObject.path.Equals(sPath) || factoryObject.bUsing)
			{
				continue;
			}
			gameObject = factoryObject.obj;
			// Destroyed entries are removed and the index stepped back to revisit the shifted
			// slot.
			if (gameObject == null)
			{
				m_memoryList.RemoveAt(i);
				count--;
				i--;
				continue;
			}
			gameObject.transform.parent = null;
			factoryObject.bUsing = true;
			flag = true;
			break;
		}
		if (!flag)
		{
			gameObject = new GameObject(sPath);
			// Root and camera use layer 11; culling mask 2560 is 512 + 2048, layers 9 and 11.
			gameObject.layer = 11;
			cameraObj = new GameObject("RenderCamema");
			cameraObj.transform.parent = gameObject.transform;
			cameraObj.transform.localPosition = Vector3.zero;
			cameraObj.layer = 11;
			cam = cameraObj.AddComponent<Camera>();
			cam.cullingMask = 2560;
			cam.orthographic = false;
			cam.fieldOfView = 45f;
			// Disabled, the camera does not render on its own each frame.
			cam.enabled = false;
			cam.useOcclusionCulling = false;
			FactoryObject factoryObject2 = new FactoryObject();
			factoryObject2.path = sPath;
			factoryObject2.bUsing = true;
			factoryObject2.obj = gameObject;
			m_memoryList.Add(factoryObject2);
		}
		else
		{
			SetActive(gameObject, active: true);
			// Reuse depends on the child keeping the exact name "RenderCamema".
			cameraObj = gameObject.transform.Find("RenderCamema").gameObject;
			cam = cameraObj.GetComponent<Camera>();
		}
		return gameObject;
	}
}
