/*
 * Returns a 16-bit uiResult and two lists, IntType values then PackItemInfo entries. Each list
 * carries its own 16-bit count ahead of its elements, so the body runs result, first count, first
 * elements, second count, second elements.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CAckOpenTenBoxResult : CBaseMsg 
    {
		public G2CAckOpenTenBoxResult(){}
        
        public ushort  				uiResult;   
        public IntArray  			vecEquipList = new IntArray();   
        public PackItemInfoVec  	ItemInfoVec = new PackItemInfoVec();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write((UInt16)vecEquipList.Count);
            for (int i = 0; i < vecEquipList.Count; ++i)
            {
                vecEquipList[i].Write(bw);
            }
            bw.Write((UInt16)ItemInfoVec.Count);
            for (int i = 0; i < ItemInfoVec.Count; ++i)
            {
                ItemInfoVec[i].Write(bw);
            }

        }
        /// <summary>
        /// Both lists are appended to the instances created at construction, so Read expects a
        /// fresh object.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            UInt16 vecEquipListCount = br.ReadUInt16();
            for (int i = 0; i < vecEquipListCount; ++i)
            {
                IntType tmp = new IntType();
                tmp.Read(br);
                vecEquipList.Add(tmp);
            }
            // This count can be read only once every IntType element has been consumed, because
            // the two lists are laid out back to back.
            UInt16 ItemInfoVecCount = br.ReadUInt16();
            for (int i = 0; i < ItemInfoVecCount; ++i)
            {
                PackItemInfo tmp = new PackItemInfo();
                tmp.Read(br);
                ItemInfoVec.Add(tmp);
            }

        }
    }
}
