/*
 * Partner record of yb_-prefixed fields: ids, names, star and level limits, stat lists, skill ids
 * and asset references. Because this struct holds List fields, copying it copies only the list
 * references, so the copies share the same lists, and every list is null in a default instance.
 */
using System.Collections.Generic;

public struct stPartnerinfo
{
    public  uint                           yb_ID;
    public  string                         yb_name;
    public  string                         yb_nameDesc;
    public  int                            yb_zhiye;
    public  int                            yb_oriStar;
    public  uint                           yb_nextstarID;
    public  int                            yb_maxLevel;
    public  uint                           yb_lvUpbase;
    public  uint                           yb_activeAddpercent;
    public  uint                           yb_qiyueID;
    public  uint                           yb_qiyuePiece;
    /// <summary>
    /// The nine stat lists from yb_life to yb_toughnessValue are separate List&lt;float&gt; fields,
    /// and each must be created before use.
    /// </summary>
    public  List<float>                    yb_life;
    public  List<float>                    yb_Pattack;
    public  List<float>                    yb_Pdefence;
    public  List<float>                    yb_Mattack;
    public  List<float>                    yb_Mdefence;
    public  List<float>                    yb_hitValue;
    public  List<float>                    yb_dodgeValue;
    public  List<float>                    yb_critValue;
    public  List<float>                    yb_toughnessValue;
    public  int                            yb_critDamegaper;
    public  uint                           yb_normalSkillID;
    public  uint                           yb_activeSkillID;
    /// <summary>
    /// Nested lists: the outer list and each inner List&lt;uint&gt; must be created separately
    /// before entries are added.
    /// </summary>
    public  List<List<uint>>               yb_inactiveSkilllvAndID;
    public  uint                           AI;
    public  string                         YB_modelRes;
    public  uint                           yb_weaponID;
    public  string                         yb_icon;
    public  uint                           yb_card;
    public  uint                           yb_cardPiece;
    public  uint                           yb_bgPic;
    public  uint                           yb_deathID;
    public  uint                           yb_behitMsic;
    public  string                         yb_describe;

}
