/*
 * Holds convoy state for two modes: supplies, stored under the "convoy" key, and reiki, stored
 * under the "caiji" key. It sends the client requests and handles the server replies bound in
 * RegisteMessages. Each request method stores its type in CurrentType first, and the reply
 * handlers read it to choose the scene or mediator to update. Log replies are turned into colored
 * text by InfoText, pushed to ConvoyInfoMediator when the matching mediator is open, and appended
 * to a capped history in PlayerPrefs; SendGetConvoyInfoMsg sends the newest stored id with the
 * next log request. Convoy data replies are padded with client-made NPC ships kept in npcDic,
 * which CreateNpc later reads to build a plunder opponent.
 */
using System.Collections.Generic;
using System;
using Protocol;
using Network;
using System.IO;
using UnityEngine;
using System.Text;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix]
public class ConvoyManager : SingletonObject<ConvoyManager>
{
    /// <summary>
    /// Shared mode, also read by ConvoyInfoMediator; StartConvoy, getConvoyInfo, RefreshConvoy and
    /// Plunder set it before sending, so the later replies are handled for that mode.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public EnumConvoyType CurrentType = EnumConvoyType.EnumConvoyType_supplies;

    public ConvoyScene m_sceneobj;
    /// <summary>
    /// Other players' ships plus generated NPC ships from the last data reply; ClearShips sets this
    /// to null until the next reply builds a new list.
    /// </summary>
    public List<ConvoyInfo> CuurentOtherShips;
    public ConvoyInfo CuurentMyShip;

    public GameObject m_curShipObj;//当前展示的船
    /// <summary>
    /// These counters are read from the player info on each access, not cached here.
    /// </summary>
    public uint ConvoyCount { get { return SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiConvoyCount; } }
    public uint ConvoyPlunderCount { get { return SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiConvoyPlunderCount; } }
    public uint ReikiCount { get { return SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiReikiCount; } }
    public uint ReikiPlunderCount { get { return SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiReikiPlunderCount; } }
    public uint ConvoyId { get { return SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiConvoyId; } }
    public uint ReikiId { get { return SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiReikiId; } }
    //------------------------------------------------------战斗相关

    #region 战斗相关
    bool bRefreshPlayer = false;
    /// <summary>
    /// 刷新按钮对战斗结果判断
    /// </summary>
    public byte challengeRst;
    /// <summary>
    /// 玩家和NPC的战力
    /// </summary>
    public float playerGS;
    public float enemyGS;
    /// <summary>
    /// 敌人可见阵容信息
    /// </summary>
    public stArenaAvatarInfo enemyAvatarInfo = new stArenaAvatarInfo();
    /// <summary>
    /// 敌人加密属性
    /// </summary>
    public stCharacterCard enemyCharacterCard = new stCharacterCard();
    public List<CSkillValue> enemySkillInfo = new List<CSkillValue>();
    /// <summary>
    /// 宠物id
    /// </summary>
    public uint petID;
    /// <summary>
    /// 坐骑id
    /// </summary>
    public uint mountID;
    /// <summary>
    /// 队员信息
    /// </summary>
    public PartnerSortItem partner;
    /// <summary>
    /// Npc词典
    /// </summary>
    Dictionary<int, ArenaNpcManager> npcDic = new Dictionary<int, ArenaNpcManager>();
    /// <summary>
    /// 颜色
    /// </summary>
    string[] QualityColor = { "[FFFFFF]", "[00FF00]", "[00A2E8]", "[A34CA4]", "[FF7F27]" };
    #endregion
    #region NetWorkFun

    public void RegisteMessages(NetworkClient pClient)
    {
        // Binds each reply id to its handler on the given client; the request methods below rely
        // on these bindings for their replies.
        pClient.AddOnMessageHandler((ushort)SMsgID.MSG_G2C_ACK_NOTIFY_CONVOY_DATA, GetConvoyDataResult, true);
        pClient.AddOnMessageHandler((ushort)SMsgID.MSG_G2C_ACK_CONVOY_REFRESH, ConvoyRefreshResult, true);
        pClient.AddOnMessageHandler((ushort)SMsgID.MSG_G2C_NOTIFY_CONVOY_START, ConvoyStartResult, true);
        pClient.AddOnMessageHandler((ushort)SMsgID.MSG_G2C_ACK_CONVOY_PLUNDER, PlunderResult, true);
        pClient.AddOnMessageHandler((ushort)SMsgID.MSG_G2C_NOTIFY_CONVOY_PLUNDERED, PlunderedResult, true);
        pClient.AddOnMessageHandler((ushort)SMsgID.MSG_G2C_ACK_NOTIFY_CONVOY_LOG, GetLogResult, false);
    }

