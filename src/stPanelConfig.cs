/// <summary>
/// Pairs an element name string with an atlas path string.
/// </summary>
public struct stPanelConfig
{
    public string elementName;
    public string atlasPath;
}
