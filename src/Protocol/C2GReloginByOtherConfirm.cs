/*
 * Confirms a relogin with just the account id; the body is one little-endian 8-byte value, written
 * and read symmetrically.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GReloginByOtherConfirm : CBaseMsg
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