    //请求日志
    public void GetLog(EnumConvoyType type, uint lastId)
    {
        // lastId is the id of the newest stored log line, or 0 when none is stored, as
        // SendGetConvoyInfoMsg computes it.
        C2GGetConvoyLog msg = new C2GGetConvoyLog();
        msg.uiType = (uint)type;
        msg.uiLastId = lastId;
        NetworkClient.GetNetworkClient().SendMessage((ushort)SMsgID.MSG_C2G_REQT_GET_CONVOY_LOG, (ushort)SMsgID.MSG_G2C_ACK_NOTIFY_CONVOY_LOG, msg);
    }

    //获得日志
    public void GetLogResult(BinaryReader br)
    {
        G2CNotifyConvoyLog msg = new G2CNotifyConvoyLog();
        msg.Read(br);

        for (int i = 0; i < msg.vecLog.Count; i++)
        {
            // The key is rebuilt for each entry because its suffix depends on that entry's convoy
            // id: ids above 5 go under "caiji", the rest under "convoy".
            string key = SingletonObject<LoginScene>.GetInst().GetCurrentLoginAvatar().uiPlayerId.ToString();
            uint id = msg.vecLog[i].uiID;

            string infoText = InfoText(msg.vecLog[i]);
            if (msg.vecLog[i].uiConvoyId > 5)
            {
                key += "caiji";
            }
            else
            {
                key += "convoy";
            }

            //只有对应界面打开的时候才能收到通知
            if((msg.vecLog[i].uiConvoyId > 5 && SingletonObject<CaijiMediator>.GetInst().IsOpen) || (msg.vecLog[i].uiConvoyId <= 5 && SingletonObject<ConvoyMediator>.GetInst().IsOpen))
            {
                // A line is shown live only when the mediator for its mode is open; it is stored
                // below either way.
                SingletonObject<ConvoyInfoMediator>.GetInst().addConvoyInfo(infoText);
            }

            //保存信息：1.记录信息；2.记录最后一条信息的ID。
            if (PlayerPrefs.HasKey(key))
            {
                string localInfo = PlayerPrefs.GetString(key);
                localInfo = WWW.UnEscapeURL(localInfo);

                // The stored string alternates id and text, so twenty or more segments means ten
                // or more entries.
                string[] strList = localInfo.Split('$');

                // At the cap, the oldest id, its text and both '$' separators are cut before the
                // new pair is added, which keeps ten entries. For example, "1$a$2$b" loses 1+1+2 =
                // 4 characters and becomes "2$b".
                if(strList.Length >= 20)
                {
                    //超出20条，去掉一条
                    localInfo = localInfo.Remove(0, strList[0].Length + strList[1].Length + 2);
                }

                // Later pairs are appended with a leading '$', while the first pair in the else
                // branch has none, so the string never starts with a separator.
                localInfo = localInfo +"$"+ id.ToString() + "$" + infoText;

                // The whole history is URL-escaped before storing; each reader unescapes it before
                // splitting.
                localInfo = WWW.EscapeURL(localInfo);
                PlayerPrefs.SetString(key, localInfo);
            }
            else
            {
                string localInfo = id.ToString() + "$" + infoText;

                localInfo = WWW.EscapeURL(localInfo);
                PlayerPrefs.SetString(key, localInfo);
            }
        }
        Debug.Log("获得的信息："+msg.vecLog.Count);
    }

    string GetItemNameById(uint id)
    {
        // Starts from a default name text and replaces it only for the four listed item ids.
        string itemName = CGUITextLoader.GetText(9999112);

        switch(id)
        {
            case 41900101:
                itemName = CGUITextLoader.GetText(9999113);
                break;
            case 42000101:
                itemName = CGUITextLoader.GetText(9999114);
                break;
            case 41900104:
                itemName = CGUITextLoader.GetText(9999115);
                break;
            case 43000101:
                itemName = CGUITextLoader.GetText(9999116);
                break;
        }

        return itemName;
    }

