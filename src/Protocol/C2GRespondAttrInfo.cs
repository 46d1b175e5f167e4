/*
 * Reports attribute values plus two combat-power totals. The attribute list comes first behind a
 * 2-byte count, each entry serialized by CAttrValue, and the two 4-byte totals trail it, so they
 * can only be reached after every entry is read.
 */
using System;
using System.IO;
using System.Linq;
using Network;

namespace Protocol
{
    public class C2GRespondAttrInfo : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            // The list length must fit in 16 bits to match the bound of Read's loop.
            bw.Write((UInt16)attrVec.Count);
            for (int i = 0; i < attrVec.Count; i++)
            {
                attrVec[i].Write(bw);
            }
            bw.Write(fight);
            bw.Write(partnerFight);
        }

        public override void Read(BinaryReader br)
        {
            UInt16 ArraySize = br.ReadUInt16();
            for (ushort i = 0; i < ArraySize; i++)
            {
                CAttrValue attr = new CAttrValue();
                attr.Read(br);
                attrVec.Add(attr);
            }
            fight = br.ReadUInt32();
            partnerFight = br.ReadUInt32();
        }

        public UInt32 fight;    //战斗力
        public UInt32 partnerFight;// 伙伴战斗力
        public CAttrValueVec attrVec = new CAttrValueVec();   //人物属性值vec
    }
}
