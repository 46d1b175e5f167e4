/*
 * Carries one 32-bit uiAchieveID as a four-byte body with no prefix, and Read matches it field for
 * field.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GReqGetAchieveAward : CBaseMsg 
    {
		public C2GReqGetAchieveAward(){}
        
        public uint  				uiAchieveID;   

        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAchieveID);

        }
        public override void Read(BinaryReader br)
        {
            uiAchieveID = br.ReadUInt32();

        }
    }
}
