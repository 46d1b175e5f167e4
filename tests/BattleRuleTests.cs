/*
 * Builds a small battle from hand-written table rows and checks its rules directly on the shared
 * singletons: damage, HP limits, win and loss conditions, buffs and the guarded character card.
 * NewBattle loads each loader with tab-separated rows, starts the battle in simulation, then adds
 * the player and the monsters and runs one update. A second NewBattle call in the same test
 * reloads the same loaders and re-inits the same BattleScene, so the second half of a test runs on
 * a fresh battle. The card test sets the static guard keys on ClientMain first and then only
 * encodes and compares cards.
 */
using UnityEngine;
using Xunit;

// The rules of a battle, played in a simulated battle (IsSimulation: no screens, as the arena
// simulation runs one) of a scene and units made from the tables.
public class BattleRuleTests
{
    /// <summary>
    /// The ids only have to match between the rows built below: the scene, the monsters' model, the
    /// buff's attribute row and the player's job all point at each other through these numbers.
    /// </summary>
    const uint SceneId = 10019001, ModelId = 7001, SkillId = 6001, BuffId = 9101, AttrId = 9201, Job = 11000001;
    // Goblin: attack 10, no defence; Orc: defence 10; Chief: defence 10000, dodge 1000
    const uint Goblin = 8001, Orc = 8002, Chief = 8003;

    // A battle of the scene won and lost as given, with the player (1000 HP) and the monsters named.
    static (BattleScene battle, Monster[] monsters) NewBattle(eBattleWinCondition win, string winArg, string lose, string loseArgs,
        eBattleType type, params uint[] monsterTypes)
    {
        // a table row of the given width: "0" in every column but the (column, value) pairs given
        string Row(int width, params object[] cells)
        {
            // Every cell starts as "0", so a loader reads zero for any column the caller does not
            // name.
            var row = new string[width];
            for (int i = 0; i < width; i++) row[i] = "0";
            // Cells come in (column, value) pairs. For example, Row(16, 0, ModelId, 5,
            // "npc/goblin_model") fills column 0 with 7001 and column 5 with the path. A trailing
            // unpaired cell is skipped because of the i + 1 bound.
            for (int i = 0; i + 1 < cells.Length; i += 2) row[(int)cells[i]] = cells[i + 1].ToString();
            return string.Join("\t", row) + "\n";
        }

        // The scene row carries the win condition and its argument in columns 3 and 4 and the loss
        // condition and its arguments in columns 5 and 6. The tests pass the chief's id followed
        // by "~1" as the win argument.
        SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().LoadCompleted(
            Row(29, 0, SceneId, 3, (int)win, 4, winArg, 5, lose, 6, loseArgs));
        SingletonObject<CStaticDownload<CMonsterModelLoader>>.GetInst().LoadCompleted(Row(16, 0, ModelId, 5, "npc/goblin_model"));
        // id, name, level, side, ..., hp, attack, defence, ..., dodge, ..., speed, ..., model
        SingletonObject<CStaticDownload<CMonsterLoader>>.GetInst().LoadCompleted(
            Row(34, 0, Goblin, 2, 1, 3, (int)eNpcGroup.Evil, 6, 100, 7, 10, 19, 4, 33, ModelId) +
            Row(34, 0, Orc, 2, 1, 3, (int)eNpcGroup.Evil, 6, 100, 8, 10, 19, 4, 33, ModelId) +
            Row(34, 0, Chief, 2, 1, 3, (int)eNpcGroup.Evil, 6, 500, 8, 10000, 12, 1000, 19, 4, 33, ModelId));
        SingletonObject<CStaticDownload<CPlayerLoader>>.GetInst().LoadCompleted(Row(37, 0, Job));
        SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().LoadCompleted(Row(30, 0, SkillId));
        // lasts 2 s, stacks 3 times, adds the attribute row: attack +5
        SingletonObject<CStaticDownload<CBuffLoader>>.GetInst().LoadCompleted(Row(23, 0, BuffId, 3, 2, 5, 3, 6, AttrId));
        SingletonObject<CStaticDownload<CAttrLoader>>.GetInst().LoadCompleted(Row(20, 0, AttrId, 6, 5));
        SingletonObject<CMusicManager>.GetInst().Init(new GameObject("GameRoot"));   // as ClientMain starts it

        BattleScene battle = SingletonObject<BattleScene>.GetInst();
        // Simulation is set before Init, so the battle is built with no screens from the start.
        battle.IsSimulation = true;
        battle.BattleType = type;
        battle.Init(SceneId);
        SingletonObject<TriggerManager>.GetInst().EnterWorld("0");
        SingletonObject<TriggerManager>.GetInst().StartBattle();

        Avatar avatar = SingletonObject<Avatar>.GetInst();
        // The player has 1000 HP and attack 10, with no defence or dodge set, which gives the full
        // 10 damage in the damage test.
        avatar.InitPlayer(battle, battle.GetEmptyIndex(), Job, new stCharacterCard { nMaxHp = 1000, nAttack = 10 },
            eNpcSort.Avatar, Vector3.zero, Quaternion.identity, eNpcGroup.Justice, 11, null);
        battle.AddNpc(avatar);
        var monsters = new Monster[monsterTypes.Length];
        for (int i = 0; i < monsters.Length; i++)
            monsters[i] = battle.CreateMonster(monsterTypes[i], 1, Vector3.zero, Quaternion.identity, "");
        // One update runs before returning, so every test starts from a battle that has already
        // run a frame with all its units added.
        battle.Update();
        return (battle, monsters);
    }

