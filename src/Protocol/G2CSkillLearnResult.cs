/*
 * Answers a skill learn request with a 2-byte result, the 4-byte skill id and its 4-byte level, a
 * fixed 10-byte body read in writing order.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class G2CSkillLearnResult : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiSkillID);
            bw.Write(uiSkillLVL);
        }

        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiSkillID = br.ReadUInt32();
            uiSkillLVL = br.ReadUInt32();
        }

        public UInt16 uiResult; // 0 成功, 1失败
        public UInt32 uiSkillID;
        public UInt32 uiSkillLVL;
    }
}
