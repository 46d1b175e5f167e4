/*
 * Holds one buddy's key, level, exp, active flags and skills for the team mediator. The
 * constructor turns each row of the skill table into a level-0 passive skill. LevelUp adds to the
 * level and replaces the exp.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocol;

class YBComponent
{
    private BuddiesTeamMediator m_teamMediator;

    //对外暴露的参数
    public bool bBuddyActive = false;
    public bool bChuZhan = false;
    public uint ukey = 0;
    public int exp = 0;
    public int level = 1;
    public PetPassiveSkillList bdSkillList = new PetPassiveSkillList();
    public uint[] activeSkillLevel = new uint[3];

    public YBComponent(BuddiesTeamMediator mediator, uint key, List<List<uint>> skill, int lv = 1, int ex = 0, bool bActive = false)
    {
        m_teamMediator = mediator;
        ukey = key;
        level = lv;
        exp = ex;
        bBuddyActive = bActive;

        // Row i gives skill id row[1] and stores row[0] in activeSkillLevel[i]; the array has
        // three entries, so a fourth row throws.
        for (int i = 0; i < skill.Count; i++)
        {
            PetPassiveSkill info = new PetPassiveSkill();
            info.uiSkillId = skill[i][1];
            info.uiSkillLv = 0;
            bdSkillList.Add(info);
            activeSkillLevel[i] = skill[i][0];
        }
    }

    public void LevelUp(int lv, int exp = 0)
    {
        // level is incremented by lv, e.g. level 4 with lv 2 becomes 6, while exp is overwritten,
        // not added.
        level += lv;
        this.exp = exp;
    }
}
