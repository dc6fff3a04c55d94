/*
 * Unit checks of the game's helpers, each driven through its public calls with hand-picked inputs
 * and expected outputs. Most need no running game; the ad award, settings and level-config checks
 * create a TestGame because they read GameGlobal or its log. The BigInt, time and random checks
 * trace carries, borrows, calendar boundaries and weights through small numbers. The time-zone
 * check sets TZ for each zone in turn and restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using buffet;
using Newtonsoft.Json.Linq;
using Xunit;
using Currency = GameCurrency.CurrencyType;

/// <summary>The helpers: digit arithmetic, time, crypto, random picks, files, ad awards, events, settings.</summary>
public class HelperTests
{
    /// <summary>
    /// BigInt.Sub reports the sign through a ref flag and returns the magnitude; the wrapper starts
    /// the flag at false and hands it out.
    /// </summary>
    static string Sub(string a, string b, out bool negative)
    {
        negative = false;
        return BigInt.Sub(a.ToCharArray(), b.ToCharArray(), ref negative);
    }

    [Fact]
    public void BigIntAddsWithCarriesAndSubtractsWithBorrows()
    {
        // Carries can add a digit: 95 + 7 carries twice into 102, and 1 + 999 ripples through
        // every place into 1000.
        Assert.Equal("102", BigInt.Add("95".ToCharArray(), "7".ToCharArray()));
        Assert.Equal("1000", BigInt.Add("1".ToCharArray(), "999".ToCharArray()));
        Assert.Equal("1998", BigInt.Add("999".ToCharArray(), "999".ToCharArray()));
        // Borrows run across zeros and leading zeros are dropped: 1000 − 1 is 999, 1000 − 91 is
        // 909 and 100 − 99 is 1.
        Assert.Equal("999", Sub("1000", "1", out bool negative));
        Assert.False(negative);
        Assert.Equal("909", Sub("1000", "91", out negative));
        Assert.Equal("1", Sub("100", "99", out negative));
        // A larger subtrahend gives the magnitude with the flag set: 100 − 250 is 150, negative.
        Assert.Equal("150", Sub("100", "250", out negative));
        Assert.True(negative);
        // Leading zeros in an input do not change its value: 42 − 042 is 0 and not negative, and
        // 0099 compares below 100 though it is longer.
        Assert.Equal("0", Sub("42", "042", out negative));
        Assert.False(negative);
        Assert.Equal(1, BigInt.CompareTwoStringNum("10", "9"));
        Assert.Equal(-1, BigInt.CompareTwoStringNum("0099", "100"));
    }

    [Fact]
    public void BigIntMultipliesAndDividesDigitByDigit()
    {
        // Products come back as exact digit strings, every carry included.
        Assert.Equal("9801", BigInt.Mut("99".ToCharArray(), "99".ToCharArray()));
        Assert.Equal("121932631112635269", BigInt.Mut("123456789".ToCharArray(), "987654321".ToCharArray()));
        // Division truncates: 100 / 7 gives 14 and drops the remainder 2, 5 / 7 gives 0, and
        // dividing by 0 returns 0 instead of throwing.
        Assert.Equal("40", BigInt.Div("1000".ToCharArray(), "25".ToCharArray()));
        Assert.Equal("10", BigInt.Div("250".ToCharArray(), "25".ToCharArray()));
        Assert.Equal("14", BigInt.Div("100".ToCharArray(), "7".ToCharArray()));
        Assert.Equal("1", BigInt.Div("12".ToCharArray(), "12".ToCharArray()));
        Assert.Equal("0", BigInt.Div("5".ToCharArray(), "7".ToCharArray()));
        Assert.Equal("0", BigInt.Div("5".ToCharArray(), "0".ToCharArray()));
    }

    /// <summary>
    /// Parsing each field to int keeps the checks independent of zero padding.
    /// </summary>
    static int[] Parts(string time)
    {
        return time.Split(':').Select(int.Parse).ToArray();
    }

    [Fact]
    public void TimesSplitIntoMinutesOrHoursBySize()
    {
        // FormatTime never shows hours, so 3700 s is 61 min 40 s; FormatTimeWithHour does not wrap
        // at a day, so 26 h 2 min 5 s stays 26, 2, 5.
        Assert.Equal(new[] { 0, 59 }, Parts(MyTimeUtil.FormatTime(59)));
        Assert.Equal(new[] { 2, 5 }, Parts(MyTimeUtil.FormatTime(125)));
        Assert.Equal(new[] { 61, 40 }, Parts(MyTimeUtil.FormatTime(3700)));
        Assert.Equal(new[] { 0, 0, 59 }, Parts(MyTimeUtil.FormatTimeWithHour(59)));
        Assert.Equal(new[] { 0, 59, 59 }, Parts(MyTimeUtil.FormatTimeWithHour(3599)));
        Assert.Equal(new[] { 26, 2, 5 }, Parts(MyTimeUtil.FormatTimeWithHour(26 * 3600 + 125)));
    }

    [Fact]
    public void TheDailyResetIsTheNextLocalMidnightInAnyZone()
    {
        // The previous TZ is saved so the finally block can restore it even when an assertion
        // fails.
        string tz = Environment.GetEnvironmentVariable("TZ");
        try
        {
            foreach (string zone in new[] { "Asia/Kolkata", "America/New_York", "Asia/Shanghai" })
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                // Clearing the cached zone data makes local time follow the TZ just set.
                TimeZoneInfo.ClearCachedData();
                // The default call gives the next local midnight, and passing 6 gives 06:00 on the
                // next local day, in a half-hour-offset zone as well as in whole-hour ones.
                DateTime midnight = DateTimeOffset.FromUnixTimeSeconds(MyTimeUtil.GetNextDayFixTimeUnixTimeStamp()).LocalDateTime;
                Assert.Equal(DateTime.Today.AddDays(1), midnight);
                DateTime six = DateTimeOffset.FromUnixTimeSeconds(MyTimeUtil.GetNextDayFixTimeUnixTimeStamp(6)).LocalDateTime;
                Assert.Equal(DateTime.Today.AddDays(1).AddHours(6), six);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", tz);
            TimeZoneInfo.ClearCachedData();
        }
    }

    /// <summary>
    /// Builds a Unix time in seconds from a UTC date and time.
    /// </summary>
    static long Utc(int year, int month, int day, int hour, int minute)
    {
        return new DateTimeOffset(year, month, day, hour, minute, 0, TimeSpan.Zero).ToUnixTimeSeconds();
    }

    [Fact]
    public void DaysBetweenCountCalendarDaysNotFullDays()
    {
        // Crossing midnight counts one day even for two minutes, and a whole day within one date
        // counts zero. 30 Dec to 2 Jan counts 3 across the year end, and the reverse order gives
        // −3.
        Assert.Equal(1, MoneyUtil.GetDaysBetweenDate(Utc(2024, 1, 31, 23, 59), Utc(2024, 2, 1, 0, 1)));
        Assert.Equal(0, MoneyUtil.GetDaysBetweenDate(Utc(2024, 2, 1, 0, 0), Utc(2024, 2, 1, 23, 59)));
        Assert.Equal(3, MoneyUtil.GetDaysBetweenDate(Utc(2023, 12, 30, 12, 0), Utc(2024, 1, 2, 8, 0)));
        Assert.Equal(-3, MoneyUtil.GetDaysBetweenDate(Utc(2024, 1, 2, 8, 0), Utc(2023, 12, 30, 12, 0)));
    }

    [Fact]
    public void WeightedPicksNeverTakeAZeroWeight()
    {
        HashSet<int> picks = new HashSet<int>();
        HashSet<string> simple = new HashSet<string>();
        // 400 draws give both non-zero weights many chances to appear, while a zero weight must
        // never appear.
        for (int i = 0; i < 400; i++)
        {
            // Weights are strings and the result is an index: indices 0 and 2 carry weight 0, so
            // only 1 and 3 come out.
            picks.Add(MoneyUtil.RandomWeight(new[] { "0", "1", "0", "3" }));
            simple.Add(MoneyUtil.RandomSimple(new[] { "a", "b" }));
        }
        Assert.Equal(new HashSet<int> { 1, 3 }, picks);
        Assert.Equal(new HashSet<string> { "a", "b" }, simple);
        // With every weight zero the pick falls back to index 0.
        Assert.Equal(0, MoneyUtil.RandomWeight(new[] { "0", "0" }));
    }

    [Fact]
    public void AesRoundTripsWithTheGamesKey()
    {
        string json = "{\"name\":\"玩家\",\"money\":12.5}";
        string secret = MoneyCrypto.AesEncrypt(json);
        Assert.NotEqual(json, secret);
        // Passing KEY_UC explicitly gives the same output as the default call, and the same input
        // encrypts the same way each time; another key gives different output.
        Assert.Equal(secret, MoneyCrypto.AesEncrypt(json, MoneyCrypto.KEY_UC));
        Assert.NotEqual(secret, MoneyCrypto.AesEncrypt(json, "0123456789abcdef"));
        // Decrypting restores the JSON exactly, non-ASCII text included.
        Assert.Equal(json, MoneyCrypto.AesDecrypt(secret));
        // Empty plaintext and null ciphertext both give null rather than an exception.
        Assert.Null(MoneyCrypto.AesEncrypt(""));
        Assert.Null(MoneyCrypto.AesDecrypt(null));
    }

    [Fact]
    public void FolderCopiesKeepTheirSubFoldersAndOverwrite()
    {
        string root = Directory.CreateTempSubdirectory("copy-test").FullName;
        string src = Path.Combine(root, "src"), tar = Path.Combine(root, "tar");
        Directory.CreateDirectory(Path.Combine(src, "sub", "deeper"));
        Directory.CreateDirectory(tar);
        File.WriteAllText(Path.Combine(src, "a.txt"), "a");
        File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "b");
        File.WriteAllText(Path.Combine(src, "sub", "deeper", "c.txt"), "c");
        // A file already in the target with other content shows that copying overwrites.
        File.WriteAllText(Path.Combine(tar, "a.txt"), "old");

        // The contents of src go straight into tar, subfolders included, rather than into a src
        // folder inside tar.
        FileUtil.CopyFileOrFolder(src, tar);

        Assert.Equal("a", File.ReadAllText(Path.Combine(tar, "a.txt")));
        Assert.Equal("b", File.ReadAllText(Path.Combine(tar, "sub", "b.txt")));
        Assert.Equal("c", File.ReadAllText(Path.Combine(tar, "sub", "deeper", "c.txt")));
        // Nothing else appears beside src and tar.
        Assert.Equal(new[] { "src", "tar" }, Directory.GetDirectories(root).Select(Path.GetFileName).OrderBy(n => n));

        // a single file goes into an existing folder, and nowhere when the folder is missing
        FileUtil.CopyFileOrFolder(Path.Combine(src, "sub", "b.txt"), Path.Combine(tar, "sub", "deeper"));
        // CopyFile into a folder that does not exist creates neither the folder nor a file of that
        // name.
        FileUtil.CopyFile(Path.Combine(src, "a.txt"), Path.Combine(root, "missing"));
        Assert.True(File.Exists(Path.Combine(tar, "sub", "deeper", "b.txt")));
        Assert.False(Directory.Exists(Path.Combine(root, "missing")) || File.Exists(Path.Combine(root, "missing")));
    }

    [Fact]
    public void AdAwardsGoToTheScreenThenTheGameAndAreReportedByCurrencyOrAdType()
    {
        using TestGame game = new TestGame();
        FPSAd ad = GameGlobal.Get().GetFPSAd();
        List<string> got = new List<string>();
        // Each handler records the ad type, currency and amount of every award it gets.
        ad.UIAdCompleted += a => got.Add("ui " + a.adType + " " + a.currencyType + " " + a.amount);
        ad.GameAdCompleted += a => got.Add("game " + a.adType + " " + a.currencyType + " " + a.amount);

        // The expected list fixes what each send reaches. The first send reaches the UI handler,
        // then the game handler. After CleanUIAd and an ad-type award, only the game handler
        // fires, reporting Gold and 0; after CleanGameAd the last send reaches neither.
        ad.SetAward(Currency.HongBao, 30);
        ad.SendAdAward();
        ad.CleanUIAd();
        ad.SetAward(FPSAd.AdType.三倍奖励);
        ad.SendAdAward();
        ad.CleanGameAd();
        ad.SendAdAward();

        Assert.Equal(new[] { "ui 货币 HongBao 30", "game 货币 HongBao 30", "game 三倍奖励 Gold 0" }, got);
        // The log reports a currency award by its currency and other awards by their ad type.
        Assert.Contains("UMEvent [AD_completed] [type,HongBao]", game.Log.ToString());
        Assert.Contains("UMEvent [AD_completed] [type,三倍奖励]", game.Log.ToString());
    }

    [Fact]
    public void EnumKeysCompareAndHashByValue()
    {
        EnumComparer<Currency> comparer = new EnumComparer<Currency>();
        // With the comparer, keys match by enum value: the increment finds the existing GGB entry,
        // and an absent member is not found.
        Dictionary<Currency, int> counts = new Dictionary<Currency, int>(comparer) { [Currency.GGB] = 1 };
        counts[Currency.GGB]++;
        Assert.Equal(2, counts[Currency.GGB]);
        Assert.False(counts.ContainsKey(Currency.Energy));
        Assert.Equal(3, comparer.GetHashCode(Currency.Energy));
    }

    [Fact]
    public void EachRegistrationIsCalledAndUnregisteringRemovesOne()
    {
        CustomEventManager events = new CustomEventManager();
        List<object> calls = new List<object>();
        CustomEventManager.EventHandler handler = p => calls.Add(p[0]);
        // Registering the same handler twice makes one post call it twice. Each UnRegisterEvent
        // removes one registration, so post 2 is handled once and post 3 not at all; posting an
        // event nobody registered does nothing.
        events.RegisterEvent("e", handler);
        events.RegisterEvent("e", handler);
        events.PostEvent("e", 1);
        events.UnRegisterEvent("e", handler);
        events.PostEvent("e", 2);
        events.UnRegisterEvent("e", handler);
        events.PostEvent("e", 3);
        events.PostEvent("nobody listens", 4);

        // a one-shot handler leaving while the event is posted: the next one still gets that post
        CustomEventManager.EventHandler once = null;
        // The handler removes itself during the post; the one registered after it still receives
        // that post (5), and the next post reaches only that one (6).
        once = p => { calls.Add("once"); events.UnRegisterEvent("f", once); };
        events.RegisterEvent("f", once);
        events.RegisterEvent("f", handler);
        events.PostEvent("f", 5);
        events.PostEvent("f", 6);
        Assert.Equal(new object[] { 1, 1, 2, "once", 5, 6 }, calls);
    }

    [Fact]
    public void SoundMusicAndVibrateSwitchesFlipAreSavedAndTakeEffect()
    {
        using TestGame game = new TestGame();
        RecordManager record = GameGlobal.Get().PRecordManager;
        // Each Change call flips one switch; all three start on, so one call each turns them off
        // and writes setting_data.json.
        record.ChangeSound();
        record.ChangeMusic();
        record.ChangeVibrate();
        JObject saved = JObject.Parse(File.ReadAllText(Path.Combine(game.Data, "setting_data.json")));
        Assert.False((bool)saved["sound"]);
        Assert.False((bool)saved["music"]);
        Assert.False((bool)saved["vibrate"]);
        // With music off, the mixer's MusicVolume is −100, and vibration logs nothing.
        Assert.Equal(-100f, MusicVolume());
        FPSCommon.Get().Vibration();
        Assert.DoesNotContain("Vibrator vibrate", game.Log.ToString());

        // Turning music and vibration back on restores a volume of 0 and a logged vibration of 15;
        // sound, flipped once, stays off.
        record.ChangeMusic();
        record.ChangeVibrate();
        Assert.Equal(0f, MusicVolume());
        FPSCommon.Get().Vibration();
        Assert.Contains("Vibrator vibrate 15", game.Log.ToString());
        Assert.True(record.GetSettingData().music && record.GetSettingData().vibrate && !record.GetSettingData().sound);
    }

    static float MusicVolume()
    {
        // Reads the exposed MusicVolume parameter of the mixer that the music AudioSource outputs
        // to.
        UnityEngine.AudioSource source = GameGlobal.Get().GetAudioMusic().GetComponent<UnityEngine.AudioSource>();
        source.outputAudioMixerGroup.audioMixer.GetFloat("MusicVolume", out float value);
        return value;
    }

    [Fact]
    public void LevelsPastFiftyCycleThroughTheConfigsOf45To50()
    {
        using TestGame game = new TestGame();
        JsonModels.JsonPlayerData data = GameGlobal.Get().PRecordManager.GetPlayerData();
        // GetLvConfigIndex reads the player's level, so each level is written into the record
        // before the call.
        int[] index = new[] { 1, 50, 51, 55, 56, 61 }.Select(level =>
        {
            data.level = level;
            return MoneyUtil.GetLvConfigIndex();
        }).ToArray();
        // Up to 50 the index is the level; past 50 it cycles over 45 to 50, and the listed values
        // fit 45 + (level − 50) mod 6: 51 → 46, 55 → 50, 56 → 45, 61 → 50.
        Assert.Equal(new[] { 1, 50, 46, 50, 45, 50 }, index);
    }
}
