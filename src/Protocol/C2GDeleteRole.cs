/*
 * Encodes a role-deletion request as two 8-byte ids, account then player, so the body is always 16
 * bytes and Read must keep that order.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class C2GDeleteRole : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiAccountId);
            bw.Write(uiPlayerId);
        }

        public override void Read(BinaryReader br)
        {
            uiAccountId = br.ReadUInt64();
            uiPlayerId = br.ReadUInt64();
        }

        public UInt64 uiAccountId;
        public UInt64 uiPlayerId;
    }
}
