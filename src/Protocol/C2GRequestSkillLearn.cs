/*
 * Requests learning a skill, sent as an 8-byte account id, a 4-byte skill id and a 1-byte type, a
 * 13-byte body that Read consumes in the same order.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GRequestSkillLearn : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAccountID);
            bw.Write(uiSkillID);
            bw.Write(uiType);
        }

        public override void Read(BinaryReader br)
        {
            uiAccountID = br.ReadUInt64();
            uiSkillID = br.ReadUInt32();
            uiType = br.ReadByte();
        }

        public UInt64 uiAccountID;
        public UInt32 uiSkillID;
        public Byte uiType;
    }
}
