/// <summary>
/// Renderer kinds: SkinMeshRender = 0 and MeshRender = 1.
/// </summary>
public enum eNpcRenderType
{
    SkinMeshRender,
    MeshRender,
}
