/*
 * Requests equipping the item at a pack slot, sent as a 2-byte unsigned index, so slots range from
 * 0 to 65535.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GReqEquipOn : CBaseMsg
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
