/// <summary>
/// The player jobs by their job ids (uiPlayerJob). GuanYu and JieYu fight with physical attack,
/// MeiHua and LotusKnight with magic attack.
/// </summary>
public enum EJob
{
    EnumJob_JieYu = 11000001,
    EnumJob_GuanYu = 11000002,
    EnumJob_MeiHua = 11000003,
    EnumJob_LotusKnight = 11000004,
}
