/// <summary>
/// 天气上的凹搜
/// </summary>
public enum eWeatherType
{
    /// <summary>
    /// After NONE, each member holds one bit from 0x01 to 0x20, so kinds can be OR-combined.
    /// </summary>
    NONE= 0x00,
    THUNDER= 0x01,
    RAIN = 0x02,
    SNOW = 0x04,
    HAIL = 0x08,
    OTHER=0x10,
    GROUND=0x20,
}
