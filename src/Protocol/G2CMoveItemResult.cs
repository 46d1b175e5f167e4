/*
 * Answers a move request with a 2-byte result and the source and destination slot indices, each 2
 * bytes, giving a fixed 6-byte body; the index order matches C2GReqMoveItem.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class G2CMoveItemResult : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiSrcIndex);
            bw.Write(uiDesIndex);
        }

        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiSrcIndex = br.ReadUInt16();
            uiDesIndex = br.ReadUInt16();
        }

        public UInt16 uiResult; // 0 成功, 1失败
        public UInt16 uiSrcIndex; 
        public UInt16 uiDesIndex; 
    }
}
