/*
 * Builds an arena NPC opponent from a rank number entirely inside the constructor and exposes the
 * results as public fields. The job comes from the rank's last digit, the name from CNameLoader,
 * pet, mount and partner from the CAwardLoader for that rank, and level, weapon, clothes and
 * skills from a CMonsterLoader chosen by job. Fight capacity comes from the rank alone, and the
 * character card is derived from it last.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using XLua;

    [Hotfix(HotfixFlag.Stateless)]
    [LuaCallCSharp(GenFlag.No)]
    public class ArenaNpcManager
    {
        /// <summary>
        /// Indexed by the rank's last digit modulo 4: digits 0, 4 and 8 give 11000001, 2 and 6 give
        /// 11000003, and odd digits give 11000002, which sits at both index 1 and index 3.
        /// </summary>
        private uint[] jobArr = { 11000001,11000002,11000003,11000002};

        public string npcName;
        public uint npcPetID;
        public uint npcMountID;
        public uint npcPartnerID;
        public PartnerSortItem partner;
        public uint npcWeaponID;
        public uint npcClothesID;
        public uint npcLevel;
        public uint npcJobID;
        public uint npcFightCapacity;
        public List<CSkillValue> npcSkillList = new List<CSkillValue>();

        public stCharacterCard npcCharacterCard = new stCharacterCard();

        public ArenaNpcManager( int rank )
        {
            // Takes the last decimal digit of the rank. For example, rank 27 gives "7", 7 % 4 = 3,
            // so the job is jobArr[3] = 11000002; rank 10 gives "0" and jobArr[0].
            string rankStr = rank.ToString().Substring( rank.ToString().Length - 1, 1 );
            int rankInt = int.Parse( rankStr );
            int jobArr_num = rankInt % 4;
            npcJobID = jobArr[jobArr_num];

            // Ranks 1 to 10 get their name from GetNpcRankName; every other rank, including 0,
            // goes through GetNpcNameByRank.
            if (rank >= 1 && rank <= 10 )
            {
                npcName = CNameLoader.GetNpcRankName( rank, npcJobID );
            }
            else
            {
                npcName = CNameLoader.GetNpcNameByRank( rank, npcJobID );
            }
           
            CAwardLoader awardLoader = CAwardLoader.GetAwardLoader( rank );

            //成长坐骑
            npcPetID = awardLoader.npcPetID;

            //坐骑ID
            npcMountID = awardLoader.npcMountID;

            //伙伴信息
            npcPartnerID = awardLoader.npcPartnerInfo[0];           
            // npcPartnerInfo holds the partner ID at index 0 and its level at index 1, and both go
            // into the PartnerMsgInfo that PartnerSortItem is built from.
            Protocol.PartnerMsgInfo partnerMsgInfo = new Protocol.PartnerMsgInfo();
            partnerMsgInfo.uiPartnerId = this.npcPartnerID;
            CPartnerLoader cPartnerLoader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo( npcPartnerID );
            partnerMsgInfo.uiPartnerLv = (ushort)awardLoader.npcPartnerInfo[1];
            int skillCount = cPartnerLoader.skilllist.Count;
            SkillCellList tmpSkillList = new SkillCellList();
            for ( int i = 0; i < skillCount; i++ )
            {
                SkillCell tmpSkillInfo = new SkillCell();
                tmpSkillInfo.ID = cPartnerLoader.skilllist[i];
                tmpSkillInfo.Level = 1;
                tmpSkillList.Add( tmpSkillInfo );
            }
            this.partner = new PartnerSortItem( partnerMsgInfo );

            CMonsterLoader monsterLoader ;
            // This is null when the job has no monster ID or the static table has no entry. In
            // that case level, weapon and clothes keep their default 0 and the skill list stays
            // empty.
            monsterLoader = GetMonsterLoader( rank , npcJobID);

            this.npcSkillList.Clear();
            if (monsterLoader != null)
            {
                //等级
                npcLevel = monsterLoader.GetLevel();

                npcWeaponID = monsterLoader.GetWeaponID();
                npcClothesID = monsterLoader.GetClothes();

                //技能
                int skillnum = monsterLoader.GetSkilllist().Count;
                for (int i = 0; i < skillnum; i++)
                {
                    CSkillValue tmpSkillInfo = new CSkillValue();
                    tmpSkillInfo.uiSkillID = monsterLoader.GetSkilllist()[i];
                    tmpSkillInfo.uiLvl = 1;
                    // Skill positions are 1-based in list order, so the monster's third skill gets
                    // uiPos 3; every skill starts at level 1.
                    tmpSkillInfo.uiPos = (ushort)(i + 1);
                    this.npcSkillList.Add(tmpSkillInfo);
                }
            }

            //战力
            npcFightCapacity = (uint)GetNpcGS(rank);

            //设置NPC角色资料卡
            SetNpcCharacterCard(monsterLoader, rank, npcLevel);

        }

        /// <summary>
        /// Maps a job ID to a fixed monster ID and loads its static entry. A job outside the four
        /// cases leaves the ID at 0 and returns null without a lookup.
        /// </summary>
        private CMonsterLoader GetMonsterLoader( int rank , uint jobid)
        {
            uint monsterID = 0;
            switch ( jobid )
            {
                case 11000001: monsterID = 21990101; break;
                case 11000004: monsterID = 21990102; break;
                case 11000003: monsterID = 21990103; break;
                case 11000002: monsterID = 21990104; break;
            }

            if ( monsterID != 0 )
            {
                CMonsterLoader monsterLoader = SingletonObject<CStaticDownload<CMonsterLoader>>.GetInst().GetStaticInfo( monsterID );
                if ( monsterLoader != null )
                {
                    return monsterLoader;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a new card from npcFightCapacity and the monster loader and replaces
        /// npcCharacterCard. It dereferences monsterLoader, so it needs a non-null loader.
        /// </summary>
        private void SetNpcCharacterCard( CMonsterLoader monsterLoader, int rank, uint level)
        {
            stCharacterCard characterCard;
            characterCard = new stCharacterCard();

            // HP is 33% of capacity plus 0.0006 per level. For example, capacity 25800 at level 1
            // gives about 8514.001, which floors to 8514.
            characterCard.nMaxHp = Mathf.FloorToInt((float)npcFightCapacity * 0.33f + 0.0006f * level );
            // Attack and defence subtract a flat 60 after scaling. For example, capacity 1600
            // gives floor(134.4 + 0.0002·level − 60) = 74 defence at low levels.
            characterCard.nAttack = Mathf.FloorToInt((float)npcFightCapacity * 0.105f + 0.00025f * level - 60);
            characterCard.nDefence = Mathf.FloorToInt((float)npcFightCapacity * 0.084f + 0.0002f * level - 60);


            // Hit rate and dodge share one formula, 2% of capacity plus 30, and nBingo uses 2.5%.
            // None of the three depend on level.
            characterCard.nHitRate = Mathf.FloorToInt((float)npcFightCapacity * 0.02f + 30);
            characterCard.nDodge = Mathf.FloorToInt((float)npcFightCapacity * 0.02f + 30);
            characterCard.nBingo = Mathf.FloorToInt((float)npcFightCapacity * 0.025f + 30);
            


            // Each attribute takes the first element of the monster loader's array, and
            // fBingoDamage is fixed at 1.5 for every rank.
            characterCard.fMoveSpeed = monsterLoader.GetMoveSpeed();            
            characterCard.fStrenth = monsterLoader.GetSTR()[0];            
            characterCard.fIntel = monsterLoader.GetIntel()[0];
            characterCard.fTenaticy = monsterLoader.GetTenaticy()[0];
            characterCard.fPhysique = monsterLoader.GetPhysique()[0];
            characterCard.fSpirit = monsterLoader.GetSpirit()[0];
            characterCard.fBingoDamage = 1.5f;

            npcCharacterCard = characterCard;
        }

        /// <summary>
        /// 根据排名获得戰力
        /// </summary>
        /// <param name="rank"></param>
        /// <returns></returns>
        private int GetNpcGS(int rank)
        {
            // Rank 1 gives 20000 · 1.21^(20000/2000 − 9) = 20000 · 1.21 = 24200, so f = 25800.
            // Rank 20001 makes the product 0 and f = 1600, and higher ranks make it negative so
            // the result falls below 1600.
            float f = 1600f + Mathf.Floor((20001 - rank) * Mathf.Pow(1.21f, (20001 - rank) / 2000f - 9));

             return Mathf.RoundToInt(f);
        }
    }
