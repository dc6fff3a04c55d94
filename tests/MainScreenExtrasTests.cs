/*
 * Drives the main screen's side attractions through taps, panel messages and game-clock jumps.
 * These are the level and online red packets, the red-packet rain, the moving chest with its tap
 * bar, the lantern, the back key and the settings page. Each test starts a first run at a chosen
 * level, then reads the results back from the game data record, the pending award from
 * MoneyAwardManager and the toast text. Cooldowns and daily limits are reached by writing counts
 * and refresh times straight into the game data, or by setting MoneyUtil.offsetTime, and then
 * waiting so the main screen's periodic refresh picks up the change.
 */
using UnityEngine;
using Xunit;

/// <summary>Red packets, rain, chest, lantern, back key and settings on the main screen.</summary>
public class MainScreenExtrasTests
{
    // The first run at the main screen, at the given level; UIStart wires its buttons on the next frame.
    static TestGame Game(int level = 1)
    {
        TestGame game = TestGame.Started();
        // The level is set before the wait so UIStart picks it up when it wires its buttons.
        GameGlobal.Get().PRecordManager.GetPlayerData().level = level;
        game.Run("wait 1");
        return game;
    }

    static JsonModels.JsonGameData Data => GameGlobal.Get().PRecordManager.GetGameData();

    /// <summary>
    /// The award waiting to be claimed, which each test reads to see the type and amount a feature
    /// paid.
    /// </summary>
    static MoneyAwardManager.MoneyAward Award => MoneyAwardManager.Get().GetPreAward();

    static string Toast(TestGame game) => game.Panel<UIToast>(UIName.UITOAST).text.text;

    /// <summary>
    /// Searching from UIStart's transform also finds inactive children, which GameObject.Find would
    /// miss, and activeSelf reads the object's own flag.
    /// </summary>
    static bool Active(string path) => GameObject.Find("UIStart").transform.Find(path).gameObject.activeSelf;

    // ---- level red packet ----

    [Fact]
    public void LevelRedPacketOpensAtItsLevelAndPaysARedPacket()
    {
        using TestGame game = Game(level: 2);
        game.Run("tap UIStart/btn_hongbao");
        Assert.True(game.Shown("UIHongBaoOpen"));

        game.Run("tap UIHongBaoOpen/btn_ling");
        Assert.False(game.Shown("UIHongBaoOpen"));
        Assert.True(game.Shown("UIMoneyAwardShow"));
        Assert.Equal(GameCurrency.CurrencyType.HongBao, Award.type);
        // Level 2 meets the first row, which pays a red packet between 0.5 and 0.8, and
        // levelHongbao counts the rows claimed.
        Assert.InRange(Award.number, 0.5f, 0.8f);
        Assert.Equal(1, Data.levelHongbao);
    }

    [Fact]
    public void LevelRedPacketShortOfTheNextRowsLevelToastsTheLevelsToGo()
    {
        using TestGame game = Game(level: 1);
        game.Run("tap UIStart/btn_hongbao");
        // At level 1 the first row's level 2 is one level away.
        Assert.Equal("还差1级才可以领取红包。", Toast(game));
        Assert.False(game.Shown("UIHongBaoOpen"));

        Data.levelHongbao = 3; // the next row asks for level 5
        GameGlobal.Get().PRecordManager.GetPlayerData().level = 2;
        game.Run("wait 2.5", "tap UIStart/btn_hongbao");
        // Level 5 − level 2 = 3 levels to go.
        Assert.Equal("还差3级才可以领取红包。", Toast(game));
        Assert.False(game.Shown("UIHongBaoOpen"));
    }

