/*
 * Helpers for the money and red-packet features: they format coin amounts as yuan text, give Unix
 * timestamps shifted by an adjustable offset, pick weighted or uniform random entries, and look up
 * red-packet and level config rows from the player's saved data. All members are static and share
 * one piece of state, offsetTime, which SetDateTimeOffset writes and both GetUnixTimeStamp
 * overloads add, so GetRegistDays also sees the shift. Strings passed in are parsed with
 * float.Parse or int.Parse.
 */
using UnityEngine;
using System;

public class MoneyUtil
{
    /// <summary>
    /// 偏移的秒数
    /// </summary>
    public static long offsetTime = 0;

    public static void SetDateTimeOffset(long minute)
    {
        // The offset is given in minutes but stored in seconds, e.g. 5 becomes 300.
        offsetTime = minute * 60;
    }

    public static string FormatJinbiText(string value)
    {
        // Drops everything below whole hundreds, then divides by 100 again: "12345" gives 123.45,
        // floored to 123, then 1.23, shown as "1.23元".
        return ((Math.Round(Math.Floor(float.Parse(value) / 100) / 100, 2)).ToString("f2") + "元");
    }

    public static string FormatJinbiTextZH(string value)
    {
        return ("约" + (Math.Round(Math.Floor(float.Parse(value) / 100) / 100, 2).ToString("f2") + "元"));
    }

    public static long GetUnixTimeStamp()
    {
        DateTimeOffset timeNow = new DateTimeOffset(DateTime.Now);
        return timeNow.ToUnixTimeSeconds() + offsetTime;
    }

    public static long GetUnixTimeStamp(DateTime date)
    {
        DateTimeOffset dateOffset = new DateTimeOffset(date);
        return dateOffset.ToUnixTimeSeconds() + offsetTime;
    }

    public static int GetHour()
    {
        return DateTime.Now.Hour;
    }

    public static GameCurrency.CurrencyType GetCurrencyTypeForString(string value)
    {
        // Enum.Parse takes a member name or a numeric string, so the digits from
        // GetStringForCurrencyType parse back to the same member.
        return (GameCurrency.CurrencyType)System.Enum.Parse(typeof(GameCurrency.CurrencyType), value);
    }

    public static string GetStringForCurrencyType(GameCurrency.CurrencyType type)
    {
        return ((int)type).ToString();
    }

    public static Sprite GetSpriteForCache(SpriteManager.SpriteName name)
    {
        return GameGlobal.Get().PWorld.GetEntityManager<SpriteManager>()
            .CreateEntity<SpriteEntity>("Money/img/" + name.ToString()).GetSprite();
    }

    public static int RandomWeight(string[] list)
    {
        // 按权重随机
        int total = 0;
        int[] weight = new int[list.Length];
        for (int i = 0; i < list.Length; i++)
        {
            weight[i] = int.Parse(list[i]);
            total += weight[i];
        }
        // Range with int arguments excludes total, so each index i wins for the values from the
        // sum before it up to its own sum. With weights 10,30 the draws 0–9 give 0 and 10–39 give
        // 1.
        int random = UnityEngine.Random.Range(0, total);
        int sum = 0;
        for (int i = 0; i < weight.Length; i++)
        {
            sum += weight[i];
            if (random < sum)
            {
                return i;
            }
        }
        // Reached when total is 0, since Range(0,0) gives 0 and no running sum is above it.
        return 0;
    }

    public static string RandomSimple(string[] list)
    {
        // 随机取一个
        string[] weight = new string[list.Length];
        for (int i = 0; i < weight.Length; i++)
        {
            // Equal weights make each entry equally likely.
            weight[i] = "100";
        }
        int j = MoneyUtil.RandomWeight(weight);
        return list[j];
    }
    /// <summary>
    /// 红包活动改版 从配置表取值进行修改范围区间
    /// </summary>
    /// <returns></returns>
    public static float GetRandomHongbao()
    {
        var DataHongBao = GetHongBaoConfig();
        // Formatting to "f2" and parsing back rounds the draw to two decimals.
        return float.Parse(GetRandomValue(DataHongBao.random_min, DataHongBao.random_max).ToString("f2"));
    }
    /// <summary>
    /// 提现
    /// </summary>
    /// <returns></returns>
    public static JsonModels.RedPacket GetHongBaoConfig()
    {
        JsonModels.RedPacket hongbaoData = null;
        int iMax = JsonReader.Get().ReadConfigs<JsonModels.RedPacket>().Count;
        // Config ids are taken as 1 to Count. The first row whose [balance_min, balance_max) holds
        // the player's money wins. If none matches, the last row read (id Count) comes back, or
        // null when there are no rows.
        for (int i = 1; i <= iMax; i++)
        {
            hongbaoData = JsonReader.Get().ReadConfigs<JsonModels.RedPacket>(i.ToString());
            float score = GameGlobal.Get().PRecordManager.GetPlayerData().money;
            if (score >= float.Parse(hongbaoData.balance_min) && score < float.Parse(hongbaoData.balance_max))
            {
                return hongbaoData;
            }
        }
        return hongbaoData;
    }

    public static float GetRandomValue(string min, string max)
    {
        return UnityEngine.Random.Range(float.Parse(min), float.Parse(max));
    }

    public static string[] RandomSortList(string[] list)
    {
        System.Random seek = new System.Random();

        for (int i = 0; i < list.Length; i++)
        {
            // Swaps each slot with a random slot at or after it; the passed array itself is
            // reordered and returned.
            int randIndex = seek.Next(i, list.Length);
            string temp = list[i];
            list[i] = list[randIndex];
            list[randIndex] = temp;
        }
        return list;
    }

    //计算两个时间点相差天数
    public static int GetDaysBetweenDate(long startTime, long endTime)
    {
        DateTimeOffset sTime = DateTimeOffset.FromUnixTimeSeconds(startTime);
        DateTimeOffset eTime = DateTimeOffset.FromUnixTimeSeconds(endTime);
        //天数差计算
        return (new DateTime(eTime.Year, eTime.Month, eTime.Day) - new DateTime(sTime.Year, sTime.Month, sTime.Day)).Days;
    }

    /// <summary>
    /// 获取 LvConfig 配置序号，50级以后循环显示 45-50级的配置
    /// </summary>
    /// <returns></returns>
    public static int GetLvConfigIndex()
    {
        int level = GameGlobal.Get().PRecordManager.GetPlayerData().level;
        // From level 51 the index runs 46,47,48,49,50 and then 45 at level 56, repeating every six
        // levels.
        return level > 50 ? 45 + (level - 50) % 6 : level;
    }

    /// <summary>
    /// 获取注册的天数
    /// </summary>
    /// <returns></returns>
    public static int GetRegistDays()
    {
        long startTime = GameGlobal.Get().PRecordManager.GetGameData().startGameTime;
        // This "now" includes offsetTime.
        long endTime = MoneyUtil.GetUnixTimeStamp();
        return MoneyUtil.GetDaysBetweenDate(startTime, endTime);
    }
}
