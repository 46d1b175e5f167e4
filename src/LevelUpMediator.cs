/*
 * Shows a level-up popup. ShowLevelUp opens the panel, scales the levelup object from zero to full
 * size over 0.3 seconds, and draws the player's level as two digit sprites. Any left mouse press
 * seen in Update closes it.
 */
using UnityEngine;

[XLua.Hotfix]
[XLua.LuaCallCSharp]
public class LevelUpMediator : BaseMediator
{

    private CLabel mGs;
    private GameObject mLevelUp;
    private CSprite[] mLevel = new CSprite[2];
    private UITweenControl<TweenScale> mTweenScale;

    protected override void AddEvent()
    {
        base.AddEvent();
        mGs = panel.GetElementBase("(Label)value") as CLabel;
        mLevel[0] = panel.GetElementBase("(Sprite)num1") as CSprite;
        mLevel[1] = panel.GetElementBase("(Sprite)num2") as CSprite;
        mLevelUp = panel.FindChild("levelup");
        mTweenScale = panel.GetTweenScale();
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
    }

    public override void Update()
    {
        base.Update();
        if (Input.GetMouseButtonDown(0))
        {
            Close();
        }
    }

    public void ShowLevelUp()
    {
        base.Open();
        mTweenScale.Begin(mLevelUp, Vector3.zero, Vector3.one, 0.3f);
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        stHomeAvatarInfo m_playerdata = player.GetHomeAvatarInfo();
        string lv = m_playerdata.uiPlayerLevel.ToString();
        // Each digit maps to a sprite named "0" plus the digit. A level of 7 shows "00" then "07",
        // and a level of 25 shows "02" then "05". Levels of any other length leave the sprites
        // unchanged.
        if (lv.Length == 1)
        {
            UITool.LoadSprite(mLevel[0], "atlas_ui_richang1_v1", "00");
            UITool.LoadSprite(mLevel[1], "atlas_ui_richang1_v1", "0" + lv[0]);
        }
        else if (lv.Length == 2)
        {
            UITool.LoadSprite(mLevel[0], "atlas_ui_richang1_v1", "0" + lv[0]);
            UITool.LoadSprite(mLevel[1], "atlas_ui_richang1_v1", "0" + lv[1]);
        }
    }
}
