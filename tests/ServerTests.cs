using System;
using Xunit;

/// <summary>The game's server orders (MoneyHttp, MoneyWX) and rewarded ads (MoneyADUtil) as the started game sends them.</summary>
public class ServerTests
{
    // Sends an order with a callback and runs frames until the reply has come back through it.
    static T Reply<T>(TestGame game, Action<Action<T>> send)
    {
        bool done = false;
        T result = default;
        send(r => { result = r; done = true; });
        game.WaitFor(() => done);
        return result;
    }

    static string Toast(TestGame game)
    {
        return game.Panel<UIToast>(UIName.UITOAST).text.text;
    }

    static JsonModels.JsonPlayerData PlayerData => GameGlobal.Get().PRecordManager.GetPlayerData();
    static JsonModels.JsonGameData GameData => GameGlobal.Get().PRecordManager.GetGameData();

    static int Count(TestGame game, string text)
    {
        return game.Log.ToString().Split(text).Length - 1;
    }

    static void Upload(TestGame game)
    {
        int before = Count(game, "存档上传到服务器");
        MoneyHttp.Get().UploadUserData();
        game.WaitFor(() => Count(game, "存档上传到服务器") > before);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LoginLevelUpReportSaveRoundTripWeChatBindAndCashOutWorkEncryptedAndPlain(bool debug)
    {
        using TestGame game = TestGame.Started(debug);
        string token = MoneyGames.Get().loginData.token;
        Assert.False(string.IsNullOrEmpty(token));
        Assert.Null(MoneyGames.Get().loginData.user_info);

        // The fifth part bought levels up and the server's confirmation is counted.
        PlayerData.gold = 1000000;
        PlayerData.level_part = 4;
        Assert.Equal(2, MoneyGames.Get().LevelUp());
        game.WaitFor(() => GameData.sendActionLevelUp == 2);

        // Upload, change the local save, then download it back.
        PlayerData.money = 12.34f;
        Upload(game);
        PlayerData.gold = 5;
        MoneyGames.Get().userDataLoading = true;
        MoneyHttp.Get().LoadUserData();
        game.WaitFor(() => !MoneyGames.Get().userDataLoading);
        Assert.Equal(2, PlayerData.level);
        Assert.Equal(12.34f, PlayerData.money);
        Assert.NotEqual(5, PlayerData.gold);

        // WeChat sign-in through the Android side, then the binding on the server.
        MoneyWX.Get().ShowWXLogin();
        game.WaitFor(() => MoneyGames.Get().loginData.user_info != null);
        Assert.Equal(token, MoneyGames.Get().loginData.token);
        Assert.StartsWith("微信用户", MoneyGames.Get().loginData.user_info.name);
        Assert.NotEqual("", PlayerData.wxCode);

        // A cash-out within the uploaded balance, the mask up while it is on its way.
        bool cashed = Reply<bool>(game, cb =>
        {
            MoneyHttp.Get().SendTiXian(0.3f, "basic_cash_task_1", token, cb);
            Assert.True(game.Shown(UIName.UIMask));
        });
        Assert.True(cashed);
        Assert.False(game.Shown(UIName.UIMask));
    }

    [Fact]
    public void ARewardedAdPaysItsCallbackHidesTheMaskCountsForAdQuestsAndIsReported()
    {
        using TestGame game = TestGame.Started();
        game.Run("wait 3"); // the day's quests are set up
        MoneyQuest.QuestData total = MoneyQuest.Get().GetQuest("Total_AD_count");
        int before = total.completion;

        bool paid = Reply<bool>(game, cb =>
        {
            MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.通用奖励翻倍, cb);
            Assert.True(game.Shown(UIName.UIMask));
        });

        Assert.True(paid);
        Assert.False(game.Shown(UIName.UIMask));
        Assert.False(MoneyADUtil.Get().IsAdShowing());
        Assert.Equal(before + 1, total.completion);
        Assert.Equal(MoneyQuest.QuestStatus.已完成, MoneyQuest.Get().GetQuest("Tixian_Base_1").status);
        game.WaitFor(() => game.Log.ToString().Contains("POST /action/watch_video -> 0 OK"));

        // Asked again within 60 s with the cooldown checked: a toast, no ad, no callback.
        game.Run("wait 3");
        bool called = false;
        MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.UFO广告, ok => called = true, true);
        game.Run("wait 1");
        Assert.False(called);
        Assert.False(game.Shown(UIName.UIMask));
        Assert.Equal("广告还在休息中，稍后才能播放~", Toast(game));
        Assert.Equal(before + 1, total.completion);
    }

    [Fact]
    public void ABadOrMissingTokenLeavesTheLevelUpUncountedTheSaveUnsentWeChatUnboundAndTheLocalSaveKept()
    {
        using TestGame game = TestGame.Started();
        game.Run("wait 3");
        MoneyGames.Get().loginData.token = "stale";

        PlayerData.gold = 1000000;
        PlayerData.level_part = 4;
        MoneyGames.Get().LevelUp();
        game.WaitFor(() => Toast(game) == "网络通讯异常，请恢复正常网络后重试");
        Assert.Equal(2, PlayerData.level);
        Assert.Equal(1, GameData.sendActionLevelUp);

        game.Run("wait 3");
        MoneyHttp.Get().UploadUserData();
        game.WaitFor(() => game.Log.ToString().Contains("存档无法上传到服务器"));
        Assert.Equal("网络异常 存档无法正常上传", Toast(game));

        game.Run("wait 3");
        MoneyWX.Get().ShowWXLogin();
        game.WaitFor(() => game.Log.ToString().Contains("微信授权绑定失败"));
        Assert.Null(MoneyGames.Get().loginData.user_info);
        Assert.Equal("alvivo 微信授权绑定失败", Toast(game));

        // A download refused keeps the local save.
        PlayerData.gold = 5;
        MoneyGames.Get().userDataLoading = true;
        MoneyHttp.Get().LoadUserData();
        game.WaitFor(() => !MoneyGames.Get().userDataLoading);
        Assert.Equal(5, PlayerData.gold);

        // No token at all is refused the same way.
        MoneyGames.Get().loginData.token = null;
        Assert.False(Reply<bool>(game, MoneyHttp.Get().SendActionLevelUp));
    }

    [Fact]
    public void ACashOutBeyondTheUploadedBalanceOrOfATaskCashedIsRefusedAndKeepsTheTierAndMoney()
    {
        using TestGame game = TestGame.Started();
        game.Run("wait 3");
        string token = MoneyGames.Get().loginData.token;
        Assert.True(Reply<bool>(game, cb => MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.NoAD, cb))); // tier 1's video

        // The money is there but not yet uploaded: the server's balance is still 0.
        PlayerData.money = 1;
        UIManager.Get().show(UIName.UITixian);
        game.Run("send UITixian OnBtnItemClick 1", "send UITixian OnBtnTixianClick");
        Assert.True(game.Shown(UIName.UIMask));
        game.WaitFor(() => !game.Shown(UIName.UIMask));
        Assert.Equal("服务器繁忙，请稍后再试", Toast(game));
        Assert.Equal(1f, PlayerData.money);
        Assert.Equal(1, GameData.tixianBaseQuestId);

        // Uploaded, the tier's task is cashed once; sent again it is refused.
        Upload(game);
        Assert.True(Reply<bool>(game, cb => MoneyHttp.Get().SendTiXian(0.3f, "basic_cash_task_1", token, cb)));
        Assert.False(Reply<bool>(game, cb => MoneyHttp.Get().SendTiXian(0.3f, "basic_cash_task_1", token, cb)));
        Assert.False(game.Shown(UIName.UIMask));
    }
}
