public struct stNonBasicAttr
{
    public float fDamageReduce;//伤害减免
    public float fDamagePromote;//伤害加成
    public float fDamageAddHp;//受到伤害增加血量
    public float fLifeSteal;//生命汲取
    public float fDamageReflex;//伤害反弹
}
