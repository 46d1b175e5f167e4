/*
 * Rescales this object every frame, in edit mode too, so a background drawn for a 1136x640 layout
 * follows the pixel size of the camera that renders it, divided by the UI scale from UIManager.
 * The anchor mode picks which axes stretch.
 */
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[ExecuteInEditMode]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class BackgroundAnchor : MonoBehaviour {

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

	/// <summary>
	/// The camera and BeforeScale are only filled in here when no camera was assigned; an assigned
	/// camera leaves BeforeScale at its default of one.
	/// </summary>
	void Start () {
        if (mycamera == null)
        {
            mycamera = NGUITools.FindInParents<Camera>(gameObject);
            transform.localScale = Vector3.one;
            BeforeScale = transform.localScale;
        }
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
		// Example: BeforeScale.x 1, camera width 2272 and UI scale 2 give 1 / 1136 * 2272 / 2 = 1.
		case BKAnchor.Anchor_x_y:
            transform.localScale = new Vector3(BeforeScale.x / relativeSize.x * _screenWidth / scale,
                                                BeforeScale.y / relativeSize.y * _screenHeight / scale,
                                                BeforeScale.z);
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
		// Both axes use the height ratio, so the art keeps its aspect ratio while its size follows
		// the screen height.
		case BKAnchor.BasedOnY:
            transform.localScale = new Vector3(BeforeScale.x / relativeSize.y * _screenHeight / scale,
                                                BeforeScale.y / relativeSize.y * _screenHeight / scale,
                                                BeforeScale.z);
			break;
		}
	}
}
