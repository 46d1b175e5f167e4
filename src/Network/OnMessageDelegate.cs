/*
 * Message handler signatures that take a BinaryReader; only OnMessageDelegate carries XLua's
 * CSharpCallLua attribute.
 */
using System.IO;

namespace Network
{
    [XLua.CSharpCallLua]
    public delegate void OnMessageDelegate(BinaryReader br);
    public delegate void OnNetMessageDelegate(BinaryReader br);
}
