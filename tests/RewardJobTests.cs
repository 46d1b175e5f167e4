using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The reward jobs (VIP gifts, sign-in, gift codes, seven-day rewards, achievements, gold bought with
// diamonds), played through the host's hand against the stand-in server of this domain. A role's
// recharge is marked paid by the test's own call on the server, as a payment's notice would be.
public class RewardJobTests : IDisposable
{
    readonly GameServer m_server = new GameServer("127.0.0.1", 0) { Log = null };
    readonly string m_data = Path.Combine(Path.GetTempPath(), "reward-jobs-" + Guid.NewGuid().ToString("N"));

    public RewardJobTests() { m_server.LoadPlayerConfig(EngineHost.AssetsPath); m_server.Start(); }

    public void Dispose() { m_server.Stop(); }

    // A new role in the home town, the first-recharge window it meets there closed.
    Role Enter(Game game)
    {
        ulong player = game.MakeRole("Hero");
        Assert.True(game.Driver.ClickWhen("(Button)Next", 10), "no first-recharge window");
        return m_server.GetAccounts().SelectMany(a => a.Roles).Single(r => r.PlayerId == player);
    }

    // The gift code typed into the sign-in window and sent.
    static bool Redeem(Game game, string code)
    {
        return game.Driver.WaitFor("(Input)searchcontent", 10) && game.Driver.Type("(Input)searchcontent", code) && game.Driver.ClickWhen("(Button)duihuan", 10);
    }

    [Fact]
    public void ARechargedRoleClaimsItsVipLevelGiftDailyChestAndRechargeReward()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Role role = Enter(game);
            m_server.MarkPaid(role.PlayerId, 1, 100);   // 1000 VIP exp: VIP 3
            Assert.True(game.Driver.Shows("(Label)diamondvalue: 100", 10) && game.Driver.ClickWhen("(Button)vip", 10));
            Assert.True(game.Driver.ClickWhen("(Toggle)libao", 10));
            Assert.Equal("vip1", game.Driver.Call(() => Host.Find("(Sprite)baoxianglevelicon").GetComponent<UISprite>().spriteName));
            Assert.True(game.Driver.ClickWhen("(Button)baoxiang", 10));
            Assert.True(game.Until(() => role.VipReach == 1), "the VIP 1 gift was not given");
            Assert.True(game.Driver.ClickWhen("(Button)libaolingqu", 10));
            Assert.True(game.Until(() => role.VipNextDaily != 0), "the daily chest was not opened");
            Assert.True(game.Driver.Shows("(Label)zuanshi: 120", 10), "the VIP window doesn't show the diamonds");
            Assert.True(game.Driver.ClickWhen("(Button)fanhui", 10) && game.Driver.ClickWhen("(Button)jiangli", 10));
            Assert.True(game.Driver.ClickWhen("component_payactivity0/(Button)get", 10));
            Assert.True(game.Until(() => role.ActivityClaimed.Contains(122)), "the 100-diamond recharge reward was not given");
            Assert.Equal(120u, role.Diamond);           // 100 paid, 20 in the VIP 1 gift
            Assert.Equal(6000u, role.Gold);             // 1000, 3000 in the VIP 3 chest, 2000 for 100 recharged
        }
    }

    [Fact]
    public void ARoleSignsTodayAndRedeemsAGiftCode()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Role role = Enter(game);
            Assert.True(game.Driver.ClickWhen("(Button)sign", 10) && game.Driver.ClickWhen("Panel_ui_sign/(Button)sign", 10));
            Assert.True(game.Driver.Shows("HUDText: Signed.", 10));
            Assert.Equal(new[] { DateTime.Now.Day }, role.MonthSigned.ToArray());
            Assert.True(Redeem(game, "WELCOME"));
            Assert.True(game.Until(() => role.UsedCodes.Contains("WELCOME")));
            Assert.Equal(1000u + 200 + 20u * (uint)DateTime.Now.Day + 500, role.Gold);
            Assert.True(game.Driver.Shows("(Label)diamondvalue: " + role.Diamond, 10), "the home town doesn't show the diamonds");
        }
    }

    [Fact]
    public void ARoleClaimsItsFirstSevenDayReward()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Role role = Enter(game);
            Assert.True(game.Driver.ClickWhen("(Button)qiandao", 10));
            Assert.True(game.Driver.ClickWhen("component_sevenday0/(Button)get", 10));
            Assert.True(game.Driver.Shows("button (Button)get: Claimed", 10), "day 1 isn't shown claimed");
            Assert.Equal(new[] { 1 }, role.SevenClaimed.ToArray());
            Assert.Equal(1500u, role.Gold);
        }
    }

    [Fact]
    public void ARoleClaimsAReachedAchievement()
    {
        m_server.NewRoleQuest = 3;   // a stage quest: the level map lets the level be played
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Role role = Enter(game);
            Assert.True(game.Driver.ClickWhen("(Button)activity", 10));
            Assert.True(game.Driver.ClickWhen("(Toggle)achievement", 10));
            Assert.True(game.Driver.Shows("(Label)achievementtitle: Regular", 10), "the achievements are not listed");
            game.Driver.Run(0.5f);
            Assert.True(game.Driver.ClickWhen("(Button)get", 10));
            Assert.True(game.Until(() => role.AchieveClaimed.Contains(1001)), "level 1 achievement not claimed");
            Assert.Equal(1500u, role.Gold);
            Assert.True(game.Driver.Shows("(Label)goldvalue: 1500", 10));

            // A level won counts on the daily target "Daily battles" (3 to win).
            Assert.True(game.Driver.ClickWhen("(Button)fullscreen", 10) && game.Driver.ClickWhen("(Button)battlepve", 10));
            Assert.True(game.Driver.WaitFor("(Button)fanhui", 10), "no world map");
            game.Driver.Touch(200, 300);
            HomeTownTests.WinTheQuestStage(game, "(Button)levelbutton");
            Assert.True(game.Driver.ClickWhen("(Button)activity", 30) && game.Driver.ClickWhen("(Toggle)everyday", 10));
            Assert.True(game.Driver.Shows("(Label)achievementplanstate: 1/3", 10), "the won level is not counted");
        }
    }

    [Fact]
    public void DiamondsBuyGoldAtTheShownPrice()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Role role = Enter(game);
            m_server.MarkPaid(role.PlayerId, 1, 30);
            Assert.True(game.Driver.ClickWhen("(Button)goldresouce", 10));
            Assert.True(game.Driver.Shows("(Label)diamonnum: 10", 10) && game.Driver.Shows("(Label)goldnumber: 857", 1));
            Assert.True(game.Driver.ClickWhen("(Button)single", 10));
            Assert.True(game.Until(() => role.GoldBuyCount == 1));
            Assert.Equal(20u, role.Diamond);
            Assert.Equal(1857u, role.Gold);
            Assert.True(game.Driver.Shows("(Label)goldvalue: 1857", 10));
            Assert.Equal(1u, role.Counts[GameServer.AchieveBuy]);

            // The second and third buys are at 10 too: a bulk buy of the two at that price.
            Assert.True(game.Driver.ClickWhen("(Button)multiple", 10));
            Assert.True(game.Driver.Shows("(Label)mutlinumber: 2", 10) && game.Driver.Shows("(Label)costdiamnumber: 20", 0));
            Assert.True(game.Driver.ClickWhen("multibuy/(Button)ok", 10));
            Assert.True(game.Until(() => role.GoldBuyCount == 3));
            Assert.Equal(0u, role.Diamond);
        }
    }

    // The sign-in window's button signs today ("qiandao") or makes up a missed day ("buqian").
    static bool SignButtonIs(string key) { return Host.Find("Panel_ui_sign/(Button)sign/Label").GetComponent<UILocalize>().key == key; }

    // A make-up sign-in of a missed day that spends the last of the month's make-ups (VIP 2 allows
    // two; one is spent already): the button is back to the spent day's sign-in, no make-up left.
    // On the 1st no day is missed and none is offered.
    [Fact]
    public void AMakeUpSignInSpendsTheLastMakeUp()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Role role = Enter(game);
            m_server.MarkPaid(role.PlayerId, 1, 50);   // 500 VIP exp: VIP 2
            role.TrapSignCount = 1;
            Assert.True(game.Driver.Shows("(Label)diamondvalue: 50", 10) && game.Driver.ClickWhen("(Button)sign", 10));
            Assert.True(game.Driver.ClickWhen("Panel_ui_sign/(Button)sign", 10) && game.Driver.Shows("HUDText: Signed.", 10));
            Assert.True(game.Driver.RunUntil(SignButtonIs, DateTime.Now.Day == 1 ? "qiandao" : "buqian", 5));
            if (DateTime.Now.Day == 1) return;
            Assert.True(game.Driver.ClickWhen("Panel_ui_sign/(Button)sign", 10) && game.Driver.ClickWhen("(Button)msg_ok", 10));
            Assert.True(game.Until(() => role.TrapSignCount == 2 && role.MonthSigned.Contains(1)), "no make-up");
            Assert.True(game.Driver.RunUntil(SignButtonIs, "qiandao", 5), "a make-up is still offered");
        }
    }

    // What a role may not have: a VIP chest below VIP 1, gold without the diamonds, an unknown or
    // used gift code, a second sign-in today, a seven-day reward before its day; with nothing
    // recharged, the first-recharge window leads to the diamond packs.
    [Fact]
    public void RewardsAreRefusedWithoutTheirCondition()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Role role = Enter(game);
            Assert.True(game.Driver.ClickWhen("(Button)vip", 10) && game.Driver.ClickWhen("(Toggle)libao", 10));
            Assert.True(game.Driver.ClickWhen("(Button)libaolingqu", 10));
            Assert.True(game.Driver.Shows("HUDText: Your VIP level is too low.", 10));
            Assert.True(game.Driver.ClickWhen("(Button)fanhui", 10));

            Assert.True(game.Driver.ClickWhen("(Button)goldresouce", 10) && game.Driver.ClickWhen("(Button)single", 10));
            Assert.True(game.Driver.Shows("(Label)shop_text: Not enough diamonds.", 10));
            Assert.Equal(0, role.GoldBuyCount);
            Assert.True(game.Driver.ClickWhen("(Button)shop_cancel", 10) && game.Driver.ClickWhen("center/gold/(Button)close", 10));

            Assert.True(game.Driver.ClickWhen("(Button)sign", 10));
            Assert.True(Redeem(game, "NOSUCHCODE") && game.Driver.Shows("HUDText: That code is not valid.", 10));
            Assert.True(Redeem(game, "HEROES") && game.Until(() => role.Gold == 2000));
            Assert.True(Redeem(game, "HEROES") && game.Driver.Shows("HUDText: Already claimed.", 10));
            Assert.True(game.Driver.ClickWhen("Panel_ui_sign/(Button)sign", 10) && game.Driver.Shows("HUDText: Signed.", 10));
            Assert.True(game.Driver.ClickWhen("Panel_ui_sign/(Button)sign", 10) && game.Driver.Shows("HUDText: Already signed.", 10));
            Assert.Equal(2000u + 200 + 20u * (uint)DateTime.Now.Day, role.Gold);
            Assert.True(game.Driver.ClickWhen("Panel_ui_sign/(Button)close", 10));

            Assert.True(game.Driver.ClickWhen("(Button)qiandao", 10) && game.Driver.ClickWhen("component_sevenday1/(Button)get", 10));
            Assert.True(game.Driver.Shows("HUDText: Not found.", 10));
            Assert.Empty(role.SevenClaimed);
            Assert.True(game.Driver.ClickWhen("Panel_ui_sevenday/(Button)close", 10));

            Assert.True(game.Driver.ClickWhen("(Button)shouchong", 10) && game.Driver.ClickWhen("(Button)goto", 10));
            Assert.True(game.Driver.Shows("[panel_ui_vip]", 10), "no diamond packs");
        }
    }

    // A diamond pack asked for from the VIP window is answered unpaid; paid (the test's call), its
    // diamonds buy a gem on the item mall's page.
    [Fact]
    public void ADiamondPackIsAnsweredUnpaidAndPaidDiamondsBuyInTheMall()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Role role = Enter(game);
            foreach (string step in new[] { "(Button)vip", "(Toggle)chongzhi", "(Button)diamondgoods01", "box/msg/(Button)msg_ok" })
                Assert.True(game.Driver.ClickWhen(step, 10), step);
            Assert.True(game.Driver.Shows("HUDText: The purchase was not paid.", 10));
            Assert.Equal(0u, role.Diamond);
            m_server.MarkPaid(role.PlayerId, 86000002, 300);
            // the mall opened a second time, its rows taken again from the pool
            foreach (string step in new[] { "panel_ui_vip/top/(Button)fanhui", "(Button)store", "panel_ui_shop/top/(Button)fanhui", "(Button)store", "(Button)buy03", "messagepanel/(Button)msg_ok", "box/msg/(Button)msg_ok" })
                Assert.True(game.Driver.ClickWhen(step, 10), step);
            Assert.True(game.Until(() => role.Count(44000301) == 1), "no gem bought");
            Assert.Equal(100u, role.Diamond);   // the 200 shown
            Assert.True(game.Driver.Shows("(Label)zuanshi: 100", 10), "the mall doesn't show the diamonds left");
        }
    }
}
