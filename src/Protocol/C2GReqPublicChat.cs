/*
 * Carries one public chat line whose byte form is decided entirely by Utility; Write and Read must
 * pass the same flag.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GReqPublicChat : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            Utility.Write(szContent, bw, false);
        }

        public override void Read(BinaryReader br)
        {
            szContent = Utility.ReadString(br, false);
        }

        public String szContent;
    }
}
