/*
 * Answers an item removal with a 2-byte result and the 2-byte pack index it concerns, a fixed
 * 4-byte body read in writing order.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class G2CAckRemoveItemResult : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiPackIndex);
        }

        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiPackIndex = br.ReadUInt16();
        }

        public UInt16 uiResult; // 0成功, 1失败
        public UInt16 uiPackIndex; // 背包序列
    }
}
