/*
 * Carries one account id as the entire payload; Write emits it as 8 bytes and Read consumes
 * exactly those 8 bytes.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GClearTeachChapter : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAccountId);
        }

        public override void Read(BinaryReader br)
        {
            uiAccountId = br.ReadUInt64();
        }

        public UInt64 uiAccountId;
    }
}
