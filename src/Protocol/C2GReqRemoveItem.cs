/*
 * Requests removal of the item in one pack slot, identified by a 2-byte unsigned index that is the
 * whole body.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GReqRemoveItem : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiPackIndex);
        }

        public override void Read(BinaryReader br)
        {
            uiPackIndex = br.ReadUInt16();
        }

        public UInt16 uiPackIndex;
    }
}
