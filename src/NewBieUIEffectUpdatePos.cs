/*
 * Keeps a UI button over a fixed world point by projecting that point, one unit higher, into a
 * 1136 by 640 UI space every frame while the button and camera exist.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp]
[Hotfix]
public class NewBieUIEffectUpdatePos : MonoBehaviour {
	
	public Vector3 worldPos;
	
	public CButton m_transform;

	// Update is called once per frame
	void Update () {
		if(m_transform != null && SingletonObject<CCamera>.GetInst().GetCamera() != null)
		{
			GetUIPosition();
		}
	}
	
	public void GetUIPosition()
	{
		// On a 1920x1080 screen, a point that projects to (960,270) flips to y 810, scales to
		// (0.5,0.75) and ends at (568,480).
		Vector3 newPos = new Vector3(worldPos.x, worldPos.y + 1, worldPos.z);
		Vector3 tempWorldPosition = SingletonObject<CCamera>.GetInst().GetCamera().WorldToScreenPoint(newPos);
		Vector3 tempPosition = new Vector3(tempWorldPosition.x, Screen.height - tempWorldPosition.y, tempWorldPosition.z);
		float tempScreenPointX = tempPosition.x / Screen.width;
		float tempScreenPointY = tempPosition.y / Screen.height;
		Vector2 ret = new Vector2(tempScreenPointX * 1136, tempScreenPointY * 640);
		m_transform.Position = ret;
	}
}
