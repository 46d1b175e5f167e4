/*
 * Tests of the tavern, partners, the pet and the soul, each starting a Game in its own application
 * domain against a GameServer owned by this test class and making one role first. A test changes
 * the role's server-side state directly (items, gold, diamonds), then sends requests by handing
 * static, capture-free methods to the game's domain through Driver.Until. It checks the result in
 * three places: the game's managers (static checks polled in the game's domain), the server's Role
 * object, and the server's log lines, which Answered waits for. TheRole and the item helpers work
 * only after MakeRole has made the single account and role.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Protocol;
using StandIn;
using UnityEngine;
using Xunit;

// The tavern, partners, the pet and the soul, asked through the game's own managers against the
// stand-in server. The checks that run in the game's domain are static methods (their delegates
// cross the domains).
public class PartnerJobTests : IDisposable
{
    /// <summary>
    /// The static request and check methods below use these ids, and so does the server-side role
    /// state, so both sides name the same partners and items.
    /// </summary>
    const uint SWORDMAIDEN = 12000001, ARCHER = 12000002, SWORDMAIDEN_SHARD = 61100001, PET_FOOD = 31000001, SOUL_FOOD = 41000001, IRON_CONTRACT = 46000001;

    readonly GameServer m_server = new GameServer("127.0.0.1", 0);
    /// <summary>
    /// The server's Log callback adds to this list, and every read of it locks the list first.
    /// </summary>
    readonly List<string> m_log = new List<string>();
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so each test gets its own folder for
    /// the game's saved data.
    /// </summary>
    readonly string m_data = Path.Combine(Path.GetTempPath(), "partner-" + Guid.NewGuid().ToString("N"));

    public PartnerJobTests()
    {
        // Log is set before Start so that the log also keeps the server's first lines.
        m_server.Log = line => { lock (m_log) m_log.Add(line); };
        m_server.LoadPlayerConfig(EngineHost.AssetsPath);
        m_server.Start();
    }

    public void Dispose()
    {
        m_server.Stop();
    }

    /// <summary>
    /// Single throws unless there is exactly one account holding exactly one role. It returns the
    /// server's live Role, so writes to it change what the server answers from then on.
    /// </summary>
    Role TheRole() { return m_server.GetAccounts().Single().Roles.Single(); }

    /// <summary>
    /// Adds up every stack with that id; for example, stacks of 10 and 2 count as 12.
    /// </summary>
    uint Count(uint item) { return (uint)TheRole().Items.Where(i => i.uiItemId == item).Sum(i => i.uiItemNum); }

    /// <summary>
    /// The stack goes straight into the server's role at the given slot. The game learns of it only
    /// through a later sync, such as entering the game again.
    /// </summary>
    void Give(uint item, ushort slot, uint count) { TheRole().Items.Add(new PackItemInfo { uiIndex = slot, uiItemId = item, uiItemNum = count }); }

    /// <summary>
    /// A substring match, so a prefix such as "draws box 1 free -&gt; 0, " matches whatever follows
    /// it.
    /// </summary>
    bool Logged(string text) { lock (m_log) return m_log.Any(l => l.Contains(text)); }

    // The request sent from the game, and the server's answer logged.
    bool Answered(Game game, Func<bool> request, string answer)
    {
        // This only runs the request once in the game's domain; its return value is ignored here.
        game.Driver.Until(request, 0);
        // Polls at most 150 steps of 0.1 s, about 15 seconds of game time, and stops as soon as
        // the answer shows up in the log.
        for (int i = 0; i < 150 && !Logged(answer); i++) game.Driver.Run(0.1f);
        game.Driver.Run(0.5f);   // the game takes the answer in before the next request
        // On failure, the message lists only the log lines that mention "player" or "draw", so it
        // stays readable.
        lock (m_log) Assert.True(Logged(answer), "no \"" + answer + "\" in:\n" + string.Join("\n", m_log.Where(l => l.Contains("player") || l.Contains("draw"))));
        return true;
    }

    [Fact]
    public void ATavernDrawIsFreeThenPaidAndItsCardsAreTheRolesAndRevealed()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            // The free draw must add exactly one new stack (checked below), and gold must stay at
            // the starting 1000.
            int stacks = TheRole().Items.Count;
            Assert.True(game.Driver.Until(NormalDraw, 0));
            Assert.True(game.Driver.Until(() => RevealedCards() == 1, 5), "the free draw is not revealed");
            Assert.True(game.Driver.Until(DrawnItemNamed, 3), "the drawn item's name is not on its card");
            Assert.Equal(1u, TheRole().RaffleNormalUsed);
            Assert.Equal(1000u, TheRole().Gold);
            Assert.Equal(stacks + 1, TheRole().Items.Count);

            // The ten-draw must cost 50000: the gold goes from 60000 to the 10000 checked next.
            TheRole().Gold = 60000;
            Assert.True(game.Driver.Until(NormalTenDraw, 0));
            Assert.True(game.Driver.Until(() => RevealedCards() == 10, 5), "the ten cards are not revealed");
            Assert.Equal(10000u, TheRole().Gold);
            // The client's gold is updated only when the server's answer arrives, so it is polled.
            Assert.True(game.Driver.Until(() => ClientGold() == 10000, 2));
            Assert.True(Logged("draws ten from box 2 -> 0, 10 cards"));
            // The free card plus the ten cards make at least eleven items, all expected in slots
            // from 2000 up.
            Assert.True(TheRole().Items.Where(i => i.uiIndex >= 2000).Sum(i => i.uiItemNum) >= 11);

            // Advanced draws (a partner 3 times in 10) until a partner is drawn: its card bears its name.
            TheRole().Diamond = 2000;
            // On the first pass the check is skipped, because the first card still comes from the
            // earlier draws, so at least one advanced draw is made. After that, each pass checks
            // the latest draw's first card before drawing again. There are at most 30 draws, each
            // given 1.5 s to be revealed.
            for (int i = 0; i < 30 && (i == 0 || !game.Driver.Until(PartnerDrawn, 0)); i++) { game.Driver.Until(AdvancedDraw, 0); game.Driver.Run(1.5f); }
            Assert.True(game.Driver.Until(DrawnItemNamed, 3), "the drawn partner's name is not on its card");
        }
    }

    [Fact]
    public void APartnerActivatedWithItsShardsIsDeployedAsTheServedPartner()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            // Twelve shards given; the activation must leave 2.
            Give(SWORDMAIDEN_SHARD, 5000, 12);
            Assert.True(game.Driver.Until(ActivateSwordmaiden, 0));
            Assert.True(game.Driver.Until(ClientHasSwordmaiden, 5), "the client does not list the partner");
            Assert.Equal(2u, Count(SWORDMAIDEN_SHARD));
            Assert.True(game.Driver.Until(DeploySwordmaiden, 0));
            Assert.True(game.Driver.Until(SwordmaidenServes, 5), "the partner is not the served one");
            Assert.Equal(SWORDMAIDEN, TheRole().ServedPartner);
        }
    }

    // Contracts bought with tower coins at the tavern's exchange, fed to the served partner.
    [Fact]
    public void ContractsFromTheTavernsExchangeRaiseThePartnersLevel()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            // Ten shards for the activation. The fifteen tower coins must all be spent, since the
            // coin count is checked to be 0 at the end.
            Give(SWORDMAIDEN_SHARD, 5000, 10);
            Give(GameServer.TowerCoin, 2600, 15);
            // Leaving for role select and entering again makes the game load the items given on
            // the server.
            Click(game, "(Button)systemset", "(Button)changerole", "(Button)jinruyouxi");   // in again: the coins are shown
            Assert.True(game.Driver.InHome(30));
            // The lambda captures nothing, so it can be run in the game's domain.
            game.Driver.Call(() => { SingletonObject<ChoukaMediator>.GetInst().Open(); return null; });
            // The amount starts at 1 and two "addnumber" clicks raise it to 3, the contract count
            // expected next.
            Click(game, "panel_ui_chouka/(Button)duihuan", "(Button)duihuan#5", "(Button)addnumber", "(Button)addnumber", "(Button)msg_ok");
            Assert.True(game.Driver.Until(() => ClientCount(IRON_CONTRACT) == 3, 5), "no contracts bought");
            Click(game, "(Button)closeshop", "panel_ui_chouka/(Button)fanhui", "(Button)team", "(Button)choosebuddy", "(Button)active");
            Assert.True(game.Driver.Until(ClientHasSwordmaiden, 5));
            Click(game, "(Button)chuzhan");
            Assert.True(game.Driver.Until(SwordmaidenServes, 5));
            Assert.True(game.Driver.Until(TurnedAsTheListAsks, 5), "the partner's model is not turned as its list asks");
            Click(game, "panel_ui_choosebuddies/(Button)close", "(Button)SJ", "(Button)qiyue1", "(Button)addnumber", "(Button)addnumber", "(Button)addnumber", "(Button)shengji");
            // 150 exp: level 1 (100) to 2, 50 of the next 200.
            Assert.True(game.Driver.Until(() => SwordmaidenLevel() == 2, 5), "the partner did not level");
            // the team screen redrawn with the partner's passive skill, the spent contracts are no more chosen
            Click(game, "(Button)shengji");
            game.Driver.Run(1);
            // A second "shengji" click after the level-up must send no request: Single fails if a
            // second "levels partner" line is logged.
            lock (m_log) Assert.Single(m_log, l => l.Contains("levels partner"));
            Assert.Equal(0u, Count(IRON_CONTRACT) + Count(GameServer.TowerCoin));
            Assert.Equal(50u, TheRole().FindPartner(SWORDMAIDEN).uiPartnerExp);
        }
    }

    [Fact]
    public void APetLevelUpEatsItsFoodAndMovesToItsNextRow()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            Give(PET_FOOD, 3000, 4);
            TheRole().Diamond = 40;
            // Each level-up here eats 2 food. The 4 given cover two level-ups: the first gives exp
            // 20, the second moves the pet to its next row with exp 0.
            Assert.True(game.Driver.Until(PetUp, 0) && game.Driver.Until(() => PetExp() == 20, 5));
            Assert.True(game.Driver.Until(PetUp, 0) && game.Driver.Until(() => PetId() == 10100002 && PetExp() == 0, 5), "the pet did not move on");
            // the food short, the pet screen's level-up offers it for diamonds
            Click(game, "(Button)team", "(Toggle)pet", "(Button)SJ", "(Button)shop_ok");
            Assert.True(game.Driver.Until(() => ClientCount(PET_FOOD) == 2, 5), "no food bought");
            // All 40 diamonds buy the 2 missing food, which the third level-up then eats, leaving
            // none.
            Assert.Equal(0u, TheRole().Diamond);
            Assert.True(game.Driver.Until(PetUp, 0));
            Assert.True(game.Driver.Until(() => PetExp() == 20, 5));
            Assert.Equal(0u, Count(PET_FOOD));
        }
    }

    [Fact]
    public void ASoulLevelUpEatsItsFood()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            // Both soul foods go into one level-up: 20 exp on the game side and on the server
            // side, and no food left.
            Give(SOUL_FOOD, 4000, 2);
            Assert.True(game.Driver.Until(SoulUp, 0));
            Assert.True(game.Driver.Until(() => SoulExp() == 20, 5), "the soul gained no exp");
            Assert.Equal(0u, Count(SOUL_FOOD));
            Assert.Equal(20u, TheRole().Soul.Exp);
        }
    }

    [Fact]
    public void WithoutTheirCostDrawsActivationsLevelUpsAndSkinsAreRefused()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            // Before any draw the role has no partner, card or shard.
            Assert.True(Answered(game, ActivateArcher, "activates partner " + ARCHER + " -> " + (ushort)EnumPartnerErr.PartnerErr_SummonMaterialNotEnough));
            Assert.True(Answered(game, DeploySwordmaiden, "deploys partner " + SWORDMAIDEN + " -> " + (ushort)EnumPartnerErr.PartnerErr_PartnerNotExist));
            // The day's first advanced draw is free and succeeds, so the second one reaches the
            // diamond check.
            Assert.True(Answered(game, AdvancedDraw, "draws box 1 free -> 0, "));   // the day's free advanced draw
            Assert.True(Answered(game, AdvancedDraw, "draws box 1 -> " + (ushort)EnumErrorType.EnumErrorType_DiamondNotEnough));
            Assert.True(Answered(game, NormalTenDraw, "draws ten from box 2 -> " + (ushort)EnumErrorType.EnumErrorType_GoldNotEnough + ", 0 cards"));
            Assert.True(Answered(game, PetUp, "levels pet -> " + (ushort)EnumUpgradePetResult.EnumUpgradePetResult_NotEnought + ", now 10100001 exp 0"));
            Assert.True(Answered(game, SoulSkillUp, "skills up soul skill 901100 -> " + (ushort)EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_NotEnoughBook));
            Assert.True(Answered(game, WearOtherPetSkin, "changes pet skin to 11200002 -> " + (ushort)EnumErrorType.EnumErrorType_NoThisSkin));
            // None of the refused requests may have cost gold or deployed a partner.
            Assert.Equal(1000u, TheRole().Gold);
            Assert.Equal(0u, TheRole().ServedPartner);
        }
    }

    static void Click(Game game, params string[] steps)
    {
        // Each step gets up to 10 seconds to appear, and the step's name is the failure message.
        // Assert throws on the first failure, so no later step is tried.
        foreach (string step in steps) Assert.True(game.Driver.ClickWhen(step, 10), step);
    }

    /// <summary>
    /// Request methods return true so that, handed to Until, the condition holds at its first
    /// check.
    /// </summary>
    static bool NormalDraw() { SingletonObject<OpenBoxManager>.GetInst().OpenOneBoxReq((ushort)EnumBoxType.BoxType_NormalBox); return true; }
    static bool AdvancedDraw() { SingletonObject<OpenBoxManager>.GetInst().OpenOneBoxReq((ushort)EnumBoxType.BoxType_GreatBox); return true; }
    static bool NormalTenDraw() { SingletonObject<OpenBoxManager>.GetInst().OpenTenBoxReq((ushort)EnumBoxType.BoxType_NormalTenBox); return true; }
    /// <summary>
    /// The list is null before any draw, which counts as 0 cards.
    /// </summary>
    static int RevealedCards() { List<ShowReward> cards = SingletonObject<CardAnimationMediator>.GetInst().boxItemsList; return cards == null ? 0 : cards.Count; }
    // The single draw's card bears the drawn item's or partner's name.
    static bool DrawnItemNamed()
    {
        // Reads the first revealed card, so it is only meaningful after a draw has been revealed.
        uint id = SingletonObject<CardAnimationMediator>.GetInst().boxItemsList[0].id;
        CPartnerLoader partner = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(id);
        // Partner ids are looked up first. An id that is neither a partner nor an item counts as
        // named.
        if (partner != null) return Host.Screen().Contains("partnername: " + partner.ColorName());
        CItemLoader item = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(id);
        return item == null || Host.Screen().Contains("itemname: " + item.GetItemColorName());
    }
    static bool PartnerDrawn() { return Common.GetRewardTypeFromID(SingletonObject<CardAnimationMediator>.GetInst().boxItemsList[0].id) == 2; }
    static uint ClientGold() { return SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGoldCoin; }
    static bool ActivateSwordmaiden() { SingletonObject<PartnerManager>.GetInst().OnC2GActivePartner(SWORDMAIDEN); return true; }
    static bool ActivateArcher() { SingletonObject<PartnerManager>.GetInst().OnC2GActivePartner(ARCHER); return true; }
    static bool DeploySwordmaiden() { SingletonObject<PartnerManager>.GetInst().OnC2GChuZhanPartner(SWORDMAIDEN); return true; }
    // The partner list shows the partner's model turned by 190 degrees (ChooseBuddiesMediator).
    static bool TurnedAsTheListAsks() { GameObject model = Host.Find("Swordmaiden"); return model != null && Math.Abs(model.transform.localEulerAngles.y - 190) < 1; }
    static bool ClientHasSwordmaiden() { return SingletonObject<PartnerManager>.GetInst().GetPartnerInfo(SWORDMAIDEN) != null; }
    static uint ClientCount(uint item) { return SingletonObject<ItemManager>.GetInst().GetItemNum(item, true); }
    /// <summary>
    /// GetPartnerInfo returns null until the partner is activated, so this check is used only after
    /// ClientHasSwordmaiden has held.
    /// </summary>
    static uint SwordmaidenLevel() { return SingletonObject<PartnerManager>.GetInst().GetPartnerInfo(SWORDMAIDEN).info.uiPartnerLv; }
    static bool SwordmaidenServes() { return SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiFightPartnerID == SWORDMAIDEN; }
    static bool PetUp() { SingletonObject<PetManager>.GetInst().SendPetUpgradeReq(); return true; }
    static uint PetExp() { return SingletonObject<PetManager>.GetInst().CurPetExp; }
    static uint PetId() { return SingletonObject<PetManager>.GetInst().CurPetID; }
    static bool SoulUp() { SingletonObject<SoulManager>.GetInst().SoulUpgradeReq(); return true; }
    static uint SoulExp() { return SingletonObject<SoulManager>.GetInst().CurSoulExp; }
    static bool SoulSkillUp() { SingletonObject<SoulManager>.GetInst().SoulUpgradeSkillReq(901100); return true; }
    static bool WearOtherPetSkin() { SingletonObject<PetManager>.GetInst().PetChangeSkinReq(11200002); return true; }
}
