/*
 * Tests the game's currency, its big-number money type, two timer kinds and the resource pool. The
 * currency tests drive GameCurrency through GameGlobal, then check the player data on disk (read
 * back by Saved) and the CurrencyUpdate events (gathered by CurrencyPosts). The timer tests move
 * time by hand: GameTimer through its update calls, MoneyTimerMgr and the pool through Frame.Step,
 * with Steps cutting a span into frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Currency = GameCurrency.CurrencyType;

/// <summary>The game's own new classes the jobs rest on: currency, money amounts, timers, the resource pool.</summary>
public class OwnCodeTests
{
    /// <summary>
    /// Reads the save from disk, not from memory, so an assertion on it also shows the change was
    /// written to player_data.json.
    /// </summary>
    static JObject Saved(TestGame game)
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(game.Data, "player_data.json")));
    }

    static List<object> CurrencyPosts()
    {
        List<object> posts = new List<object>();
        // Registered before any change, so every CurrencyUpdate is caught; only the first
        // argument, the currency type, is kept.
        CustomEventManager.Instance().RegisterEvent(CustomEventId.CurrencyUpdate, p => posts.Add(p[0]));
        return posts;
    }

    [Fact]
    public void GoldAddedIsSavedAsPlayerGoldAndShownOnTheMainScreen()
    {
        using TestGame game = TestGame.Started();
        game.Run("wait 1");
        int gold = GameGlobal.Get().PRecordManager.GetPlayerData().gold;

        GameGlobal.Get().PGameCurrency.AddCurrency(Currency.Gold, 1234567.9f);

        // 1234567.9 becomes 1234567, not 1234568, so the fraction is dropped. No save call is
        // made, so AddCurrency writes the file itself.
        Assert.Equal(gold + 1234567, (int)Saved(game)["gold"]);
        Assert.Equal(((MoneyData)(gold + 1234567)).getShowLabel(), game.Panel<UIStart>(UIName.UIStart).lbl_my_yuanbao.text);
        Assert.EndsWith("M", game.Panel<UIStart>(UIName.UIStart).lbl_my_yuanbao.text);
    }

    [Fact]
    public void ConsumingWhenShortFailsAndChangesNothingWhileEachChangeIsSavedAndPostedWithItsType()
    {
        using TestGame game = new TestGame();
        List<object> posts = CurrencyPosts();
        GameCurrency currency = GameGlobal.Get().PGameCurrency;
        JsonModels.JsonPlayerData data = GameGlobal.Get().PRecordManager.GetPlayerData();
        data.gold = 100;
        data.money = 5;

        // Each failed attempt leaves gold at 100 and money at 5 and posts nothing: 101 > 100, 5.5
        // > 5, and GGB has nothing yet.
        Assert.False(currency.IsCurrencyEnough(Currency.Gold, 101));
        Assert.False(currency.ConsumeCurrency(Currency.Gold, 101));
        Assert.False(currency.ConsumeCurrency(Currency.HongBao, 5.5f));
        Assert.False(currency.ConsumeCurrency(Currency.GGB, 1));
        Assert.Equal(100, data.gold);
        Assert.Equal(5f, data.money);
        Assert.Empty(posts);

        Assert.True(currency.ConsumeCurrency(Currency.Gold, 100));
        Assert.True(currency.ConsumeCurrency(Currency.HongBao, 2.5f));
        currency.AddCurrency(Currency.GGB, 30);
        Assert.True(currency.ConsumeCurrency(Currency.GGB, 30));
        Assert.False(currency.IsCurrencyEnough(Currency.GGB, 1));

        // Four posts in call order: the three failures posted nothing, and adding GGB posts as
        // well as consuming it.
        Assert.Equal(new object[] { Currency.Gold, Currency.HongBao, Currency.GGB, Currency.GGB }, posts);
        JObject saved = Saved(game);
        Assert.Equal(0, (int)saved["gold"]);
        Assert.Equal(2.5f, (float)saved["money"]);
        Assert.Null(saved["GGB"]);
    }

    [Fact]
    public void MoneyLabelsUseTheUnitOfTheirSizeWithUpToTwoDecimals()
    {
        Assert.Equal("0", ((MoneyData)"000").getShowLabel());
        Assert.Equal("999", ((MoneyData)999).getShowLabel());
        Assert.Equal("1K", ((MoneyData)"1000").getShowLabel());
        // 12345 is 12.345K, cut rather than rounded to 12.34. 1005000 likewise cuts to 1.00M and
        // drops the zeros, giving 1M.
        Assert.Equal("12.34K", ((MoneyData)"12345").getShowLabel());
        Assert.Equal("1M", ((MoneyData)"1005000").getShowLabel());
        Assert.Equal("1.05M", ((MoneyData)"1050000").getShowLabel());
        Assert.Equal("999.9B", ((MoneyData)"999900000000").getShowLabel());
        Assert.Equal("1.23aa", ((MoneyData)"1234567890123456").getShowLabel());
        Assert.Equal("12.5K", ((MoneyData)"12500.75").getShowLabel());
    }

    [Fact]
    public void MoneyComparesAndSubtractsPastLongWithASignedResult()
    {
        MoneyData big = "100000000000000000000";
        MoneyData one = (MoneyData)1;
        Assert.True(big > one);
        // Compared as numbers: as strings, "99" would sort after "100".
        Assert.False((MoneyData)"99" > "100");
        Assert.Equal("99999999999999999999", (big - one).ToString());
        Assert.Equal(-150, long.Parse(((MoneyData)"100" - "250").ToString()));
        // Fractions are dropped before subtracting: 7.9 - 7 is 7 - 7 = 0, and 25.5 - 15 is 25 - 15
        // = 10.
        Assert.Equal("0", ((MoneyData)"7.9" - "7").ToString());
        Assert.Equal("10", ((MoneyData)"25.5" - "15").ToString());
        Assert.True((MoneyData)"1" - "2" < "0");
        Assert.Equal("-1K", ((MoneyData)"0" - "1000").getShowLabel());
    }

    [Fact]
    public void GameTimersFireOnceAfterTheirTimeOrEveryIntervalUntilRemoved()
    {
        buffet.GameTimer timer = new buffet.GameTimer();
        List<string> calls = new List<string>();
        long removed = 0;
        // A second argument of true makes a timer fire once; false makes it repeat at its
        // interval.
        long once = timer.addTimer(1f, true, () => calls.Add("once"));
        // a callback that removes a later timer due in the same pass: that one does not fire
        timer.addTimer(1f, true, () => timer.removeTimer(removed));
        removed = timer.addTimer(1f, true, () => calls.Add("removed"));
        long repeat = timer.addTimer(0.5f, false, () => calls.Add("repeat"));
        Assert.Equal(3, new HashSet<long> { once, removed, repeat }.Count);

        timer.update(0.4f);
        Assert.Empty(calls);
        timer.update(0.4f);
        Assert.Equal(new[] { "repeat" }, calls);
        // At 1.2 s, "once" fires and "removed" is dropped by the callback before it. "repeat"
        // fires again, since the 0.3 s past its first due point counts toward the next.
        timer.update(0.4f);
        Assert.Equal(new[] { "repeat", "once", "repeat" }, calls);
        // A 5 s step fires the repeat only once, not once per missed interval.
        timer.update(5f);
        Assert.Equal(4, calls.Count);

        timer.removeTimer(repeat);
        timer.update(1f);
        timer.addTimer(0.1f, true, () => calls.Add("late"));
        timer.removeAllTimer();
        timer.update(1f);
        Assert.Equal(4, calls.Count);
    }

    [Fact]
    public void MoneyTimersAreReplacedByKeyAndRepeatEachIntervalOnTheFrameClock()
    {
        Frame.Reset();
        List<string> calls = new List<string>();
        // The second AddTimer under the same key replaces the first, so "first" never fires and
        // "second" is due at 2.2 s.
        MoneyTimerMgr.Instance.AddTimer("award", 1f, () => calls.Add("first"));
        MoneyTimerMgr.Instance.AddTimer("award", 2.2f, () => calls.Add("second"));
        MoneyTimerMgr.Instance.AddTimerRepeat("ad", 1f, () => calls.Add("tick"));

        Steps(1.5f);
        Assert.Equal(new[] { "tick" }, calls);
        Steps(2f);
        Assert.Equal(new[] { "tick", "tick", "second", "tick" }, calls);

        // Re-adding "ad" replaces the 1 s repeat. The 10 s one is not due before 13.5 s, so 9 s
        // more adds nothing.
        MoneyTimerMgr.Instance.AddTimerRepeat("ad", 10f, () => calls.Add("slow"));
        Steps(9f);
        Assert.Equal(4, calls.Count);
    }

    internal static void Steps(float seconds, float dt = 0.05f)
    {
        // Rounding guards against float division: 1.5 / 0.05 could land just under 30 and truncate
        // to 29 frames.
        for (int i = (int)Math.Round(seconds / dt); i > 0; i--)
        {
            Frame.Step(dt);
        }
    }

    [Fact]
    public void PooledResourcesAreRecycledInactiveAndHandedOutAgain()
    {
        Frame.Reset();
        Resources.Root = TestGame.ResourcesRoot;
        buffet.CacheCenter cache = buffet.CacheCenter.Instance();
        cache.Release();

        GameObject first = cache.GetRes("FX/Coin_01");
        GameObject second = cache.GetRes("FX/Coin_01");
        Assert.NotSame(first, second);
        Assert.True(first.activeSelf);

        cache.RecycleRes(first);
        Assert.False(first.activeSelf);
        Assert.Same(first, cache.GetRes("FX/Coin_01"));
        Assert.True(first.activeSelf);

        GameObject stranger = new GameObject("stranger");
        // An object the pool never handed out is destroyed on recycle. A frame is stepped first
        // because Unity's Destroy takes effect after the current frame; the null check then relies
        // on Unity's overloaded ==.
        cache.RecycleRes(stranger);
        Frame.Step(0.02f);
        Assert.True(stranger == null);

        cache.RecycleRes(second);
        // Release destroys the pooled objects too and empties the pool, so the next get makes a
        // new instance.
        cache.Release();
        Frame.Step(0.02f);
        Assert.True(second == null);
        Assert.NotSame(first, cache.GetRes("FX/Coin_01"));
        Assert.Null(cache.GetRes("FX/NoSuchEffect"));
    }
}
