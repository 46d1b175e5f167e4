/*
 * A single skill icon item in a dynamic list. The constructor adds the item from the template and
 * sets its draw depth. InitSkillLearn binds a skill, makes the button drag the given scroll view
 * and sets the icon and name. RefreshSkillInfo then compares the player's level, coins and items
 * with the skill's requirements and shows either a learn or upgrade text or a blocking reason. The
 * other members are thin accessors over the created panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 可学习小组件
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class SkillLearnComponent  {
    private CPanel mPanel;
    private CButton m_btnSkillItem;
    private CSprite m_sprSkillIcon;
    private CSprite m_sprSkillFrame;
    private CLabel m_labSkillName;
    private CLabel m_labLearnText;
    private CLabel m_labUpText;
    private CLabel m_sprSkillLevel;
    private CSprite m_cover;
    private UIPanel mUiPanel;
    private uint m_uilevel;

    private CDynamicComponent mCDynamicComponent;

    private stSkillInfo pSkillInfo;
    private CSkillUpLoader pSkillLoader;

    public int mDepth = -1;

    /// <summary>
    /// 初始化
    /// </summary>
    public SkillLearnComponent(CDynamicComponent parent , int index , int depth) {
        mCDynamicComponent = parent;
        UpDatePanel();

        mUiPanel = mPanel.ElementObj.GetComponent<UIPanel>();
        if(null == mUiPanel) {
            mPanel.ElementObj.AddComponent<UIPanel>();
        }
        SetDepth(depth - index);
    }

    /// <summary>
    /// 获取本身
    /// </summary>
    /// <returns></returns>
    public CPanel GetPanel() {
        return mPanel;
    }

    /// <summary>
    /// The setters only change the stored skill info. The item's display changes only when
    /// RefreshSkillInfo runs again.
    /// </summary>
    public uint GetSkillId {
        get {
            return pSkillInfo.uiSkillID;
        }
        set {
            pSkillInfo.uiSkillID = value;
        }
    }

    public ushort GetSkillLevel {
        get {
            return pSkillInfo.uiLvl;
        }
        set {
            pSkillInfo.uiLvl = value;
        }
    }

    /// <summary>
    /// 获取元素相对坐标
    /// </summary>
    /// <returns></returns>
    public Vector3 GetlocalPosition() {
        return mPanel.LocalPosition;
    }

    /// <summary>
    /// 获取元素 Transform
    /// </summary>
    /// <returns></returns>
    public Transform GetTransform() {
        return mPanel.ElementObj.transform;
    }

    /// <summary>
    /// 获取按钮 游戏Object对象
    /// </summary>
    /// <returns></returns>
    public GameObject GetButton() {
        return m_btnSkillItem.ElementObj;
    }

    /// <summary>
    /// 重新更新 绑定
    /// </summary>
    public void UpDatePanel() {
        // Each call adds a new "component_skill_icon" item to the parent list and points every
        // element field at that new item.
        mPanel = mCDynamicComponent.AddItem("component_skill_icon");
        m_btnSkillItem = mPanel.GetElementBase("(Button)skillitem") as CButton;
        m_sprSkillIcon = mPanel.GetElementBase("(Sprite)icon") as CSprite;
        m_sprSkillFrame = mPanel.GetElementBase("(Sprite)frame") as CSprite;
        m_labSkillName = mPanel.GetElementBase("(Label)nametext") as CLabel;
        m_labLearnText = mPanel.GetElementBase("(Label)learntext") as CLabel;
        m_labUpText = mPanel.GetElementBase("(Label)uptext") as CLabel;
        m_cover = mPanel.GetElementBase("(Sprite)cover") as CSprite;
        m_sprSkillLevel = mPanel.GetElementBase("(Label)level1") as CLabel;

    }

    public GameObject GetGameObject() {
        if (mPanel != null) {
            return mPanel.ElementObj;
        }
        return null;
    }

    public Vector3 localPosition {
        get {
            if (mPanel != null) {
                return mPanel.ElementObj.transform.localPosition;
            }
            return Vector3.zero;
        }
    }

    public void SetActive(bool show) {
        mPanel.SetActive(show);
    }

    public void SetCover(bool active) {
        m_cover.SetActive(active);
    }

    public void SetRotation(Vector3 mRotation) {
        mPanel.LocalRotation = Quaternion.Euler(mRotation);
    }
    
    public void InitSkillLearn(stSkillInfo skillInfo,UIScrollView mScrollView)
    {
        pSkillInfo = skillInfo;
        pSkillLoader = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(skillInfo.uiSkillID);
        UIDragScrollView mDrag = null;
        if (this.m_btnSkillItem != null)
        {
            // Adds a UIDragScrollView only when the button has none, so dragging on the button
            // scrolls the given view without stacking components.
            mDrag = this.m_btnSkillItem.ElementObj.GetComponent<UIDragScrollView>();
            if (null == mDrag)
            {
                mDrag = this.m_btnSkillItem.ElementObj.AddComponent<UIDragScrollView>();
            }
            mDrag.scrollView = mScrollView;
        }

        if (this.m_sprSkillIcon != null && this.pSkillLoader != null)
        {
            string icon = this.pSkillLoader.GetSkillIcon();
            this.m_sprSkillIcon.SetSprite(icon);
        }

        if (this.m_labSkillName != null)
        {
            this.m_labSkillName.Text = this.pSkillLoader.GetSkillName();
        }

        // The icon and name depend only on the skill id. The level, gray state and texts are set
        // in RefreshSkillInfo, which callers can run again after a change.
        RefreshSkillInfo();
    }

    public void RefreshSkillInfo()
    {
        // The loader is looked up again so the result follows the skill id stored now, which
        // GetSkillId's setter may have changed.
        pSkillLoader = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(pSkillInfo.uiSkillID);
        uint needlv = pSkillLoader.GetNeedLevel(pSkillInfo.uiLvl);
        stHomeAvatarInfo pAvtar = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo();
        byte currentlv = pSkillLoader.GetCurrentLv(pSkillInfo.uiLvl);
        if (this.m_sprSkillIcon != null)
        {
            // A current level of 0 grays the icon and frame to mark a skill not yet learned.
            if (currentlv == 0)
            {
                this.m_sprSkillIcon.SetGrayscale(true);
                this.m_sprSkillFrame.SetGrayscale(true);
            }
            else
            {
                this.m_sprSkillFrame.SetGrayscale(false);
                this.m_sprSkillIcon.SetGrayscale(false);
            }
        }

        GameObject _skillupgrade = mPanel.FindChild("(Button)skillitem/lowerlevel");
        m_sprSkillLevel.Text = currentlv.ToString();
        uint MaxLevel = pSkillLoader.GetSkillMostLevel();
        uint nextLevel = pSkillLoader.GetNextLevel();
        // The requirement checks run when the player's level reaches the needed level, or when the
        // skill is at its highest level and has no next level. Otherwise the else branch shows the
        // level requirement.
        if (pAvtar.uiPlayerLevel >= needlv || (pSkillInfo.uiLvl == MaxLevel && nextLevel == 0))
        {
            List<List<uint>> ResList = pSkillLoader.GetNeedResource();//需求
            foreach (var res in ResList)
            {
                // For an entry whose first value is this id, the player's uiGoldCoin must reach
                // res[1] + res[2] × currentlv. Example: 100 + 50 × 3 = 250 at level 3. If it falls
                // short, the lowerlevel marker is shown with text 9100151 and the check stops.
                if (res[0] == 41900101)
                {
                    if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGoldCoin < res[1] + res[2] * currentlv)
                    {
                        _skillupgrade.SetActive(true);
                        m_labLearnText.SetActive(false);
                        m_labUpText.Text = CGUITextLoader.GetTextS(9100151);
                        return;
                    }
                }
            }
            // The second resource entry is read as item id, base count and per-level count. The
            // list therefore needs at least two entries of three values each. If the player owns
            // too few of that item, text 9100150 is shown.
            if (SingletonObject<ItemManager>.GetInst().GetItemNum(ResList[1][0]) < ResList[1][1] + ResList[1][2] * currentlv)
            {
                _skillupgrade.SetActive(true);
                m_labLearnText.SetActive(false);
                m_labUpText.Text = CGUITextLoader.GetTextS(9100150);
                return;
            }

            _skillupgrade.SetActive(false);
            m_labLearnText.ElementObj.SetActive(true);
            // All checks passed. Level 0 shows the learn text, the highest level with no next
            // level shows text 9924006, and any other case shows the upgrade text.
            if (currentlv == 0)
            {
                this.m_labLearnText.Text = CGUITextLoader.GetText(9100109);
            }
            else if (currentlv > 0 && pSkillInfo.uiLvl == MaxLevel && nextLevel == 0)
            {
                this.m_labLearnText.Text = CGUITextLoader.GetText(9924006);
            }
            else
            {
                this.m_labLearnText.Text = CGUITextLoader.GetText(9100110);
            }
        }
        else
        {
            _skillupgrade.SetActive(true);
            m_labLearnText.SetActive(false);
            if (m_labUpText != null)
            {
                if (currentlv == 0)
                {
                    // Example: the needed level is 30 and the player is at 25. The marker is
                    // shown, and the text gets "30" with id 9100111 if the skill is unlearned, or
                    // 9100112 if it is not.
                    m_labUpText.Text = CGUITextLoader.GetTextS(9100111, needlv.ToString());
                }
                else
                {
                    m_labUpText.Text = CGUITextLoader.GetTextS(9100112, needlv.ToString());
                }
            }
        }
    }

    /// <summary>
    /// 设置元素绘图优先级
    /// </summary>
    /// <param name="mDepth"></param>
    public void SetDepth(int mDepth) {
        if (mPanel != null) {
            // Does nothing before a panel exists.
            mPanel.Depth = mDepth;
        }
    }

    /// <summary>
    /// 设置 元素相对位置
    /// </summary>
    /// <param name="mPosition"></param>
    public void SetPosition(Vector3 mPosition) {
        mPanel.LocalPosition = mPosition;
    }
}
