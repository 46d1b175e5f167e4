/*
 * Sends a one-byte uiOperationType and then a list of AddressBookInfo entries. The byte comes
 * first, then a 16-bit entry count, then each entry's own encoding, and Read follows the same
 * sequence.
 */
using System;
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GUploadingAdrlst : CBaseMsg 
    {
		public C2GUploadingAdrlst(){}
        
        /// <summary>
        /// Written as a single byte, so this field holds values from 0 to 255.
        /// </summary>
        public byte  				uiOperationType;   
        public AddressBookList  	infoList = new AddressBookList();   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiOperationType);
            bw.Write((UInt16)infoList.Count);
            for (int i = 0; i < infoList.Count; ++i)
            {
                infoList[i].Write(bw);
            }

        }
        public override void Read(BinaryReader br)
        {
            uiOperationType = br.ReadByte();
            UInt16 infoListCount = br.ReadUInt16();
            for (int i = 0; i < infoListCount; ++i)
            {
                AddressBookInfo tmp = new AddressBookInfo();
                tmp.Read(br);
                infoList.Add(tmp);
            }

        }
    }
}
