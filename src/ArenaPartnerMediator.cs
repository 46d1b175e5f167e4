/*
 * A mediator holding a partner ID, arena info and enemy data.
 */
using UnityEngine;

public class ArenaPartnerMediator : BaseMediator {

    public uint PartnerID;  
    public Protocol.CArenaBasicInfo pArenaBasicInfo;
    public EnemyInfoData enemyInfoData;


}
