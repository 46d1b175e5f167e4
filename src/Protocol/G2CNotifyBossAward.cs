/*
 * Wraps one stBossAward that encodes itself; Read swaps in a new instance and fills it, so the
 * earlier object is not reused.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CNotifyBossAward : CBaseMsg 
    {
		public G2CNotifyBossAward(){}
        
        public stBossAward  		sBossAward = new stBossAward();   

        public override void Write(BinaryWriter bw)
        {
            sBossAward.Write(bw);

        }
        public override void Read(BinaryReader br)
        {
            sBossAward = new stBossAward();
            sBossAward.Read(br);

        }
    }
}
