/// <summary>
/// Layers of models shown in UI screens; partner models of the partner pages go on DEFINE's
/// partner-page layer (31).
/// </summary>
public enum eObjectLayerType
{
    PartnerAvatar = DEFINE.PARTNERPAGE_LAYER,
}
