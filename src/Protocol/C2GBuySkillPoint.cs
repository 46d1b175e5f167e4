/*
 * Serializes a buy-skill-point request as a single 8-byte account id, written and read back in the
 * same order.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GBuySkillPoint : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAccountID);
        }

        public override void Read(BinaryReader br)
        {
            uiAccountID = br.ReadUInt64();
        }

        public UInt64 uiAccountID;
    }
}
