/*
 * Answers an equip request with a 2-byte result and the affected items. The items follow as a
 * 2-byte count plus PackItemInfo entries, which Read appends to sItemInfoVec.
 */
using System;
using System.IO;
using System.Linq;
using Network;

namespace Protocol
{
    public class G2CAckEquipOnResult : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write((UInt16)sItemInfoVec.Count);   // 改变的装备
            for (int i = 0; i < sItemInfoVec.Count; i++)
            {
                sItemInfoVec[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            UInt16 size = br.ReadUInt16();
            // With a zero count the loop does nothing and the list stays as it was.
            for (ushort i = 0; i < size; i++)
            {
                PackItemInfo item = new PackItemInfo();
                item.Read(br);
                sItemInfoVec.Add(item);
            }
        }

        public UInt16 uiResult; // 0装备成功, 1失败
        public PackItemInfoVec sItemInfoVec = new PackItemInfoVec();
    }
}
