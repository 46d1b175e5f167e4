using Protocol;
using System.Collections.Generic;
using XLua;

/// <summary>
/// The booty of a battle: the items the stage drops (its map row names them), reported to the
/// server when the battle is won and shown on the result screen. On the tower the booty of every
/// floor climbed in a row adds up.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CDropObjectManager : SingletonObject<CDropObjectManager>
{
    // 1 when the last escort (or protect) battle was won.
    public int EscortIsSuc;
    // 0 when the last tower floor was won, 1 when it was lost.
    public int ClimbtowerIsSuc;

    /// <summary>
    /// The booty of the tower floors climbed in a row.
    /// </summary>
    public List<CDropObjectInfo> towerAllDropList = new List<CDropObjectInfo>();

    private List<CDropObjectInfo> m_bootyList = new List<CDropObjectInfo>();
    // The stage the booty belongs to.
    private uint m_sceneId;

    public List<CDropObjectInfo> GetBootyList()
    {
        return m_bootyList;
    }

    /// <summary>
    /// A new stage in the battle scene (the next floor of the tower, or another battle) starts
    /// with no booty.
    /// </summary>
    public void Update()
    {
        CSceneLoader scene = SingletonObject<BattleScene>.GetInst().GetSceneLoader();
        uint sceneId = scene == null ? 0 : scene.GetKey();
        if (sceneId != m_sceneId)
        {
            m_sceneId = sceneId;
            m_bootyList.Clear();
        }
    }

    /// <summary>
    /// Reports the won battle with its booty.
    /// </summary>
    public void SendDropListToServer()
    {
        EnumBattleOper oper;
        switch (SingletonObject<BattleScene>.GetInst().BattleType)
        {
            case eBattleType.Escort:
                oper = EnumBattleOper.EnumBattleOper_Escort;
                break;
            case eBattleType.UnionTower:
                oper = EnumBattleOper.EnumBattleOper_MagicTower;
                break;
            case eBattleType.ClimbTower:
                oper = EnumBattleOper.EnumBattleOper_TowerReport;
                break;
            case eBattleType.Activity:
                oper = EnumBattleOper.EnumBattleOper_Activity;
                break;
            default:
                oper = EnumBattleOper.EnumBattleOper_CompleteReport;
                break;
        }
        SingletonObject<CPlayer>.GetInst().OperCurBattle(oper, GatherBooty());
    }

    /// <summary>
    /// Reports the won tower floor with its booty, which joins the booty of the climb.
    /// </summary>
    public void SendDropListToServer(uint layer)
    {
        CBattleDataVec drops = GatherBooty();
        towerAllDropList.AddRange(m_bootyList);
        SingletonObject<CPlayer>.GetInst().OperCurBattle(EnumBattleOper.EnumBattleOper_TowerReport, drops);
    }

    /// <summary>
    /// The next floor begins: its booty starts empty.
    /// </summary>
    public void ReSetTowerUnitData()
    {
        m_bootyList.Clear();
    }

    /// <summary>
    /// The battle scene is left. The booty of a climb stays until the next climb begins
    /// (ClimbTowerManager.ChallengeTower), as the floors are left one after the other.
    /// </summary>
    public void Release()
    {
        m_bootyList.Clear();
        m_sceneId = 0;
    }

    /// <summary>
    /// Takes up the drops of the stage, one of each item its map row names (items start with 4,
    /// equipment with 3), and gives them as the report's battle data (item, count).
    /// </summary>
    private CBattleDataVec GatherBooty()
    {
        m_bootyList.Clear();
        CBattleDataVec drops = new CBattleDataVec();
        CSceneLoader scene = SingletonObject<BattleScene>.GetInst().GetSceneLoader();
        if (scene == null)
        {
            return drops;
        }
        List<uint> itemIds = scene.GetDropItemList();
        for (int i = 0; i < itemIds.Count; i++)
        {
            CItemBaseLoader loader = null;
            string id = itemIds[i].ToString();
            if (id[0] == '4')
            {
                loader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(itemIds[i]);
            }
            else if (id[0] == '3')
            {
                loader = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(itemIds[i]);
            }
            if (loader == null)
            {
                continue;
            }
            m_bootyList.Add(new CDropObjectInfo(loader, 1));
            CBattleData data = new CBattleData();
            data.uiKey = itemIds[i];
            data.uiValue = 1;
            drops.Add(data);
        }
        return drops;
    }
}