    [Fact]
    public void LevelRedPacketNeedsTheAdOnlyAfterTheGuideAndEachClaimTakesOneRow()
    {
        using TestGame game = Game(level: 5);
        game.Run("tap UIStart/btn_hongbao");
        // Before the guide is finished the panel has no close button and pays without an ad.
        Assert.False(game.Shown("UIHongBaoOpen/btn_close"));
        game.Run("tap UIHongBaoOpen/btn_ling", "wait 2", "tap UIMoneyAwardShow/btn_money");
        Assert.Equal(1, Data.levelHongbao);
        Assert.DoesNotContain("PlayAD [等级红包]", game.Log.ToString());

        Data.guideStep = (int)MoneyGuide.GuideStep.已完成;
        game.Run("tap UIStart/btn_hongbao");
        Assert.True(game.Shown("UIHongBaoOpen/btn_close"));
        // the ad does not load in time: nothing is paid and the next tap asks for the ad again
        game.Panel<UIHongBaoOpen>(UIName.UIHongBaoOpen).btn_ling.onClick.Invoke();
        MoneyADUtil.Get().DoSomethingLoadFailed();
        game.Run("wait 0.5");
        Assert.Equal(1, Data.levelHongbao);
        Assert.False(game.Shown("UIMoneyAwardShow"));
        game.Run("tap UIHongBaoOpen/btn_ling", "wait 0.5");
        // Splitting the log on the ad order gives one more piece than there are orders, so the
        // count is 2: the failed ad and this one.
        Assert.Equal(2, game.Log.ToString().Split("PlayAD [等级红包]").Length - 1);
        Assert.True(game.Shown("UIMoneyAwardShow"));
        Assert.Equal(GameCurrency.CurrencyType.HongBao, Award.type);
        Assert.Equal(2, Data.levelHongbao);
    }

    // ---- online red packet ----

    [Fact]
    public void OnlineRedPacketOpensAndPaysARedPacket()
    {
        using TestGame game = Game();
        game.Run("tap UIStart/btn_onlinehongbao");
        Assert.True(game.Shown("UIHongBaoOpen"));

        game.Run("tap UIHongBaoOpen/btn_ling");
        Assert.True(game.Shown("UIMoneyAwardShow"));
        Assert.Equal(GameCurrency.CurrencyType.HongBao, Award.type);
        // Five online packets a day, one taken, leaves 4.
        Assert.Equal(4, Data.onlineHongbaoCount);
        Assert.InRange(MoneyUtil.GetUnixTimeStamp() - Data.lastOnlineHongbaoTime, 0, 2);
    }

    [Fact]
    public void OnlineRedPacketWaits300SecondsBetweenClaimsAndGivesFiveADay()
    {
        using TestGame game = Game();
        // The last claim 10 seconds ago leaves 290 of the 300 seconds, shown as 4:50, or 4:49 if a
        // second ticks first.
        Data.lastOnlineHongbaoTime = MoneyUtil.GetUnixTimeStamp() - 10;
        game.Run("wait 1.1");
        Assert.Matches("^4:(50|49)$", game.Panel<UIStart>(UIName.UIStart).lbl_onlinehongbao.text);
        game.Run("tap UIStart/btn_onlinehongbao");
        Assert.Equal("当前无法领取红包。", Toast(game));
        Assert.False(game.Shown("UIHongBaoOpen"));

        // An offset of 301 seconds passes the 300-second wait counted from that claim.
        MoneyUtil.offsetTime = 301;
        game.Run("wait 1.1");
        Assert.Equal("可以领取", game.Panel<UIStart>(UIName.UIStart).lbl_onlinehongbao.text);
        game.Run("tap UIStart/btn_onlinehongbao");
        Assert.True(game.Shown("UIHongBaoOpen"));
        // Closing the panel does not claim, so the count here is only set by hand below.
        game.Run("tap UIHongBaoOpen/btn_close");

        Data.onlineHongbaoCount = 0; // the day's five are taken: the button goes
        game.Run("wait 2.5", "tap UIStart/btn_onlinehongbao");
        Assert.Equal("当前无法领取红包。", Toast(game));
        Assert.False(game.Shown("UIStart/btn_onlinehongbao/tip"));

        Data.onlineHongbaoRefreshTime -= 86400; // the next day: five again
        game.Run("wait 1.1");
        // The new day's refresh puts the count back to five and shows the tip again.
        Assert.Equal(5, Data.onlineHongbaoCount);
        Assert.True(game.Shown("UIStart/btn_onlinehongbao/tip"));
    }

    // ---- red-packet rain ----

