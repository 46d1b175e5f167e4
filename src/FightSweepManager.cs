/*
 * Handles sweep battle results. RegisteMessages binds message 3432 on a NetworkClient to
 * resultSweep. resultSweep parses a G2CACKWideBattle, stores its DataVec and hands it to
 * FightSweepMediator to display.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using Network;
using XLua;
using Protocol;

[Hotfix]
[LuaCallCSharp(GenFlag.No)]
public class FightSweepManager : SingletonObject<FightSweepManager>
{
    private uint ui_Key;
    private uint ui_Value;
    private uint ui_Value1;
    public List<CBattleData> datalist = new List<CBattleData>();
    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler(3432, resultSweep, true);
    }

    void resultSweep(BinaryReader br)
    {
        G2CACKWideBattle ack = new G2CACKWideBattle();
        ack.Read(br);

        UnityEngine.Debug.Log(ack.uiRst); 
        // Replaces the previous list rather than appending to it.
        datalist = ack.DataVec;
        SingletonObject<FightSweepMediator>.GetInst().SweepDataRefresh(datalist);
    }

}
