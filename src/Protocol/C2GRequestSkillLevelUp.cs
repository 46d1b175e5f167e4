/*
 * Requests a skill level-up with the same 13-byte layout as the learn request: an 8-byte account
 * id, a 4-byte skill id, then a 1-byte type.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GRequestSkillLevelUp : CBaseMsg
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
        public Byte uiType;//0是玩家 1是灵兽
    }
}
