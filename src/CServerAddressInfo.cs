/// <summary>
/// 服务器地址信息
/// </summary>
public class CServerAddressInfo
{
    /// <summary>
    /// IP地址 
    /// </summary>
    public string szIp;
    /// <summary>
    /// 端口
    /// </summary>
    public ushort uiPort;
    /// <summary>
    /// 服务器ID
    /// </summary>
    public uint uiServerId;

    /// <summary>
    /// Server name, kept next to the address.
    /// </summary>
    public string name;
}
