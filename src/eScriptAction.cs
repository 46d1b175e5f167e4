public enum eScriptAction
{
    //NPC （2000）
    NPC_AddAura = 2003,//npc，添加光环
    NPC_AddAlly = 2004,//npc，添加友军
    NPC_UseSkill = 2005,//npc，使用技能
    NPC_ChangeMaterial = 2006,//npc，更换材质
    NPC_AddBuff = 2007,//npc，添加静态buff
    NPC_DelBuff = 2008,//npc，删除静态buff
    NPC_SkillHit = 2009,//npc，释放技能结果，攻击到目标
    NPC_PlayEffectAtMouse = 2010,//npc，播放局部位置在的特效（上屏）
    NPC_SkillBreak = 2011,//npc，技能打断
    NPC_IgoneCollider = 2012,//npc, 技能障碍物碰撞
    NPC_Stealth = 2013,//npc. 隐身
    NPC_AttriDamage = 2014,//npc,使用技能造成属性伤害
    /// <summary>
    /// This member has no descriptive comment, unlike the other NPC actions in this block.
    /// </summary>
    NPC_SkillHitResult = 2015,

    //NPC （2100）
    NPC_AddHP_Percent = 2101,
    NPC_AddHP_Value = 2102,

    //触发器（3000）
    Trigger_ActiveTrigger = 3002,
    Trigger_CloseTrigger = 3003,
    //脚本全局（4000）
    Trigger_Success = 4001,
    Trigger_Failed = 4002,


    //后置条件（9000）
    Other_DelayDoScript = 9001,
    Other_ProbabilityDoScript = 9002,
    Other_CountDoScript = 9003,
}
