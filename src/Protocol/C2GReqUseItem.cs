/*
 * Requests using an item from a pack slot: a 2-byte slot index followed by a 2-byte count, so
 * using 3 items from slot 5 sends the bytes 05 00 03 00.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GReqUseItem : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiPackIndex);
            bw.Write(uiCount);
        }

        public override void Read(BinaryReader br)
        {
            uiPackIndex = br.ReadUInt16();
            uiCount = br.ReadUInt16();
        }

        public UInt16 uiPackIndex; // 背包序列
        public UInt16 uiCount;     // 使用数量
    }
}
