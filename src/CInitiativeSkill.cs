/*
 * Holds one active skill slot: the static skill record looked up by ID, the upgrade record passed
 * in, the slot position and one cooldown timer. The constructor stores the position and then calls
 * SetSkill, which resolves the ID through the static skill table. On its first successful call
 * only, SetSkill creates the timer and starts it at the skill's CD when IsInitCD is set, or at
 * zero otherwise. The CD property reads and restarts that same timer, so swapping the skill later
 * keeps the cooldown already running.
 */
using Protocol;
using UnityEngine;
using XLua;

[LuaCallCSharp, Hotfix]
/// <summary>
/// 主动技能
/// </summary>
public class CInitiativeSkill
{
    private CSkillLoader m_pSkillInfo = null;       //技能信息
    private CSkillupInfo m_pSkillupInfo = null;     //技能升级
    private ushort m_wPos = 0;
    /// <summary>
    /// Set once the timer has been started; later SetSkill calls replace the records without
    /// resetting the cooldown.
    /// </summary>
    private bool m_bInit = false;
    private Timer m_CDTimer = null;

    public CInitiativeSkill(uint uiSkillID, CSkillupInfo skillupInfo, ushort wPos)
    {
        m_wPos = wPos;
        SetSkill(uiSkillID, skillupInfo);
    }
    /// <summary>
    /// 初始化技能信息
    /// </summary>
    /// <param name="uiSkillID">技能ID</param>
    public void SetSkill(uint uiSkillID, CSkillupInfo skillupInfo)
    {
        CSkillLoader pSkill = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(uiSkillID);
        // An unknown ID leaves the previous skill record, upgrade record and timer untouched; if
        // this is the first call, no timer exists and CD reads 0.
        if (pSkill == null)
            return;
        m_pSkillupInfo = skillupInfo;
        m_pSkillInfo = pSkill;

        if (!m_bInit)
        {
            float fInitCD = 0.0f;
            if (m_pSkillInfo.IsInitCD())
            {
                fInitCD = m_pSkillInfo.GetCD();
            }

            if (m_CDTimer == null)
            {
                m_CDTimer = new Timer();
            }
            m_CDTimer.SetTimer(fInitCD);
            m_bInit = true;
        }
    }

    public float CD
    {
        get
        {
            if (null == m_pSkillInfo)
                return 0;

            float fCD = 0.0f;

            // GetCDTimer ignores the key and returns the slot's single timer.
            Timer timer = GetCDTimer(m_pSkillInfo.GetKey());
            if (timer != null)
                fCD = timer.GetLeftTime();

            return fCD;
        }
        set
        {
            if (null == m_pSkillInfo)
                return;

            // Restarts the shared timer with the given value; ignored while no skill record is
            // held.
            Timer timer = GetCDTimer(m_pSkillInfo.GetKey());
            if (timer != null)
                timer.SetTimer(value);
        }
    }

    /// <summary>
    /// 获取技能的CD
    /// </summary>
    /// <returns></returns>
    private Timer GetCDTimer(uint uiSkillID)
    {
        return m_CDTimer;
    }

    /// <summary>
    /// 获取技能ID
    /// </summary>
    /// <returns></returns>
    public uint GetSkillID()
    {
        if (null == m_pSkillInfo)
            return 0;

        return m_pSkillInfo.GetKey();
    }

    /// <summary>
    /// 获取技能信息
    /// </summary>
    /// <returns></returns>
    public CSkillLoader GetSkillInfo()
    {
        return m_pSkillInfo;
    }

    /// <summary>
    /// 技能升级表
    /// </summary>
    /// <returns></returns>
    public CSkillupInfo GetSkillUpInfo()
    {
        return m_pSkillupInfo;
    }
    /// <summary>
    /// 获取技能Up ID
    /// </summary>
    /// <returns></returns>
    public uint GetSkillUpID()
    {
        // Returns 0 both when no upgrade record is held and when that record has no loader.
        if (null == m_pSkillupInfo)
            return 0;
        if (m_pSkillupInfo.skilluploader != null)
            return m_pSkillupInfo.skilluploader.GetKey();
        return 0;
    }

    public ushort Pos
    {
        get { return m_wPos; }
    }
}
