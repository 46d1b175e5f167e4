/*
 * Moves an NPC's name panel each frame to the screen spot above the NPC, scaled into a 1136 by 640
 * UI space, while a panel and camera are set.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class NpcNameUpdatePos : MonoBehaviour
{
    public Camera worldCamera;

	//UI
	public CPanel panel;


	//npc 模型高度
	public float npcHightFix;
	//npc世界坐标
	public Vector3 npcPos = new Vector3();
	// Use this for initialization
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		if(panel != null && worldCamera != null)
		{
			UpdatePosition();
		}
		
	}
	void UpdatePosition()
	{
		
		// A height of zero is replaced with 2.4 and kept. An NPC at y 0 is then projected from y
		// 2.4, its screen y is flipped, and the result is scaled like NewBieUIEffectUpdatePos.
		if(npcHightFix == 0)
		{
			npcHightFix = 2.4f;
		}
		Vector3 newPos = new Vector3(npcPos.x, npcPos.y + npcHightFix, npcPos.z);
		Vector3 tempWorldPosition = worldCamera.WorldToScreenPoint(newPos);
		Vector3 tempPosition = new Vector3(tempWorldPosition.x, Screen.height - tempWorldPosition.y, tempWorldPosition.z);
		float tempScreenPointX = tempPosition.x / Screen.width;
		float tempScreenPointY = tempPosition.y / Screen.height;
		Vector2 ret = new Vector2(tempScreenPointX * 1136, tempScreenPointY * 640);
		panel.Position = ret;

	}


}
