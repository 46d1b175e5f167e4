/*
 * Sends the client position as the whole body, with POSITION defining its bytes.
 */
using Network;
using System.IO;

namespace Protocol
{
    public class C2GClientAsynPos : CBaseMsg
    {
        public C2GClientAsynPos()
        {

        }

        public override void Write(BinaryWriter bw)
        {
            sPosition.Write(bw);
        }

        public override void Read(BinaryReader br)
        {
            // Read swaps in a fresh POSITION, so earlier references stay untouched.
            sPosition = new Protocol.POSITION();
            sPosition.Read(br);
        }
        
        public POSITION sPosition = new POSITION();
    }
}
