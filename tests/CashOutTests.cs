/*
 * Drives the cash-out features end to end through TestGame. Taps and send commands reach panels
 * and Android callbacks, and results are read from panels, the player and game records, and the
 * text log of requests, replies and toasts. Main starts a game and waits until its first user-data
 * upload is confirmed; Bound also binds WeChat by tapping cash-out once. Earn puts red-packet
 * money in hand and forces an upload so the server holds the same balance. Tests set record fields
 * directly and move the clock a day ahead through MoneyUtil.offsetTime.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Cash-out: WeChat binding, the cash-out panels and the shortcut, as the player uses them.</summary>
public class CashOutTests
{
    /// <summary>
    /// Live record objects: tests assign their fields directly, and panels opened afterwards show
    /// the changed values.
    /// </summary>
    static JsonModels.JsonPlayerData Player => GameGlobal.Get().PRecordManager.GetPlayerData();
    static JsonModels.JsonGameData Game => GameGlobal.Get().PRecordManager.GetGameData();

    // The main screen with its buttons wired and its first user data upload done.
    internal static TestGame Main(bool debug = false)
    {
        TestGame game = TestGame.Started(debug);
        // Waiting here means a test starts after the start-up upload has its reply, so later
        // upload counts and server balances are not disturbed by it.
        game.WaitFor(() => Uploaded(game));
        return game;
    }

    static TestGame Bound()
    {
        TestGame game = Main();
        game.Run("tap UIStart/btn_tixian");
        // The first cash-out tap while unbound runs the WeChat sign-in and bind; user_info is set
        // once the bind has come back.
        game.WaitFor(() => MoneyGames.Get().loginData.user_info != null);
        return game;
    }

    /// <summary>
    /// Counts literal occurrences in the whole log; Regex.Escape keeps characters such as the brace
    /// in UploadSent from being read as pattern syntax.
    /// </summary>
    internal static int Count(TestGame game, string text) => Regex.Matches(game.Log.ToString(), Regex.Escape(text)).Count;

    internal const string UploadSent = "SendPost /user_status {";

    // The server took the last user data sent (a reply still in flight from a game before lands earlier).
    internal static bool Uploaded(TestGame game)
    {
        string log = game.Log.ToString();
        // Only the newest send counts: the confirmation must appear after it, so a reply to an
        // earlier upload logged before this send gives false; with no send at all LastIndexOf
        // gives -1 and the result is false.
        int sent = log.LastIndexOf(UploadSent);
        return sent >= 0 && log.IndexOf("存档上传到服务器", sent) > 0;
    }

    // Red-packet money in hand, and on the server once the 30 s upload is due.
    static void Earn(TestGame game, float money)
    {
        GameGlobal.Get().PGameCurrency.AddCurrency(GameCurrency.CurrencyType.HongBao, money);
        // The count taken before forcing the upload lets the wait below require a new send rather
        // than an older one.
        int sent = Count(game, UploadSent);
        MoneyGames.Get().uploadUserDataTime = 0;
        // Both parts matter: a new send after the money was added, and the server's confirmation
        // for that latest send.
        game.WaitFor(() => Count(game, UploadSent) > sent && Uploaded(game));
    }

    /// <summary>
    /// Adds count to the ad-watch quest progress; repeated calls accumulate.
    /// </summary>
    static void WatchAds(int count) => MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.广告次数, count);

    internal static Text Toast(TestGame game) => game.Panel<UIToast>("UIToast").text;

    // Lets the toast on screen run out (a new one is dropped while one rises) and clears its text.
    internal static void NextToast(TestGame game)
    {
        // Blanking the text is what lets callers' WaitFor on a non-empty toast notice the next
        // one.
        game.Run("wait 2.1");
        Toast(game).text = "";
    }

    /// <summary>
    /// Each list item holds its label and button as children named Text and Button, such as
    /// item1/Text.
    /// </summary>
    static string Text(Transform list, string item) => list.Find(item + "/Text").GetComponent<Text>().text;
    static Button Button(Transform list, string item) => list.Find(item + "/Button").GetComponent<Button>();

    static UITixianNextDayItem Item(GameObject list, int i) => list.transform.Find("item" + i).GetComponent<UITixianNextDayItem>();

    [Fact]
    public void TixianUnboundSignsInWithWechatBindsOnTheServerAndShowsTheHeadImage()
    {
        using TestGame game = Main();
        UIStart start = game.Panel<UIStart>(UIName.UIStart);
        game.Run("tap UIStart/btn_tixian");
        Assert.False(game.Shown("UITixian"));
        // The first tap does not open the panel; it starts the sign-in, and the head image sprite
        // appearing marks the bind as finished.
        game.WaitFor(() => start.userImg.sprite != null);

        Assert.Contains("POST /user/bind -> 0 OK", game.Log.ToString());
        Assert.StartsWith("微信用户", MoneyGames.Get().loginData.user_info.name);
        Assert.NotEqual("", Player.wxCode);
        // The head image leaves exactly one file in ImageCache under the game's data folder; once
        // bound, the same tap opens the cash-out panel.
        Assert.Single(Directory.GetFiles(Path.Combine(game.Data, "ImageCache")));
        game.Run("tap UIStart/btn_tixian");
        Assert.True(game.Shown("UITixian"));
    }

    [Fact]
    public void WechatSignInRefusalsToastAndBindNothing()
    {
        using TestGame game = Main();
        NextToast(game);
        // The mask is shown first, so the refusal can be seen to close it.
        UIManager.Get().show(UIName.UIMask);
        // A message of the form 0^text is a refusal, and its text becomes the toast as it is.
        game.Run("send Android2Unity GetWxToken 0^用户取消");
        Assert.Equal("用户取消", Toast(game).text);
        Assert.False(game.Shown("UIMask"));
        NextToast(game);
        // A reply without a code gives the generic bind-failure toast and stores no code.
        game.Run("send Android2Unity GetWxToken nocode");
        Assert.Equal("微信绑定失败", Toast(game).text);
        Assert.Equal("", Player.wxCode);

        // a code the server does not take
        NextToast(game);
        // Here a code is sent but the server refuses it; the toast comes from that reply, so the
        // test waits for it, and no code, user info or head image is kept.
        game.Run("send Android2Unity GetWxToken 1^0");
        game.WaitFor(() => Toast(game).text != "");
        Assert.Equal("alvivo 微信授权绑定失败", Toast(game).text);
        Assert.Equal("", Player.wxCode);
        Assert.Null(MoneyGames.Get().loginData.user_info);
        Assert.Null(game.Panel<UIStart>(UIName.UIStart).userImg.sprite);
    }

    [Fact]
    public void CashingOutTheFirstBaseTierLowersTheBalanceAndClosesTheTier()
    {
        using TestGame game = Bound();
        WatchAds(1);
        Earn(game, 0.5f);
        // One ad and 0.5 in hand meet tier 1, so selecting it shows no condition info.
        game.Run("tap UIStart/btn_tixian", "send UITixian OnBtnItemClick 1");
        UITixian panel = game.Panel<UITixian>(UIName.UITixian);
        Assert.False(panel.obj_info.activeSelf);
        // the tier is unselected before the reply comes: the reply still closes the tier sent
        game.Run("send UITixian OnBtnTixianClick", "send UITixian OnBtnItemClick 1");
        // tixianBaseQuestId moving from 1 to 2 marks tier 1 as cashed.
        game.WaitFor(() => Game.tixianBaseQuestId == 2);

        Assert.Contains("\"task_name\":\"basic_cash_task_1\"", game.Log.ToString());
        // Tier 1 pays 0.3: 0.5 − 0.3 leaves 0.2, shown with two decimals.
        Assert.Equal(0.2, Player.money, 3);
        Assert.Equal("0.20元", panel.txt_money.text);
        // The cashed tier's item is hidden and the next one shown; its quest is marked rewarded
        // and the mask is gone.
        Assert.False(panel.list.transform.Find("item1").gameObject.activeSelf);
        Assert.True(panel.list.transform.Find("item2").gameObject.activeSelf);
        Assert.Equal(MoneyQuest.QuestStatus.已领奖, MoneyQuest.Get().GetQuest("Tixian_Base_1").status);
        Assert.False(game.Shown("UIMask"));
    }

    [Fact]
    public void BaseTierInfoNamesItsFirstUnmetConditionAndBlocksTheRequest()
    {
        using TestGame game = Bound();
        game.Run("tap UIStart/btn_tixian");
        UITixian panel = game.Panel<UITixian>(UIName.UITixian);
        // Selects a tier and returns the condition text if the info box is shown, or null when the
        // tier has nothing unmet or has just been deselected.
        string Pick(string tier)
        {
            game.Run("send UITixian OnBtnItemClick " + tier);
            return panel.obj_info.activeSelf ? panel.txt_login2.text : null;
        }

        // With no ads, tier 1 names its video count and the number watched so far; tapping
        // cash-out then does nothing.
        Assert.Contains("累计观看1次视频，即可提现\n(已观看视频<color=red>0</color>次)", Pick("1"));
        game.Run("send UITixian OnBtnTixianClick");
        // Tier 2 first names its login days. With days set to 3, tier 3 moves on to its level, and
        // at level 20 tier 2 names its 10 videos.
        Assert.Contains("累计登录2天，即可提现", Pick("2"));
        Game.playDays = 3;
        Assert.Contains("等级到达20级，即可提现\n(当前等级<color=red>1</color>级)", Pick("3"));
        Player.level = 20;
        Assert.Contains("累计观看10次视频", Pick("2"));
        WatchAds(10);
        // After 10 ads tier 1 has nothing unmet, but tier 2 still needs tier 1 cashed first.
        // Selecting tier 2 a second time deselects it, so the final cash-out tap has no tier and
        // sends no /wallet/cash request.
        Assert.Null(Pick("1"));
        Assert.Equal("最高1元，提现上一档后，可提现", Pick("2"));
        Assert.Null(Pick("2"));
        game.Run("send UITixian OnBtnTixianClick");
        Assert.DoesNotContain("/wallet/cash", game.Log.ToString());
    }

    [Fact]
    public void CashOutRefusedByTheServerOrShortLocallyKeepsTheBalanceAndTier()
    {
        using TestGame game = Bound();
        WatchAds(1);
        // in hand but not yet uploaded: the server holds no balance for it
        GameGlobal.Get().PGameCurrency.AddCurrency(GameCurrency.CurrencyType.HongBao, 0.5f);
        game.Run("tap UIStart/btn_tixian", "send UITixian OnBtnItemClick 1");
        NextToast(game);
        game.Run("send UITixian OnBtnTixianClick");
        game.WaitFor(() => Toast(game).text != "");
        // The request goes out and the server's refusal comes back as the busy toast, with balance
        // and mask as before.
        Assert.Equal("服务器繁忙，请稍后再试", Toast(game).text);
        Assert.Equal(0.5, Player.money, 3);
        Assert.False(game.Shown("UIMask"));

        // no connection to the server at all
        FieldInfo url = typeof(MoneyHttp).GetField("ServerURL", BindingFlags.Static | BindingFlags.NonPublic);
        object server = url.GetValue(null);
        // A host started and disposed at once leaves an address where nothing answers; the failed
        // connection gives the same toast as a refusal.
        GameServer.GameServerHost gone = GameServer.GameServerHost.Start(0, false);
        gone.Dispose();
        url.SetValue(null, gone.Url);
        NextToast(game);
        game.Run("send UITixian OnBtnTixianClick");
        game.WaitFor(() => Toast(game).text != "");
        Assert.Equal("服务器繁忙，请稍后再试", Toast(game).text);
        Assert.False(game.Shown("UIMask"));
        url.SetValue(null, server);

        // the server has the upload, the Android side then reports less in hand
        Earn(game, 0);
        // The balance in hand becomes 0.1, below tier 1's 0.3, so the refusal is local and the
        // tier stays at 1.
        game.Run("send Android2Unity ShowJinbi 0.1");
        NextToast(game);
        game.Run("send UITixian OnBtnTixianClick");
        game.WaitFor(() => Toast(game).text != "");
        Assert.Equal("红包余额不足！", Toast(game).text);
        Assert.Equal(0.1, Player.money, 3);
        Assert.Equal(1, Game.tixianBaseQuestId);
    }

    [Fact]
    public void NextDayPanelListsAdTiersOnDayOneAndCashesTheFirstTierOnDayTwo()
    {
        using TestGame game = Main();
        game.Run("tap UIStart/btn_tixianNextDay");
        UITixianNextDay panel = game.Panel<UITixianNextDay>(UIName.UITixianNextDay);
        // Day one lists the next-day tier amounts, each line telling how many more videos are
        // needed before tomorrow's login.
        Assert.Equal(new[] { "0.3", "0.5", "1" }, Enumerable.Range(1, 3).Select(i => Item(panel.list_day1, i).text_money.text));
        Assert.Equal("再看<color=red>3次</color>视频 明日登陆即可提现", Item(panel.list_day1, 1).text_content.text);
        // OnClickDay1 runs an ad, and the wait ends once CheckGlobalQuest reports 1; tier 1 then
        // needs 2 more instead of 3.
        game.Run("send UITixianNextDay/list_day1/item1 OnClickDay1");
        game.WaitFor(() => MoneyGames.Get().CheckGlobalQuest() == 1);
        Assert.Equal("再看<color=red>2次</color>视频 明日登陆即可提现", Item(panel.list_day1, 1).text_content.text);
        game.Run("send UITixianNextDay OnBtnClose");
        WatchAds(3);
        // Reopening the panel refreshes its texts after WatchAds(3), four ads in all.
        game.Run("tap UIStart/btn_tixianNextDay", "send UITixianNextDay OnBtnClose");
        Assert.Equal("再看<color=red>6次</color>视频 明日登陆即可提现", Item(panel.list_day1, 3).text_content.text);

        // Moving the clock 86400 s ahead makes it the next day: the day-two list and text replace
        // the day-one ones.
        MoneyUtil.offsetTime += 86400;
        game.Run("tap UIStart/btn_tixianNextDay");
        Assert.True(panel.list_2.activeSelf && panel.txt_day2.activeSelf);
        Assert.False(panel.list_1.activeSelf || panel.txt_day1.activeSelf);
        UITixianNextDayItem first = Item(panel.list_day2, 1);
        // The four day-one ads do not count here: the first day-two tier again needs 3 videos, and
        // its button stays disabled.
        Assert.Equal("再看<color=red>3</color>次视频\n可立即提现", first.text_content.text);
        Assert.False(first.btn_day2.interactable);
        WatchAds(3);
        Earn(game, 1);
        // A wait past a second lets the open panel's text and button catch up with the new ads and
        // balance.
        game.Run("wait 1.1");
        Assert.Equal("立即提现到微信", first.text_content.text);
        Assert.True(first.btn_day2.interactable);
        game.Run("send UITixianNextDay/list_day2/item1 OnClickDay2");
        game.WaitFor(() => Game.tixianNextDayQuestId == 2);

        // Tier 1 pays 0.3 of the 1 earned, leaving 0.7; tier 2 then shows a countdown, and tier 3
        // waits for tier 2.
        Assert.Equal(0.7, Player.money, 3);
        Assert.Equal("此档位已提现", first.text_content.text);
        Assert.EndsWith("\n倒计时结束后可提现", Item(panel.list_day2, 2).text_content.text);
        Assert.Equal("提现上一档后\n可立即提现", Item(panel.list_day2, 3).text_content.text);
    }

    [Fact]
    public void NextDayTierNeedsMoreThanItsAmountThenItsWaitAndLevel()
    {
        using TestGame game = Main();
        MoneyUtil.offsetTime += 86400;
        game.Run("tap UIStart/btn_tixianNextDay");
        UITixianNextDay panel = game.Panel<UITixianNextDay>(UIName.UITixianNextDay);
        WatchAds(3);
        Earn(game, 0.3f);
        // 0.3 in hand equals tier 1's amount, which is not enough: no /wallet/cash request is
        // made.
        game.Run("wait 1.1", "send UITixianNextDay/list_day2/item1 OnClickDay2", "wait 1");
        Assert.DoesNotContain("/wallet/cash", game.Log.ToString());

        // the second tier: 24 h after the first, then level 5
        Game.tixianNextDayQuestId = 2;
        // Tier 1 cashed an hour ago leaves just about 23 hours of the 24 h wait, so the countdown
        // may show 22 or 23 hours.
        Game.tixianNextDayTime = MoneyUtil.GetUnixTimeStamp() - 3600;
        game.Run("send UITixianNextDay OnBtnClose", "tap UIStart/btn_tixianNextDay");
        UITixianNextDayItem second = Item(panel.list_day2, 2);
        Assert.Matches("^2[23]:[0-9]+:[0-9]+\n倒计时结束后可提现$", second.text_content.text);
        // Moving the cash time back a further day ends the countdown, and the next condition,
        // level 5 from level 1, shows as 4 more levels.
        Game.tixianNextDayTime -= 86400;
        game.Run("wait 1.1");
        Assert.Equal("再升<color=red>4</color>级\n可立即提现", second.text_content.text);
        Assert.False(second.btn_day2.interactable);
    }

    [Fact]
    public void Tixian2030CashesTheCurrentTierAndStartsTheNextCountdown()
    {
        using TestGame game = Bound();
        Earn(game, 1);
        game.Run("tap UIStart/btn_tixian", "send UITixian OnBtn30Click");
        UITixian2030 panel = game.Panel<UITixian2030>(UIName.UITixian2030);
        Transform list = panel.list.transform;
        // Tier 1 needs 10 videos and tier 2 needs the previous tier, so tapping tier 2 sends no
        // request.
        Assert.Equal("再看10次视频即可提现", Text(list, "item1"));
        Assert.False(Button(list, "item1").interactable);
        Assert.Equal("请先完成上一档提现", Text(list, "item2"));
        game.Run("send UITixian2030 OnBtnTixian 2", "wait 1");
        Assert.DoesNotContain("/wallet/cash", game.Log.ToString());

        WatchAds(10);
        game.Run("send UITixian2030 OnBtnClose", "send UITixian OnBtn30Click");
        Assert.Equal("可立即提现到微信", Text(list, "item1"));
        Assert.True(Button(list, "item1").interactable);
        game.Run("send UITixian2030 OnBtnTixian 1");
        game.WaitFor(() => Game.tixian2030QuestId == 2);

        Assert.Contains("\"task_name\":\"new_player_20th_day_cash_task_1\"", game.Log.ToString());
        // Tier 1 pays 0.5 of the 1 earned; the cashed item moves to the end of the list, and tier
        // 2 starts its countdown with its button disabled.
        Assert.Equal(0.5, Player.money, 3);
        Assert.Equal(10, panel.slider.value);
        Assert.Equal("此档位已提现", Text(list, "item1"));
        Assert.Equal("item1", list.GetChild(list.childCount - 1).name);
        Assert.EndsWith("后\n可立即提现", Text(list, "item2"));
        Assert.False(Button(list, "item2").interactable);
    }

    [Fact]
    public void LevelRewardsPayInOrderOnceEachAndLevel50WaitsForLevel50()
    {
        using TestGame game = Main();
        // Level 30 has reached the 15 and 30 rewards but not the 45 one.
        Player.level = 30;
        game.Run("tap UIStart/btn_tixianLevelUp");
        UITixianLevel panel = game.Panel<UITixianLevel>(UIName.UITixianLevel);
        Assert.Equal(130, panel.slider.value);
        Assert.False(panel.btn_15_2.gameObject.activeSelf || panel.btn_30_2.gameObject.activeSelf);
        Assert.True(panel.btn_45_2.gameObject.activeSelf);

        NextToast(game);
        // Rewards must be claimed in order: 30 before 15 is refused with a toast and pays nothing.
        game.Run("send UITixianLevel OnBtnAward 30");
        Assert.Equal("请先领取前一档位的奖励", Toast(game).text);
        Assert.Equal(0, Player.money);
        // 15 then 30 pay 2.88 and 6.88, the repeated 15 pays nothing, and tixianLevelGet records
        // 30 as the last claimed.
        game.Run("send UITixianLevel OnBtnAward 15", "send UITixianLevel OnBtnAward 30", "send UITixianLevel OnBtnAward 15");
        Assert.Equal(2.88 + 6.88, Player.money, 3);
        Assert.Equal(30, Game.tixianLevelGet);
        Assert.False(panel.btn_15_1.gameObject.activeSelf || panel.btn_30_1.gameObject.activeSelf);
        Assert.True(panel.btn_45_1.gameObject.activeSelf);

        NextToast(game);
        // At level 30 the level-50 button only shows a toast and opens no panel.
        game.Run("send UITixianLevel OnBtn50");
        Assert.Equal("达到50级 即可领取现金奖励", Toast(game).text);
        Assert.False(game.Shown("UITixianLevel50"));
    }

    [Fact]
    public void Level50PanelReplacesTheLevelPanelAndCashesOnlyAFinishedTier()
    {
        using TestGame game = Bound();
        Player.level = 50;
        Earn(game, 2);
        // At level 50 the same button opens the level-50 panel in place of the level panel.
        game.Run("tap UIStart/btn_tixianLevelUp", "send UITixianLevel OnBtn50");
        Assert.True(game.Shown("UITixianLevel50"));
        Assert.False(game.Shown("UITixianLevel"));
        UITixianLevel50 panel = game.Panel<UITixianLevel50>(UIName.UITixianLevel50);
        Transform list = panel.list.transform;
        Assert.Equal("再看10次视频即可提现", Text(list, "item1"));
        Assert.False(Button(list, "item1").interactable);

        WatchAds(10);
        game.Run("send UITixianLevel50 OnBtnClose", "tap UIStart/btn_tixianLevelUp", "send UITixianLevel OnBtn50");
        Assert.Equal("可立即提现到微信", Text(list, "item1"));
        Assert.True(Button(list, "item1").interactable);
        game.Run("send UITixianLevel50 OnBtnTixian 1");
        game.WaitFor(() => Game.tixianLevel50QuestId == 2);

        Assert.Contains("\"task_name\":\"new_player_lv50_cash_task_1\"", game.Log.ToString());
        // Tier 1 here pays 1 of the 2 earned; tier 2 then counts down with its button disabled.
        Assert.Equal(1, Player.money, 3);
        Assert.Equal(10, panel.slider.value);
        Assert.Equal("此档位已提现", Text(list, "item1"));
        Assert.EndsWith("后\n可立即提现", Text(list, "item2"));
        Assert.False(Button(list, "item2").interactable);
    }

    [Fact]
    public void ShortcutOnDayOneOpensTheNextDayPanel()
    {
        using TestGame game = Main();
        UIStart start = game.Panel<UIStart>(UIName.UIStart);
        // On day one the shortcut shows the next-day total and points to tomorrow's login; tapping
        // it opens the next-day panel.
        Assert.Equal("¥18.8", start.txt_shortcuts_value.text);
        Assert.Equal("明日登陆即可提现", start.txt_shortcuts_txt.text);
        game.Run("tap UIStart/btn_shortcut");
        Assert.True(game.Shown("UITixianNextDay"));
    }

    [Fact]
    public void ShortcutFollowsTheNextDayChainThenTheBaseTiersThen2030FromDay20()
    {
        using TestGame game = Main();
        UIStart start = game.Panel<UIStart>(UIName.UIStart);
        string Shortcut() => start.txt_shortcuts_value.text + " " + start.txt_shortcuts_txt.text;
        MoneyUtil.offsetTime += 86400;
        // Waits before reading, so the shortcut reflects the day change.
        game.Run("wait 2.1");
        Assert.Equal("¥0.3 再看<color=yellow>3</color>次视频可立即提现", Shortcut());

        // Quest id 4 puts the next-day chain past its three tiers, so the shortcut moves to base
        // tier 2, worth 1 with 9 levels to go, and opens the cash-out panel.
        Game.tixianNextDayQuestId = 4;
        Game.tixianBaseQuestId = 2;
        game.Run("wait 1.1", "tap UIStart/btn_shortcut");
        Assert.Equal("¥1 再升<color=yellow>9</color>级可立即提现", Shortcut());
        Assert.True(game.Shown("UITixian"));

        // From play day 20 the shortcut points at the 2030 tiers: 0.5 for 10 videos, opening that
        // panel.
        Game.playDays = 20;
        game.Run("wait 1.1", "tap UIStart/btn_shortcut");
        Assert.Equal("¥0.5 再看<color=yellow>10</color>次视频可立即提现", Shortcut());
        Assert.True(game.Shown("UITixian2030"));
    }
}