    //拼接信息
    public string InfoText(ConvoyLog log)
    {
        //保存的字符--拥有"[FFFFFF]"正常显示字色的字符
        StringBuilder sbAll = new StringBuilder();
        //拼接时间
        DateTime utcTime = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(log.uiTime);
        // uiTime is counted in seconds from the Unix epoch in UTC and is shifted to the device's
        // local time before formatting.
        utcTime = utcTime.ToLocalTime();
        // Formats as [year/MM/dd/HH:mm] with AddZero padding, so month 3 and minute 5 become "03"
        // and "05".
        string infoTime = "[" + utcTime.Year.ToString() + "/" + AddZero(utcTime.Month) + "/" + AddZero(utcTime.Day)
                      + "/" + "" + AddZero(utcTime.Hour) + ":" + AddZero(utcTime.Minute) + "]";
        //马车名字
        string convoyName= SingletonObject<CStaticDownload<CConvoyLoader>>.GetInst().GetStaticInfo(log.uiConvoyId).MaCheName;
        //对应的解析
        StringBuilder sbInfo = new StringBuilder();
        
        //颜色
        if(log.uiConvoyId > 5)
        {
            // Ids 6 and up and ids 1 to 5 share the same five color tags: id 7 uses index 1, and
            // so does id 2. The trailing white tag restores normal text color after the name.
            convoyName = QualityColor[log.uiConvoyId - 6] + convoyName + "[FFFFFF]";
        }
        else
        {
            convoyName = QualityColor[log.uiConvoyId - 1] + convoyName + "[FFFFFF]";
        }

        //奖励字符
        
        string award;

        // uiType selects one of three templates: delivery reward, successful plunder, or any other
        // value, which falls to the last branch naming the attacker.
        if(log.uiType == (int)EnumGameSvrErrorCode.BLE_CONVOY_DELIVER_GAIN)//完成护送获得奖励
        {
            award = string.Empty;
            Debug.Log("护送奖励数目：" + log.vecReward.Count);
            //获得奖励
            for (int i = 0; i < log.vecReward.Count; i++)
            {
                // Rewards are joined as count followed by item name, separated by full-width
                // commas, so counts 3 and 2 give "3<name>，2<name>".
                award = award + log.vecReward[i].count.ToString() + GetItemNameById(log.vecReward[i].id);

                if(i != log.vecReward.Count - 1)
                {
                    award += "，";
                }
            }

            sbInfo = sbInfo.Append(CGUITextLoader.GetText(9999117)).Append(convoyName).Append(CGUITextLoader.GetText(9999118)).Append(award);
        }
        else if(log.uiType == (int)EnumGameSvrErrorCode.BLE_CONVOY_PLUNDER_SUCCESS)//玩家掠夺成功
        {
            string defendPlayer;

            // Defender ids above 2000 are players, shown through Common.SetPlayerName inside blue
            // tags; lower ids are NPCs named by a new ArenaNpcManager for that id.
            if (log.uiDefenderPid > 2000)
            {
                defendPlayer = "[00A2E8]" + Common.SetPlayerName(log.strDefendeName) + "[FFFFFF]";
            }
            else
            {
                ArenaNpcManager npcManager = new ArenaNpcManager((int)log.uiDefenderPid);
                defendPlayer = npcManager.npcName;
                Debug.Log(log.uiDefenderPid);
            }

            // With no rewards, a different closing text takes the place of the award list.
            if (log.vecReward.Count > 0)
            {
                award = string.Empty;
                for (int i = 0; i < log.vecReward.Count; i++)
                {
                    award = award + log.vecReward[i].count.ToString() + GetItemNameById(log.vecReward[i].id);

                    if (i != log.vecReward.Count - 1)
                    {
                        award += "，";
                    }
                }
                sbInfo = sbInfo.Append(CGUITextLoader.GetText(9999119)).Append(defendPlayer).Append(CGUITextLoader.GetText(9999120)).Append(convoyName).Append(CGUITextLoader.GetText(9999121)).Append(award);
            }
            else
            {
                sbInfo = sbInfo.Append(CGUITextLoader.GetText(9999119)).Append(defendPlayer).Append(CGUITextLoader.GetText(9999120)).Append( convoyName).Append(CGUITextLoader.GetText(9999122));
            }

        }
        else //掠夺失败
        {
            string attackPlayer;

            attackPlayer = "[00A2E8]" + Common.SetPlayerName(log.strAttackName) + "[FFFFFF]";

            if(log.vecReward.Count >0)
            {
                award = string.Empty;
                for (int i = 0; i < log.vecReward.Count; i++)
                {
                    award = award + log.vecReward[i].count.ToString() + GetItemNameById(log.vecReward[i].id);

                    if (i != log.vecReward.Count - 1)
                    {
                        award += "，";
                    }
                }
                
                sbInfo = sbInfo.Append(attackPlayer).Append(CGUITextLoader.GetText(9999123)).Append( convoyName).Append(CGUITextLoader.GetText(9999124)).Append( award);
            }
            else
            {
                sbInfo = sbInfo.Append(attackPlayer).Append(CGUITextLoader.GetText(9999123)).Append( convoyName ).Append( CGUITextLoader.GetText(9999125));
            }
        }

        // The final line is the time in red, a white separator, then the body, closed with a white
        // tag so the following text is not tinted.
        sbAll = sbAll.Append("[FF0000]").Append(infoTime).Append("[FFFFFF]").Append("，").Append(sbInfo).Append("[FFFFFF]");

        return sbAll.ToString();
    }

