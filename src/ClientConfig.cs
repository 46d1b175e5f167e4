/*
 * Holds static client settings: login-server address and port, resource-server address, app key
 * and channel strings, plus flags and version fields. The getters for AccountIP, AccountPort,
 * AppKey and Qudao call ClientMain.GetInst() and switch on its PlatformType at every read. That
 * instance must therefore exist before any such read, unless AccountIP or AccountPort already
 * holds a value. Setting AccountIP or ResourceIP can also ask Unity's
 * Security.PrefetchSocketPolicy to fetch the socket policy from port 843 of the new host. The
 * ResourceIP setter does this only when FORMAL_VERSION is true.
 */
using UnityEngine;
using System.Security.Cryptography;
using XLua;


/// <summary>
/// Settings are chosen from the platform type at each read, unless a value was set: the login
/// server's address and port read back what was set.
/// </summary>
public struct ClientConfig
{
    public static string AccountIP
    {
        get 
        {
            // A null field means AccountIP is unset. Once a non-null value is assigned, it is
            // returned here whatever the platform type is.
            if (m_AccountIP != null) return m_AccountIP;
            switch (ClientMain.GetInst().PlatformType)
            {
                case eVersionPlatform.Local:
                    return "192.168.1.200";
                case eVersionPlatform.Ceshi:
                    return "192.168.1.200";
                case eVersionPlatform.Yunying:
                    return "203.0.113.10";
                case eVersionPlatform.Haiwai:
                    return "203.0.113.20";
                case eVersionPlatform.HaiwaiMyCard:
                    return "203.0.113.20";
                case eVersionPlatform.HaiwaiGoogle:
                    return "203.0.113.20";
                default:
                    {
                        // A platform type not listed above falls back on the Unity runtime. The
                        // Windows or macOS editor gets the first address; every other runtime gets
                        // the second.
                        if (Application.platform == RuntimePlatform.WindowsEditor
                            || Application.platform == RuntimePlatform.OSXEditor)
                        {
                            return "192.168.1.200";
                        }
                        else
                        {
                            return "203.0.113.10";
                        }
                    }
            }
        }
        set
        {
            m_AccountIP = value; 
            // This prefetch does not check FORMAL_VERSION, unlike IsPrefetchSocketPolicy and the
            // ResourceIP setter. It runs on every runtime except the Windows standalone player,
            // and its result is discarded.
            if (Application.platform != RuntimePlatform.WindowsPlayer)
            {
                Security.PrefetchSocketPolicy(m_AccountIP,843);
            }
        }
    }
    
    public static int AccountPort 
    {
        get 
        {
            // A stored 0 counts as unset, so 0 can't be kept as an override. Assigning 0 makes the
            // getter use the platform table again.
            if (m_AccountPort != 0) return m_AccountPort;
            switch (ClientMain.GetInst().PlatformType)
            {
                case eVersionPlatform.Local:
                    return  7001;
                case eVersionPlatform.Ceshi:
                    return  8001;
                case eVersionPlatform.Yunying:
                    return 9104;
                case eVersionPlatform.Haiwai:
                    return 6001;
                case eVersionPlatform.HaiwaiMyCard:
                    return 6001;
                case eVersionPlatform.HaiwaiGoogle:
                    return 6001;
                default:
                    {
                        // Unlisted platform types get 0, the same value the override check above
                        // treats as unset.
                        return 0;
                    }
            }
        }
        set { m_AccountPort = value; }
    }
    
    public static string AppKey 
    {
        get 
        {
            // Only HaiwaiMyCard and HaiwaiGoogle yield a non-empty key; every other platform type,
            // Haiwai included, gets string.Empty. The result comes from this table on each read,
            // not from m_AppKey.
            switch (ClientMain.GetInst().PlatformType)
            {
                case eVersionPlatform.Local:
                    return string.Empty;
                case eVersionPlatform.Ceshi:
                    return string.Empty;
                case eVersionPlatform.Yunying:
                    return string.Empty;
                case eVersionPlatform.HaiwaiMyCard:
                    return "YOUR_MYCARD_APP_KEY";
                case eVersionPlatform.HaiwaiGoogle:
                    return "YOUR_GOOGLE_APP_KEY";
                default: { return string.Empty; }
            }
        }
        set { m_AppKey = value; }
    }
    
    public static string Qudao 
    {
        get
        { 
            // Same split as AppKey: only HaiwaiMyCard and HaiwaiGoogle yield a non-empty string,
            // and m_Qudao is not read here.
            switch (ClientMain.GetInst().PlatformType)
            {
                case eVersionPlatform.Local:
                    return string.Empty;
                case eVersionPlatform.Ceshi:
                    return string.Empty;
                case eVersionPlatform.Yunying:
                    return string.Empty;
                case eVersionPlatform.HaiwaiMyCard:
                    return "MyCard";
                case eVersionPlatform.HaiwaiGoogle:
                    return "Google";
                default: { return string.Empty; }
            }
        }
        set { m_Qudao = value; }
    }

    public static bool IsPrefetchSocketPolicy(string ip)
    {
        bool bValue = true;
        // Returns true without contacting the host on the Windows standalone player or when
        // FORMAL_VERSION is false. Otherwise it returns what Security.PrefetchSocketPolicy reports
        // for port 843.
        if (Application.platform != RuntimePlatform.WindowsPlayer && FORMAL_VERSION)
        {
            bValue = Security.PrefetchSocketPolicy(ip, 843);
        }

        return bValue;
    }

    static string m_AccountIP;//登录服务器ip地址
    static int m_AccountPort;//登录服务器端口号
    static string m_AppKey;//应用于录黑
    static string m_Qudao;//被应用于录黑与GameBi充值界面

    public static string ResourceIP
    {
        get { return m_ResourceIP; }
        set
        {
            m_ResourceIP = value;
            // The field is stored either way. The prefetch runs only off the Windows standalone
            // player and only with FORMAL_VERSION true.
            if (Application.platform != RuntimePlatform.WindowsPlayer && FORMAL_VERSION)
            {
                Security.PrefetchSocketPolicy(m_ResourceIP, 843);
            }
            
        }
    }

    static string m_ResourceIP;//资源服务器ip地址

    /// <summary>
    /// 游戏服务器ID
    /// </summary>
    static string m_serverID;
    public static string ServerID
    {
        get { return m_serverID; }
        set { m_serverID = value; }
    }

    /// <summary>
    /// PVP登录服务器ip
    /// </summary>
    public static string PvpAccountIp = "192.168.1.200";

    /// <summary>
    /// PVP登录服务器端口
    /// </summary>
    public static int PvpAccountPort = 8008;

    //平台模式
    public static ePlatformMode PLATFORM_MODE = ePlatformMode.PlatformMode_SELF;

    public static bool DEBUG_MODE = true;      // 调试模式

    /// <summary>
    /// Besides marking the build, this flag gates the policy prefetch in IsPrefetchSocketPolicy and
    /// in the ResourceIP setter.
    /// </summary>
    public static bool FORMAL_VERSION = false; // 正式客户端标志

    public static eSERVER_VERSION SERVER_VERSION;// 面向的服务器版

    public static int APACHE_CONNECT_NUM = 10;// apache最大连接数量

    public static string VERSION_NAME = "0.18.2";  //版本号
}
