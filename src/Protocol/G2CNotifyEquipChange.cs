/*
 * Notifies equipment changes as a 2-byte count and that many PackItemInfo entries, the same layout
 * as the add-item notice but stored in sEquipInfoVec.
 */
using System;
using System.IO;
using System.Linq;
using Network;

namespace Protocol
{
    public class G2CNotifyEquipChange : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write((UInt16)sEquipInfoVec.Count);
            for (int i = 0; i < sEquipInfoVec.Count; i++)
            {
                sEquipInfoVec[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            UInt16 size = br.ReadUInt16();
            for (ushort i = 0; i < size; i++)
            {
                PackItemInfo item = new PackItemInfo();
                item.Read(br);
                // Read appends, so decoding into a reused instance keeps the entries from the
                // previous message.
                sEquipInfoVec.Add(item);
            }
        }

        public PackItemInfoVec sEquipInfoVec = new PackItemInfoVec();
    }
}
