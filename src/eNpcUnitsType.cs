/// <summary>
/// Ground is 0, so an unset unit type reads as Ground.
/// </summary>
public enum eNpcUnitsType
{
    Ground = 0,     //地面
    Air = 1,        //空中
};
