/*
 * Carries one 64-bit uiAccountID, so Write and Read move exactly eight bytes with no length prefix
 * or other fields.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GReqAddFriend : CBaseMsg 
    {
		public C2GReqAddFriend(){}
        
        public ulong  				uiAccountID;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAccountID);

        }
        public override void Read(BinaryReader br)
        {
            uiAccountID = br.ReadUInt64();

        }
    }
}
