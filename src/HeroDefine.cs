public class HeroDefine
{
    /// <summary>
    /// Quality of a hero's name colour, from white up to orange.
    /// </summary>
    public enum eHeroQulityDefine
    {
        EHQD_write = 1,
        EHQD_green,
        EHQD_blue,
        EHQD_zhuanshi,
        EHQD_Orange,
    }
}