    [Fact]
    public void RedPacketRainAfterTheAdPaysRedRainForEachPacketTapped()
    {
        using TestGame game = Game();
        game.Run("tap UIStart/btn_hongbaoyu", "wait 0.5");
        // The rain panel opens only after its ad has played.
        Assert.Contains("PlayAD [红包雨]", game.Log.ToString());
        Assert.True(game.Shown("UIMoneyRain"));

        game.Run("tap UIMoneyRain/obj_list/UIMoneyRainItem(Clone)"); // none has fallen yet: nothing is tapped
        // The 3.23-second wait runs just past the 3-second countdown, and it sets the phase of the
        // taps in the loop below.
        game.Run("send UIMoneyRain OnBtnStart", "wait 3.23");
        // The first packet of the list is tapped each time (the lowest); a packet leaves every third
        // frame and hangs hidden in the list for one, so the taps come every ninth frame, off those frames
        // (the wait sets that phase).
        for (int i = 0; i < 20; i++)
        {
            game.Run("tap UIMoneyRain/obj_list/UIMoneyRainItem(Clone)", "wait 0.27");
        }
        // Each tap writes one log line, so 20 lines means all 20 taps reached a packet.
        Assert.Equal(20, game.Log.ToString().Split("tapped UIMoneyRain/obj_list").Length - 1);
        // 3.23 + 20 × 0.27 + 5 = 13.63 seconds after Start, past the 3-second countdown and 10
        // seconds of rain, so the rain has ended and paid.
        game.Run("wait 5");
        Assert.False(game.Shown("UIMoneyRain"));
        Assert.True(game.Shown("UIMoneyAwardShow"));
        Assert.Equal(GameCurrency.CurrencyType.HongBao, Award.type);
        Assert.Equal(1f, Award.number); // red_rain 0.05 of the first balance band x 20
        Assert.Equal(1, Data.hongbaoyu);
    }

    [Fact]
    public void RedPacketRainCountsDownThreeSecondsThenRainsForTen()
    {
        using TestGame game = Game();
        // Four seconds go by with the panel open and the countdown still at 3, since it starts
        // only on Start.
        game.Run("tap UIStart/btn_hongbaoyu", "wait 4", "send UIMoneyRain OnBtnStart");   // the countdown waits for Start
        UIMoneyRain rain = game.Panel<UIMoneyRain>(UIName.UIMoneyRain);
        Assert.Equal("3", rain.txt_timeCount1.text);
        game.Run("wait 1");
        Assert.Equal("2", rain.txt_timeCount1.text);
        game.Run("wait 1");
        Assert.Equal("1", rain.txt_timeCount1.text);
        // Nothing falls during the countdown.
        Assert.Equal(0, rain.obj_list.transform.childCount);
        // At 3.2 seconds after Start the countdown text is hidden and packets are falling.
        game.Run("wait 1.2");
        Assert.False(rain.txt_timeCount1.gameObject.activeSelf);
        Assert.NotEqual(0, rain.obj_list.transform.childCount);
        // At 12.2 seconds the rain is still on; at 13.2 it has ended, after 3 + 10 seconds.
        game.Run("wait 9");
        Assert.True(game.Shown("UIMoneyRain"));
        game.Run("wait 1");
        Assert.False(game.Shown("UIMoneyRain"));
        // No packet was tapped, so the award is zero.
        Assert.Equal(0f, Award.number);
    }

    [Fact]
    public void RedPacketRainCoolsDown60SecondsAndComesThreeTimes()
    {
        using TestGame game = Game();
        UIStart start = game.Panel<UIStart>(UIName.UIStart);
        // The 14-second wait covers the countdown and the 10 seconds of rain.
        game.Run("tap UIStart/btn_hongbaoyu", "wait 0.5", "send UIMoneyRain OnBtnStart", "wait 14");
        Assert.Equal(1, Data.hongbaoyu);
        Assert.Contains(start.lbl_hongbaoyu.text, new[] { "1:00", "00:59", "00:58" }); // game seconds pass faster than the clock here
        game.Run("tap UIStart/btn_hongbaoyu");
        Assert.Equal("红包雨冷却中 请稍后再来哦~", Toast(game));
        Assert.False(game.Shown("UIMoneyRain"));

        // An offset of 61 seconds passes the 60-second cooldown.
        MoneyUtil.offsetTime = 61;
        game.Run("wait 1.1");
        // One of the three daily rains is used, so two are left.
        Assert.Equal("今日免费2次", start.lbl_hongbaoyu.text);
        game.Run("tap UIStart/btn_hongbaoyu", "wait 0.5");
        Assert.True(game.Shown("UIMoneyRain"));
        game.Run("send UIMoneyRain OnBtnStart", "wait 14");

        Data.hongbaoyu = 3;
        // The 200-second offset clears any cooldown, so the refusal below comes from the count of
        // 3 alone.
        MoneyUtil.offsetTime = 200;
        game.Run("wait 1.1", "tap UIStart/btn_hongbaoyu", "wait 0.5");
        Assert.Equal("今日红包雨次数已用完 请明天再来哦~", Toast(game));
        Assert.False(game.Shown("UIMoneyRain"));
        // At the daily limit the tip goes, but the button stays on screen.
        Assert.False(Active("btn_hongbaoyu/tip"));
        Assert.True(game.Shown("UIStart/btn_hongbaoyu"));

        Data.hongbaoyuRefreshTime = MyTimeUtil.GetUnixTimeStamp() - 1; // the daily reset point passed
        game.Run("wait 1.1");
        // After the reset all three rains are free again.
        Assert.Equal("今日免费3次", start.lbl_hongbaoyu.text);
    }

