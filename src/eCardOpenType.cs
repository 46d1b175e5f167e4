/// <summary>
/// Card opening contexts: None = 0, then DrawCard and two melting kinds.
/// </summary>
public enum eCardOpenType
{
    None,
    DrawCard,
    PartnerMelting,
    EquipMelting,
}
