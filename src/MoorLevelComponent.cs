/*
 * Builds one row of the moor level list and handles its two buttons. MoorMediator creates ten
 * rows; an even index makes a battle row, an odd index makes a box row, and each pair of rows
 * shares one level id. Each row compares its own level id with the player's battle id and finish
 * flag to choose its grayscale, its highlight and what a click does. It writes the highlighted
 * index and the battle cost back onto the mediator.
 */
using UnityEngine;
[XLua.Hotfix(XLua.HotfixFlag.Stateless), XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class MoorLevelComponent
{
    //开宝箱按钮
    private CButton m_btnOpenBox;
    // 开始战斗按钮
    private CButton m_btnStartBattle;
    // 开宝箱按钮图标
    private CSprite m_sprBoxIcon;
    // 开始战斗图标
    private CSprite m_sprBattleIcon;
    private CSprite m_sprSelectHight;

    private uint m_battleID;
    private ushort m_isSuc;
    private uint m_currentID;
    private MoorMediator m_moorMediator;

    /// <summary>
    /// Reads and writes m_battleID, the player's battle id given to the constructor, not the row's
    /// own m_currentID.
    /// </summary>
    public uint currentID
    {
        get
        {
            return m_battleID;
        }
        set
        {
            m_battleID = value;
        }
    }

    public MoorLevelComponent(MoorMediator mediator, int index, uint battleid, ushort isfinish)
    {
        m_battleID = battleid;
        m_isSuc = isfinish;
        m_moorMediator = mediator;
        CPanel row = mediator.cdyLevel.AddItem("component_moorlevel");
        m_sprSelectHight = row.GetElementBase("(Sprite)selectflag") as CSprite;
        m_btnOpenBox = row.GetElementBase("(Button)openbox") as CButton;
        m_btnStartBattle = row.GetElementBase("(Button)openlevel") as CButton;
        m_sprBattleIcon = row.GetElementBase("(Sprite)levelnormalicon") as CSprite;
        m_sprBoxIcon = row.GetElementBase("(Sprite)boxnormalicon") as CSprite;
        m_btnOpenBox.SetClickDelegate(onOpenBox);
        m_btnStartBattle.SetClickDelegate(onStartBattle);
        m_sprSelectHight.SetActive(false);
        m_sprBattleIcon.SetGrayscale(false);
        m_sprBoxIcon.SetGrayscale(false);
        SetLevelInfo(index);
    }

    /// <summary>
    /// Acts only on the row of the player's current level while that level is unfinished (m_isSuc
    /// 0). The scene cost is stored on the mediator first. MoorManager.battleID is set only for a
    /// vigor cost that CheckVigor accepts; when vigor is short, CheckVigor shows its buy prompt
    /// instead.
    /// </summary>
    void onStartBattle(CButton source = null)
    {
        if (m_currentID > m_battleID)
        {
            ;
        }
        else if(m_currentID == m_battleID)
        {
            if (m_isSuc == 0)
            {
                CSceneLoader sceneInfo = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetStaticInfo(m_currentID);
                uint costType = sceneInfo.GetCostType();
                uint costNumber = sceneInfo.GetCostValue();
                m_moorMediator.costNubmer = costNumber;
                if (costType == (uint)ECostItemID.Vigor && m_moorMediator.CheckVigor(costNumber))
                {
                    SingletonObject<MoorManager>.GetInst().battleID = m_currentID;
                }
            }
            else
            { }
        }
        else
        {
            ;
        }
    }

    /// <summary>
    /// Opens the box only on the current level's row, and only once that level is finished (m_isSuc
    /// 1).
    /// </summary>
    void onOpenBox(CButton source = null)
    {
        if(m_currentID > m_battleID)
        {
            ;
        }
        else if(m_currentID == m_battleID)
        {
            if (m_isSuc == 1)
            {
                SingletonObject<MoorManager>.GetInst().OnOpenBox();
            }
            else
            {
                ;
            }
        }
        else 
        {
            ;
        }
    }

    void SetLevelInfo(int index)
    {
   

        if (index % 2 == 0)
        {
            m_btnOpenBox.SetActive(false);
            m_btnStartBattle.SetActive(true);
        }
        else
        {
            m_btnOpenBox.SetActive(true);
            m_btnStartBattle.SetActive(false);
        }

        // Rows pair up into levels: index 0 and 1 give uindex 1, index 2 and 3 give 2, and index 9
        // gives 5, so row 3 gets m_currentID 13000002.
        int uindex = Mathf.CeilToInt((index + 1) / 2.0f);
        // Only the last decimal digit of the battle id counts as the reached level. For 13000003
        // it is 3, so rows with uindex 1 to 3 stay in color and rows with uindex 4 and 5 turn
        // gray.
        string battleLevel = m_battleID.ToString().Substring(m_battleID.ToString().Length - 1, 1);
        int battleid = int.Parse(battleLevel);       
        m_currentID = (uint)(13000001 + uindex -1);
        if (battleid >= uindex)
        {
            m_sprBattleIcon.SetGrayscale(false);
            m_sprBoxIcon.SetGrayscale(false);
        }
        else
        {
            m_sprBattleIcon.SetGrayscale(true);
            m_sprBoxIcon.SetGrayscale(true);
        }
  
        // On the reached level, the highlight goes to the battle row while the level is unfinished
        // and to the box row once it is finished; that row's index becomes the mediator's
        // selectIndex.
        if(battleid == uindex)
        {
            if (m_isSuc == 0)
            {
                if (index % 2 == 0)
                {
                    m_sprSelectHight.SetActive(true);
                    m_moorMediator.selectIndex = index;
                }
            }
            else
            {
                if(index % 2 != 0)
                {
                    m_sprSelectHight.SetActive(true);
                    m_moorMediator.selectIndex = index;
                }
            }
        }

        // Overrides the grayscale set above for both rows of the current level: the battle icon is
        // in color, and the box icon stays gray until m_isSuc is nonzero.
        if(m_currentID == m_battleID)
        {
             if(m_isSuc != 0)
             {
                 m_sprBattleIcon.SetGrayscale(false);
                 m_sprBoxIcon.SetGrayscale(false); 
             }
             else
             {
                 m_sprBattleIcon.SetGrayscale(false);
                 m_sprBoxIcon.SetGrayscale(true);
             }
        }

    }
}
