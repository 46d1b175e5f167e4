/*
 * Carries one 32-bit uiAchieveID, so Write and Read each handle exactly four bytes with no prefix.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CNotifyReachAchieve : CBaseMsg 
    {
		public G2CNotifyReachAchieve(){}
        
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
