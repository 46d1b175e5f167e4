/*
 * Notifies a battle timeout with three 4-byte values: battle id, instance id, then the map to
 * return to. Here the battle id precedes the instance id, the reverse of the battle request.
 */
using System;
using System.IO;
using Network;

namespace Protocol
{
    public class G2CNotifyBattleTimeOut : CBaseMsg
    {
        public override void Write(BinaryWriter bw)
        {
            bw.Write(uiBattleID);
            bw.Write(uiBattleInstanceID);
            bw.Write(uiMapID);
        }

        public override void Read(BinaryReader br)
        {
            uiBattleID = br.ReadUInt32();
            uiBattleInstanceID = br.ReadUInt32();
            uiMapID = br.ReadUInt32();
        }

        public UInt32 uiBattleID;       //战斗ID
        public UInt32 uiBattleInstanceID;       //战斗实例化
        public UInt32 uiMapID;       //需要退到的地图
    }
}
