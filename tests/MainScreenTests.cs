/*
 * Plays the main money loop on UIStart: idle earnings up to a cap, level-ups bought in five parts,
 * gold through ads when short, free gold in tap groups with cooldowns, the shake draw, the award
 * window's buttons and the first-run guide. Tests read and write the player and game records
 * directly, jump the clock with MoneyUtil.offsetTime, and check labels by their object path.
 * Refresh times an hour ahead or behind stand for "no reset yet" and "reset due". Shake fixes the
 * level's shake weights so the draw has a single possible outcome, which keeps the random award
 * type under test control.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Idle earnings, level up, free gold, shake, the award window and the guide, played on UIStart.</summary>
public class MainScreenTests
{
    static JsonModels.JsonPlayerData P => GameGlobal.Get().PRecordManager.GetPlayerData();
    static JsonModels.JsonGameData G => GameGlobal.Get().PRecordManager.GetGameData();
    static JsonModels.LevelConfig Level => MoneyGames.Get().GetLevelConfig();
    /// <summary>
    /// One hour ahead: a refresh time set to this keeps a daily count from resetting.
    /// </summary>
    static long Tomorrow => MyTimeUtil.GetUnixTimeStamp() + 3600;
    /// <summary>
    /// One hour back: the next check resets the daily count.
    /// </summary>
    static long Yesterday => MyTimeUtil.GetUnixTimeStamp() - 3600;

    /// <summary>The first run on the main screen, one second on: UIStart wires its buttons in Start, before its first frame.</summary>
    static TestGame Started()
    {
        TestGame game = TestGame.Started();
        game.Run("wait 1");
        return game;
    }

    /// <summary>
    /// GameObject.Find needs the full path and reaches only active objects, so the label must be on
    /// screen.
    /// </summary>
    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
    static string Toast() => Text("UIToast/text");

    static void Tap(TestGame game, string path, int times = 1)
    {
        // Sends the tap the given number of times in one Run call.
        game.Run(Enumerable.Repeat("tap " + path, times).ToArray());
    }

    /// <summary>Opens the award window from a shake whose weights allow only the one outcome (0 nothing, 1 gold, 2 red packet).</summary>
    static void Shake(TestGame game, int outcome)
    {
        // For example, outcome 1 gives "0|1|0", so only gold has weight.
        Level.shake_reward = string.Join("|", Enumerable.Range(0, 3).Select(i => i == outcome ? "1" : "0"));
        Tap(game, "UIStart/btn_yaoyiyao");
    }

    [Fact]
    public void IdleEarningsGrowEachGoldSpeedUpToTheLimitAndAreCollectedAsGold()
    {
        using TestGame game = Started();
        P.goldEarnings = 0;
        P.lastEarning_time = MoneyUtil.GetUnixTimeStamp();
        // At 200 gold per 5-second step, 12 seconds make two whole steps = 400, and the leftover 2
        // seconds are not paid.
        MoneyUtil.offsetTime += 12;   // two gold_speed (5 s) steps and a part of one
        game.Run("wait 2.1");
        Assert.Equal("400", Text("UIStart/lbl_shengchan_yuanbao"));

        MoneyUtil.offsetTime += 1000;
        game.Run("wait 2.1");
        // Another 1000 seconds goes past the level's gold_limit, so the earnings stop there and
        // the hand tip appears.
        Assert.Equal(Level.gold_limit, Text("UIStart/lbl_shengchan_yuanbao"));
        Assert.True(game.Shown("UIStart/hand_tip"));
        MoneyUtil.offsetTime += 1000;   // time spent at the limit earns nothing, now or after the claim
        game.Run("wait 2.1");

        int gold = P.gold;
        game.Run("tap UIStart/btn_getearning", "wait 1");
        Assert.Equal(0, P.goldEarnings);
        // The award window offers the capped 36000.
        Assert.Equal("36000", Text("UIMoneyAwardShow/txt_value"));
        // The free button claims without an ad; the gold is added, shown and saved.
        game.Run("wait 1.1", "tap UIMoneyAwardShow/btn_goldFree", "wait 0.5");
        Assert.Equal(gold + 36000, P.gold);
        Assert.Equal(((MoneyData)P.gold).getShowLabel(), Text("UIStart/lbl_my_yuanbao"));
        Assert.Equal("36000", Text("UIMoneyShow/txt_value"));
        Assert.Contains("\"gold\":" + P.gold, File.ReadAllText(Path.Combine(game.Data, "player_data.json")));
        game.Run("wait 2.1");
        // Earning starts again from 0 after the claim, with none carried over from the time spent
        // at the limit.
        Assert.Equal("0", Text("UIStart/lbl_shengchan_yuanbao"));
    }

    [Fact]
    public void EmptyEarningsAreNotOfferedInTheAwardWindowAndLessThanAStepAddsNothing()
    {
        using TestGame game = Started();
        P.goldEarnings = 0;
        // Four seconds is short of one 5-second step, so nothing is earned.
        P.lastEarning_time = MoneyUtil.GetUnixTimeStamp() - 4;
        game.Run("wait 2.1");
        Assert.Equal("0", Text("UIStart/lbl_shengchan_yuanbao"));

        int gold = P.gold;
        // With zero earnings the tap opens no award window and pays nothing.
        game.Run("tap UIStart/btn_getearning", "wait 1");
        Assert.False(game.Shown("UIMoneyAwardShow"));
        Assert.Equal(gold, P.gold);
    }

    [Fact]
    public void LevelUpBuysFivePartsThenRaisesTheLevelReportsItAndPaysTheGoldReward()
    {
        using TestGame game = Started();
        P.gold = 50000;
        game.Run("tap UIStart/btn_levelup", "wait 0.5");
        // One part costs 10000 at level 1: 50000 → 40000.
        Assert.Equal(40000, P.gold);
        Assert.Equal(1, P.level_part);
        // One part of five fills the bar to 0.2.
        Assert.Equal(0.2f, GameObject.Find("UIStart/sld_next_lv").GetComponent<Slider>().value, 3);
        Assert.Equal("距离下次购买:20%  Lv.2", Text("UIStart/lbl_info_lingyuanbao"));

        Tap(game, "UIStart/btn_levelup", 4);
        Assert.Equal(2, P.level);
        Assert.Equal(0, P.level_part);
        // Five parts at 10000 use all 50000 and raise the level, so the part count starts again at
        // 0.
        Assert.Equal(0, P.gold);
        Assert.Equal("Lv.2", Text("UIStart/lbl_lv"));
        // The new level has a higher earnings cap.
        Assert.Equal("41.4K", Text("UIStart/lbl_shengchan_yuanbao_limit"));

        UIBuilding building = game.Panel<UIBuilding>(UIName.UIBuilding);
        // The level-up plays the hammer animation first, then build01 after two seconds and
        // build02 after about five.
        Assert.True(game.Shown("UIShengjiTishi"));
        Assert.Equal("newAnimation", building._chuizi_armature_cmp.animation.lastAnimationName);
        game.Run("wait 2.1");
        Assert.True(building._building_ani_cmp.IsPlaying("build01"));
        game.Run("wait 3.1");
        Assert.True(building._building_ani_cmp.IsPlaying("build02"));
        Assert.Equal("茅草屋2号", Text("UIShengjiTishi/lbl_fangzi"));

        game.Run("wait 5");
        Assert.False(game.Shown("UIShengjiTishi"));
        // Once the notice closes, the level-up reward of 5750 is offered and then paid onto 0
        // gold.
        Assert.Equal("5750", Text("UIMoneyAwardShow/txt_value"));
        game.Run("wait 2.1", "tap UIMoneyAwardShow/btn_goldFree");
        Assert.Equal(5750, P.gold);
        Assert.Contains("\"level\":2", File.ReadAllText(Path.Combine(game.Data, "player_data.json")));
        // The level-up report to the server comes later, so the test waits for it.
        game.WaitFor(() => G.sendActionLevelUp == 2);
    }

    [Fact]
    public void ShortOfGoldOffersAdGoldWhichAutoThenPlaysDirectlyUpToTheDailyLimit()
    {
        using TestGame game = Started();
        P.gold = 100;
        // 100 gold is short of a 10000 part, so nothing is bought and the ad-gold panel offers 10K
        // instead.
        game.Run("tap UIStart/btn_levelup", "wait 0.5");
        Assert.Equal(0, P.level_part);
        Assert.Equal(100, P.gold);
        Assert.True(game.Shown("UILingYuanBao"));
        Assert.Equal("10K", Text("UILingYuanBao/lbl_yuanbao"));

        // The toggle turns auto on before the ad, so the flag is kept after this first ad.
        game.Run("tap UILingYuanBao/tg_ad", "tap UILingYuanBao/btn_ad", "wait 1");
        Assert.False(game.Shown("UILingYuanBao"));
        Assert.True(G.autoLingyuanbao);
        Assert.Equal(1, G.lingyuanbaoCount);
        Assert.Equal("10000", Text("UIMoneyAwardShow/txt_value"));
        game.Run("wait 2");
        // videoType 1: claim only, and no UIMoneyShow after it
        Assert.False(game.Shown("UIMoneyAwardShow/btn_close") || game.Shown("UIMoneyAwardShow/btn_goldVideo"));
        game.Run("tap UIMoneyAwardShow/btn_gold", "wait 0.5");
        // The claim adds 10000 to the 100 gold already held.
        Assert.Equal(10100, P.gold);
        Assert.False(game.Shown("UIMoneyShow"));

        // auto is on: short of gold plays the ad without the panel
        P.gold = 100;
        game.Run("tap UIStart/btn_levelup", "wait 1");
        Assert.False(game.Shown("UILingYuanBao"));
        Assert.Equal(2, G.lingyuanbaoCount);
        Assert.True(game.Shown("UIMoneyAwardShow"));
        game.Run("wait 2", "tap UIMoneyAwardShow/btn_gold");

        G.lingyuanbaoCount = 10;   // GameConfig.LingyuanbaoLimit
        P.gold = 100;
        game.Run("tap UIStart/btn_levelup", "wait 1");
        // At the count of 10 the ad gold is refused with a toast and no window.
        Assert.Equal("今天已经达到上限。", Toast());
        Assert.False(game.Shown("UIMoneyAwardShow"));

        // a new day turns auto off and clears the count; the panel shows the current level's amount
        G.lingyuanbaoRefreshTime = Yesterday;
        P.level = 2;
        // The stale refresh time triggers the daily reset on this tap, before the panel opens.
        game.Run("tap UIStart/btn_levelup", "wait 0.5");
        Assert.False(G.autoLingyuanbao);
        Assert.Equal(0, G.lingyuanbaoCount);
        Assert.True(game.Shown("UILingYuanBao"));
        // At level 2 the panel offers 11.5K.
        Assert.Equal("11.5K", Text("UILingYuanBao/lbl_yuanbao"));
    }

    [Fact]
    public void FreeGoldPaysGoldClickOnEveryEighthTap()
    {
        using TestGame game = Started();
        int gold = P.gold;
        Tap(game, "UIStart/btn_mianfeilingnqian", 7);
        Assert.Equal(gold, P.gold);
        // Seven taps pay nothing and fill the bar to 7/8.
        Assert.Equal(7 / 8f, GameObject.Find("UIStart/sld_mianfeilingqian").GetComponent<Slider>().value, 3);

        game.Run("tap UIStart/btn_mianfeilingnqian", "wait 0.5");
        // The eighth tap pays 500 straight to the balance, without an award window, and empties
        // the bar.
        Assert.Equal(gold + 500, P.gold);
        Assert.Equal(0, GameObject.Find("UIStart/sld_mianfeilingqian").GetComponent<Slider>().value);
        Assert.Equal("+500", Text("UIStart/lbl_mianfeilingqian_tishi"));
        Assert.Equal(1, G.freeGoldAwardCount);
        Assert.False(game.Shown("UIMoneyAwardShow"));
    }

    [Fact]
    public void AFinishedFreeGoldGroupStartsACooldownWithADoublingWindowThatTimesOut()
    {
        using TestGame game = Started();
        G.freeGoldRefreshTime = Tomorrow;
        G.freeGoldAwardIndex = 1;
        G.freeGoldAwardCount = 6;   // the second group is 7 awards, the third 8: the offer doubles the 7
        G.freeGoldStepNow = 7;
        int gold = P.gold;
        // This tap is the group's last: it pays 500, moves to group 2 and offers 7 × 500 = 3500 as
        // the doubling, while the cooldown timer shows.
        game.Run("tap UIStart/btn_mianfeilingnqian", "wait 1.1");
        Assert.Equal(gold + 500, P.gold);
        Assert.Equal(2, G.freeGoldAwardIndex);
        Assert.Equal("休息一下", Text("UIMoneyAwardShow/txt_title"));
        Assert.Equal("3500", Text("UIMoneyAwardShow/txt_value"));
        Assert.True(game.Shown("UIStart/lbl_mianfeilingqian_timer"));

        // closing keeps the offer: a tap in the cooldown shows it again and counts no tap
        game.Run("wait 1", "tap UIMoneyAwardShow/btn_close");
        Assert.False(game.Shown("UIMoneyAwardShow"));
        // A tap in the cooldown shows the offer again and leaves the step count at 0.
        game.Run("tap UIStart/btn_mianfeilingnqian", "wait 2.1");
        Assert.Equal(0, G.freeGoldStepNow);
        Assert.True(game.Shown("UIMoneyAwardShow/btn_goldVideo"));

        // left alone, the window closes when its countdown ends
        game.Run("wait 30");
        Assert.False(game.Shown("UIMoneyAwardShow"));

        // the doubled offer once taken, the cooldown only toasts
        game.Run("tap UIStart/btn_mianfeilingnqian", "wait 2.1", "tap UIMoneyAwardShow/btn_goldVideo", "wait 1");
        // The doubled offer pays 2 × 3500 = 7000 on top of the earlier 500.
        Assert.Equal(gold + 500 + 7000, P.gold);
        Assert.Equal("7000", Text("UIMoneyShow/txt_value"));
        game.Run("tap UIStart/btn_mianfeilingnqian");
        Assert.Equal("当前没有奖励可以领取。", Toast());
        Assert.False(game.Shown("UIMoneyAwardShow"));
        Shake(game, 2);   // the next award window does not keep the doubling text
        Assert.Equal("", Text("UIMoneyAwardShow/txt_descpribe"));

        // 31 seconds ends the 30-second cooldown, so the next tap counts step 1 and the timer
        // hides.
        MoneyUtil.offsetTime += 31;
        game.Run("tap UIStart/btn_mianfeilingnqian", "wait 1.1");
        Assert.Equal(1, G.freeGoldStepNow);
        Assert.False(game.Shown("UIStart/lbl_mianfeilingqian_timer"));
    }

    [Fact]
    public void FreeGoldStopsAtTheDailyCapUntilTheNextDay()
    {
        using TestGame game = Started();
        G.freeGoldRefreshTime = Tomorrow;
        G.freeGoldAwardIndex = 6;
        G.freeGoldStepNow = 3;
        Tap(game, "UIStart/btn_mianfeilingnqian");
        // Group index 6 is the daily limit; the tap is refused and the step count stays at 3.
        Assert.Equal("免费领元宝 每天可领取次数已经用完.", Toast());
        Assert.Equal(3, G.freeGoldStepNow);

        G.freeGoldRefreshTime = Yesterday;
        Tap(game, "UIStart/btn_mianfeilingnqian");
        // With the reset due, the group index starts again at 0 and the tap counts as step 1.
        Assert.Equal(0, G.freeGoldAwardIndex);
        Assert.Equal(1, G.freeGoldStepNow);
    }

    [Fact]
    public void ShakeGivesNothingGoldOrARedPacketAsTheLevelWeightsPick()
    {
        using TestGame game = Started();
        Shake(game, 0);
        // Outcome 0 only toasts and opens no window.
        Assert.Equal("很遗憾，未获得奖励", Toast());
        Assert.False(game.Shown("UIMoneyAwardShow"));

        Shake(game, 1);
        Assert.Equal("恭喜获得元宝", Text("UIMoneyAwardShow/txt_title"));
        // Outcome 1 offers gold of 1000, 1500 or 2000; outcome 2 offers a red packet between 0.3
        // and 0.6.
        Assert.Contains(Text("UIMoneyAwardShow/txt_value"), new[] { "1000", "1500", "2000" });

        Shake(game, 2);
        Assert.Equal("恭喜获得红包", Text("UIMoneyAwardShow/txt_title"));
        float value = float.Parse(Text("UIMoneyAwardShow/txt_value"));
        Assert.InRange(value, 0.3f, 0.6f);
        // All three shakes count, including the empty one, and the count is saved.
        Assert.Equal(3, G.yaoyaoCount);
        Assert.Contains("\"yaoyaoCount\":3", File.ReadAllText(Path.Combine(game.Data, "game_data.json")));
    }

    [Fact]
    public void ShakeAllowsTwentyADay()
    {
        using TestGame game = Started();
        G.yaoyaoCountRefreshTime = Tomorrow;
        G.yaoyaoCount = 20;
        Shake(game, 1);
        // At 20 the shake is refused and the count stays at 20; once the reset is due, the next
        // shake counts 1.
        Assert.Equal("摇一摇 当日次数已用完.", Toast());
        Assert.False(game.Shown("UIMoneyAwardShow"));
        Assert.Equal(20, G.yaoyaoCount);

        G.yaoyaoCountRefreshTime = Yesterday;
        Shake(game, 1);
        Assert.True(game.Shown("UIMoneyAwardShow"));
        Assert.Equal(1, G.yaoyaoCount);
    }

    [Fact]
    public void AwardWindowShowsItsButtonsAfterTwoSecondsAndTheAdDoublesTheGold()
    {
        using TestGame game = Started();
        int gold = P.gold;
        Shake(game, 1);
        int value = int.Parse(Text("UIMoneyAwardShow/txt_value"));
        game.Run("wait 1.5");
        // The claim buttons stay hidden at 1.5 seconds and show by 2.1; a gold award has no close
        // button.
        Assert.False(game.Shown("UIMoneyAwardShow/btn_goldFree") || game.Shown("UIMoneyAwardShow/btn_goldVideo"));
        game.Run("wait 0.6");
        Assert.True(game.Shown("UIMoneyAwardShow/btn_goldFree") && game.Shown("UIMoneyAwardShow/btn_goldVideo"));
        Assert.False(game.Shown("UIMoneyAwardShow/btn_close"));

        game.Run("tap UIMoneyAwardShow/btn_goldVideo", "wait 1");
        // The ad pays twice the shown value, and UIMoneyShow shows the doubled amount.
        Assert.Equal(gold + 2 * value, P.gold);
        Assert.False(game.Shown("UIMoneyAwardShow"));
        Assert.Equal((2 * value).ToString(), Text("UIMoneyShow/txt_value"));
        game.Run("send UIMoneyShow OnBtnYes");
        Assert.False(game.Shown("UIMoneyShow"));

        // an award sent straight away with the ad seen doubles too
        MoneyAwardManager.Get().SendAward(GameCurrency.CurrencyType.Gold, 10, true);
        // 10 gold sent with the ad flag adds 20.
        Assert.Equal(gold + 2 * value + 20, P.gold);
    }

    [Fact]
    public void ClosingARedPacketAwardAsksFirstAndOnlyTheAdClaimsIt()
    {
        using TestGame game = Started();
        Shake(game, 2);
        game.Run("wait 2.1");
        Assert.True(game.Shown("UIMoneyAwardShow/btn_moneyVideo"));
        // Closing a red packet asks for confirmation first; "no" goes back to the award window.
        game.Run("tap UIMoneyAwardShow/btn_close");
        Assert.True(game.Shown("UIMoneyConfirm"));
        game.Run("tap UIMoneyConfirm/btn_no");
        Assert.False(game.Shown("UIMoneyConfirm"));
        Assert.True(game.Shown("UIMoneyAwardShow"));
        // Confirming the close gives up the packet, so the balance stays 0.
        game.Run("tap UIMoneyAwardShow/btn_close", "tap UIMoneyConfirm/btn_yes");
        Assert.False(game.Shown("UIMoneyAwardShow"));
        Assert.False(game.Shown("UIMoneyShow"));
        Assert.Equal(0f, P.money);

        Shake(game, 2);
        float value = float.Parse(Text("UIMoneyAwardShow/txt_value"));
        // Only the ad claims the packet; the balance and the two-decimal label then show its
        // value.
        game.Run("wait 2.1", "tap UIMoneyAwardShow/btn_moneyVideo", "wait 1");
        Assert.Equal(value, P.money);
        Assert.Equal(value.ToString("F2"), Text("UIStart/lbl_hongbao"));
        Assert.True(game.Shown("UIMoneyShow"));
    }

    [Fact]
    public void GuideLeadsTheFirstRunThroughEarningsLevelUpsRedPacketAndFreeGold()
    {
        using TestGame game = Started();
        UIMoneyGuide guide = game.Panel<UIMoneyGuide>(UIName.UIMoneyGuide);
        UIStart start = game.Panel<UIStart>(UIName.UIStart);
        // Checks that the guide is up with the given text and that its unmask is fitted to the
        // target button.
        void Points(string text, Button target)
        {
            Assert.True(game.Shown("UIMoneyGuide"));
            Assert.Equal(text, guide.text.text);
            Assert.Same(target.GetComponent<RectTransform>(), guide.uimask.GetComponent<Coffee.UIExtensions.Unmask>().fitTarget);
        }

        Points("先来领取启动资金吧", start.btn_getearning);
        game.Run("tap UIStart/btn_getearning");
        Assert.False(game.Shown("UIMoneyGuide"));
        // Claiming the start-up earnings moves the guide to the level-up step.
        game.Run("wait 2.1", "tap UIMoneyAwardShow/btn_goldFree", "send UIMoneyShow OnBtnYes");
        Points("再升级5次就能买房了", start.btn_levelup);
        Assert.Equal((int)MoneyGuide.GuideStep.点击升级_1, G.guideStep);
        // Each tap buys a part, and the text counts down the taps left, from 4 to 1.
        for (int left = 4; left >= 1; left--)
        {
            game.Run("tap UIStart/btn_levelup");
            Points("再升级" + left + "次就能买房了", start.btn_levelup);
        }
        // The fifth tap raises the level, and the guide hides while the level-up plays.
        game.Run("tap UIStart/btn_levelup");
        Assert.False(game.Shown("UIMoneyGuide"));

        // 12.5 seconds covers the level-up animation, the notice and the 2-second delay on the
        // award window's buttons.
        game.Run("wait 12.5", "tap UIMoneyAwardShow/btn_goldFree", "send UIMoneyShow OnBtnYes");
        Points("哇，这里有现金红包", start.btn_hongbao);
        game.Run("tap UIStart/btn_hongbao", "tap UIHongBaoOpen/btn_ling", "wait 2.1", "tap UIMoneyAwardShow/btn_money");
        Points("点击这里可以免费领取元宝", start.btn_mianfeilingnqian);
        game.Run("tap UIStart/btn_mianfeilingnqian");
        Points("继续升级，解锁更高级府邸吧", start.btn_levelup);
        game.Run("tap UIStart/btn_levelup");
        Assert.False(game.Shown("UIMoneyGuide"));
        // The last level-up tap ends the guide.
        Assert.True(MoneyGuide.Get().CheckGuideOver());
    }
}