    // ---- chest, lantern ----

    [Fact]
    public void ChestCrossesTheScreenAndTheTapBarPastSevenTenthsPaysGold()
    {
        using TestGame game = Game(level: 3);
        // No chest is out at the start; it appears within 42 seconds.
        Assert.False(Active("btn_baoxiang"));
        game.Run("wait 42");
        Assert.True(game.Shown("UIStart/btn_baoxiang"));
        float x = GameObject.Find("UIStart").transform.Find("btn_baoxiang").localPosition.x;
        // The chest is checked to be on screen while it crosses.
        Assert.InRange(x, -450, 450);

        game.Run("tap UIStart/btn_baoxiang");
        Assert.True(game.Shown("UIDianBaoXiang"));
        // The tip shows the chests left until the tenth of the day: 10 − 0 = 10 here, and 10 − 9 =
        // 1 in the tenth-chest test.
        Assert.Contains(">10<", game.Panel<UIDianBaoXiang>(UIName.UIDianBaoXiang).lbl_tip.text);
        // Eight taps fill the bar past 0.7 and pay at once; seven are not enough, as the next test
        // shows.
        for (int i = 0; i < 8; i++)
        {
            game.Run("tap UIDianBaoXiang/btn_click");
        }
        Assert.False(game.Shown("UIDianBaoXiang"));
        Assert.Equal(GameCurrency.CurrencyType.Gold, Award.type);
        Assert.Equal(661f, Award.number); // gold_click of level 3
        Assert.Equal(1, Data.chestCount);
    }

    [Fact]
    public void ChestTapBarDrainsBelowSevenTenthsAndEachChestClaimsOnce()
    {
        using TestGame game = Game(level: 3);
        game.Run("wait 42", "tap UIStart/btn_baoxiang");
        for (int i = 0; i < 7; i++)
        {
            game.Run("tap UIDianBaoXiang/btn_click");
        }
        Assert.True(game.Shown("UIDianBaoXiang"));
        // Left alone after seven taps, the bar drains to 0 within four seconds and nothing is
        // paid.
        game.Run("wait 4");
        Assert.Equal(0f, game.Panel<UIDianBaoXiang>(UIName.UIDianBaoXiang).sld_jindu.value);
        Assert.Equal(0, Data.chestCount);
        // Tapping until the panel closes claims this chest once, so the count rises by only one.
        while (game.Shown("UIDianBaoXiang"))
        {
            game.Run("tap UIDianBaoXiang/btn_click");
        }
        Assert.Equal(1, Data.chestCount);

        // The next chest comes 111 seconds later, and its close button appears only after two
        // seconds.
        game.Run("wait 111", "tap UIStart/btn_baoxiang", "tap UIDianBaoXiang/btn_click");
        Assert.False(game.Shown("UIDianBaoXiang/btn_close"));
        game.Run("wait 2.1");
        Assert.True(game.Shown("UIDianBaoXiang/btn_close"));
        while (game.Shown("UIDianBaoXiang"))
        {
            game.Run("tap UIDianBaoXiang/btn_click");
        }
        Assert.Equal(2, Data.chestCount);
    }

    [Fact]
    public void EveryTenthChestOfTheDayPaysARedPacket()
    {
        using TestGame game = Game(level: 3);
        Data.chestCount = 9;
        // A refresh time tomorrow keeps the daily reset from clearing the count of 9.
        Data.chestRefreshTime = MyTimeUtil.GetNextDayFixTimeUnixTimeStamp();
        game.Run("wait 42", "tap UIStart/btn_baoxiang");
        Assert.Contains(">1<", game.Panel<UIDianBaoXiang>(UIName.UIDianBaoXiang).lbl_tip.text);
        for (int i = 0; i < 8; i++)
        {
            game.Run("tap UIDianBaoXiang/btn_click");
        }
        // The tenth chest pays a red packet instead of gold, and the award window labels it as a
        // red-packet award.
        Assert.Equal(10, Data.chestCount);
        Assert.Equal(GameCurrency.CurrencyType.HongBao, Award.type);
        Assert.Equal("红包奖励", game.Panel<UIMoneyAward>(UIName.UIMoneyAward).txt_descpribe.text);
    }

