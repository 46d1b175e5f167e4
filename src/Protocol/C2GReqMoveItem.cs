/*
 * Asks to move an item between two pack slots; each index is a 2-byte unsigned value, source first
 * then destination, giving a 4-byte body.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GReqMoveItem : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiSrcIndex);
            bw.Write(uiDesIndex);
        }

        public override void Read(BinaryReader br)
        {
            uiSrcIndex = br.ReadUInt16();
            uiDesIndex = br.ReadUInt16();
        }

        public UInt16 uiSrcIndex;
        public UInt16 uiDesIndex;
    }
}
