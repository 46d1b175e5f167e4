/*
 * Base message type whose virtual Write and Read do nothing, so subclasses supply their own binary
 * serialization.
 */
using UnityEngine;
using System.IO;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CBaseMsg
{
    public CBaseMsg()
    {

    }

    public virtual void Write(BinaryWriter bw)
    {
  
    }

    public virtual void Read(BinaryReader br)
    {

    }

}
