using Network;
using Protocol;
using System.IO;
using XLua;

/// <summary>
/// The answer to a GM command (C2GReqGmCmd) the server carried out for a tester.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class GMManager : SingletonObject<GMManager>
{
    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_GM_CMD, GmCmdResult, false);
    }

    private void GmCmdResult(BinaryReader br)
    {
        G2CAckGmCmd msg = new G2CAckGmCmd();
        msg.Read(br);
        if (msg.uiRet == 0)
        {
            MyLog.Log("GM command done");
        }
        else
        {
            MyLog.LogWarning("GM command failed: " + msg.uiRet);
        }
    }
}
