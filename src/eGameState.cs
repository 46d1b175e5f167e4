/// <summary>
/// Value 0x05 is not used, so converting 5 to this type gives no named member.
/// </summary>
public enum eGameState
{
    LOADING = 0x00,
    eInit = LOADING,// the first loading, before login
    Login = 0x01,
    Home = 0x2,
    WorldMap = 0x3,
    Battle = 0x4,
    ChooseRole = 0x06,
    ArenaUI = 0x07,//竞技场
    WorldMap2D = 0x08,//2d世界地图
    Convoy = 0x09,
    Union = 0x0A,
}
