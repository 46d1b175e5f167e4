/*
 * Wraps one stReliceInfo that encodes itself; Read builds a new instance and fills it, replacing
 * the one created at construction.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class G2CNotifyOpenNewRelice : CBaseMsg 
    {
		public G2CNotifyOpenNewRelice(){}
        
        public stReliceInfo  		sNewRelice = new stReliceInfo();   

        public override void Write(BinaryWriter bw)
        {
            sNewRelice.Write(bw);

        }
        public override void Read(BinaryReader br)
        {
            sNewRelice = new stReliceInfo();
            sNewRelice.Read(br);

        }
    }
}
