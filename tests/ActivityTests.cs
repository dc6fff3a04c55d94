/*
 * Drives the running game through a TestGame script runner to check check-in, daily tasks, the
 * 14-day activity, the wheels, promotion and brides. Tests tap buttons by "Panel/child" paths,
 * wait game time, move the game clock through MoneyUtil.offsetTime, then check GameData,
 * PlayerData, quest state, UI labels and the saved JSON file. Many tests first set data fields
 * directly to reach a state. Others call MoneyGames or MoneyQuest, or send a panel method by name.
 * Each test owns its game in a using block, so that game is disposed when the test ends.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static JsonModels;

/// <summary>Check-in, daily tasks, 14-day activity, wheels, promotion and brides.</summary>
public class ActivityTests
{
    /// <summary>
    /// 86400 seconds; tests add it to MoneyUtil.offsetTime to move the game's clock one day ahead.
    /// </summary>
    const long Day = 24 * 60 * 60;
    /// <summary>
    /// Expression-bodied, so each read goes through GameGlobal again and never holds data from an
    /// earlier game.
    /// </summary>
    static JsonGameData GameData => GameGlobal.Get().PRecordManager.GetGameData();
    static JsonPlayerData PlayerData => GameGlobal.Get().PRecordManager.GetPlayerData();
    static MoneyQuest.QuestData Quest(string name) => MoneyQuest.Get().GetQuest(name);

    // The main screen up and its buttons wired (UIStart's Start runs on the next frame).
    static TestGame Start(bool debug = false)
    {
        // Only the lucky-wheel tests pass debug: true, and they send messages to UITestMenu.
        TestGame game = TestGame.Started(debug);
        game.Run("wait 1");
        return game;
    }

    // A press the player makes; fails when the button is hidden or refuses.
    static void Tap(TestGame game, params string[] paths)
    {
        foreach (string path in paths)
        {
            // The assertion below searches only the log text written after this point. An earlier
            // "tapped" line for the same path, for example from three taps on btn_yaoyiyao, can't
            // satisfy a later press.
            int at = game.Log.ToString().Length;
            game.Run("tap " + path, "wait 0.1");
            Assert.Contains("tapped " + path, game.Log.ToString().Substring(at));
        }
    }

    static T Find<T>(string path) where T : Component
    {
        // The path is split at its first slash only. "UIMoneyQuest/questList/item_1/txt_value"
        // gives root "UIMoneyQuest" and child path "questList/item_1/txt_value". A path with no
        // slash makes IndexOf return -1, and Substring(0, -1) throws.
        int slash = path.IndexOf('/');
        return GameObject.Find(path.Substring(0, slash)).transform.Find(path.Substring(slash + 1)).GetComponent<T>();
    }

    /// <summary>
    /// activeInHierarchy is false when the object or any parent is inactive.
    /// </summary>
    static bool Active(string path) => Find<Transform>(path).gameObject.activeInHierarchy;
    static string Label(string path) => Find<Text>(path).text;
    static UIMoneyAward Award(TestGame game) => game.Panel<UIMoneyAward>(UIName.UIMoneyAward);
    static string Toast(TestGame game) => Label("UIToast/text");
    /// <summary>
    /// Reads the file on disk, so the check covers what was saved, not only what is in memory.
    /// </summary>
    static string Saved(TestGame game) => File.ReadAllText(Path.Combine(game.Data, "game_data.json"));

    // ---- check-in ----

    [Fact]
    public void CheckInPaysTheDayOnceADayAndTheNextDayOffersTheNext()
    {
        using TestGame game = Start();
        int gold = PlayerData.gold;
        Tap(game, "UIStart/btn_qiaodao");
        game.Run("wait 3");
        // A plain claim of day one pays the shown 5000; the ad button pays 10000 instead, as the
        // next test checks.
        Assert.Equal("+5000", Label("UILoginReward/btn_ad_get/yuanbao/lbl_num"));
        Tap(game, "UILoginReward/btn_get");
        game.Run("wait 3");
        Assert.Equal("5000", Award(game).txt_value.text);
        Tap(game, "UIMoneyAwardShow/btn_gold");
        Assert.Equal(gold + 5000, PlayerData.gold);
        // loginDay names the next day to claim: it moves from 1 to 2 after the first claim.
        Assert.Equal(2, GameData.loginDay);
        Assert.False(Active("UILoginReward/btn_get"));
        Assert.False(Active("UILoginReward/btn_ad_get"));
        Assert.Equal(1, Quest("每日签到1次").completion);

        // A second check-in on the same day leaves loginDay at 2 and opens no award window.
        MoneyGames.Get().CheckIn(false);
        Assert.Equal(2, GameData.loginDay);
        Assert.False(game.Shown("UIMoneyAwardShow"));

        // day 2 is a red packet: the ad button claims it without an ad
        MoneyUtil.offsetTime += Day;
        // The panel is closed and reopened so it shows the day after the clock shift.
        Tap(game, "UILoginReward/btn_close", "UIStart/btn_qiaodao", "UILoginReward/btn_ad_get");
        game.Run("wait 3");
        // Only the last five log lines are searched, so the ad played earlier doesn't count.
        Assert.DoesNotContain("PlayAD", game.Tail(5));
        Tap(game, "UIMoneyAwardShow/btn_money");
        // Only that some money arrived is checked, not an amount.
        Assert.True(PlayerData.money > 0);
        Assert.Equal(3, GameData.loginDay);
    }

    [Fact]
    public void CheckInAdDoublesAGoldDay()
    {
        using TestGame game = Start();
        Tap(game, "UIStart/btn_qiaodao", "UILoginReward/btn_ad_get");
        game.Run("wait 3");
        Assert.Equal("10000", Award(game).txt_value.text);
        Assert.Equal(2, GameData.loginDay);
        int gold = PlayerData.gold;
        Tap(game, "UIMoneyAwardShow/btn_gold");
        Assert.Equal(gold + 10000, PlayerData.gold);
    }

    [Fact]
    public void CheckInAfterTheSeventhDayStartsAgainAtDayOne()
    {
        using TestGame game = Start();
        // Day 8 lies past the seven-day cycle, and a loginTime one day back makes this look like a
        // new day. CheckLoginStatus returns true, restarts at day 1 and clears today_checkin.
        GameData.loginDay = 8;
        PlayerData.today_checkin = true;
        GameData.loginTime = MoneyUtil.GetUnixTimeStamp() - Day;
        Assert.True(MoneyGames.Get().CheckLoginStatus());
        Assert.Equal(1, GameData.loginDay);
        Assert.False(PlayerData.today_checkin);
    }

    [Fact]
    public void OnlineTimeRedPacketsOpenAtOneTwoFiveAndTenMinutesFourADay()
    {
        using TestGame game = Start();
        // Before a minute of play the button only toasts and opens no award.
        Tap(game, "UIStart/btn_qiaodao", "UILoginReward/btn_onlineAward");
        Assert.Equal("再玩一会就可以领取现金红包了", Toast(game));
        Assert.False(game.Shown("UIMoneyAwardShow"));

        // 61 seconds passes the one-minute mark, so the first packet opens.
        game.Run("wait 61");
        Tap(game, "UILoginReward/btn_onlineAward");
        Assert.Equal(18, Find<Slider>("UILoginReward/slider_time").value);
        game.Run("wait 3");
        Tap(game, "UIMoneyAwardShow/btn_money");
        Assert.True(PlayerData.money > 0);
        // A second press before the next mark opens nothing, and the count stays at 1.
        Tap(game, "UILoginReward/btn_onlineAward");
        Assert.False(game.Shown("UIMoneyAwardShow"));
        Assert.Equal(1, GameData.dailyOnlineTimeHongbaoGet);

        // About 601 seconds have now passed, beyond the ten-minute mark, so the remaining three
        // packets open one after another in the loop.
        game.Run("wait 540");
        for (int get = 2; get <= 4; get++)
        {
            Tap(game, "UILoginReward/btn_onlineAward");
            Assert.Equal(get, GameData.dailyOnlineTimeHongbaoGet);
            game.Run("wait 3");
            Tap(game, "UIMoneyAwardShow/btn_money");
        }
        Assert.False(Find<Button>("UILoginReward/btn_onlineAward").interactable);
        Assert.Equal(100, Find<Slider>("UILoginReward/slider_time").value);

        // A new day resets the day's count to 0.
        MoneyUtil.offsetTime += Day;
        Assert.Equal(0, MoneyGames.Get().GetDailyOnlineTimeHongbaoInfo());
        Assert.Equal(0, GameData.dailyOnlineTimeHongbaoGet);
    }

    // ---- daily tasks ----

    [Fact]
    public void DailyTaskProgressFromPlayClaimsTheShownGoldAndActivityPoints()
    {
        using TestGame game = Start();
        // One level-up and one check-in give the progress the task list shows below.
        Tap(game, "UIStart/btn_levelup", "UIStart/btn_qiaodao");
        game.Run("wait 3");
        Tap(game, "UILoginReward/btn_get");
        game.Run("wait 3");
        Tap(game, "UIMoneyAwardShow/btn_gold", "UILoginReward/btn_close", "UIStart/btn_quest");
        // item_1 shows 1/10 from the single level-up and can't be claimed yet, while item_9 is
        // done and offers 2500.
        Assert.Equal("1/10", Label("UIMoneyQuest/questList/item_1/txt_value"));
        Assert.False(Find<Button>("UIMoneyQuest/questList/item_1/btn_get").interactable);
        Assert.True(Find<Button>("UIMoneyQuest/questList/item_9/btn_get").interactable);
        Assert.Equal("2500元宝", Label("UIMoneyQuest/questList/item_9/txt_award"));

        int gold = PlayerData.gold;
        // "send" calls the item's OnClick directly instead of tapping a button.
        game.Run("send UIMoneyQuest/questList/item_9 OnClick", "wait 3");
        // The claim is already in the saved file, with 5 activity points.
        Assert.Contains("\"dailyPoint\":5", Saved(game));
        Assert.Equal("2500", Award(game).txt_value.text);
        Tap(game, "UIMoneyAwardShow/btn_gold");
        Assert.Equal(gold + 2500, PlayerData.gold);
        Assert.Equal(5, GameData.dailyPoint);
        Assert.Equal("5", Label("UIMoneyQuest/txt_point"));
        Assert.Equal(MoneyQuest.QuestStatus.已领奖, Quest("每日签到1次").status);
        // A claimed task shows obj_over and hides its claim button.
        Assert.True(Active("UIMoneyQuest/questList/item_9/obj_over"));
        Assert.False(Active("UIMoneyQuest/questList/item_9/btn_get"));
    }

    [Fact]
    public void ActivityPointsCrossingAThresholdBringTheBigAwardAfterTheTaskAward()
    {
        using TestGame game = Start();
        // Starting at 20, the task claim adds 5 and brings the total to 25, which crosses a
        // threshold.
        GameData.dailyPoint = 20;
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.签到, 1);
        Tap(game, "UIStart/btn_quest");
        game.Run("send UIMoneyQuest/questList/item_9 OnClick", "wait 3");
        Tap(game, "UIMoneyAwardShow/btn_gold");
        // The big award doesn't follow at once; it appears after the further 3.5 seconds.
        Assert.False(game.Shown("UIMoneyAwardShow"));
        game.Run("wait 3.5");
        Assert.Equal("5000", Award(game).txt_value.text);
        int gold = PlayerData.gold;
        Tap(game, "UIMoneyAwardShow/btn_gold");
        Assert.Equal(gold + 5000, PlayerData.gold);

        // By these asserts, adding 20 to 25 (45) crosses no threshold and returns null, while
        // adding 5 more (50) returns the award with id "2".
        Assert.Null(MoneyGames.Get().AddDailyPoint(20));
        Assert.Equal("2", MoneyGames.Get().AddDailyPoint(5).id);
    }

    [Fact]
    public void DailyTasksAndPointsStartAfreshOnANewDay()
    {
        using TestGame game = Start();
        // Progress and points are set first so the reset on the new day is visible.
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.签到, 1);
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.升阶段, 4);
        GameData.dailyPoint = 30;
        game.Run("wait 2");
        Assert.Equal(MoneyQuest.QuestStatus.已完成, Quest("每日签到1次").status);

        // After a day and two seconds of play, the points are 0. Every quest named by a
        // DailyTaskConfig's taskDesc is back to 激活中 with 0 completion.
        MoneyUtil.offsetTime += Day;
        game.Run("wait 2");
        Assert.Equal(0, GameData.dailyPoint);
        foreach (DailyTaskConfig task in JsonReader.Get().ReadConfigs<DailyTaskConfig>().Values)
        {
            Assert.Equal(MoneyQuest.QuestStatus.激活中, Quest(task.taskDesc).status);
            Assert.Equal(0, Quest(task.taskDesc).completion);
        }
    }

    // ---- 14-day activity ----

    static string Day14Quest(int task) => "active14Days-" + GameData.active14DaysNow + "-" + task;

    [Fact]
    public void FourteenDayTasksStartCountFromPlayAndClaimFillsTheBar()
    {
        using TestGame game = Start();
        Tap(game, "UIStart/btn_14days");
        // mask_active covers the panel until OnBtnStart runs.
        Assert.True(Active("UIMoney14Days/mask_active"));
        game.Run("send UIMoney14Days OnBtnStart", "wait 1.1");
        Assert.False(Active("UIMoney14Days/mask_active"));
        // One hour later, the 24-hour countdown reads 23:00:00. 22:59:59 is also accepted for a
        // second that ticks between the shift and the read.
        MoneyUtil.offsetTime += 3600;
        game.Run("wait 1.1");
        Assert.Contains(Label("UIMoney14Days/txt_time"), new[] { "23:00:00", "22:59:59" });
        Assert.Equal("摇一摇3次", Label("UIMoney14Days/obj_list/quest_3/txt_name"));
        game.Run("send UIMoney14Days OnBtnClose");
        // Three shakes from the main screen count toward quest_3, as the 3/3 label later checks.
        Tap(game, "UIStart/btn_yaoyiyao", "UIStart/btn_yaoyiyao", "UIStart/btn_yaoyiyao");
        game.Run("key escape");
        Tap(game, "UIStart/btn_14days");
        Assert.Equal("3/3", Label("UIMoney14Days/obj_list/quest_3/txt_slider"));
        Assert.True(Find<Button>("UIMoney14Days/obj_list/quest_3/btn_get").interactable);
        Assert.False(Find<Button>("UIMoney14Days/obj_list/quest_1/btn_get").interactable);

        int gold = PlayerData.gold;
        // Claiming quest_3 pays 15000 gold.
        game.Run("send UIMoney14Days/obj_list/quest_3 OnBtnClick", "wait 3");
        Assert.Equal("15000", Award(game).txt_value.text);
        Tap(game, "UIMoneyAwardShow/btn_gold");
        Assert.Equal(gold + 15000, PlayerData.gold);
        Assert.True(Active("UIMoney14Days/obj_list/quest_3/obj_over"));
        game.Run("wait 1.1");
        // Claiming quest_3 moves the stage bar to 4/140.
        Assert.Equal("4/140", Label("UIMoney14Days/txt_slider"));
        // With the bar not full, withdrawing is refused with a toast.
        game.Run("send UIMoney14Days OnBtnTixian");
        Assert.Equal("红包进度不满，无法提现", Toast(game));
        // Opening the tab with argument 2 is refused with a toast while earlier tasks are
        // unfinished.
        game.Run("wait 2.1", "send UIMoney14Days OnBtnTab 2");
        Assert.Equal("完成前面的任务才能解锁", Toast(game));
    }

    [Fact]
    public void UnfinishedFourteenDayTasksLockAfter24HoursUntilAnAdRestartsThem()
    {
        using TestGame game = Start();
        Tap(game, "UIStart/btn_14days");
        game.Run("send UIMoney14Days OnBtnStart", "send UIMoney14Days OnBtnClose");
        // One shake counts before the 24 hours end.
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.摇一摇次数, 1);
        // One second past 24 hours, with tasks unfinished, all three quests turn 已锁定 and the reset
        // mask shows.
        MoneyUtil.offsetTime += Day + 1;
        Tap(game, "UIStart/btn_14days");
        Assert.True(Active("UIMoney14Days/mask_reset"));
        Assert.True(Active("UIMoney14Days/txt_reset"));
        Assert.All(new[] { 1, 2, 3 }, t => Assert.Equal(MoneyQuest.QuestStatus.已锁定, Quest(Day14Quest(t)).status));
        // A shake while locked adds nothing: completion stays at 1.
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.摇一摇次数, 1);
        Assert.Equal(1, Quest(Day14Quest(3)).completion);

        // The reset plays an ad and reactivates the three quests. It keeps their progress (still
        // 1) and leaves the activity running (status 1).
        game.Run("send UIMoney14Days OnBtnReset", "wait 0.5");
        Assert.Contains("PlayAD", game.Log.ToString());
        Assert.False(Active("UIMoney14Days/mask_reset"));
        Assert.All(new[] { 1, 2, 3 }, t => Assert.Equal(MoneyQuest.QuestStatus.激活中, Quest(Day14Quest(t)).status));
        Assert.Equal(1, Quest(Day14Quest(3)).completion);
        Assert.Equal(1, MoneyGames.Get().GetActive14DaysStatus());
    }

    [Fact]
    public void AFullyClaimedStageRunsOutAfter24HoursAndTheNextStartOpensTheNextDay()
    {
        using TestGame game = Start();
        Tap(game, "UIStart/btn_14days");
        game.Run("send UIMoney14Days OnBtnStart");
        // These counts meet tasks 1 to 3 (six level-ups, two ads, three shakes), so all three
        // claims succeed.
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.升阶段, 6);
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.广告次数, 2);
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.摇一摇次数, 3);
        foreach (int t in new[] { 1, 2, 3 })
        {
            game.Run("send UIMoney14Days/obj_list/quest_" + t + " OnBtnClick");
        }
        // Three claims give a count of 3 and a value of 10.
        Assert.Equal(3, GameData.active14DaysQuestCount);
        Assert.Equal(10, GameData.active14DaysValue);
        Assert.Equal(1, MoneyGames.Get().GetActive14DaysStatus());

        // Once the stage's 24 hours pass, the status drops to 0 and a new start is allowed.
        MoneyUtil.offsetTime += Day + 1;
        Assert.Equal(0, MoneyGames.Get().GetActive14DaysStatus());
        game.Run("send UIMoney14Days OnBtnStart");
        // The next start moves to day 2. The tabs shift to show days 2 to 5, and day 1's quests
        // are removed.
        Assert.Equal(2, GameData.active14DaysNow);
        Assert.Equal("2", Label("UIMoney14Days/btn_tab_1/Text"));
        Assert.Equal("5", Label("UIMoney14Days/btn_tab_4/Text"));
        Assert.Null(Quest("active14Days-1-1"));
        Assert.Equal("升级房屋7次", Label("UIMoney14Days/obj_list/quest_1/txt_name"));
        Assert.Equal(MoneyQuest.QuestStatus.激活中, Quest("active14Days-2-1").status);
    }

    // ---- wheel ----

    [Fact]
    public void WheelSpinStopsOnAPrizeAndPaysThatPrize()
    {
        using TestGame game = Start();
        Tap(game, "UIStart/btn_zhuanpan");
        Assert.Contains(">10<", Label("UIZhuanPan/lbl_tip"));
        Tap(game, "UIZhuanPan/btn_rule");
        Assert.True(game.Shown("UIZhuanPanRule"));
        Tap(game, "UIZhuanPanRule/btn_close");
        Assert.False(game.Shown("UIZhuanPanRule"));

        // Closing right after the spin still leaves the panel up while it turns.
        Tap(game, "UIZhuanPan/btn_zhuan", "UIZhuanPan/btn_close");
        Assert.True(game.Shown("UIZhuanPan"));
        game.Run("wait 11");
        Assert.Contains(">9<", Label("UIZhuanPan/lbl_tip"));
        Assert.Equal(1, Quest("转动大转盘3次").completion);
        // The z angle is normalized into [0, 360) first, since it can be negative or above 360.
        float angle = (Find<Transform>("UIZhuanPan/obj_pan").localEulerAngles.z % 360 + 360) % 360;
        // Six slots of 60 degrees each. For example, 130° gives 2.17, which rounds to 2, so slot
        // 3. 350° gives 5.83, which rounds to 6; 6 % 6 is 0, so slot 1.
        int slot = (int)Math.Round(angle / 60) % 6 + 1;
        LuckyWheelConfig prize = JsonReader.Get().ReadConfigs<LuckyWheelConfig>(slot.ToString());
        // Type "1" prizes show their value as is, and other prizes show it times 10000. The title
        // checked next differs the same way.
        float value = prize.type == "1" ? float.Parse(prize.value) : float.Parse(prize.value) * 10000;
        Assert.Equal(value.ToString(), Award(game).txt_value.text);
        Assert.Equal(prize.type == "1" ? "恭喜获得红包" : "恭喜获得元宝", Award(game).txt_title.text);
    }

    [Fact]
    public void WheelSpinsAtSevenFourAndTwoLeftWaitForAnAdAndNoneAreLeftAtZero()
    {
        using TestGame game = Start();
        MoneyGames.Get().GetZhuanPanCount();
        GameData.luckeyWheelCount = 7;
        Tap(game, "UIStart/btn_zhuanpan");
        // With seven spins left, the spin button carries the ad flag. Tapping it plays an ad and
        // spends a spin (7 to 6).
        Assert.True(Active("UIZhuanPan/btn_zhuan/ad_flag"));
        Tap(game, "UIZhuanPan/btn_zhuan");
        Assert.Contains("PlayAD", game.Log.ToString());
        Assert.Equal(6, GameData.luckeyWheelCount);
        game.Run("wait 11");
        // At six left the flag is gone.
        Assert.False(Active("UIZhuanPan/btn_zhuan/ad_flag"));

        // With none left, the button is disabled and DrawZhuanPan returns 0.
        GameData.luckeyWheelCount = 0;
        Tap(game, "UIZhuanPan/btn_close", "UIStart/btn_zhuanpan");
        Assert.False(Find<Button>("UIZhuanPan/btn_zhuan").interactable);
        Assert.Equal(0, MoneyGames.Get().DrawZhuanPan());
    }

    [Fact]
    public void WheelRefillsToTenAtTheNextNoonEveningOrMidnight()
    {
        using TestGame game = Start();
        // offsetTime is set, not added, so the clock sits exactly three days ahead.
        MoneyUtil.offsetTime = 3 * Day;
        GameData.luckeyWheelCount = 3;
        // The refill time is 100 seconds away: at 3 spins nothing refills yet, and 101 seconds
        // later the count is back at 10.
        GameData.luckeywheelTargetTime = MoneyUtil.GetUnixTimeStamp() + 100;
        Assert.Equal(3, MoneyGames.Get().GetZhuanPanCount());
        MoneyUtil.offsetTime += 101;
        Assert.Equal(10, MoneyGames.Get().GetZhuanPanCount());
        // The stored target is in shifted game time. Subtracting offsetTime turns it back to the
        // real clock so it can be compared with DateTime.Now. It must fall on hour 0, 12 or 18 and
        // at most 12 hours ahead.
        DateTime next = DateTimeOffset.FromUnixTimeSeconds(GameData.luckeywheelTargetTime - MoneyUtil.offsetTime).LocalDateTime;
        Assert.Contains(next.Hour, new[] { 0, 12, 18 });
        Assert.Equal(0, next.Minute);
        Assert.InRange((next - DateTime.Now).TotalHours, 0, 12);
    }

    // ---- lucky wheel (debug build) ----

    static readonly (GameCurrency.CurrencyType type, int number)[] LuckyPrizes =
    {
        (GameCurrency.CurrencyType.Gold, 100), (GameCurrency.CurrencyType.HongBao, 10), (GameCurrency.CurrencyType.Gold, 200),
        (GameCurrency.CurrencyType.HongBao, 20), (GameCurrency.CurrencyType.Gold, 300), (GameCurrency.CurrencyType.HongBao, 30),
    };

    // Spins and returns the prize the lit icon names, after checking the award window shows it.
    static (GameCurrency.CurrencyType type, int number) SpinLuckyWheel(TestGame game)
    {
        Tap(game, "UIMoneyLuckeyWheel/btn_StartDraw");
        // block covers the wheel while it spins and is gone after 16 seconds.
        Assert.True(Active("UIMoneyLuckeyWheel/block"));
        game.Run("wait 16");
        Assert.False(Active("UIMoneyLuckeyWheel/block"));
        // Exactly one icon may be lit. icon_i maps to LuckyPrizes[i - 1]; for example, icon_4
        // gives HongBao 20.
        int[] lit = Enumerable.Range(1, 6).Where(i => Active("UIMoneyLuckeyWheel/iconList/icon_" + i + "/bg_red")).ToArray();
        Assert.Single(lit);
        var prize = LuckyPrizes[lit[0] - 1];
        Assert.Equal(prize.number.ToString(), Award(game).txt_value.text);
        Assert.Equal(prize.type == GameCurrency.CurrencyType.Gold ? "恭喜获得元宝" : "恭喜获得红包", Award(game).txt_title.text);
        return prize;
    }

    [Fact]
    public void LuckyWheelFromTheTestMenuSpinsToALitPrizeAndPaysIt()
    {
        using TestGame game = Start(debug: true);
        game.Run("send UITestMenu testLuckWheel", "wait 0.5");
        Assert.True(game.Shown("UIMoneyLuckeyWheel"));
        int gold = PlayerData.gold;
        var prize = SpinLuckyWheel(game);
        // One spin from the test menu leaves 9.
        Assert.Equal(9, GameData.luckeyWheelCount);
        Tap(game, prize.type == GameCurrency.CurrencyType.Gold ? "UIMoneyAwardShow/btn_gold" : "UIMoneyAwardShow/btn_money");
        // Gold grows only for a gold prize, and money equals the prize only for a red packet. The
        // money check assumes a new game starts with none.
        Assert.Equal(prize.type == GameCurrency.CurrencyType.Gold ? gold + prize.number : gold, PlayerData.gold);
        Assert.Equal(prize.type == GameCurrency.CurrencyType.HongBao ? prize.number : 0, PlayerData.money);
    }

    [Fact]
    public void LuckyWheelAsksAnAdAtNineSevenFourLeftAndGivesOnlyGoldFromFortyRedPackets()
    {
        using TestGame game = Start(debug: true);
        // After 40 red packets are added, the spin asserted below must land on gold.
        GameGlobal.Get().PGameCurrency.AddCurrency(GameCurrency.CurrencyType.HongBao, 40);
        game.Run("send UITestMenu testLuckWheel", "wait 0.5");
        // The count is set after the wheel opens, and the spin at nine left plays an ad and leaves
        // 8.
        GameData.luckeyWheelCount = 9;
        Assert.Equal(GameCurrency.CurrencyType.Gold, SpinLuckyWheel(game).type);
        Assert.Contains("PlayAD", game.Log.ToString());
        Assert.Equal(8, GameData.luckeyWheelCount);
    }

    // ---- promotion ----

    [Fact]
    public void PromotionByAdSpendsThePointsLevelUpsEarn()
    {
        using TestGame game = Start();
        Tap(game, "UIStart/btn_shenggguan");
        // With no points, "0/1" shows, and the promotion is refused with a toast at level 1.
        Assert.Equal("0/1", Label("UIGuanZhi/lbl_cost"));
        Tap(game, "UIGuanZhi/btn_jinsheng");
        Assert.Equal("晋升失败。", Toast(game));
        Assert.Equal(1, GameData.promotionLevel);
        Tap(game, "UIGuanZhi/btn_close");

        // Reaching level 2 earns one promotion point, enough for one promotion, which spends it.
        LevelUpTo(game, 2);
        Assert.Equal(1, GameData.promotionPoint);
        Tap(game, "UIStart/btn_shenggguan");
        Assert.Equal("1/1", Label("UIGuanZhi/lbl_cost"));
        Tap(game, "UIGuanZhi/btn_jinsheng");
        Assert.Equal(2, GameData.promotionLevel);
        Assert.Equal(0, GameData.promotionPoint);
        Assert.Equal("正九品", Label("UIGuanZhi/lbl_cur"));
        Assert.Equal("从八品", Label("UIGuanZhi/lbl_next"));
        Assert.Equal("0/1", Label("UIGuanZhi/lbl_cost"));
    }

    [Fact]
    public void RankThirteenSpendsPointsOnTheEightSlotWheelWhichPaysTheSlotItStopsAt()
    {
        using TestGame game = Start();
        // At rank 13, three points are refused: no wheel opens and no ad plays.
        GameData.promotionLevel = 13;
        GameData.promotionPoint = 3;
        Tap(game, "UIStart/btn_shenggguan", "UIGuanZhi/btn_jinsheng");
        Assert.Equal("晋升失败。", Toast(game));
        Assert.False(game.Shown("UIShengGuanZhuanPan"));
        Assert.DoesNotContain("PlayAD", game.Log.ToString());

        // Four points open the wheel and spend all four.
        GameData.promotionPoint = 4;
        Tap(game, "UIGuanZhi/btn_jinsheng");
        Assert.True(game.Shown("UIShengGuanZhuanPan"));
        Assert.Equal(0, GameData.promotionPoint);
        // Claiming the spin plays an ad, and ten seconds later the wheel has closed.
        Tap(game, "UIShengGuanZhuanPan/btn_get");
        Assert.Contains("PlayAD", game.Log.ToString());
        game.Run("wait 10");
        Assert.False(game.Shown("UIShengGuanZhuanPan"));
        UIShengGuanZhuanPan wheel = game.Panel<UIShengGuanZhuanPan>(UIName.UIShengGuanZhuanPan);
        // The prize is read by select_index, which must equal last_index.
        PromotionSlotConfig slot = JsonReader.Get().ReadConfigs<PromotionSlotConfig>(wheel.select_index.ToString());
        Assert.Equal(wheel.select_index, wheel.last_index);
        // A gold slot pays value times 10000; any other slot opens a red packet instead.
        if (slot.icon == "金币")
        {
            Assert.Equal((float.Parse(slot.value) * 10000).ToString(), Award(game).txt_value.text);
        }
        else
        {
            Assert.True(game.Shown("UIHongBaoOpen"));
        }
        // The wheel doesn't raise the rank past 13.
        Assert.Equal(13, GameData.promotionLevel);

        // the next four points at rank 13 spin the wheel again; its red packet runs no callback of the online packet before it
        GameData.promotionPoint = 4;
        // An online red packet is taken first, and its count is recorded for the check at the end.
        game.Run("key escape", "wait 2.1");
        Tap(game, "UIStart/btn_onlinehongbao", "UIHongBaoOpen/btn_ling");
        int online = GameData.onlineHongbaoCount;
        // Gives weight "1" to every slot whose icon is "红包" and "0" to the rest.
        foreach (PromotionSlotConfig red in JsonReader.Get().ReadConfigs<PromotionSlotConfig>().Values)
        {
            red.weight = red.icon == "红包" ? "1" : "0";
        }
        Tap(game, "UIStart/btn_shenggguan", "UIGuanZhi/btn_jinsheng", "UIShengGuanZhuanPan/btn_get");
        game.Run("wait 10");
        Assert.False(game.Shown("UIShengGuanZhuanPan"));
        Tap(game, "UIHongBaoOpen/btn_ling");
        Assert.Equal(online, GameData.onlineHongbaoCount);
    }

    // ---- brides ----

    // Gold for the parts, then the level-up button until the level is reached.
    static void LevelUpTo(TestGame game, int level)
    {
        // Ten million gold pays for every level-up below.
        GameGlobal.Get().PGameCurrency.AddCurrency(GameCurrency.CurrencyType.Gold, 10000000);
        // Each Tap asserts, so a refused press fails the test instead of looping forever.
        while (PlayerData.level < level)
        {
            Tap(game, "UIStart/btn_levelup");
        }
        game.Run("wait 6");
    }

    [Fact]
    public void WeddingLevelMarriesABrideShownOnTheHouseAndPutOnDisplayFromTheGallery()
    {
        using TestGame game = Start();
        // The wedding button stays hidden until level 3.
        Assert.False(Active("UIStart/btn_quqi"));
        LevelUpTo(game, 3);
        // The first wedding gives bride 1, 2 or 3, stores her as the whole wifeList, and shows her
        // on the house.
        Tap(game, "UIStart/btn_quqi", "UIMarryWife/btn_marrys");
        string bride = GameData.wifeList;
        Assert.Contains(bride, new[] { "1", "2", "3" });
        Assert.Equal(bride, GameData.wifeShowing);
        Assert.Equal(ReadWife(bride).name, Label("UIMarryWife/lbl_names"));
        Assert.False(Active("UIStart/btn_quqi"));
        Tap(game, "UIMarryWife/btn_close", "UIBuilding/wife");

        // The gallery has 18 cells. The owned bride comes first with an untinted white head, and
        // the next cell is tinted.
        UIWifeItem[] cells = GameObject.Find("UIWifes").GetComponentsInChildren<UIWifeItem>();
        Assert.Equal(18, cells.Length);
        Assert.Equal(ReadWife(bride).name, cells[0].lbl_name.text);
        Assert.Equal(Color.white, cells[0].wife.img_tou.color);
        Assert.NotEqual(Color.white, cells[1].wife.img_tou.color);
        // The path hits the first clone, which by the check above is the owned bride.
        Tap(game, "UIWifes/grid/UIWifeItem(Clone)");
        Assert.Equal(ReadWife(bride).name, Label("UIWifeInfo/lbl_name"));
        Tap(game, "UIWifeInfo/btn_change");
        Assert.False(game.Shown("UIWifeInfo"));

        // Level 8 brings a second wedding, so wifeList holds two ids joined by '|'.
        LevelUpTo(game, 8);
        Tap(game, "UIStart/btn_quqi", "UIMarryWife/btn_marrys");
        Assert.Equal(2, GameData.wifeWeddingRecord);
        Assert.Equal(2, GameData.wifeList.Split('|').Length);

        // the first bride put on display again is kept
        Tap(game, "UIMarryWife/btn_close", "UIBuilding/wife");
        // onClick is invoked directly to pick the cell by name, since the first clone may no
        // longer be the first bride.
        GameObject.Find("UIWifes").GetComponentsInChildren<UIWifeItem>().First(c => c.lbl_name.text == ReadWife(bride).name).GetComponent<Button>().onClick.Invoke();
        Tap(game, "UIWifeInfo/btn_change");
        // The saved file shows the first bride back on display.
        Assert.Contains("\"wifeShowing\":\"" + bride + "\"", Saved(game));
    }

    [Fact]
    public void ABrideIsOwnedOnlyByHerWholeIdInTheList()
    {
        using TestGame game = Start();
        // "10" contains "1", yet the asserts below require that bride 1 is not owned, so ids are
        // matched whole.
        GameData.wifeList = "2|10";
        GameData.wifeShowing = "10";
        // Posting Quqi makes the screens take in the data set by hand.
        CustomEventManager.Instance().PostEvent(CustomEventId.Quqi);
        Tap(game, "UIBuilding/wife");
        UIWifeItem[] cells = GameObject.Find("UIWifes").GetComponentsInChildren<UIWifeItem>();
        // The owned brides fill the first two cells in either order.
        Assert.Equal(new[] { ReadWife("10").name, ReadWife("2").name }.OrderBy(n => n), cells.Take(2).Select(c => c.lbl_name.text).OrderBy(n => n));
        UIWifeItem first = cells.Single(c => c.lbl_name.text == ReadWife("1").name);
        Assert.NotEqual(Color.white, first.wife.img_tou.color);
        first.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(ReadWife("1").name, Label("UIWifeInfo/lbl_name"));
        // An unowned bride's info has no change button.
        Assert.False(Active("UIWifeInfo/btn_change"));

        // brides 11-13 owned: the first wedding still offers 1, 2 and 3
        GameData.wifeList = "11|12|13";
        // Level 3 with no wedding recorded offers the first wedding again.
        PlayerData.level = 3;
        CustomEventManager.Instance().PostEvent(CustomEventId.Quqi);
        Tap(game, "UIWifeInfo/btn_close", "UIStart/btn_quqi", "UIMarryWife/btn_marrys");
        // The new bride is appended after the three owned ids and is one of 1, 2 or 3.
        Assert.Matches(@"^11\|12\|13\|[123]$", GameData.wifeList);
    }

    static WifeConfig ReadWife(string id) => JsonReader.Get().ReadConfigs<WifeConfig>(id);
}
