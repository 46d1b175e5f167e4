/*
 * Wraps one BossInfo whose own Write and Read define the body; Read replaces sBossInfo with a new
 * instance before filling it.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CInviteFightBoss : CBaseMsg 
    {
		public G2CInviteFightBoss(){}
        
        public BossInfo  			sBossInfo = new BossInfo();   

        public override void Write(BinaryWriter bw)
        {
            sBossInfo.Write(bw);

        }
        public override void Read(BinaryReader br)
        {
            sBossInfo = new BossInfo();
            sBossInfo.Read(br);

        }
    }
}
