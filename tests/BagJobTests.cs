/*
 * Drives the game client through its bag, strengthening, skill, synthesis, melting and shop
 * screens against a GameServer started fresh for each test on the loopback address. It then checks
 * that the role the server holds and the client's own singletons agree on the outcome. NewGame
 * builds a Game on the server's port with its own temporary folder, creates one role and fetches
 * it from the server, so later assertions read server state directly. UI steps go through
 * Driver.ClickWhen, time passes only through Driver.Run, and client state is read inside
 * Driver.Call. The server's log lines are gathered under a lock, so a test can check which
 * requests were sent and the codes they were answered with.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

// The bag, strengthening, skills, synthesis and melting, played against the stand-in server of
// this domain with a new role's starting items (GameServer.StartingItems).
public class BagJobTests : IDisposable
{
    /// <summary>
    /// The server is built with port 0, so the test never relies on a fixed port; NewGame always
    /// connects to whatever m_server.Port reports.
    /// </summary>
    readonly GameServer m_server = new GameServer("127.0.0.1", 0);
    /// <summary>
    /// The server's Log callback fills this list, and every read or write in the tests takes a lock
    /// on it first.
    /// </summary>
    readonly List<string> m_log = new List<string>();

    public BagJobTests()
    {
        // Log is assigned before Start, so lines written once the server runs are already
        // captured.
        m_server.Log = line => { lock (m_log) m_log.Add(line); };
        m_server.LoadPlayerConfig(EngineHost.AssetsPath);
        m_server.Start();
    }

    /// <summary>
    /// xUnit builds a new instance of this class for every test and disposes it afterwards, so each
    /// test gets its own server, stopped here.
    /// </summary>
    public void Dispose() { m_server.Stop(); }

    Game NewGame(out Role role)
    {
        // Each game gets a new folder under the temp path, named with a GUID, so no two games
        // share one.
        Game game = new Game(m_server.Port, Path.Combine(Path.GetTempPath(), "bag-" + Guid.NewGuid().ToString("N")), null);
        game.MakeRole("Smith");
        // Single() throws unless the server holds exactly one account with exactly one role; the
        // fresh server for each test keeps that true after one MakeRole.
        role = m_server.GetAccounts().Single().Roles.Single();
        return game;
    }

    static void Click(Game game, params string[] steps)
    {
        // The step text doubles as the assertion message, so a failed click names the step that
        // could not be made.
        foreach (string step in steps) Assert.True(game.Driver.ClickWhen(step, 10), step);
    }

    /// <summary>
    /// Both helpers read the client's singletons and are only ever called inside Driver.Call.
    /// </summary>
    static uint ClientGold() { return SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGoldCoin; }
    static uint ClientCount(uint item) { return SingletonObject<ItemManager>.GetInst().GetItemNum(item, true); }

    [Fact]
    public void UsingAndSellingAPouchChangeTheRolesBagAndGold()
    {
        using (Game game = NewGame(out Role role))
        {
            // The item at toggle item3 is used once and then sold once; the second Toggle click
            // selects it again after the use.
            Click(game, "(Button)backpack", "(Toggle)item3", "(Button)use", "(Button)use1", "(Toggle)item3", "(Button)sell", "(Button)sell1");
            game.Driver.Run(1);
            Assert.Equal(1u, role.Count(42000001));
            Assert.Equal(1000u + 200 + 10, role.Gold);
            // The client's gold must match the server's. Call returns object, so the boxed value
            // is unboxed to uint before comparing.
            Assert.Equal(role.Gold, (uint)game.Driver.Call(() => ClientGold()));
            Assert.Equal(1u, (uint)game.Driver.Call(() => ClientCount(42000001)));
        }
    }

    [Fact]
    public void StrengtheningTheWeaponTakesGoldAndAShard()
    {
        using (Game game = NewGame(out Role role))
        {
            uint weapon = role.Slot(0).uiItemId;
            float fight = (float)game.Driver.Call(() => SingletonObject<CPlayer>.GetInst().GetPlayerGS());
            Click(game, "playerinfo/(Button)playerinfo", "(Toggle)equip", "(Button)QH");
            game.Driver.Run(1);
            // Strengthening turns the weapon in slot 0 into the item whose id is one higher. It
            // costs 300 gold (1000 to 700) and one shard (6 to 5, the count the refusal test sees
            // untouched).
            Assert.Equal(weapon + 1, role.Slot(0).uiItemId);
            Assert.Equal(700u, role.Gold);
            Assert.Equal(5u, role.Count(48000001));
            // The +1 weapon's attack (parts table) reaches the role's attributes and fighting value.
            Assert.Equal(fight + 5, (float)game.Driver.Call(() => SingletonObject<CPlayer>.GetInst().GetPlayerGS()));
            // The client's equipment list must also show the new id at index 0.
            Assert.Equal(weapon + 1, (uint)game.Driver.Call(() => SingletonObject<ItemManager>.GetInst().GetRoleEquipList().Find(p => p.uiIndex == 0).uiItemId));
        }
    }

    [Fact]
    public void LearningASkillTakesItsGold()
    {
        using (Game game = NewGame(out Role role))
        {
            Click(game, "playerinfo/(Button)playerinfo", "(Toggle)skill");
            game.Driver.Run(1.5f);
            Click(game, "(Button)m_Upgrate");
            game.Driver.Run(1);
            Assert.Equal(1u, role.Skills[5100101]);
            // Learning costs 100 gold: 1000 becomes 900.
            Assert.Equal(900u, role.Gold);
            // The value comes back boxed as a ushort, and unboxing needs that exact type, so it is
            // unboxed to ushort first and only then widened to int.
            Assert.Equal(1, (int)(ushort)game.Driver.Call(() => SingletonObject<SkillManager>.GetInst().GetstSkillInfo(5100101).uiLvl));
        }
    }

    // A new role carries its Whirlwind on the battle's bar; levelled up, it stays there (the server
    // sends the list again: the level-up reply alone leaves the skill off the bar).
    [Fact]
    public void ALevelledUpSkillStaysOnTheBar()
    {
        using (Game game = NewGame(out Role role))
        {
            // The level is raised on the server's role only, before the request is made.
            role.Level = 3;
            Click(game, "playerinfo/(Button)playerinfo", "(Toggle)skill");
            // Call takes a Func<object>, so lambdas with no result return null.
            game.Driver.Call(() => { SingletonObject<SkillManager>.GetInst().RequestUpSkill(6100201, 0); return null; });
            game.Driver.Run(1);
            // The request names 6100201, but the role now holds 6100202 at level 2: the skill's id
            // changes as it levels.
            Assert.Equal(2u, role.Skills[6100202]);
            // uiPos of 1 shows the levelled skill is still placed on the bar after the server
            // resent the list.
            Assert.Equal(1, (int)(ushort)game.Driver.Call(() => SingletonObject<SkillManager>.GetInst().GetstSkillInfo(6100202).uiPos));
        }
    }

    [Fact]
    public void ThreeShardsMakeABlade()
    {
        using (Game game = NewGame(out Role role))
        {
            // The smithy (reached by walking to its NPC) opens the synthesis screen on its first recipe.
            game.Driver.Call(() => { SingletonObject<SmithyMainMediator>.GetInst().Open(); return null; });
            Click(game, "(Button)5smeltequip", "(Button)equipsmelt");
            game.Driver.Run(2);
            // Synthesis takes 3 of the 6 shards and 100 gold (1000 to 900) and gives one blade,
            // 31900301.
            Assert.Equal(3u, role.Count(48000001));
            Assert.Equal(900u, role.Gold);
            Assert.Equal(1u, (uint)game.Driver.Call(() => ClientCount(31900301)));
            Assert.Equal(3u, (uint)game.Driver.Call(() => ClientCount(48000001)));
        }
    }

    [Fact]
    public void MeltingTwoPiecesGivesTheSmeltCurrency()
    {
        using (Game game = NewGame(out Role role))
        {
            // The pieces in slots 1000 and 1001 are melted together in one request.
            game.Driver.Call(() => { SingletonObject<EquipItemManager>.GetInst().RongLian(new List<ushort> { 1000, 1001 }); return null; });
            game.Driver.Run(1);
            // The role starts with 5 of the smelt currency and the two pieces give 12, so it ends
            // with 17.
            Assert.Equal(5u + 12, role.Count(41900108));
            Assert.Null(role.Slot(1000));
            Assert.Equal(17u, (uint)game.Driver.Call(() => ClientCount(41900108)));
            // The melt screen's own list is empty once both pieces are gone.
            Assert.Equal(0, (int)game.Driver.Call(() => SingletonObject<EquipItemManager>.GetInst().ItemList.Count));
            // The smelt shop (the exchange shop's tab 4) spends it: 3 healing draughts at 4 each.
            Click(game, "(Button)ronglian", "(Button)duihuan", "(Button)duihuan#8", "(Button)addnumber", "(Button)addnumber", "(Button)msg_ok");
            game.Driver.Run(1);
            // 17 minus 12 leaves 5, and the client shows the same 5 as uiSmeltExp.
            Assert.Equal(17u - 12, role.Count(41900108));
            Assert.Equal(3u, role.Count(41000102));
            Assert.Equal(5u, (uint)game.Driver.Call(() => SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiSmeltExp));
        }
    }

    // The relics tab's centred card (the last of the ten relics) opens its level-up; a green gem
    // bought on the gem wheel (200 diamonds) fed to its first hole raises it a level.
    [Fact]
    public void BoughtGemsLevelARelicsHole()
    {
        using (Game game = NewGame(out Role role))
        {
            // The role is credited 210 diamonds; buying the 200-diamond gem leaves the 10 asserted
            // below.
            m_server.MarkPaid(role.PlayerId, 1, 210);
            Click(game, "playerinfo/(Button)playerinfo", "(Toggle)shengqi");
            game.Driver.Run(1);
            // The #7 suffix picks the eighth relics card, the centred last relic.
            Assert.Equal("Shadow relic", game.Driver.Text("(Label)relicsname#7"));
            Click(game, "(Button)relicsclick#7", "(Button)greenresouce");
            game.Driver.Run(1);
            Assert.True(game.Driver.Drag("(Button)greendrag", 0, 45, 0.5f));
            Click(game, "(Button)buy");
            game.Driver.Run(1);
            Click(game, "(Button)exit", "(Button)holeclick1");
            game.Driver.Run(1);
            Assert.Equal(10u, role.Diamond);
            // The bought gem is used up by feeding it to the hole.
            Assert.Equal(0u, role.Count(44000301));
            // Level and experience are joined into a single string, so one assertion checks both:
            // level 2, experience 0.
            Assert.Equal("2/0", role.Relics[7100010][0].uiLevel + "/" + role.Relics[7100010][0].uiCurExp);
            Assert.Equal(2, (int)(ushort)game.Driver.Call(() => SingletonObject<WELRETECItemManager>.GetInst().GetReliceInfo(7100010).holeList[0].uiLevel));
        }
    }

    // Each refusal leaves the role as it was and answers with the game's own code.
    [Fact]
    public void RequestsTheRoleCantAffordAreRefused()
    {
        using (Game game = NewGame(out Role role))
        {
            // The gold is changed on the server only, so the client has to enter the game again to
            // see the 50.
            role.Gold = 50;
            Click(game, "(Button)systemset", "(Button)changerole", "(Button)jinruyouxi");   // in again: the game knows the 50 gold
            Assert.True(game.Driver.InHome(30));
            // the smithy's own check: short of the strengthening's 300 gold, nothing is sent
            Click(game, "playerinfo/(Button)playerinfo", "(Toggle)equip", "(Button)QH");
            game.Driver.Run(1);
            // No strengthen request may reach the server, because the client refuses before
            // sending.
            lock (m_log) Assert.DoesNotContain(m_log, l => l.Contains(": strengthen "));
            Click(game, "(Toggle)skill");
            // Each step calls a manager directly, so the request is sent even where the UI would
            // have stopped it. The steps run in this order so the answer codes below line up with
            // them.
            Func<object>[] steps =
            {
                () => { SingletonObject<ItemManager>.GetInst().UseItem(42000002, 2001, 1); return null; },
                () => { SingletonObject<ItemManager>.GetInst().SellItem(2000, 9); return null; },
                () => { SingletonObject<EquipItemManager>.GetInst().StrengthenEquipRequese(0); return null; },
                () => { SingletonObject<SkillManager>.GetInst().RequestLearnSkill(5200100, 0); return null; },
                () => { SingletonObject<SkillManager>.GetInst().RequestLearnSkill(5100100, 0); return null; },
                () => { SingletonObject<ItemManager>.GetInst().HechengItem(1, 3, false); return null; },
                () => { SingletonObject<EquipItemManager>.GetInst().RongLian(new List<ushort> { 0 }); return null; },
                () => { SingletonObject<ShopManager>.GetInst().BuyItem(eBuyItemType.Gems, 84000004, 10); return null; },
            };
            foreach (Func<object> step in steps)
            {
                game.Driver.Call(step);
                // Half a second after each step lets its answer come back before the next request,
                // which keeps the log in step order.
                game.Driver.Run(0.5f);
            }
            string[] codes;
            // Only answered requests of the listed kinds are kept, and from each one the first
            // word after the last " -> " is taken as its code.
            lock (m_log) codes = m_log.Where(l => l.Contains(" -> ") && (l.Contains(": use ") || l.Contains(": sell ") || l.Contains(": strengthen ") || l.Contains(" skill ") || l.Contains(": synthesis ") || l.Contains(": melt ") || l.Contains(": buy "))).Select(l => l.Substring(l.LastIndexOf(" -> ") + 4).Split(' ')[0]).ToArray();
            // There is one code per step, in order: 1063 for use, 200 for sell, 8 for strengthen,
            // 1091 and 1092 for the two skills, 101 for synthesis, 1074 for melt and 1073 for buy.
            Assert.Equal(new[] { "1063", "200", "8", "1091", "1092", "101", "1074", "1073" }, codes);
            // None of the refusals changed anything: the gold is still 50, with 6 shards and 3
            // pouches on both the server and the client.
            Assert.Equal(50u, role.Gold);
            Assert.Equal(6u, role.Count(48000001));
            Assert.Equal(3u, role.Count(42000001));
            Assert.Equal(6u, (uint)game.Driver.Call(() => ClientCount(48000001)));
        }
    }
}
