/*
 * Keeps a slider sized for a 1136x640 layout in step with the rendering camera's pixel size
 * divided by UIManager's UI scale, every frame and in edit mode. In Anchor_x_y mode it widens the
 * slider's background and foreground widgets from the widths recorded in Start instead of scaling
 * the transform. The other modes rescale the transform as BackgroundAnchor does.
 */
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[ExecuteInEditMode]
public class ProcessAnchor : MonoBehaviour {

	public enum BKAnchor
	{
		Anchor_x,
		Anchor_y,
		Anchor_x_y,
		BasedOnY
	}
	
	public BKAnchor anchor = BKAnchor.Anchor_x_y;

	public Camera mycamera;
	
	public AnchorCamera MyAnchorCamera;
	
	Rect mRect;
	
	private Vector2 relativeSize = Vector2.zero;
    private Vector3 BeforeScale = Vector3.one;
	
	private int BeforeBackgroundWidth;
	private int BeforeProcessWidth;
	
	private UIWidget background;
	private UIWidget process;

	/// <summary>
	/// Needs a UISlider on the same object with both widgets set; their starting widths are the
	/// base for every later resize.
	/// </summary>
	void Start () {
		
        if (mycamera == null)
        {
            mycamera = NGUITools.FindInParents<Camera>(gameObject);
            transform.localScale = Vector3.one;
            BeforeScale = transform.localScale;
        }	
		
		background = GetComponent<UISlider>().backgroundWidget;
		process = GetComponent<UISlider>().foregroundWidget;
		
		BeforeBackgroundWidth = background.width;
		BeforeProcessWidth = process.width;
		
	}

    void Update()
    {
        BackGroundAdapt();
    }

    void BackGroundAdapt()
    {
        float scale = SingletonObject<UIManager>.GetInst().GetUIScale();
        relativeSize = new Vector2(1136f, 640f);
        mRect = mycamera.pixelRect;
        float _screenWidth = mRect.width;
        float _screenHeight = mRect.height;
        switch (anchor)
		{
		// Only the width ratio is used and the result is cut to an int. Example: a 400-wide
		// background, BeforeScale.x 1, camera width 1704 and UI scale 1 give 400 * 1704 / 1136 =
		// 600.
		case BKAnchor.Anchor_x_y:
			
			if(background != null)
			{
                background.width = (int)(BeforeBackgroundWidth * (BeforeScale.x / relativeSize.x * _screenWidth) / scale); 
			}	
			if(process != null)
			{
                process.width = (int)(BeforeProcessWidth * (BeforeScale.x / relativeSize.x * _screenWidth) / scale);
			}	
			
			break;
		
		case BKAnchor.Anchor_x:
            transform.localScale = new Vector3(BeforeScale.x / relativeSize.x * _screenWidth / scale,
                                                            BeforeScale.y,
                                                            BeforeScale.z);
			break;
		case BKAnchor.Anchor_y:
            transform.localScale = new Vector3(BeforeScale.x,
                                                            BeforeScale.y / relativeSize.y * _screenHeight / scale,
                                                            BeforeScale.z);
			break;
		// Both axes follow the height ratio, keeping the aspect ratio.
		case BKAnchor.BasedOnY:
            transform.localScale = new Vector3(BeforeScale.x / relativeSize.y * _screenHeight / scale,
                                                            BeforeScale.y / relativeSize.y * _screenHeight / scale,
                                                            BeforeScale.z);
			break;
		}
	}
}
