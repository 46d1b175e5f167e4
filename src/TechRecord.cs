public class TechRecord
{
    /// <summary>
    /// How a union-technology attribute value is written: 0 unknown, 1 plain points, 2 parts per
    /// ten thousand.
    /// </summary>
    public enum TechRecord_ValueTypeEqual
    {
        TechRecord_ValueTypeEqualVALUE_UNKNOW = 0,
        TechRecord_ValueTypeEqualVALUE_MAX = 1,
        TechRecord_ValueTypeEqualVALUE_RADIX = 2,
    }
}
