using Network;
using Protocol;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// The relics ("shengqi") the player has opened, and the gem bag (slots from 6000, one stack
/// per gem colour) whose gems level up the relics' holes.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class WELRETECItemManager : BaseItem
{
    private Dictionary<uint, CReliceInfo> m_reliceDict = new Dictionary<uint, CReliceInfo>();

    public WELRETECItemManager() : base() { }

    public override void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_SEND_CLIENT_RELICE_INFO, SendReliceInfo, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIFY_CLIENT_OPEN_NEWRELICE, OpenNewRelice, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_UPGRADE_RELICE_RESULT, UpgradeGemResult, true);
    }

    /// <summary>
    /// The stack of the gem, or null when the bag has none.
    /// </summary>
    public PackItemInfo GetPackItemToID(uint itemId)
    {
        return ItemList.Find(p => p.uiItemId == itemId);
    }

    public bool IsOpenRelics(uint reliceId)
    {
        return m_reliceDict.ContainsKey(reliceId);
    }

    public CReliceInfo GetReliceInfo(uint reliceId)
    {
        CReliceInfo info;
        m_reliceDict.TryGetValue(reliceId, out info);
        return info;
    }

    /// <summary>
    /// The experience the relic's holes hold: for each hole the experience of the levels it has
    /// passed (its tech rows below its level) plus the experience of its current level, counted
    /// as CReliceLoader.GetAllExp counts the whole.
    /// </summary>
    public uint GetCurrentExp(uint reliceId)
    {
        CReliceInfo info = GetReliceInfo(reliceId);
        CReliceLoader loader = SingletonObject<CStaticDownload<CReliceLoader>>.GetInst().GetStaticInfo(reliceId);
        if (info == null || loader == null)
        {
            return 0;
        }
        uint exp = 0;
        for (int i = 0; i < info.holeList.Count; i++)
        {
            CReliceHoleInfo hole = info.holeList[i];
            List<List<uint>> tech = null;
            switch (hole.uiType)
            {
                case 0: tech = loader.Gethole1Tech(); break;
                case 1: tech = loader.Gethole2Tech(); break;
                case 2: tech = loader.Gethole3Tech(); break;
            }
            if (tech != null)
            {
                for (int j = 0; j < tech.Count; j++)
                {
                    if (tech[j][0] == 0)
                    {
                        continue;
                    }
                    if (tech[j][0] >= hole.uiLevel)
                    {
                        break;
                    }
                    exp += tech[j][1];
                }
            }
            exp += hole.uiCurExp;
        }
        return exp;
    }

    /// <summary>
    /// Feeds the gems to one hole of the relic. The list is copied into the request, as the
    /// caller reuses it.
    /// </summary>
    public void RequestUpRelice(uint reliceId, uint holeType, stGemConsumeList gemList)
    {
        C2GReqUpgradeGem msg = new C2GReqUpgradeGem();
        msg.uiReliceId = reliceId;
        msg.uiGemHoleType = (ushort)holeType;
        for (int i = 0; i < gemList.Count; i++)
        {
            stGemConsumeInfo gem = new stGemConsumeInfo();
            gem.uiGemId = gemList[i].uiGemId;
            gem.uiNum = gemList[i].uiNum;
            msg.sGemConsumeList.Add(gem);
        }
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_GAME_UPGRADE_RELICE, (ushort)ProCG.GAME_ACK_CLIENT_UPGRADE_RELICE_RESULT, msg);
    }

    private void SetRelice(stReliceInfo relice)
    {
        CReliceInfo info = new CReliceInfo();
        info.uiReliceId = relice.uiReliceId;
        info.bActiveAttr = relice.bActiveAttr;
        for (int i = 0; i < relice.sGemHoleList.Count; i++)
        {
            info.holeList.Add(ToHole(relice.sGemHoleList[i]));
        }
        m_reliceDict[relice.uiReliceId] = info;
    }

    private static CReliceHoleInfo ToHole(stGemHole gemHole)
    {
        CReliceHoleInfo hole = new CReliceHoleInfo();
        hole.uiType = gemHole.uiType;
        hole.uiLevel = gemHole.uiLevel;
        hole.uiCurExp = gemHole.uiCurExp;
        return hole;
    }

    private static void SetHole(CReliceInfo info, stGemHole gemHole)
    {
        int pos = info.holeList.FindIndex(h => h.uiType == gemHole.uiType);
        if (pos >= 0)
        {
            info.holeList[pos] = ToHole(gemHole);
        }
        else
        {
            info.holeList.Add(ToHole(gemHole));
        }
    }

    private void SendReliceInfo(BinaryReader br)
    {
        G2CSendReliceInfo msg = new G2CSendReliceInfo();
        msg.Read(br);
        m_reliceDict.Clear();
        for (int i = 0; i < msg.sReliceList.Count; i++)
        {
            SetRelice(msg.sReliceList[i]);
        }
    }

    private void OpenNewRelice(BinaryReader br)
    {
        G2CNotifyOpenNewRelice msg = new G2CNotifyOpenNewRelice();
        msg.Read(br);
        SetRelice(msg.sNewRelice);
    }

    private void UpgradeGemResult(BinaryReader br)
    {
        G2CUpgradeGemResult msg = new G2CUpgradeGemResult();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumReliceErr.ReliceErr_Success)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
        }
        else
        {
            CReliceInfo info = GetReliceInfo(msg.uiReliceId);
            if (info != null)
            {
                SetHole(info, msg.sGemHoleInfo);
                for (int i = 0; i < msg.vecNewOpenGemHole.Count; i++)
                {
                    SetHole(info, msg.vecNewOpenGemHole[i]);
                }
                info.bActiveAttr = msg.bActiveAttr;
            }
        }
        // The gem stacks as they are now, whether or not the gems were taken.
        ItemManager items = SingletonObject<ItemManager>.GetInst();
        for (int i = 0; i < msg.sPackItemList.Count; i++)
        {
            items.UpdateItem(msg.sPackItemList[i]);
        }
        SingletonObject<RelicsUpLevelMediator>.GetInst().SetGem();
    }
}
