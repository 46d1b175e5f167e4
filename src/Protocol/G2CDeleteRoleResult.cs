/*
 * Reports the outcome of a role deletion as a single 2-byte result code, written and read with the
 * same width.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class G2CDeleteRoleResult : CBaseMsg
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
