/*
 * Requests taking off equipment, identified by a 2-byte unsigned equipment index; the body is
 * exactly those two bytes.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GReqUnEquip : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiEquipIndex);
        }

        public override void Read(BinaryReader br)
        {
            uiEquipIndex = br.ReadUInt16();
        }

        public UInt16 uiEquipIndex;
    }
}
