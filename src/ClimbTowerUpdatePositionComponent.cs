/*
 * Keeps a UI panel over a world point on every frame once panel, worldCamera and cuiTexture are
 * all set. It projects infoPos to screen space and converts the result to centred UI units.
 */
using UnityEngine;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class ClimbTowerUpdatePositionComponent : MonoBehaviour
{
    //摄像机
    public Camera worldCamera;
    public CPanel panel;
    public CUITexture cuiTexture;
    float uiWidthScale;
    float uiHeightScale;


    private void Start()
    {
        uiWidthScale = SingletonObject<UIManager>.GetInst().GetUIWidthScale();
        uiHeightScale = SingletonObject<UIManager>.GetInst().GetUIHeightScale();
    }

    private void Update()
    {
        if (panel != null && worldCamera != null && cuiTexture != null)
        {
            UpdatePosition();
        }       
    }

    public Vector3 infoPos = new Vector3();

    private void UpdatePosition()
    {
        Vector3 pos = new Vector3(infoPos.x, infoPos.y, infoPos.z);
        Vector3 screenPos = worldCamera.WorldToScreenPoint(pos);
        if (cuiTexture != null)
        {
            // The screen point is shifted to a centre origin and divided by the UI scales cached
            // once in Start: with a width of 1920, an x of 1200 and a scale of 1.5, the panel x is
            // 160.
            panel.CenterPosition = new Vector2((screenPos.x - Screen.width / 2) / uiWidthScale, (screenPos.y - Screen.height / 2) / uiHeightScale);
        }
    }
}
