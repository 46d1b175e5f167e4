/*
 * Wraps one passive skill upgrade: the constructor takes the key of the given loader and fetches
 * the record for that key from the static upgrade table, so the argument must not be null.
 */
using Protocol;
using XLua;

[LuaCallCSharp, Hotfix]
/// <summary>
/// 被动技能
/// </summary>
public class CPassivelySkill
{
    private CSkillUpLoader m_pSkillUpLoader = null;         //技能升级
    private uint m_uiSkillUpID = 0;                          //技能升级ID

    public CPassivelySkill(CSkillUpLoader uiSkillUpID)
    {
        m_uiSkillUpID = uiSkillUpID.GetKey();
        m_pSkillUpLoader = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(m_uiSkillUpID);
    }

    public uint SkillUpID
    {
        get { return m_uiSkillUpID; }
    }
    public CSkillUpLoader SkillUpLoader
    {
        get { return m_pSkillUpLoader; }
    }
}
