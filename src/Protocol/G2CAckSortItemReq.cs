/*
 * Acknowledges a sort request with only a 2-byte result code, so the whole body is two bytes.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class G2CAckSortItemReq : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
        }

        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
        }

        public UInt16 uiResult;
    }
}
