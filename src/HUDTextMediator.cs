/*
 * Shows floating tip text through a HUDText component under the panel's top/SystemTextTips child.
 * AddEvent finds that component, gives it the UI font and clips the panel to a band around the
 * child. ShowTextTip and ShowCritText open the panel when needed and add text with a pop-in scale
 * curve; calling Open directly only logs an error.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class HUDTextMediator : BaseMediator 
{
    private HUDText m_hudText;

	public HUDTextMediator() : base()
	{

	}
	protected override void AddEvent()
    {
        base.AddEvent();   

        GameObject go = panel.FindChild("top/SystemTextTips");


        if (null != go)
        {
            m_hudText = go.GetComponent<HUDText>();
            m_hudText.trueTypeFont = UIManager.GetInst().GetFont();
        }
        else
        {
            MyLog.LogError("Error : can not fine gameobject SystemTextTips");
        }

        //设置剪裁

        UIPanel myPanel = panel.GetUIPanel;
        if (null != myPanel && null != go)
        {
            //get the position in parrent.
            GameObject goTemp = panel.FindChild("top");
            // The clip centre sits 26 units above the child's combined local y, so a child at 10
            // under a "top" at 100 gives y = 136.
            float y = go.transform.localPosition.y + goTemp.transform.localPosition.y + 26.0f;

            myPanel.clipping = UIDrawCall.Clipping.SoftClip;
            // The Vector4 is centre x, centre y, width 700 and height 200.
            myPanel.baseClipRegion = new Vector4(0.0f, y, 700.0f,200.0f);
        }

    }
	
	public override void Open()
    {
        MyLog.LogError("Error : can function ShowTextTip please");
	}
	
	public override void Close(CButton source = null)
    {
		base.Close (source);
	}
	
	private const float staytime = 0.0f;
	public void ShowTextTip(string tiptext , Color color)
    {
        if (!IsOpen)
            base.Open();

        if (null != m_hudText)
        {
			// Scale grows from 0 to full size by time 0.25; ShowCritText uses the same timing but
			// overshoots to 1.5.
			m_hudText.scaleCurve = new AnimationCurve(new Keyframe(0f, 0f), 
			                                          new Keyframe(0.25f, 1f));
			m_hudText.Add(tiptext,color,staytime);
        }
    }

	public void ShowCritText(string tiptext , Color color)
    {
        if (!IsOpen)
            base.Open();

        if (null != m_hudText)
        {
			m_hudText.scaleCurve = new AnimationCurve(new Keyframe(0f, 0f), 
			                                          new Keyframe(0.25f, 1.5f));
			m_hudText.Add(tiptext,color,staytime);
        }
    }
	public void ShowTextTip(string tiptext)
    {
		ShowTextTip(tiptext,Color.red);
    }
}
