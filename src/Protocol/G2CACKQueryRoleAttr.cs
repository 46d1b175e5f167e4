/*
 * Wraps one PVPFightPlayerInfo whose own methods define the body; Read swaps in a new instance
 * before filling it.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CACKQueryRoleAttr : CBaseMsg 
    {
		public G2CACKQueryRoleAttr(){}
        
        public PVPFightPlayerInfo  	sPlayerInfo = new PVPFightPlayerInfo();   

        public override void Write(BinaryWriter bw)
        {
            sPlayerInfo.Write(bw);

        }
        public override void Read(BinaryReader br)
        {
            sPlayerInfo = new PVPFightPlayerInfo();
            sPlayerInfo.Read(br);

        }
    }
}
