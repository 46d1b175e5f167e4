/// <summary>
/// Player snapshot: an online byte, level, job, experience, fight and combat stats, with crit
/// damage and speed as doubles, plus weapon and clothes ids.
/// </summary>
public struct stPlyerData
{
    public  byte    isOnline;
    public  ushort  uiLevel;
    public  uint    uiJobId;
    public  uint    uiCurExp;
    public  uint    uiFight;
    public  uint    uiHp;

    public  uint    uiAttack;
    public  uint    uiDefense;
    public  uint    uiHit;
    public  uint    uiCritRate;
    public  double  uiCritHurt;
    public  uint    uiDodge;
    public  double  uiSpeed;

    public  uint    uiWeaponId;
    public  uint    uiClothesId;
}
