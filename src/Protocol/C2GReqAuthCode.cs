/*
 * Carries one string, szPhone, whose encoding is handled by Network.Utility; Write and Read pass
 * the same false argument so the two calls match.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GReqAuthCode : CBaseMsg 
    {
		public C2GReqAuthCode(){}
        
        public string  				szPhone;   

        public override void Write(BinaryWriter bw)
        {
            Network.Utility.Write(szPhone, bw, false);

        }
        public override void Read(BinaryReader br)
        {
            szPhone = Network.Utility.ReadString(br, false);

        }
    }
}
