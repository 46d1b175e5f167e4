/*
 * Requests placing a skill in a slot: an 8-byte account id, a 4-byte skill id, then a 1-byte
 * position, so positions range from 0 to 255 and the body is 13 bytes.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GRequestSkillOn : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAccountID);
            bw.Write(uiSkillID);
            bw.Write(uiPos);
        }

        public override void Read(BinaryReader br)
        {
            uiAccountID = br.ReadUInt64();
            uiSkillID = br.ReadUInt32();
            uiPos = br.ReadByte();
        }

        public UInt64 uiAccountID;
        public UInt32 uiSkillID;
        public Byte uiPos;
    }
}