    [Fact]
    public void AGuardedCardDecodesToItselfAndAFieldChangedInMemoryIsCaught()
    {
        // The guard keys are static on ClientMain and are set before the first Encrypt, so
        // encoding and decoding in this test use the same keys.
        ClientMain.GameGuardkey1 = 317;
        ClientMain.GameGuardkey2 = 654321;
        var card = new stCharacterCard { nMaxHp = 123456, nMaxMp = 100, nAttack = 789, fMagicAttack = 55, nDodge = -3,
            fTenaticy = 12f, fBingoDamage = 1.5f, fMoveSpeed = 5.5f, fWalkSpeed = 2.25f };

        stCharacterCard guarded = card.Encrypt();
        // The encoded field differs from the plain value, yet Decode gives back the whole card
        // unchanged.
        Assert.NotEqual(card.nAttack, guarded.nAttack);
        Assert.Equal(card, guarded.Decode());

        // a share that a float holds only to its precision is no sign of cheating
        card.fLifeSteal = 0.05f;
        guarded = card.Encrypt();
        Assert.True(stCharacterCard.IsNumberAccordFormula(card, guarded));

        stCharacterCard cheated = guarded;
        // The swapped attack is a properly encoded value taken from another card, so it looks
        // valid but does not match the plain card. The move speed below is a raw write that was
        // never encoded.
        cheated.nAttack = new stCharacterCard { nAttack = 99999 }.Encrypt().nAttack;
        Assert.False(stCharacterCard.IsNumberAccordFormula(card, cheated));
        cheated = guarded;
        cheated.fMoveSpeed = 20f;
        Assert.False(stCharacterCard.IsNumberAccordFormula(card, cheated));
    }

    [Fact]
    public void ZeroDodgeNeverMissesDefenceLowersDamageAndEveryHitDoesAtLeastOne()
    {
        var (_, m) = NewBattle(eBattleWinCondition.KillNpc, Chief + "~1", "0", "0", eBattleType.PVE, Goblin, Orc, Chief);
        Monster goblin = m[0], orc = m[1], chief = m[2];
        Avatar avatar = SingletonObject<Avatar>.GetInst();
        // The seeded generator makes the chief's dodges repeat from run to run. Of 100 hits,
        // between 50 and 95 must be dodged.
        BattleScene.BattleRand = new System.Random(7);
        bool crit;
        int dodged = 0;
        for (int i = 0; i < 100; i++)
        {
            // Goblin attack 10 gives 10 on the player, 5 on the orc's defence of 10, and on the
            // chief's defence of 10000 only the floor of 1, or -1 when dodged.
            Assert.Equal(10, goblin.CalcDamage(avatar, null, null, out crit));
            Assert.Equal(5, goblin.CalcDamage(orc, null, null, out crit));
            int onChief = goblin.CalcDamage(chief, null, null, out crit);
            Assert.True(onChief == 1 || onChief == -1, "damage on the chief: " + onChief);
            if (onChief < 0) dodged++;
        }
        Assert.InRange(dodged, 50, 95);
    }

    [Fact]
    public void HpStaysBetweenZeroAndMaxTheLockHoldsAndFallingLosesABattleThatProtectsTheNpc()
    {
        // lost when a goblin falls
        var (battle, m) = NewBattle(eBattleWinCondition.KillNpc, Chief + "~1", "4", Goblin.ToString(), eBattleType.PVE, Goblin, Chief);
        Monster goblin = m[0], chief = m[1];

        // The goblin has 100 HP: 100 - 30 = 70, and adding 500 is clamped back to 100.
        goblin.AddHp(-30);
        Assert.Equal(70, goblin.GetHp());
        goblin.AddHp(500);
        Assert.Equal(100, goblin.GetHp());

        // While the lock is 20, a hit of -1000 leaves 20 HP. Setting the lock to 0 lifts it and
        // lets HP reach zero.
        goblin.LockHPValue = 20;
        goblin.AddHp(-1000);
        Assert.Equal(20, goblin.GetHp());
        Assert.False(battle.IsGameOver());

        goblin.LockHPValue = 0;
        goblin.AddHp(-1000);
        Assert.Equal(0, goblin.GetHp());
        Assert.True(goblin.IsDead());
        Assert.True(battle.IsGameOver());
        Assert.False(chief.IsDead());   // a lost battle leaves the monsters standing
    }

