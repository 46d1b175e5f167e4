/*
 * Notifies added items as a 2-byte count followed by that many PackItemInfo entries, with no
 * result code ahead of the list.
 */
using System;
using System.IO;
using System.Linq;
using Network;

namespace Protocol
{
    public class G2CNotifyAddItem : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            // Only counts up to 65535 can be sent, matching the UInt16 that Read loops over.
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
                sItemInfoVec.Add(item);
            }
        }

        public PackItemInfoVec sItemInfoVec = new PackItemInfoVec();
    }
}
