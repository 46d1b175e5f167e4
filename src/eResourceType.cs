/// <summary>
/// Resource kinds: RESOURCE_NONE = 0 and RESOURCE_STATICDATA = 1.
/// </summary>
public enum eResourceType
{
    RESOURCE_NONE,
    RESOURCE_STATICDATA,           //静态数据资源
}
