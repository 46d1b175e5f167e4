/*
 * Shows the player's portrait and the HP and MP bars, each with a "current/max" label, on the
 * battle HUD. BattleInfoMediator.AddEvent calls AddEvent here, which caches the widgets and runs
 * Init to pick a portrait from the home avatar's job id. Open runs Init again, and UpdatePanel
 * reads the avatar's HP and MP and pushes them to both bars.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class RoleMediator
{
    private BattleInfoMediator parentMediator;
    private CPanel parentPanel;

    private CProgressBar hpProgessBar;
    private CProgressBar mpProgessBar;

    private CLabel m_hp;
    private CLabel m_mp;
    private CSprite m_Role;

    private float hpWidth;
    private float mpWidth;

    public RoleMediator()
    {

    }

    /// <summary> 注册事件 </summary>
    /// <param name="mediator"></param>
    /// <param name="panel"></param>
    public void AddEvent(BattleInfoMediator mediator, CPanel panel)
    {
        parentMediator = mediator;
        parentPanel = panel;
        m_Role = panel.GetElementBase("(Sprite)touxiang") as CSprite;
        hpProgessBar = panel.GetElementBase("(ProgressBar)avatarblood") as CProgressBar;
        mpProgessBar = panel.GetElementBase("(ProgressBar)avatarvigor") as CProgressBar;
        m_hp = panel.GetElementBase("(Label)hpmax") as CLabel;
        m_mp = panel.GetElementBase("(Label)mpmax") as CLabel;
        Init();
    }

    public void UpdatePanel()
    {
        // Called from BattleInfoMediator.UpdatePanel. The setters below do nothing unless the
        // parent panel is open.
        var avatar = SingletonObject<Avatar>.GetInst();
        int hp = avatar.GetHp();
        int maxHp = avatar.GetMaxHp();
        int mp = avatar.GetMp();
        int maxMp = avatar.GetMaxMp();

        SetHPValue(hp, maxHp);
        SetEnergyValue(mp, maxMp);
    }

    public void Init()
    {
        // Records the bars' foreground widths, then picks the portrait sprite by the home avatar's
        // job id.
        hpWidth = hpProgessBar.GetForeground().width;
        mpWidth = mpProgessBar.GetForeground().width;
        CPlayer info = SingletonObject<CPlayer>.GetInst();
        uint id = info.GetHomeAvatarInfo().uiPlayerJob;
        // Two job ids share the same portrait. An unlisted id logs an error and leaves the
        // portrait as it was.
        switch (id)
        {
            case 11000001:
                m_Role.SetSprite("game__0000_刺客");
                break;
            case 11000004:
                m_Role.SetSprite("game__0000_刺客");
                break;
            case 11000002:
                m_Role.SetSprite("game__0001_战士");
                break;
            case 11000003:
                m_Role.SetSprite("game__0002_法师");
                break;
            default:
                MyLog.LogError("Error: have no this job id");
                break;
        }
    }

    /// <summary> 设置Progess的值 </summary>
    /// <param name="curHP"> 当前HP值 </param>
    /// <param name="maxHP"> HP上限值 </param>
    public void SetHPValue(int curHP, int maxHP)
    {
        // Calls made before AddEvent has set the parent, or while the panel is closed, are
        // dropped.
        if (parentMediator == null)
        {
            return;
        }
        if (!parentMediator.IsOpen)
        {
            return;
        }
        
        m_hp.Text=curHP.ToString()+"/"+maxHP;
        // Example: curHP 350 and maxHP 500 give the label "350/500" and a bar value of 0.7.
        float curPercent = (curHP * 1.000f / maxHP) * 1.000f;
        if (hpProgessBar != null)
        {
            hpProgessBar.SetValue(curPercent);
        }
    }

    public void SetEnergyValue(int curEnergy, int maxEnergy)
    {
        if (parentMediator == null)
        {
            return;
        }
        if (!parentMediator.IsOpen)
        {
            return;
        }
        
        m_mp.Text = curEnergy.ToString() + "/" + maxEnergy;
        // Same scheme as HP. For example, 40 of 80 energy shows "40/80" and a bar at 0.5.
        float curPercent = (curEnergy * 1.000f / maxEnergy) * 1.000f;
        if (mpProgessBar != null)
        {
            mpProgessBar.SetValue(curPercent);
        }
    }

    /// <summary>
    /// Exposes the MP bar to other code under this name.
    /// </summary>
    public CProgressBar vigorlProgressBar
    {
        get
        {
            return mpProgessBar;
        }
    }
}
