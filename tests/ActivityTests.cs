using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static JsonModels;

/// <summary>J15-J21: check-in, daily tasks, 14-day activity, wheels, promotion and brides.</summary>
public class ActivityTests
{
    const long Day = 24 * 60 * 60;
    static JsonGameData GameData => GameGlobal.Get().PRecordManager.GetGameData();
    static JsonPlayerData PlayerData => GameGlobal.Get().PRecordManager.GetPlayerData();
    static MoneyQuest.QuestData Quest(string name) => MoneyQuest.Get().GetQuest(name);

    // The main screen up and its buttons wired (UIStart's Start runs on the next frame).
    static TestGame Start(bool debug = false)
    {
        TestGame game = TestGame.Started(debug);
        game.Run("wait 1");
        return game;
    }

    // A press the player makes; fails when the button is hidden or refuses.
    static void Tap(TestGame game, params string[] paths)
    {
        foreach (string path in paths)
        {
            int at = game.Log.GetStringBuilder().Length;
            game.Run("tap " + path, "wait 0.1");
            Assert.Contains("tapped " + path, game.Log.GetStringBuilder().ToString(at, game.Log.GetStringBuilder().Length - at));
        }
    }

    static T Find<T>(string path) where T : Component
    {
        int slash = path.IndexOf('/');
        return GameObject.Find(path.Substring(0, slash)).transform.Find(path.Substring(slash + 1)).GetComponent<T>();
    }

    static bool Active(string path) => Find<Transform>(path).gameObject.activeInHierarchy;
    static string Label(string path) => Find<Text>(path).text;
    static UIMoneyAward Award(TestGame game) => game.Panel<UIMoneyAward>(UIName.UIMoneyAward);
    static string Toast(TestGame game) => Label("UIToast/text");

    // ---- J15 check-in ----

    [Fact]
    public void CheckInPaysTheDayOnceADayAndTheNextDayOffersTheNext()
    {
        using TestGame game = Start();
        int gold = PlayerData.gold;
        Tap(game, "UIStart/btn_qiaodao");
        game.Run("wait 3");
        Assert.Equal("+5000", Label("UILoginReward/btn_ad_get/yuanbao/lbl_num"));
        Tap(game, "UILoginReward/btn_get");
        game.Run("wait 3");
        Assert.Equal("5000", Award(game).txt_value.text);
        Tap(game, "UIMoneyAwardShow/btn_gold");
        Assert.Equal(gold + 5000, PlayerData.gold);
        Assert.Equal(2, GameData.loginDay);
        Assert.False(Active("UILoginReward/btn_get"));
        Assert.False(Active("UILoginReward/btn_ad_get"));
        Assert.Equal(1, Quest("每日签到1次").completion);

        MoneyGames.Get().CheckIn(false);
        Assert.Equal(2, GameData.loginDay);
        Assert.False(game.Shown("UIMoneyAwardShow"));

        // day 2 is a red packet: the ad button claims it without an ad
        MoneyUtil.offsetTime += Day;
        Tap(game, "UILoginReward/btn_close", "UIStart/btn_qiaodao", "UILoginReward/btn_ad_get");
        game.Run("wait 3");
        Assert.DoesNotContain("PlayAD", game.Tail(5));
        Tap(game, "UIMoneyAwardShow/btn_money");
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
    }

    [Fact]
    public void CheckInAfterTheSeventhDayStartsAgainAtDayOne()
    {
        using TestGame game = Start();
        GameData.loginDay = 8;
        PlayerData.today_checkin = true;
        GameData.loginTime = MoneyUtil.GetUnixTimeStamp() - Day;
        Assert.True(MoneyGames.Get().CheckLoginStatus());
        Assert.Equal(1, GameData.loginDay);
        Assert.False(PlayerData.today_checkin);
        Assert.False(MoneyGames.Get().CheckLoginStatus() && GameData.loginTime == 0);
    }

    [Fact]
    public void OnlineTimeRedPacketsOpenAtOneTwoFiveAndTenMinutesFourADay()
    {
        using TestGame game = Start();
        Tap(game, "UIStart/btn_qiaodao", "UILoginReward/btn_onlineAward");
        Assert.Equal("再玩一会就可以领取现金红包了", Toast(game));
        Assert.False(game.Shown("UIMoneyAwardShow"));

        game.Run("wait 61");
        Tap(game, "UILoginReward/btn_onlineAward");
        Assert.Equal(18, Find<Slider>("UILoginReward/slider_time").value);
        game.Run("wait 3");
        Tap(game, "UIMoneyAwardShow/btn_money");
        Assert.True(PlayerData.money > 0);
        Tap(game, "UILoginReward/btn_onlineAward");
        Assert.False(game.Shown("UIMoneyAwardShow"));
        Assert.Equal(1, GameData.dailyOnlineTimeHongbaoGet);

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

        MoneyUtil.offsetTime += Day;
        Assert.Equal(0, MoneyGames.Get().GetDailyOnlineTimeHongbaoInfo());
        Assert.Equal(0, GameData.dailyOnlineTimeHongbaoGet);
    }

    // ---- J21 brides ----

    // Gold for the parts, then the level-up button until the level is reached.
    static void LevelUpTo(TestGame game, int level)
    {
        GameGlobal.Get().PGameCurrency.AddCurrency(GameCurrency.CurrencyType.Gold, 10000000);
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
        Assert.False(Active("UIStart/btn_quqi"));
        LevelUpTo(game, 3);
        Tap(game, "UIStart/btn_quqi", "UIMarryWife/btn_marrys");
        string bride = GameData.wifeList;
        Assert.Contains(bride, new[] { "1", "2", "3" });
        Assert.Equal(bride, GameData.wifeShowing);
        Assert.Equal(ReadWife(bride).name, Label("UIMarryWife/lbl_names"));
        Assert.False(Active("UIStart/btn_quqi"));
        Tap(game, "UIMarryWife/btn_close", "UIBuilding/wife");

        UIWifeItem[] cells = GameObject.Find("UIWifes").GetComponentsInChildren<UIWifeItem>();
        Assert.Equal(18, cells.Length);
        Assert.Equal(ReadWife(bride).name, cells[0].lbl_name.text);
        Assert.Equal(Color.white, cells[0].wife.img_tou.color);
        Assert.NotEqual(Color.white, cells[1].wife.img_tou.color);
        Tap(game, "UIWifes/grid/UIWifeItem(Clone)");
        Assert.Equal(ReadWife(bride).name, Label("UIWifeInfo/lbl_name"));
        Tap(game, "UIWifeInfo/btn_change");
        Assert.False(game.Shown("UIWifeInfo"));

        LevelUpTo(game, 8);
        Tap(game, "UIStart/btn_quqi", "UIMarryWife/btn_marrys");
        Assert.Equal(2, GameData.wifeWeddingRecord);
        Assert.Equal(2, GameData.wifeList.Split('|').Length);
    }

    static WifeConfig ReadWife(string id) => JsonReader.Get().ReadConfigs<WifeConfig>(id);
}
