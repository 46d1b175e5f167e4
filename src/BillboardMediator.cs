/*
 * Base class for panels that hold a dynamic component, found by the name given to the constructor,
 * and that place child panels over world points seen by a scene camera set through SetCamera.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No), Hotfix(HotfixFlag.Stateless)]
public class BillboardMediator : BaseMediator
{
  protected CDynamicComponent m_pDymComponent;

  protected Camera m_sceneCamera;
  private string m_dynamicComponent;
  public BillboardMediator(string dynamicComponent)
  {
    this.m_dynamicComponent = dynamicComponent;
  }

  protected override void AddEvent()
  {
    m_pDymComponent = (this.panel.GetElementBase(m_dynamicComponent) as CDynamicComponent);
  }

  public void SetCamera(Camera camera)
  {
    m_sceneCamera = camera;
  }

  public Camera GetCamera()
  {
    if (this.m_sceneCamera != null)
    {
      return this.m_sceneCamera;
    }
    UnityEngine.Debug.LogError("the scene camera is null ,");
    return null;
  }

  /// <summary>
  /// Skipped when there is no camera or the mediator is closed. Example: screen point (480, 135) on
  /// a 960x540 screen flips to (480, 405), giving ratios (0.5, 0.75) and panel position (568, 480).
  /// </summary>
  public void UpdatePosition(CPanel panel, Vector3 worldPos)
  {
    if (null == m_sceneCamera)
    {
      return;
    }
    if (!isOpen)
    {
      return;
    }
    Vector3 position = new Vector3(worldPos.x, worldPos.y, worldPos.z);
    Vector3 vector = this.m_sceneCamera.WorldToScreenPoint(position);
    Vector3 vector2 = new Vector3(vector.x, (float)Screen.height - vector.y, vector.z);
    float x = vector2.x / (float)Screen.width;
    float y = vector2.y / (float)Screen.height;
    Vector2 pos = new Vector2(x * 1136f, y * 640f);
    panel.Position = pos;
  }

  public void SetPanelScale(CPanel panel, Vector3 scale)
  {
    if (panel != null)
    {
      panel.LocalScale = scale;
    }
  }

  public void RemoveItem(CPanel panel)
  {
    if (this.m_pDymComponent != null)
    {
        this.m_pDymComponent.RemoveItem(panel);
    }
  }
  public void ClearItem()
  {
    if (this.m_pDymComponent != null)
    {
        this.m_pDymComponent.ClearItem();
    }
  }

  public override void Close(CButton source = null)
  {
    base.Close(source);
  }

  /// <summary>
  /// Same effect as ClearItem; both do nothing when AddEvent found no component.
  /// </summary>
  public void Release()
  {
    if (this.m_pDymComponent != null)
    {
      this.m_pDymComponent.ClearItem();
    }
  }
}
