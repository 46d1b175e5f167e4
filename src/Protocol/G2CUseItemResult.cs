/*
 * Answers an item use with a 2-byte result followed by the 2-byte pack index, 4 bytes in all; the
 * count from the request is not echoed.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class G2CUseItemResult : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiIndex);
        }

        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiIndex = br.ReadUInt16();
        }

        public UInt16 uiResult; // 使用结果
        public UInt16 uiIndex;  // 背包序列
    }
}
