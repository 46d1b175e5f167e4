/*
 * Defines one battle data entry, an 8-byte key with an 8-byte and a 4-byte value, making 20 bytes
 * per entry, and a list type that holds these entries for the messages that count-prefix them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Network;

namespace Protocol
{
    public class CBattleDataVec : List<CBattleData>
    {
    }

    public class CBattleData : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiKey);
            bw.Write(uiValue);
            bw.Write(uiValue1);
        }

        public override void Read(BinaryReader br)
        {
            uiKey = br.ReadUInt64();
            uiValue = br.ReadUInt64();
            uiValue1 = br.ReadUInt32();
        }

        public UInt64 uiKey;//属性值的KEY
        public UInt64 uiValue; // 属性值
        public UInt32 uiValue1; // 属性值
    }
}
