/*
 * Answers an unequip request with the same layout as the equip answer: a 2-byte result, a 2-byte
 * count, then that many PackItemInfo entries.
 */
using System;
using System.IO;
using System.Linq;
using Network;

namespace Protocol
{
    public class G2CAckUnEuipResult : CBaseMsg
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
            for (ushort i = 0; i < size; i++)
            {
                // Each entry gets its own PackItemInfo, so list elements never share an instance.
                PackItemInfo item = new PackItemInfo();
                item.Read(br);
                sItemInfoVec.Add(item);
            }
        }

        public UInt16 uiResult; // 0成功, 1失败
        public PackItemInfoVec sItemInfoVec = new PackItemInfoVec();
    }
}
