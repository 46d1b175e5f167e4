/// <summary>
/// Ids of interface texts in the text table (CGUITextLoader.GetText).
/// </summary>
public static class UITextConst
{
    public const uint UI_TEXT_9999015 = 9999015;
    public const uint UI_TEXT_9999075 = 9999075;
    public const uint UI_TEXT_9999078 = 9999078;
    public const uint UI_TEXT_9999079 = 9999079;
    public const uint UI_TEXT_9999080 = 9999080;
    public const uint UI_TEXT_9999081 = 9999081;
    public const uint UI_TEXT_9999082 = 9999082;
    public const uint UI_TEXT_9999083 = 9999083;
    public const uint UI_TEXT_9999084 = 9999084;
    public const uint UI_TEXT_9999085 = 9999085;
    public const uint UI_TEXT_9999086 = 9999086;
    public const uint UI_TEXT_9999087 = 9999087;
    public const uint UI_TEXT_9999088 = 9999088;
    public const uint UI_TEXT_9999089 = 9999089;
    public const uint UI_TEXT_9999090 = 9999090;
    public const uint UI_TEXT_9999346 = 9999346;
    public const uint UI_TEXT_9999349 = 9999349;
}