    //年月或时间补零操作
    string AddZero(int date)
    {
        string str;
        // Pads only values below 10 with one zero: 7 gives "07" and 12 stays "12".
        if (date < 10)
        {
            str = "0" + date.ToString();
        }
        else
        {
            str = date.ToString();
        }
        return str; 
    }

    #endregion NetWorkFun
    public void ClearShips()
    {

        // Drops only the references to ship data; scene objects are removed by DestroyMyObj and
        // DestroyOtherObj.
        CuurentMyShip = null;
        CuurentOtherShips = null;
    }

    //打开船界面
    public void OpenConvoyInfo(GameObject go)
    {

    }

    public void SetShipScene(ConvoyScene go)
    {
        // CreatShip, CreateMyShip, the destroy methods and ReSetGetWay all use this scene, so it
        // must be set before a supplies data or start reply arrives.
        m_sceneobj = go;
    }

    //出发
    public void StartConvoy(EnumConvoyType type)
    {
        CurrentType = type;
        C2GConvoyStart msg = new C2GConvoyStart();
        msg.uiType = (uint)type;
        NetworkClient.GetNetworkClient().SendMessage((ushort)SMsgID.MSG_C2G_CONVOY_START, (ushort)SMsgID.MSG_G2C_NOTIFY_CONVOY_START, msg);
    }
    //获取护送信息
    public void getConvoyInfo(EnumConvoyType type, bool bRefreshPlayer = false)
    {
        CurrentType = type;
        // Kept until the data reply, where it decides whether the refresh-player cooldown is
        // restarted.
        this.bRefreshPlayer = bRefreshPlayer;
        C2GGetConvoyData msg = new C2GGetConvoyData();
        msg.uiType = (uint)type;
        NetworkClient.GetNetworkClient().SendMessage((ushort)SMsgID.MSG_C2GV_REQT_GET_CONVOY_DATA, (ushort)SMsgID.MSG_G2C_ACK_NOTIFY_CONVOY_DATA, msg);
    }

    public void RefreshConvoy(EnumConvoyType type)
    {
        CurrentType = type;
        C2GConvoyRefresh msg = new C2GConvoyRefresh();
        msg.uiType = (uint)type;
        NetworkClient.GetNetworkClient().SendMessage((ushort)SMsgID.MSG_C2G_CONVOY_REFRESH, (ushort)SMsgID.MSG_G2C_ACK_CONVOY_REFRESH, msg);
    }

