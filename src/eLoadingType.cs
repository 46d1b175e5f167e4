/// <summary>
/// Loading kinds with explicit values 0 to 9, where NONE is 0.
/// </summary>
public enum eLoadingType
{
    NONE=0,
	LOGIN=1,
	GAME=2,
	BATTLE_SCENE=3,
	BATTLE=4,
	NGUI_ATLAS=5,
	CHOOSE_ROLE = 6,
    Home = 7, 
    BattlePVE = 8,
	PrepareBattle = 9,
}
