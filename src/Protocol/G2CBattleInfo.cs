/*
 * Sends battle info for an account: a 2-byte result, the 8-byte account id, then a 2-byte count
 * and that many CKeyValue entries. The fixed header is 12 bytes, so with zero entries the body is
 * exactly 12 bytes.
 */
using System;
using System.IO;
using System.Linq;
using Network;

namespace Protocol
{
    public class G2CBattleInfo : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiResult);
            bw.Write(uiAccountID);
            // The count must fit in 16 bits to match Read's UInt16 loop bound.
            bw.Write((UInt16)battleInfoVec.Count);
            for (int i = 0; i < battleInfoVec.Count; i++)
            {
                battleInfoVec[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            uiResult = br.ReadUInt16();
            uiAccountID = br.ReadUInt64();
            UInt16 SIZE = br.ReadUInt16();
            for (ushort i = 0; i < SIZE; i++)
            {
                CKeyValue info = new CKeyValue();
                info.Read(br);
                battleInfoVec.Add(info);
            }           
        }

        public UInt16 uiResult; // 0成功
        public UInt64 uiAccountID;
        public CKeyValueVec battleInfoVec = new CKeyValueVec();
    }
}
