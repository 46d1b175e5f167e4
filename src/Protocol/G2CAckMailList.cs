/*
 * Returns a 16-bit uiResult and then a list of MailMsgInfo entries, framed by a 16-bit count and
 * followed by each entry's own encoding.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CAckMailList : CBaseMsg 
    {
		public G2CAckMailList(){}
        
        public ushort  				uiResult;   
        public MailMsgInfoVec  		vecMailList = new MailMsgInfoVec();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write((UInt16)vecMailList.Count);
            for (int i = 0; i < vecMailList.Count; ++i)
            {
                vecMailList[i].Write(bw);
            }

        }
        /// <summary>
        /// Read appends to the list created at construction, so it expects a fresh instance; a zero
        /// count leaves the list empty.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            UInt16 vecMailListCount = br.ReadUInt16();
            for (int i = 0; i < vecMailListCount; ++i)
            {
                MailMsgInfo tmp = new MailMsgInfo();
                tmp.Read(br);
                vecMailList.Add(tmp);
            }

        }
    }
}
