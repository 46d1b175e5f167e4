/*
 * Answers a skill placement with a 2-byte result, a 4-byte skill id, a 1-byte position and a
 * 2-byte level, 9 bytes in all; unlike the learn answer, the level here is only 2 bytes.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class G2CSkillOnResult : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiSkillID);
            bw.Write(uiPos);
            bw.Write(uiLvl);
        }

        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiSkillID = br.ReadUInt32();
            uiPos = br.ReadByte();
            uiLvl = br.ReadUInt16();
        }

        public UInt16 uiResult; // 0 成功, 1失败
        public UInt32 uiSkillID;
        public Byte uiPos;
        public UInt16 uiLvl;
    }
}