    [Fact]
    public void LanternRisesFromLevel3AndPaysDropTimesARate()
    {
        using TestGame game = Game(level: 3);
        Assert.False(Active("obj_denglong"));
        // At level 3 the lantern is up within 22 seconds.
        game.Run("wait 22");
        Assert.True(game.Shown("UIStart/obj_denglong"));

        game.Run("tap UIStart/obj_denglong/button");
        // Tapping it hides it and pays gold at one of the rates listed below.
        Assert.False(Active("obj_denglong"));
        Assert.Equal(GameCurrency.CurrencyType.Gold, Award.type);
        Assert.Contains(Award.number, new[] { 1652f, 1652f * 1.2f, 1652f * 1.5f, 1652f * 2 }); // drop x drop_rate of level 3
        Assert.Equal(1, Data.ufoCount);
    }

    [Fact]
    public void ChestAndLanternStayAwayBelowLevel3AndAtTheirDailyCapsUntilTheReset()
    {
        using TestGame game = Game(level: 2);
        // At level 2 neither the chest nor the lantern appears.
        game.Run("wait 42");
        Assert.False(Active("btn_baoxiang"));
        Assert.False(Active("obj_denglong"));

        GameGlobal.Get().PRecordManager.GetPlayerData().level = 3;
        // Counts of 20 chests and 30 lanterns, with the reset still ahead, keep both away even at
        // level 3.
        Data.chestCount = 20;
        Data.ufoCount = 30;
        Data.chestRefreshTime = Data.ufoRefreshTime = MyTimeUtil.GetNextDayFixTimeUnixTimeStamp();
        game.Run("wait 111");
        Assert.False(Active("btn_baoxiang"));
        Assert.False(Active("obj_denglong"));

        // Once the reset has passed, both counts go back to 0 and both items show again.
        Data.chestRefreshTime = Data.ufoRefreshTime = MyTimeUtil.GetUnixTimeStamp() - 1; // the daily reset point passed
        game.Run("wait 111");
        Assert.True(Active("btn_baoxiang"));
        Assert.True(Active("obj_denglong"));
        Assert.Equal(0, Data.chestCount);
        Assert.Equal(0, Data.ufoCount);
    }

    // ---- back key, settings ----

    [Fact]
    public void BackKeyHidesPopUpsThenQuitsOnASecondPressWithinTwoSeconds()
    {
        using TestGame game = Game();
        game.Run("tap UIStart/btn_setting");
        Assert.True(game.Shown("UISetting"));

        // The first press hides the pop-up but keeps UIStart, UIBuilding and the toast, and it
        // asks for a second press.
        game.Run("key escape");
        Assert.False(game.Shown("UISetting"));
        Assert.True(game.Shown("UIStart") && game.Shown("UIBuilding") && game.Shown("UIToast"));
        Assert.Equal("再次按下返回键 退出游戏", Toast(game));
        Assert.False(Application.quitRequested);

        game.Run("key escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void BackKeyPressedAgainAfterMoreThanTwoSecondsDoesNotQuit()
    {
        using TestGame game = Game();
        game.Run("key escape");
        // A 3-second offset puts the second press past the two-second window, so it counts as a
        // new first press and only the third press quits.
        MoneyUtil.offsetTime = 3;
        game.Run("key escape");
        Assert.False(Application.quitRequested);
        game.Run("key escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SettingsShowTheVersionOpenTermsAndPrivacyAndClose()
    {
        using TestGame game = Game();
        game.Run("tap UIStart/btn_setting", "wait 0.1");
        // The page shows Application.version as it is.
        Assert.Equal(Application.version, game.Panel<UISetting>(UIName.UISETTING).txt_version.text);

        // the back key closes a shown page and goes no further
        game.Run("send UISetting ShowWeb1", "key escape", "send UISetting ShowWeb2", "key escape");
        // The log shows that the terms page was opened and the privacy page was closed by the back
        // key.
        Assert.Contains("UniWebView show https://docs.example/legal/terms-of-use.html", game.Log.ToString());
        Assert.Contains("UniWebView closed https://docs.example/legal/privacy.html", game.Log.ToString());
        Assert.True(game.Shown("UISetting"));
        Assert.False(Application.quitRequested);

        // CloseSelf hides the settings and leaves the main screen showing.
        game.Run("send UISetting CloseSelf");
        Assert.False(game.Shown("UISetting"));
        Assert.True(game.Shown("UIStart"));
    }
}