    [Fact]
    public void KillingTheNamedNpcWinsAndOtherKillsDoNot()
    {
        // on a tower floor a won battle goes straight to its result (no boss camera, which needs the models)
        var (battle, m) = NewBattle(eBattleWinCondition.KillNpc, Chief + "~1", "0", "0", eBattleType.ClimbTower, Goblin, Orc, Chief);
        Monster goblin = m[0], orc = m[1], chief = m[2];

        // The goblin is not the monster named in the win condition, so its death does not end the
        // battle.
        goblin.AddHp(-1000);
        Assert.False(battle.IsGameOver());

        chief.AddHp(-1000);
        Assert.True(battle.IsGameOver());
        Assert.True(orc.IsDead());   // a won battle fells the monsters left
    }

    [Fact]
    public void ThePlayersDeathLosesAndTheEnemyPlayersDeathWins()
    {
        var (battle, m) = NewBattle(eBattleWinCondition.KillNpc, Chief + "~1", "0", "0", eBattleType.PVE, Goblin);
        SingletonObject<Avatar>.GetInst().AddHp(-1000);
        Assert.True(battle.IsGameOver());
        Assert.False(m[0].IsDead());

        (battle, m) = NewBattle(eBattleWinCondition.KillEnemyAvatar, "0", "0", "0", eBattleType.Arena);
        EnemyAvatar enemy = SingletonObject<EnemyAvatar>.GetInst();
        enemy.InitPlayer(battle, battle.GetEmptyIndex(), Job, new stCharacterCard { nMaxHp = 1000, nAttack = 10 },
            eNpcSort.EnermyAvatar, Vector3.zero, Quaternion.identity, eNpcGroup.Evil, 11, null);
        battle.AddNpc(enemy);
        battle.Update();
        Assert.False(battle.IsGameOver());
        enemy.AddHp(-1000);
        Assert.True(battle.IsGameOver());
        // the winner wears the victory buff
        Assert.NotNull(SingletonObject<Avatar>.GetInst().GetBuffManager().FindBuff(9002));
    }

    [Fact]
    public void TheBattleIsLostWhenTheTimeOrTheHitsRunOut()
    {
        // lost after 30 s
        var (battle, m) = NewBattle(eBattleWinCondition.KillNpc, Chief + "~1", "1", "30", eBattleType.PVE, Goblin);
        // After 29 one-second frames the 30 s limit has not passed. Two more frames, 31 s in all,
        // pass it.
        for (int s = 0; s < 29; s++) { TimerEx.UpdateTimeFrame(1f); battle.Update(); }
        Assert.False(battle.IsGameOver());
        for (int s = 0; s < 2; s++) { TimerEx.UpdateTimeFrame(1f); battle.Update(); }
        Assert.True(battle.IsGameOver());
        Assert.False(m[0].IsDead());

        // lost on the third hit the player takes
        (battle, m) = NewBattle(eBattleWinCondition.KillNpc, Chief + "~1", "2", "3", eBattleType.PVE, Goblin);
        Avatar avatar = SingletonObject<Avatar>.GetInst();
        CSkillLoader skill = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(SkillId);
        // Each hit does 10, so two hits leave 980 of 1000 HP. The third hit ends the battle
        // whatever HP is left.
        m[0].HitTarget(avatar, skill, null, null);
        m[0].HitTarget(avatar, skill, null, null);
        Assert.Equal(980, avatar.GetHp());
        Assert.False(battle.IsGameOver());
        m[0].HitTarget(avatar, skill, null, null);
        Assert.True(battle.IsGameOver());
        Assert.False(m[0].IsDead());
    }

    [Fact]
    public void ABuffStacksToItsLimitIsRenewedWhenAddedAgainAndExpires()
    {
        var (battle, m) = NewBattle(eBattleWinCondition.KillNpc, Chief + "~1", "0", "0", eBattleType.PVE, Goblin);
        Monster goblin = m[0];

        // Attack goes from 10 to 15 with one stack of +5. Three more adds reach the limit of 3
        // stacks, 10 + 3 × 5 = 25, so the fourth add renews the buff without raising attack.
        goblin.AddBuff(BuffId);
        Assert.Equal(15, goblin.CharacterCard.nAttack);
        for (int i = 0; i < 3; i++) { TimerEx.UpdateTimeFrame(0.5f); battle.Update(); }
        goblin.AddBuff(BuffId);
        goblin.AddBuff(BuffId);
        goblin.AddBuff(BuffId);
        Assert.Equal(25, goblin.CharacterCard.nAttack);

        // 1.5 s after the last renewal it is still on; by 2.5 s it has run out
        for (int i = 0; i < 3; i++) { TimerEx.UpdateTimeFrame(0.5f); battle.Update(); }
        Assert.Equal(25, goblin.CharacterCard.nAttack);
        for (int i = 0; i < 2; i++) { TimerEx.UpdateTimeFrame(0.5f); battle.Update(); }
        // When the buff runs out, all its stacks go at once and attack drops straight back to the
        // base 10.
        Assert.Equal(10, goblin.CharacterCard.nAttack);
        Assert.Null(goblin.GetBuffManager().FindBuff((int)BuffId));
    }
}
