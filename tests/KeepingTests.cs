/*
 * Plays whole sessions against a local game server to check what the game keeps and passes on. It
 * covers data that survives a restart, the user-data upload on a 30-second game clock and its
 * download for the same device into an empty data folder. It also covers ads and Android callbacks
 * that change and report state, and the debug panel, which edits values or refuses bad ones. Start
 * brings a TestGame on a given server to the main screen after its first upload; the other tests
 * start through CashOutTests.Main. Game time is moved with MoneyUtil.offsetTime, and saves are
 * read back as JSON from the game's data folder.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using Xunit;

/// <summary>Saves, ads and callbacks through the Android side and the debug build.</summary>
public class KeepingTests
{
    static JsonModels.JsonPlayerData Player => GameGlobal.Get().PRecordManager.GetPlayerData();
    static JsonModels.JsonGameData Game => GameGlobal.Get().PRecordManager.GetGameData();
    static int Count(TestGame game, string text) => CashOutTests.Count(game, text);
    /// <summary>
    /// Parses the file as the game last wrote it to disk, so the check covers the save and not only
    /// the in-memory record.
    /// </summary>
    static JObject Saved(TestGame game, string file) => JObject.Parse(File.ReadAllText(Path.Combine(game.Data, file)));

    // A start on a server that outlives the game, up to the main screen (the force tip accepted on a first run).
    static TestGame Start(GameServer.GameServerHost server, string data = null)
    {
        TestGame game = new TestGame(data: data, server: server);
        game.Run("wait 2");
        // The force tip appears only while UIStart is not yet up, so a restart with kept data goes
        // straight past this branch.
        if (game.Shown("UIForceTip") && !game.Shown("UIStart"))
        {
            game.Run("send UIForceTip OnBtnNext");
        }
        // Waiting for the first upload as well lets upload counts in the tests start from a known
        // one.
        game.WaitFor(() => game.Shown("UIStart") && CashOutTests.Uploaded(game));
        return game;
    }

    [Fact]
    public void SavesSurviveARestartAndQuitStoresTheEarningTime()
    {
        using GameServer.GameServerHost server = GameServer.GameServerHost.Start(0, false);
        string data;
        float money;
        using (TestGame game = Start(server))
        {
            // Claiming the online red packet makes the money balance above zero, which the restart
            // must keep.
            game.Run("tap UIStart/btn_onlinehongbao", "tap UIHongBaoOpen/btn_ling", "wait 2.1", "tap UIMoneyAwardShow/btn_money");
            game.Run("tap UIStart/btn_levelup", "tap UIStart/btn_levelup");
            GameGlobal.Get().PRecordManager.ChangeVibrate();
            money = Player.money;
            Assert.True(money > 0);
            // Quit must write the save; the saved lastEarning_time is then checked against the
            // real clock, with up to 2 seconds of slack.
            game.Player.Quit();
            Assert.InRange((long)Saved(game, "player_data.json")["lastEarning_time"], DateTimeOffset.Now.ToUnixTimeSeconds() - 2, DateTimeOffset.Now.ToUnixTimeSeconds());
            data = game.Data;
        }
        // Only the data folder carries over, so everything asserted below comes from the saved
        // files.
        using (TestGame game = Start(server, data))
        {
            Assert.False(game.Shown("UIForceTip"));
            Assert.Equal(2, Player.level_part);
            Assert.Equal(money, Player.money);
            Assert.False(GameGlobal.Get().PRecordManager.GetSettingData().vibrate);
            // Two parts bought of a level's five show as 40% toward the next purchase (2 / 5).
            Assert.Contains("距离下次购买:40%", game.Player.Screen());
        }
    }

    [Fact]
    public void UserDataGoesUpEvery30SecondsAndComesDownOnAFreshInstall()
    {
        using GameServer.GameServerHost server = GameServer.GameServerHost.Start(0, false);
        string fresh = Directory.CreateTempSubdirectory("game-test").FullName;
        using (TestGame game = Start(server))
        {
            // Ten seconds of play after three purchases must not trigger a second upload yet.
            game.Run("tap UIStart/btn_levelup", "tap UIStart/btn_levelup", "tap UIStart/btn_levelup", "wait 10");
            Assert.Equal(1, Count(game, CashOutTests.UploadSent));
            // Moving the game clock 31 seconds passes the 30-second upload interval; the short
            // wait lets the per-second check notice it.
            MoneyUtil.offsetTime += 31;
            game.Run("wait 1.1");
            game.WaitFor(() => Count(game, CashOutTests.UploadSent) == 2 && CashOutTests.Uploaded(game));
            // Only device_id.txt goes into the empty folder, so the second run can find its data
            // only on the server.
            File.Copy(Path.Combine(game.Data, "device_id.txt"), Path.Combine(fresh, "device_id.txt"));
        }
        // the same device, its app data gone
        using (TestGame game = Start(server, fresh))
        {
            Assert.Contains("开始导入服务器存档", game.Log.ToString());
            // The three parts bought in the first run come back from the server save.
            Assert.Equal(3, Player.level_part);
        }
    }

    [Fact]
    public void RewardedAdFromAPanelRunsOnTheAndroidSideCountsAndIsReported()
    {
        using TestGame game = CashOutTests.Main();
        // The count is read before and after so the test checks only the one ad this panel plays.
        int ads = MoneyGames.Get().CheckGlobalQuest();
        game.Run("tap UIStart/btn_hongbaoyu");
        game.WaitFor(() => game.Shown("UIMoneyRain"));
        Assert.Contains("unityOrder PlayAD [红包雨] [YOUR_AD_ID_9]", game.Log.ToString());
        Assert.False(game.Shown("UIMask"));
        // The finished ad adds one to that count and one to the completion of the watch-video
        // quest.
        Assert.Equal(ads + 1, MoneyGames.Get().CheckGlobalQuest());
        Assert.Equal(1, MoneyQuest.Get().GetQuest("观看视频3次").completion);
        game.WaitFor(() => game.Log.ToString().Contains("POST /action/watch_video -> 0 OK"));
    }

    [Fact]
    public void InterstitialFollowsPartPurchasesAboveLevel5AtMostEvery15sAndNativeFollowsTheAwardWindow()
    {
        using TestGame game = CashOutTests.Main();
        // The trailing space makes an order name match only as a whole word in the log.
        int Orders(string order) => Count(game, "unityOrder " + order + " ");
        game.Run("tap UIStart/btn_onlinehongbao", "tap UIHongBaoOpen/btn_ling");
        Assert.Equal(1, Orders("ShowNativeAd"));
        game.Run("wait 2.1", "tap UIMoneyAwardShow/btn_money");
        Assert.Equal(1, Orders("HideNativeAd"));

        // Plenty of gold keeps each purchase off the short-of-gold path, which would play a
        // different ad.
        GameGlobal.Get().PGameCurrency.AddCurrency(GameCurrency.CurrencyType.Gold, 10000000);
        game.Run("tap UIStart/btn_levelup");
        // At level 1 a purchase shows no interstitial.
        Assert.Equal(0, Orders("ShowInterstitialAd"));
        Player.level = 6;
        game.Run("tap UIStart/btn_levelup", "tap UIStart/btn_levelup");
        // Two purchases above level 5 within moments show only one interstitial; the second falls
        // inside the 15-second gap.
        Assert.Equal(1, Orders("ShowInterstitialAd"));
        // 16 seconds of game time passes that gap, so the next purchase shows a second one.
        MoneyUtil.offsetTime += 16;
        game.Run("tap UIStart/btn_levelup");
        Assert.Equal(2, Orders("ShowInterstitialAd"));
    }

    [Fact]
    public void AndroidCallbacksSetTheBalanceOpenCheckInAndKeepWechatInfo()
    {
        using TestGame game = CashOutTests.Main();
        game.Run("send Android2Unity ShowJinbi 3.5");
        // The Android side sets the balance outright; it is stored, saved and shown with two
        // decimals.
        Assert.Equal(3.5f, Player.money);
        Assert.Equal(3.5, (double)Saved(game, "player_data.json")["money"]);
        Assert.Equal("3.50", game.Panel<UIStart>(UIName.UIStart).lbl_hongbao.text);

        game.Run("send Android2Unity OpenCheckIn");
        Assert.True(game.Shown("UILoginReward"));

        // The WeChat info arrives as one JSON argument, and its name, picture address and check-in
        // flag are each saved.
        game.Run("send Android2Unity GetWechatInfo {\"userName\":\"Li\",\"userImgUrl\":\"http://img/li.png\",\"isTodayCheckIn\":true}");
        JObject saved = Saved(game, "player_data.json");
        Assert.Equal("Li", (string)saved["name"]);
        Assert.Equal("http://img/li.png", (string)saved["userImgUrl"]);
        Assert.True((bool)saved["today_checkin"]);

        CashOutTests.NextToast(game);
        game.Run("send Android2Unity AdLoadError");
        Assert.Equal("服务器忙，请稍后再试", CashOutTests.Toast(game).text);
    }

    [Fact]
    public void DebugPanelResetsAndEditsGoldGgbQuestsClockAndLevel()
    {
        using TestGame game = CashOutTests.Main(debug: true);
        game.Run("tap UIStart/btn_debug");
        UIDebug debug = game.Panel<UIDebug>(UIName.UIDEBUG);
        int gold = Player.gold;
        // One tap each: gold rises by 100000, and the GGB balance ends at exactly 100, enough for
        // 100 and not for 101.
        game.Run("tap UIDebug/btn_addjinbi", "tap UIDebug/btn_addgbb");
        Assert.Equal(gold + 100000, Player.gold);
        Assert.Equal("加金币 100000", debug.btn_addjinbi.GetComponent<Text>().text);
        Assert.True(GameGlobal.Get().PGameCurrency.IsCurrencyEnough(GameCurrency.CurrencyType.GGB, 100));
        Assert.False(GameGlobal.Get().PGameCurrency.IsCurrencyEnough(GameCurrency.CurrencyType.GGB, 101));

        int ads = MoneyGames.Get().CheckGlobalQuest();
        debug.input_questName.text = "4";
        debug.input_questValue.text = "2";
        debug.input_time.text = "1440";
        debug.input_lv.text = "12";
        // Quest "4" is raised by 2, the time field in minutes moves the clock 1440 × 60 = 86400
        // seconds, and the level becomes 12; the wait lets the per-second update count a second
        // play day.
        game.Run("tap UIDebug/btn_changeQuest", "tap UIDebug/btn_time", "tap UIDebug/btn_lv", "wait 1.1");
        Assert.Equal(ads + 2, MoneyGames.Get().CheckGlobalQuest());
        Assert.Equal(86400, MoneyUtil.offsetTime);
        Assert.Equal(2, Game.playDays);
        Assert.Equal(12, Player.level);

        // The reset button puts the player back at level 1 and saves forceTip as false; closing
        // hides the panel.
        game.Run("tap UIDebug/btn_qingdang", "tap UIDebug/btn_close");
        Assert.False(game.Shown("UIDebug"));
        Assert.Equal(1, Player.level);
        Assert.Equal("Lv.1", game.Panel<UIStart>(UIName.UIStart).lbl_lv.text);
        Assert.False((bool)Saved(game, "game_data.json")["forceTip"]);

        game.Run("send UITestMenu TestFreeGold");
        // The free-gold test entry leaves its button label at "0" with one step counted.
        Assert.Equal("0", GameObjectText("UITestMenu/btn_freeGold/Text"));
        Assert.Equal(1, Game.freeGoldStepNow);
        game.Run("send UITestMenu CleanData");
        // A new JsonGameData supplies the default that CleanData must restore both in memory and
        // on disk.
        int fresh = new JsonModels.JsonGameData().freeGoldStepNow;
        Assert.Equal(fresh, Game.freeGoldStepNow);
        Assert.Equal(fresh, (int)Saved(game, "game_data.json")["freeGoldStepNow"]);
    }

    /// <summary>
    /// GameObject.Find needs the whole path and reaches only active objects.
    /// </summary>
    static string GameObjectText(string path) => UnityEngine.GameObject.Find(path).GetComponent<Text>().text;

    [Fact]
    public void DebugPanelRefusesBadNumbersAndChangesNothing()
    {
        using TestGame game = CashOutTests.Main(debug: true);
        game.Run("tap UIStart/btn_debug");
        UIDebug debug = game.Panel<UIDebug>(UIName.UIDEBUG);
        int ads = MoneyGames.Get().CheckGlobalQuest();
        debug.input_time.text = "soon";
        debug.input_lv.text = "";
        debug.input_questName.text = "4";
        debug.input_questValue.text = "x";
        CashOutTests.NextToast(game);
        // A time that is not a number and an empty level are each logged as errors, and a
        // non-numeric quest value with a numeric name raises no toast.
        game.Run("tap UIDebug/btn_time", "tap UIDebug/btn_lv", "tap UIDebug/btn_changeQuest");
        Assert.Contains("[Error] 时间数值不正确！", game.Log.ToString());
        Assert.Contains("[Error] 等级数值不正确！", game.Log.ToString());
        Assert.Equal("", CashOutTests.Toast(game).text);

        // A quest name that is not a number is refused with a toast.
        debug.input_questName.text = "ad";
        debug.input_questValue.text = "1";
        game.Run("tap UIDebug/btn_changeQuest");
        Assert.Equal("参数不正确", CashOutTests.Toast(game).text);
        // After every refused input the clock offset, the level and the ad count are all
        // unchanged.
        Assert.Equal(0, MoneyUtil.offsetTime);
        Assert.Equal(1, Player.level);
        Assert.Equal(ads, MoneyGames.Get().CheckGlobalQuest());
    }

    [Fact]
    public void ReleaseBuildHasNoDebugButton()
    {
        using TestGame game = CashOutTests.Main();
        // Without debug: true the tap opens nothing, so a release build has no way into the debug
        // panel.
        game.Run("tap UIStart/btn_debug");
        Assert.False(game.Shown("UIDebug"));
    }
}
