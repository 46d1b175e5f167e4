using UnityEngine;

/// <summary>
/// The 3D tower of the tower-climbing screen, on a display stage drawn into the screen's texture.
/// The tower model holds one group of floor points per 40 floors, 20 points a group (a point
/// stands for two floors); each point gets its floor node on the screen. The stage camera, which
/// the player drags up and down, starts at the player's floor.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class TowerAvatar : StageLoading
{
    public const string TowerModelPath = "resources/npc/tower/climbtower.x";

    private const int FloorsPerGroup = 40;
    private const int FloorsPerPoint = 2;

    private ClimbTowerMediator m_mediator;
    private int m_layer;

    /// <summary>
    /// bLoop: the stage camera keeps drawing (the tower is dragged).
    /// </summary>
    public TowerAvatar(bool bLoop)
        : base(bLoop)
    {
        StageType = eObjectType.Tower;
        LoadStage = false;
        localPosition = Vector3.zero;
        localRotation = Quaternion.identity;
    }

    public Transform CameraTrans
    {
        get { return GetCamera != null ? GetCamera.transform : null; }
    }

    /// <summary>
    /// Loads the tower; its floor nodes and the camera height follow when it is in.
    /// </summary>
    public void InitTower(int layer, ClimbTowerMediator mediator)
    {
        m_layer = layer;
        m_mediator = mediator;
        LoadModel(TowerModelPath, "tower", null);
    }

    protected override void OnModelLoaded(GameObject model)
    {
        Transform tower = model.transform;
        Transform current = null;
        for (int node = 0; node < tower.childCount; node++)
        {
            Transform group = tower.GetChild(node);
            for (int index = 0; index < group.childCount; index++)
            {
                Transform point = group.GetChild(index);
                if (m_mediator != null && m_mediator.cdynamicLayerComponent != null)
                {
                    ClimbTowerLayerComponent component = new ClimbTowerLayerComponent(m_mediator, point.gameObject, index, node, m_mediator.m_cuiTexture);
                    component.SetCamera();
                }
                int floor = node * FloorsPerGroup + index * FloorsPerPoint + 1;
                if (floor <= Mathf.Max(1, m_layer))
                {
                    current = point;
                }
            }
        }
        Transform cam = CameraTrans;
        if (current != null && cam != null)
        {
            cam.position = new Vector3(cam.position.x, current.position.y, cam.position.z);
        }
    }
}
