/*
 * Returns a 16-bit uiResult, a 64-bit uiMailId and a list of stBoxItemInfo entries. The fixed part
 * is ten bytes, followed by a 16-bit count and each entry's own encoding.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CAckReadMail : CBaseMsg 
    {
		public G2CAckReadMail(){}
        
        public ushort  				uiResult;   
        public ulong  				uiMailId;   
        public BoxItemList  		vecBoxItemInfo = new BoxItemList();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiMailId);
            bw.Write((UInt16)vecBoxItemInfo.Count);
            for (int i = 0; i < vecBoxItemInfo.Count; ++i)
            {
                vecBoxItemInfo[i].Write(bw);
            }

        }
        /// <summary>
        /// Read appends to the list created at construction, so it expects a fresh instance; the
        /// count sits at body offset 10.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiMailId = br.ReadUInt64();
            UInt16 vecBoxItemInfoCount = br.ReadUInt16();
            for (int i = 0; i < vecBoxItemInfoCount; ++i)
            {
                stBoxItemInfo tmp = new stBoxItemInfo();
                tmp.Read(br);
                vecBoxItemInfo.Add(tmp);
            }

        }
    }
}
