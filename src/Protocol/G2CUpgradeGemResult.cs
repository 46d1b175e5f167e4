/*
 * Returns a result, an id, one gem hole, two lists and a trailing byte in one fixed sequence.
 * After a 16-bit uiResult and a 32-bit uiReliceId comes sGemHoleInfo's own encoding, then a
 * counted stGemHole list, then a counted PackItemInfo list, and finally bActiveAttr.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CUpgradeGemResult : CBaseMsg 
    {
		public G2CUpgradeGemResult(){}
        
        public ushort  				uiResult;   
        public uint  				uiReliceId;   
        public stGemHole  			sGemHoleInfo = new stGemHole();   
        public stGemHoleList  		vecNewOpenGemHole = new stGemHoleList();   
        public PackItemInfoVec  	sPackItemList = new PackItemInfoVec();   
        public byte  				bActiveAttr;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiReliceId);
            sGemHoleInfo.Write(bw);
            bw.Write((UInt16)vecNewOpenGemHole.Count);
            for (int i = 0; i < vecNewOpenGemHole.Count; ++i)
            {
                vecNewOpenGemHole[i].Write(bw);
            }
            bw.Write((UInt16)sPackItemList.Count);
            for (int i = 0; i < sPackItemList.Count; ++i)
            {
                sPackItemList[i].Write(bw);
            }
            bw.Write(bActiveAttr);

        }
        /// <summary>
        /// Read replaces sGemHoleInfo with a new instance but appends to both lists created at
        /// construction, so it expects a fresh object.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiReliceId = br.ReadUInt32();
            sGemHoleInfo = new stGemHole();
            sGemHoleInfo.Read(br);
            UInt16 vecNewOpenGemHoleCount = br.ReadUInt16();
            for (int i = 0; i < vecNewOpenGemHoleCount; ++i)
            {
                stGemHole tmp = new stGemHole();
                tmp.Read(br);
                vecNewOpenGemHole.Add(tmp);
            }
            UInt16 sPackItemListCount = br.ReadUInt16();
            for (int i = 0; i < sPackItemListCount; ++i)
            {
                PackItemInfo tmp = new PackItemInfo();
                tmp.Read(br);
                sPackItemList.Add(tmp);
            }
            // bActiveAttr comes last, so it is read only after both variable-length lists have
            // been fully consumed.
            bActiveAttr = br.ReadByte();

        }
    }
}