    //掠夺
    public void Plunder(UInt64 id, EnumConvoyType type)
    {
        // The mode is stored before the limit checks. Once ten or more plunders are counted for
        // the mode, the call returns without a request or a message.
        CurrentType = type;
        if (type == EnumConvoyType.EnumConvoyType_reiki)
        {
            //如果可掠夺次数大于等于总任务下限掠夺数则不能掠夺
            if (10 <= ReikiPlunderCount)
                return;
        }
        else if (type == EnumConvoyType.EnumConvoyType_supplies)
        {
            if (10 <= ConvoyPlunderCount)
                return;
            //关闭任务列表和马车展示界面
            if(SingletonObject<ConvoyMediator>.GetInst().IsOpen)
            {
                // Only supplies mode closes these views here; in reiki mode CaijiMediator is
                // closed later by OpenPlunderBattle.
                SingletonObject<ConvoyMediator>.GetInst().Close();
            }
            if(SingletonObject<ConvoyPlunderMediator>.GetInst().IsOpen)
            {
                SingletonObject<ConvoyPlunderMediator>.GetInst().Close();
            }
        }

        //跳转NPC生成&进入战斗
        if(id <= 2000)
        {
            // Ids up to 2000 are the NPC ships generated in GetConvoyDataResult and are fought as
            // robots; larger ids are players whose attributes are queried first.
            ArenaManager.GetInst().ChallengeRobot((uint)id, eBattleType.Plunder);
        }
        //跳转玩家数据接收&战斗
        else
        {    
            ArenaManager.GetInst().OnC2GQueryRoleAttr(id,0);
        }
    }

    #region MsgRecFun
    void GetConvoyDataResult(BinaryReader br)
    {
        G2CNotifyConvoyData msg = new G2CNotifyConvoyData();
        msg.Read(br);

        //刷新按钮CD
        if(bRefreshPlayer)
        {
            // The cooldown is restarted on the mediator for the current mode, and only when
            // getConvoyInfo was called with bRefreshPlayer set.
            if(ConvoyManager.GetInst().CurrentType == EnumConvoyType.EnumConvoyType_reiki)
            {
                SingletonObject<CaijiMediator>.GetInst().SetRefreshPlayerCd();
            }
            else
            {
                SingletonObject<ConvoyMediator>.GetInst().SetRefreshPlayerCd();
            }
        }
        // A new list is assigned before DestroyOtherObj clears it, so the clear never meets the
        // null that ClearShips leaves.
        CuurentOtherShips = new List<ConvoyInfo>();
        CuurentMyShip = null;

        if (CurrentType == EnumConvoyType.EnumConvoyType_supplies)//只有人的马车需求刷新，采集不需要
        {
            DestroyOtherObj();
            DestroyMyObj();
        }

        //客户端NPC生成,初始数量10个
        npcDic.Clear();
        // NPCs fill the list up to ten ships that are not the player's own: four such ships from
        // the server add six NPCs, and ten or more add none.
        int npcNum = 10;
        for (int i = 0; i < msg.convoyInfoVec.Count; i++)
        {
            if(msg.convoyInfoVec[i].uiPlayerId != SingletonObject<LoginScene>.GetInst().GetCurrentLoginAvatar().uiPlayerId)
            {
                //NPC数量减少
                npcNum--;
            }
        }
        List<int> roleIdList = new List<int>();

        //新建列表，数量是npcNum
        for (int i = 0; i < npcNum; i++)
        {
            ConvoyInfo info = new ConvoyInfo();
            int roleid;
            while (true)
            {
                // Int Random.Range excludes its upper bound, so ids run from 1000 to 1999. The
                // loop retries until the id is new in this reply, which keeps npcDic.Add from
                // meeting a duplicate, since npcDic was cleared above.
                roleid = UnityEngine.Random.Range(1000, 2000);
                if (!roleIdList.Contains(roleid))
                {
                    roleIdList.Add(roleid);
                    break;
                }
            }
            // Name, level and fight capacity come from the ArenaNpcManager for the id, and the
            // same manager is kept for CreateNpc.
            ArenaNpcManager npcManager = new ArenaNpcManager(roleid);
            npcDic.Add(roleid, npcManager); 
            info.uiPlayerId = (UInt64)roleid;
            info.uiPlayerLv =(byte)npcManager.npcLevel;
            info.strPlayerName = npcManager.npcName;
            // NPC ships use convoy id 6 in reiki mode and 1 in supplies mode.
            if(CurrentType == EnumConvoyType.EnumConvoyType_reiki)
            {
                info.uiConvoyId = 6;
            }
            else
            {
                info.uiConvoyId = 1;
            }
            //600-1200的NPC运镖时间
            info.uiEndTime = ClientMain.GetInst().GetLongTime() + (uint)UnityEngine.Random.Range(600, 1200);
            info.uiFightCapacity = npcManager.npcFightCapacity;
            info.uiplunderedCount = 0;
            info.uiProtectTime = 0;
            msg.convoyInfoVec.Add(info);
        }

        // The entry with the logged-in player's id becomes CuurentMyShip; server and NPC entries
        // with any other id go to CuurentOtherShips.
        for(int i = 0;i < msg.convoyInfoVec.Count;i++)
        {
            if (msg.convoyInfoVec[i].uiPlayerId == SingletonObject<LoginScene>.GetInst().GetCurrentLoginAvatar().uiPlayerId)
            {
                CuurentMyShip = msg.convoyInfoVec[i];
            }
            else
            {
                CuurentOtherShips.Add(msg.convoyInfoVec[i]);
            }
        }

        // Supplies mode builds ship models through m_sceneobj, so SetShipScene must have run;
        // reiki mode redraws CaijiMediator instead.
        if (CurrentType == EnumConvoyType.EnumConvoyType_supplies)//只有人的马车需求创建对应模型
        { 
            m_sceneobj.CreatShip();
        }
        else
        {
            SingletonObject<CaijiMediator>.GetInst().Refresh();
        }
        Debug.Log("正在护送人数：" + msg.convoyInfoVec.Count);
    }

