/*
 * Serializes a battle start or settlement request: four 4-byte ids, two 8-byte ids, two 2-byte
 * values, then a length-prefixed list of CBattleData entries. The fixed part is 36 bytes (4×4 +
 * 2×8 + 2×2), followed by a 2-byte count. Write and Read walk the fields in the same order, so
 * reordering one side breaks the other.
 */
using System;
using System.IO;
using System.Linq;
using Network;

namespace Protocol
{
    public class C2GRequestOperBattle : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiOperType);
            bw.Write(uiBattleInstanceID);
            bw.Write(uiBattleID);
            bw.Write(uiBattleType);
            bw.Write(uiAccountID);
            bw.Write(uiFriendID);
            bw.Write(uiUseTime);
            bw.Write(uiStart);
            // The count must fit in 16 bits, since Read loops exactly this many times.
            bw.Write((UInt16)uiDataVec.Count);
            for (int i = 0; i < uiDataVec.Count; i++)
            {
                uiDataVec[i].Write(bw);
            }
        }

        public override void Read(BinaryReader br)
        {
            uiOperType = br.ReadUInt32();
            uiBattleInstanceID = br.ReadUInt32();
            uiBattleID = br.ReadUInt32();
            uiBattleType = br.ReadUInt32();
            uiAccountID = br.ReadUInt64();
            uiFriendID = br.ReadUInt64();
            uiUseTime = br.ReadUInt16();
            uiStart = br.ReadUInt16();
            UInt16 battleDataSize = br.ReadUInt16();
            for (ushort i = 0; i < battleDataSize; i++)
            {
                CBattleData befInfo = new CBattleData();
                befInfo.Read(br);
                // Entries are appended to uiDataVec, so Read expects a fresh instance; reading
                // into a reused one keeps the old entries ahead of the new ones.
                uiDataVec.Add(befInfo);
            }
        }

        public UInt32 uiOperType;       //操作类型 1开始战斗 2结算战斗
        public UInt32 uiBattleInstanceID;       //战斗实例化
        public UInt32 uiBattleID;       //关卡ID
        public UInt32 uiBattleType;       //关卡类型
        public UInt64 uiAccountID;
        public UInt64 uiFriendID;
        public UInt16 uiUseTime;
        public UInt16 uiStart;
        public CBattleDataVec uiDataVec = new CBattleDataVec();       //大小取决战斗类型，开始时是一种实力类型（所有属性），结算是另外一种属性类型
    }
}
