// Stand-in for the game's servers: the role's quest. The quests are the rows of the client's quest
// table (CQuestLoader: 0 id, 3 type (1 a stage to clear, 2 a talk), 6 gold, 7 exp), taken in the
// table's order: handing one in at its NPC gives its gold and exp and moves the role on to the next
// row. A talk is handed in at once; a stage quest only once its stage is won (QuestState 1, 3289).
// The table's last quest, handed in, stays the role's quest with nothing more to hand in (state 2).
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public byte QuestState;      // 1 once the quest can be handed in, 2 handed in; sent as IsFinishQuest
    }

    public partial class GameServer
    {
        private const int QUEST_TYPE_STAGE = 1;
        private const byte QUEST_HANDED_IN = 2;

        private readonly List<uint> m_questOrder = new List<uint>();
        private readonly Dictionary<uint, string[]> m_quests = new Dictionary<uint, string[]>();

        // Reads "resources/staticdata/quest.unity3d" under an assets folder, as the client's table.
        private void LoadQuests(string assetsPath)
        {
            string path = string.IsNullOrEmpty(assetsPath) ? null : Path.Combine(assetsPath, "resources", "staticdata", "quest.unity3d");
            if (path == null || !File.Exists(path)) return;
            m_questOrder.Clear();
            m_quests.Clear();
            foreach (string raw in File.ReadAllText(path).Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (line.Length == 0 || line[0] == '#') continue;
                string[] cols = line.Split('\t');
                uint id;
                if (!uint.TryParse(cols[0].Trim(), out id) || id == 0 || m_quests.ContainsKey(id)) continue;
                m_quests[id] = cols;
                m_questOrder.Add(id);
            }
        }

        private static uint QuestCol(string[] row, int i)
        {
            uint v;
            return i < row.Length && uint.TryParse(row[i].Trim(), out v) ? v : 0;
        }

        // 3287 (UInt32Type: the quest handed in) -> 3288 G2CAckDeliveryQuestResult: 903 for a quest
        // the role doesn't have (or has handed in), 902 for a stage not yet cleared; else 900, the
        // quest's gold and exp, and the next quest with its state (3091 updates).
        private void OnDeliveryQuest(Connection c, BinaryReader br)
        {
            UInt32Type req = new UInt32Type();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            G2CAckDeliveryQuestResult ack = new G2CAckDeliveryQuestResult();
            ack.uiQuestID = req.uiInt32Value;
            string[] row;
            if (req.uiInt32Value != role.QuestId || role.QuestState == QUEST_HANDED_IN || !m_quests.TryGetValue(role.QuestId, out row))
                ack.uiResult = (ushort)EnumDeliveryQuest.EnumDeliveryQuest_NoQuest;
            else if (QuestCol(row, 3) == QUEST_TYPE_STAGE && role.QuestState != 1)
                ack.uiResult = (ushort)EnumDeliveryQuest.EnumDeliveryQuest_NoFinish;
            else
            {
                ack.uiResult = (ushort)EnumDeliveryQuest.EnumDeliveryQuest_Success;
                role.Gold += QuestCol(row, 6);
                role.Exp += QuestCol(row, 7);
                int next = m_questOrder.IndexOf(role.QuestId) + 1;
                if (next < m_questOrder.Count)
                {
                    role.QuestId = m_questOrder[next];
                    // A talk is done once it is given (as the client counts it); a stage when cleared.
                    role.QuestState = (byte)(QuestCol(m_quests[role.QuestId], 3) != QUEST_TYPE_STAGE ? 1 : 0);
                }
                else role.QuestState = QUEST_HANDED_IN;
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_DELIVERY_QUEST_RESULT, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " hands in quest " + req.uiInt32Value + " -> " + ack.uiResult + ", quest now " + role.QuestId);
            if (ack.uiResult != (ushort)EnumDeliveryQuest.EnumDeliveryQuest_Success) return;
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_GoldCoin, role.Gold);
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_Exp, role.Exp);
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_CurQuestState, role.QuestState);
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_QuestID, role.QuestId);
        }

        // A won battle that is the role's stage quest's target (column 4) finishes the quest: 3289
        // G2CNotifyFinishQuest, and it can be handed in.
        private void FinishStageQuest(Connection c, Role role, uint battleId)
        {
            string[] row;
            if (role.QuestState != 0 || !m_quests.TryGetValue(role.QuestId, out row) || QuestCol(row, 3) != QUEST_TYPE_STAGE || QuestCol(row, 4) != battleId) return;
            role.QuestState = 1;
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_FINISH_BATTLE_QUEST, new G2CNotifyFinishQuest { uiQuestID = role.QuestId });
            Write("connection " + c.Id + ": player " + role.PlayerId + " finishes quest " + role.QuestId);
        }
    }
}
