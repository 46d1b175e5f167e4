/*
 * Sends item info as a 2-byte count and that many PackItemInfo entries, the whole body being the
 * list.
 */
using System;
using System.IO;
using System.Linq;
using Network;

namespace Protocol
{
    public class G2CSendItemInfo : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            // Only lists of up to 65535 entries fit the count that Read loops over.
            bw.Write((UInt16)sItemInfoVec.Count);
            for (int i = 0; i < sItemInfoVec.Count; i++)
            {
                sItemInfoVec[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            UInt16 size = br.ReadUInt16();
            for (ushort i = 0; i < size; i++)
            {
                PackItemInfo item = new PackItemInfo();
                item.Read(br);
                // Appends to the existing list.
                sItemInfoVec.Add(item);
            }
        }

        public PackItemInfoVec sItemInfoVec = new PackItemInfoVec();
    }
}
