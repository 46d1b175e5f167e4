/*
 * Has no fields, so Write emits no bytes, Read consumes none, and the body is empty.
 */
using System.IO;
using UnityEngine;

namespace Protocol
{
    public class C2GRequestArenaLog : CBaseMsg 
    {
		public C2GRequestArenaLog(){}

        public override void Write(BinaryWriter bw)
        {

        }
        public override void Read(BinaryReader br)
        {

        }
    }
}