    void ConvoyRefreshResult(BinaryReader br)
    {
        G2CAckConvoyRefresh msg = new G2CAckConvoyRefresh();
        msg.Read(br);
        ////刷新成功
        if (msg.uiResult == (int)EnumGameSvrErrorCode.BLE_CONVOY_FRESH_SUCCESS)
        {
            if (CurrentType == EnumConvoyType.EnumConvoyType_reiki)
            {
                // The refresh guide starts only while the mode's id is below the shown limit and
                // the active guide type matches the mode.
                if (ReikiId < 10 && BattleGuideManager.GetInst().CurrentGuideType == eGuideType.Reiki)
                {
                    GuideRefreshCaiji();
                }
            }
            else
            {
                if (ConvoyId < 5 && BattleGuideManager.GetInst().CurrentGuideType == eGuideType.Convoy)
                {
                    GuideRefreshConvoy();
                }
            }
        }
        //刷新不了--骰子数不够
        else if (msg.uiResult == (int)EnumGameSvrErrorCode.BLE_CONVOY_TYPE_LOW)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999126), Color.red);
        }
        //刷新不了--银两不够
        else if (msg.uiResult == (int)EnumGameSvrErrorCode.BLE_CONVOY_NO_MONEY)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999127),Color.red);
        }
        Debug.Log(msg.uiResult);
    }
    /// <summary>
    /// Both guide helpers run SetCaiji, then EnterBattleGuide with a refresh mediator's key, then
    /// set a mask position; they differ only in the mediator and the mask position.
    /// </summary>
    void GuideRefreshCaiji(params object[] args)
    {
        SingletonObject<BattleGuideMediator>.GetInst().SetCaiji();
        BattleGuideManager.GetInst().EnterBattleGuide(SingletonObject<CaijiRefreshMediator>.GetInst().GetKeyValue(), SingletonObject<CaijiRefreshMediator>.GetInst(), false, false, 1);
        SingletonObject<BattleGuideMediator>.GetInst().SetMaskPos4();
    }
    void GuideRefreshConvoy(params object[] args)
    {
        SingletonObject<BattleGuideMediator>.GetInst().SetCaiji();
        BattleGuideManager.GetInst().EnterBattleGuide(SingletonObject<MaCheRefreshMediator>.GetInst().GetKeyValue(), SingletonObject<MaCheRefreshMediator>.GetInst(), false, false, 1);
        SingletonObject<BattleGuideMediator>.GetInst().SetMaskPos5();
    }

    void ConvoyStartResult(BinaryReader br)
    {
        G2CNotifyConvoyStart msg = new G2CNotifyConvoyStart();
        msg.Read(br);
        Debug.Log(msg.uiResult);
        //出发成功
        if (msg.uiResult == (int)EnumGameSvrErrorCode.BLE_CONVOY_START_SUCCESS)
        {
            // In supplies mode the reply's ship becomes CuurentMyShip and gets a model in the
            // scene; in reiki mode it goes to CaijiMediator, and CuurentMyShip is left unchanged.
            if (CurrentType == EnumConvoyType.EnumConvoyType_supplies)
            {
                //关闭马车选择界面
                SingletonObject<MaCheRefreshMediator>.GetInst().Close();

                CuurentMyShip = msg.convoyInfo;
                m_sceneobj.CreateMyShip(msg.convoyInfo);
            }
            else
            {
                SingletonObject<CaijiRefreshMediator>.GetInst().Close();
                SingletonObject<CaijiMediator>.GetInst().RefreshMyShip(msg.convoyInfo);
                //新手采集引导
                SingletonObject<CaijiMediator>.GetInst().GuideCaiji();
            }
        }

        //出发失败--已经在运送中CD结束
        else if (msg.uiResult == (int)EnumGameSvrErrorCode.BLE_CONVOY_TIME_OVER)
        {
            // Failure replies only show a tip whose text depends on the mode.
            if (CurrentType == EnumConvoyType.EnumConvoyType_supplies)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999128), Color.green);
            }
            else
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999129), Color.green);
            }
        }
        //出发失败--在运送中
        else if (msg.uiResult == (int)EnumGameSvrErrorCode.BLE_CONVOY_TYPE_TIME_UNEND)
        {
            if (CurrentType == EnumConvoyType.EnumConvoyType_supplies)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999130), Color.green);
            }
            else
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999131), Color.green);
            }
        }
    }
    //销毁自己的船
    public void DestroyMyObj()
    {
        // Clears the own ship data and its scene object; m_sceneobj must already be set.
        CuurentMyShip = null;
        m_sceneobj.DestroyMyObj();
    }

    //销毁其他人的船--切地图时
    public void DestroyOtherObj()
    {
        // Needs a non-null CuurentOtherShips; GetConvoyDataResult assigns a new list before
        // calling this.
        CuurentOtherShips.Clear();
        m_sceneobj.DestoryOtherObj();
    }

    public void ReSetGetWay()
    {
        m_sceneobj.ReSetGetWay();
    }

    public void SendGetConvoyInfoMsg()
    {
        string key = SingletonObject<LoginScene>.GetInst().GetCurrentLoginAvatar().uiPlayerId.ToString();
        // Builds the same key as ConvoyInfoMediator.LoadLocalInfo from CurrentType, so the request
        // carries the newest id stored for this mode.
        if (ConvoyManager.GetInst().CurrentType == Protocol.EnumConvoyType.EnumConvoyType_reiki)
        {
            key += "caiji";
        }
        if (ConvoyManager.GetInst().CurrentType == Protocol.EnumConvoyType.EnumConvoyType_supplies)
        {
            key += "convoy";
        }

        if (PlayerPrefs.HasKey(key))
        {
            string localInfo = PlayerPrefs.GetString(key);

            localInfo = WWW.UnEscapeURL(localInfo);

            // Without stored history for the key, the request is sent with lastId 0.
            uint lastId = GetLastId(localInfo);
            Debug.Log("last:"+lastId);
            ConvoyManager.GetInst().GetLog(ConvoyManager.GetInst().CurrentType, lastId);
        }
        else
        {
            ConvoyManager.GetInst().GetLog(ConvoyManager.GetInst().CurrentType, 0);
        }
    }

    uint GetLastId(string info)
    {
        string[] strList = info.Split('$');
        uint lastId = 0;
        int max = strList.Length;
        if (max >= 2)
        {
            // Stored data ends with "id$text", so the second-to-last segment is the newest id:
            // "4$a$5$b" gives 5. Fewer than two segments give 0.
            lastId = uint.Parse(strList[max - 2]);
        }
        return lastId;
    }

    void PlunderResult(BinaryReader br)
    {
        G2CAckConvoyPlunder msg = new G2CAckConvoyPlunder();
        msg.Read(br);
        
        Debug.Log(msg.uiResult);
        //掠夺成功
        if (msg.uiResult == (int)EnumGameSvrErrorCode.BLE_CONVOY_PLUNDER_SUCCESS)
        {
            // Only success opens the battle; the checks below show a tip for three failure codes,
            // and other codes are only logged.
            OpenPlunderBattle();
        } 
        //掠夺失败--对方已被掠夺3次
        if (msg.uiResult == (int)EnumGameSvrErrorCode.BLE_CONVOY_ALREADY_PLUNDERED_3)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999132), Color.green);
        }
        //掠夺失败--你已经掠夺成功三次，不能掠夺
        else if (msg.uiResult == (int)EnumGameSvrErrorCode.BLE_CONVOY_PLUNDERED_OTHER)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999133), Color.green);
        }
        //掠夺失败--他正在被其他人掠夺
        else if(msg.uiResult == (int)EnumGameSvrErrorCode.BLE_CONVOY_PLONDER_LOCKED)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999134), Color.green);
        }
        
    }

    void PlunderedResult(BinaryReader br)
    {
    }
    #endregion MsgRecFun

    #region 战斗初始化
    /// <summary>
    /// 生成NPC对战信息
    /// </summary>
    public void CreateNpc(int rank, byte challengeResult)
    {
        // rank is used as a generated NPC id, so it must be a key added by the last
        // GetConvoyDataResult; the dictionary indexer throws KeyNotFoundException otherwise.
        ArenaNpcManager curNpc = npcDic[rank];

        //基本信息
        enemyAvatarInfo.uiJob = curNpc.npcJobID;
        enemyAvatarInfo.uiPlayerLevel = (ushort)curNpc.npcLevel;
        enemyAvatarInfo.szPlayerName = curNpc.npcName;
        enemyAvatarInfo.uiWeaponID = curNpc.npcWeaponID;
        enemyAvatarInfo.uiClothesID = curNpc.npcClothesID;
        petID = curNpc.npcPetID;
        mountID = curNpc.npcMountID;
        //队员信息
        partner = curNpc.partner;
        //技能信息
        enemySkillInfo = curNpc.npcSkillList;
        //属性信息   规则：HP=人HP  攻击=人攻击/2  防御=0  闪避 身法 暴击=0
        enemyCharacterCard = SingletonObject<CPlayer>.GetInst().GetPlayerAttr().Encrypt();
        // The NPC copies the player's own encrypted attributes. For the listed jobs, one attack
        // value is first copied over the other so both hold the same number: physical 100 and
        // magic 800 under EnumJob_MeiHua both become 800, then 400 after halving.
        switch (SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob)
        {
            case (uint)EJob.EnumJob_MeiHua:
            case (uint)EJob.EnumJob_LotusKnight:
                enemyCharacterCard.nAttack = enemyCharacterCard.fMagicAttack;
                break;
            case (uint)EJob.EnumJob_GuanYu:
            case (uint)EJob.EnumJob_JieYu:
                enemyCharacterCard.fMagicAttack = enemyCharacterCard.nAttack;
                break;
        }
        enemyCharacterCard.nAttack /= 2;
        enemyCharacterCard.fMagicAttack /= 2;
        enemyCharacterCard.nDodge = 0;
        enemyCharacterCard.nBingo = 0;
        enemyCharacterCard.fMagicDefence = 0;
        enemyCharacterCard.nDefence = 0;

        //其他信息，战力胜负传值
        challengeRst = challengeResult;
        // playerGS adds GetFightYongbingGS to the player's own GS, and enemyGS is the NPC's stored
        // fight capacity.
        playerGS = SingletonObject<CPlayer>.GetInst().GetPlayerGS() + SingletonObject<CPlayer>.GetInst().GetFightYongbingGS();
        enemyGS = curNpc.npcFightCapacity;
    }

    //掠夺战斗界面跳转
    public void OpenPlunderBattle()
    {
        //卸载场景
        if (CurrentType == EnumConvoyType.EnumConvoyType_supplies)
        {
            // Supplies mode releases the convoy scene, while reiki mode releases the home scene
            // and closes CaijiMediator. The battle type is then set to Plunder before the mode's
            // battle scene is entered.
            SingletonObject<ConvoyScene>.GetInst().Release();
        }
        else
        {
            SingletonObject<HomeScene>.GetInst().Release();
            SingletonObject<CaijiMediator>.GetInst().Close();
        }
        CBattleSceneLoading.GetInst().BattleType = eBattleType.Plunder;
        if (CurrentType == EnumConvoyType.EnumConvoyType_supplies)
        {
            CBattleSceneLoading.GetInst().EnterScene(10010017, true);
        }
        else
        {
            CBattleSceneLoading.GetInst().EnterScene(10010004, true);
        }
    }
    #endregion
}
