/*
 * Answers a skill-point purchase with a 2-byte result code; the body is exactly those two bytes in
 * both directions.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class G2CSBuySkillPoint : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
        }

        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
        }

        public UInt16 uiResult; // 0 成功, 1失败
    }
}
