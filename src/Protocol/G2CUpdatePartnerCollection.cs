/*
 * Sends a list of ByteType elements as its whole body, framed by a 16-bit count and followed by
 * each element's own encoding.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CUpdatePartnerCollection : CBaseMsg 
    {
		public G2CUpdatePartnerCollection(){}
        
        public ByteArray  			aPartnerCollection = new ByteArray();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write((UInt16)aPartnerCollection.Count);
            for (int i = 0; i < aPartnerCollection.Count; ++i)
            {
                aPartnerCollection[i].Write(bw);
            }

        }
        /// <summary>
        /// Read appends to the list created at construction, so it expects a fresh instance; a zero
        /// count reads just two bytes.
        /// </summary>
        public override void Read(BinaryReader br)
        {
            UInt16 aPartnerCollectionCount = br.ReadUInt16();
            for (int i = 0; i < aPartnerCollectionCount; ++i)
            {
                ByteType tmp = new ByteType();
                tmp.Read(br);
                aPartnerCollection.Add(tmp);
            }

        }
    }
}
