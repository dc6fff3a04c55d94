/*
 * Runs the game's reward features: timed gold clicks, shake, UFO, chests, HongBao rain, level and
 * online HongBao, check-in, idle earnings, weddings, level-up parts, the 14-day event, promotion,
 * daily tasks, the lucky wheel and four Tixian tracks. Most state lives in the records returned by
 * GameGlobal.Get().PRecordManager; methods change those records and then save them. A few fields
 * are held only in this object and are not saved: the free gold cooldown, the rain cooldown and
 * the upload time. Daily limits reset lazily: a Check...Refresh method compares the current time
 * with a stored refresh time or day gap and zeroes counters, and most counting methods call their
 * refresh first. Rewards are handed to MoneyAwardManager and shown in the UIMoneyAward or
 * UIHongBaoOpen windows, progress is reported to MoneyQuest and MoneyTD, and config rows come from
 * JsonReader keyed by numbers turned into strings, such as level or round.
 */
using System.Collections.Generic;
using UnityEngine;
using static JsonModels;

public class MoneyGames
{
    //------------
    private static MoneyGames _inst = null;
    /// <summary>
    /// Creates the shared instance on the first call and returns that same object afterwards. The
    /// constructor is public, so a separately constructed instance would keep its own copy of the
    /// in-memory cooldown fields.
    /// </summary>
    public static MoneyGames Get()
    {
        if(_inst == null)
        {
            _inst = new MoneyGames();
        }
        return _inst;
    }

    public string customerUserId;
    public MoneyHttp.ResponseLoginData loginData;

    //------------

    public bool userDataLoading = true;

    /// <summary>
    /// Fixed quest names for the running ad tally and for the daily online-time HongBao quest.
    /// MoneyQuest looks these quests up by name, so renaming one leaves the old saved quest behind.
    /// </summary>
    private readonly string _questName_TotalADCount = "Total_AD_count";
    private readonly string _questName_DailyOnlineTimeHongBao = "Daily_OnlineTime_HongBao";
    /// <summary>
    /// Prefixes for the Tixian ad quests, which are named prefix + "_" + row id, for example
    /// "Tixian_Base_3". Both the check methods and CheckShortcutsInfo rebuild these names, so they
    /// must stay the same in both places.
    /// </summary>
    public readonly string questName_TixianNextDay = "Tixian_NextDay";
    public readonly string questName_TixianBase = "Tixian_Base";
    public readonly string questName_Tixian2030 = "Tixian_2030";
    public readonly string questName_TixianLevel50 = "Tixian_Level50";

    private readonly int _freeGoldCD = 30;//每领一次元宝时间间隔
    private readonly int _freeGoldClickMax = 8;//菜单界面显示的按钮数量
    /// <summary>
    /// Each entry is the number of awards in one group; freeGoldAwardIndex selects the current
    /// group. FreeGoldClick stops once the index reaches Length-1 (6), so only the first six
    /// entries are used as group sizes. The last entry is read only as the previous group when the
    /// offer window is built.
    /// </summary>
    private int[] _freeGlodSteps = new int[] { 7, 7, 8, 8, 9, 9, 2 };//每次点击按钮再给的数量

    /// <summary>
    /// Daily caps: three HongBao rains, 30 UFOs, 20 chests, 10 video gold grants for the level-up
    /// panel and 20 shakes. Each cap is compared against a counter in the saved game data.
    /// </summary>
    private readonly int _hongbaoyuCountMax = 3;
    private readonly int _ufoCountMax = 30;
    private readonly int _chestCountMax = 20;
    private readonly int _freeGoldPartCountMax = 10;//领取大关红包次数
    private readonly int _yaoyaoDailyMax = 20;

    /// <summary>
    /// Unix second at which the free gold cooldown ends. It starts at 0, so the cooldown branch of
    /// FreeGoldClick cannot run until a group has finished and set it.
    /// </summary>
    private long _freeGoldTargetTime;
    /// <summary>
    /// Cleared when a group finishes and set by the award window's callback, so the offer window
    /// can be opened only once per cooldown.
    /// </summary>
    private bool _freeGoldExtraGot;

    public MoneyGames()
    {

    }

    public int FreeGoldClickMax()
    {
        return _freeGoldClickMax;
    }

    /// <summary>
    /// Passed to UIMoneyAward.SetCallBack. After the window calls it, any further clicks in the
    /// same cooldown get the "nothing to claim" toast.
    /// </summary>
    void FreeGoldAwardCallback()
    {
        _freeGoldExtraGot = true;
    }
    /// <summary>
    /// 领元宝领取完成
    /// </summary>
    /// <returns>-1=停止点击;0=没完成;>0=这次给奖励的数值</returns>
    public int FreeGoldClick()
    {

        // Refreshes the daily counters first, then returns -1 when the daily groups are used up, 2
        // or 3 during the cooldown, 0 for a click that completes no award, and gold_click when the
        // eighth click sends an award. Clicks during the cooldown do not advance the step counter.
        CheckFreeGoldRefresh();
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        // With seven entries the limit is index 6, so the day ends after six groups: 7+7+8+8+9+9 =
        // 48 awards.
        if (gameData.freeGoldAwardIndex >= _freeGlodSteps.Length-1)
        {
            FPSCommon.Get().Toast("免费领元宝 每天可领取次数已经用完.");

            return -1;
        }
        // Inside the 30-second cooldown the click does not count. Instead it reopens the offer
        // window once, or shows a toast if the window's callback has already run.
        if (MoneyUtil.GetUnixTimeStamp()< _freeGoldTargetTime)
        {
            if (_freeGoldExtraGot)
            {
                FPSCommon.Get().Toast("当前没有奖励可以领取。");
                return 3;
            }
            else
            {
                LevelConfig levelConfig = GetLevelConfig();

                // The offered amount is the finished group's step count times gold_click. For
                // example, with step 7 and gold_click "12" that is 84.
                MoneyAwardManager.Get().prepareAward(GameCurrency.CurrencyType.Gold, _freeGlodSteps[GameGlobal.Get().PRecordManager.GetGameData().freeGoldAwardIndex - 1] * float.Parse(levelConfig.gold_click), 3, 2);
                // The window's countdown gets the seconds left on the cooldown. For example, a
                // group that finished 12 seconds ago gives 30 - 12 = 18.
                window = UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward);
                window.SetCallBack(FreeGoldAwardCallback);
                window.Setup("你可将之前获得的所有金钱加倍", "休息一下");
                window.SetTimeOut(_freeGoldTargetTime - MoneyUtil.GetUnixTimeStamp());
                return 2;
            }
        }
        else
        {
            // Counts clicks inside the current award. The sound effect id is 100 plus the click
            // number, so the eight clicks play ids 101 to 108.
            gameData.freeGoldStepNow++;
            FPSCommon.Get().PlayEffect((ComAudioSource.AudioList)(100 + gameData.freeGoldStepNow));

            // After eight clicks one award of gold_click gold is sent and the step counter goes
            // back to 0. An award therefore costs eight calls.
            if (gameData.freeGoldStepNow >= _freeGoldClickMax)
            {
                LevelConfig levelConfig = GetLevelConfig();
                MoneyAwardManager.Get().SendAward(GameCurrency.CurrencyType.Gold, float.Parse(levelConfig.gold_click), false);
                CustomEventManager.Instance().PostEvent(CustomEventId.YuanBaoEffect, levelConfig.gold_click, "mianfeilingyuanbao");
                MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.免费领金币次数, 1);
                MoneyTD.Get().SendDataCustom("freeMoney");
                gameData.freeGoldAwardCount++;
                gameData.freeGoldStepNow = 0;

                // A group ends when the awards in it reach the group's size. For example, at index
                // 0 the seventh award moves the index to 1, clears the award count and starts the
                // cooldown.
                if (gameData.freeGoldAwardCount >= _freeGlodSteps[GameGlobal.Get().PRecordManager.GetGameData().freeGoldAwardIndex] && _freeGlodSteps.Length > gameData.freeGoldAwardIndex)
                {
                    gameData.freeGoldAwardCount = 0;
                    gameData.freeGoldAwardIndex ++;
                    _freeGoldTargetTime = MoneyUtil.GetUnixTimeStamp() + _freeGoldCD;
                    _freeGoldExtraGot = false;
                    // The index has been increased, so the group just finished is the one before it.
                    MoneyAwardManager.Get().prepareAward(GameCurrency.CurrencyType.Gold, _freeGlodSteps[GameGlobal.Get().PRecordManager.GetGameData().freeGoldAwardIndex - 1] * float.Parse(levelConfig.gold_click), 3, 2);
                    window = UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward);
                    window.SetCallBack(FreeGoldAwardCallback);
                    window.Setup("你可将之前获得的所有金钱加倍", "休息一下");
                    window.SetTimeOut(_freeGoldTargetTime - MoneyUtil.GetUnixTimeStamp());
                }
                // The whole click path saves here, including the step counter reset. The returned
                // value is gold_click parsed as an int, so the config must hold a whole number.
                GameGlobal.Get().PRecordManager.SaveGameData();
                return int.Parse(levelConfig.gold_click);

            }
            else
            {
                // Clicks 1 to 7 of an award change only freeGoldStepNow, which is held in memory
                // until the next save.
                return 0;
            }
        }
    }

    /// <summary>
    /// Once the current time passes the stored refresh time, the counters for award count, group
    /// index and step are all zeroed, and the next refresh time is taken from MyTimeUtil.
    /// </summary>
    void CheckFreeGoldRefresh()
    {
        long now = MyTimeUtil.GetUnixTimeStamp();
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        if (now > gameData.freeGoldRefreshTime)
        {
            gameData.freeGoldRefreshTime = MyTimeUtil.GetNextDayFixTimeUnixTimeStamp();
            gameData.freeGoldAwardCount = 0;
            gameData.freeGoldAwardIndex = 0;
            gameData.freeGoldStepNow = 0;
            GameGlobal.Get().PRecordManager.SaveGameData();
        }

    }
    /// <summary>
    /// Seconds left on the free gold cooldown. The value is zero or negative once the cooldown has
    /// passed. Before any group finishes the target is 0, so the result is minus the current
    /// timestamp.
    /// </summary>
    public long GetMianFeiYuanBaoCoolDown()
    {
        return (_freeGoldTargetTime - MoneyUtil.GetUnixTimeStamp());
    }

    /// <summary>
    /// 摇一摇
    /// </summary>
    public void YaoYiYaoClick()
    {
        // The daily count is checked after the refresh. It is increased and saved before the award
        // is drawn, so a "no award" draw still uses one of the 20 daily shakes.
        CheckYaoYiYaoRefresh();

        //判断当天次数
        if (GameGlobal.Get().PRecordManager.GetGameData().yaoyaoCount >= _yaoyaoDailyMax)
        {
            FPSCommon.Get().Toast("摇一摇 当日次数已用完.");
            return;
        }
        GameGlobal.Get().PRecordManager.GetGameData().yaoyaoCount++;
        GameGlobal.Get().PRecordManager.SaveGameData();

        LevelConfig levelConfig = GetLevelConfig();
        string[] awardType = levelConfig.shake_reward.Split('|');
        // RandomWeight picks an index from the '|' separated weights in shake_reward. Index 0
        // gives nothing, 1 gives gold and 2 gives a random HongBao. Any other index also gives
        // nothing.
        int awardIndex = MoneyUtil.RandomWeight(awardType);// type id
        switch (awardIndex)
        {
            case 0:
                FPSCommon.Get().Toast("很遗憾，未获得奖励");
                break;
            case 1:
                // A rate chosen from shake_rate is multiplied by shake, and the result is cut to
                // an int. For example, a rate of "1.5" and shake "100" give 150 gold.
                int gold = (int)(float.Parse(MoneyUtil.RandomSimple(levelConfig.shake_rate.Split('|'))) * int.Parse(levelConfig.shake));
                ShowAwardWindow(GameCurrency.CurrencyType.Gold, gold, 2, 2);
                break;
            case 2:
                float value = MoneyUtil.GetRandomHongbao();
                ShowAwardWindow(GameCurrency.CurrencyType.HongBao, value, 2, 1);
                break;
            default:
                break;
        }
        // Quest progress and the event report happen for every shake that passed the daily limit,
        // whether or not it gave a reward.
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.摇一摇次数, 1);
        MoneyTD.Get().SendDataCustom("yaoyiyao");
    }

    /// <summary>
    /// Works like the other refresh methods: once the stored time has passed, the count is zeroed,
    /// the next refresh time is set, and the data is saved.
    /// </summary>
    void CheckYaoYiYaoRefresh()
    {
        long now = MyTimeUtil.GetUnixTimeStamp();
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        if (now > gameData.yaoyaoCountRefreshTime)
        {
            gameData.yaoyaoCountRefreshTime = MyTimeUtil.GetNextDayFixTimeUnixTimeStamp();
            gameData.yaoyaoCount = 0;
            GameGlobal.Get().PRecordManager.SaveGameData();
        }
    }

    /// <summary>
    /// Levels above 50 read row "50", so every level from 50 up shares one config row. For example,
    /// level 63 reads "50".
    /// </summary>
    public JsonModels.LevelConfig GetLevelConfig()
    {
        int level = GameGlobal.Get().PRecordManager.GetPlayerData().level;
        if(level > 50)
        {
            level = 50;
        }
        return JsonReader.Get().ReadConfigs<LevelConfig>(level.ToString());
    }

    /// <summary>
    /// Holds the most recent UIMoneyAward window opened by this class, so FreeGoldClick can set
    /// that window's callback, text and timeout after showing it.
    /// </summary>
    private UIMoneyAward window;
    /// <summary>
    /// Prepares the reward in MoneyAwardManager before showing the window. The window is expected
    /// to read the prepared reward, so the two calls must stay in this order.
    /// </summary>
    public void ShowAwardWindow(GameCurrency.CurrencyType type, float value, int videoType = 1, int videoPower = 2)
    {
        MoneyAwardManager.Get().prepareAward(type, value, videoType, videoPower);
        window = UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward);
    }

    /// <summary>
    /// 检查是否有等级红包可领取
    /// </summary>
    /// <returns>-1=没有，>0=距离目标等级的距离</returns>
    public int CheckLevelHongBao()
    {
        // Reads the row after the number of level HongBao already claimed. It returns 0 when the
        // player has reached that row's level, otherwise the number of levels still missing. For
        // example, level 8 against a row level of "10" gives 2.
        JsonModels.LevelRedReward levelRedReward = JsonReader.Get().ReadConfigs<JsonModels.LevelRedReward>((GameGlobal.Get().PRecordManager.GetGameData().levelHongbao + 1).ToString());
        if (GameGlobal.Get().PRecordManager.GetPlayerData().level >= int.Parse(levelRedReward.level))
        {
            return 0;
        }
        return int.Parse(levelRedReward.level) - GameGlobal.Get().PRecordManager.GetPlayerData().level;
    }

    public void GetLevelHongbao()
    {
        // The claim counter moves on only inside the window's callback. Until the callback runs,
        // the same row stays pending and this method offers it again.
        JsonModels.LevelRedReward levelRedReward = JsonReader.Get().ReadConfigs<JsonModels.LevelRedReward>((GameGlobal.Get().PRecordManager.GetGameData().levelHongbao + 1).ToString());
        if (GameGlobal.Get().PRecordManager.GetPlayerData().level >= int.Parse(levelRedReward.level))
        {
            MoneyGuide.Get().HideGuide();
            // This local window hides the class field, so the field still refers to the last
            // UIMoneyAward window.
            UnityEngine.Component window = UIManager.Get().show(UIName.UIHongBaoOpen);
            window.GetComponent<UIHongBaoOpen>().SetMoney(MoneyUtil.GetRandomValue(levelRedReward.min, levelRedReward.max));
            window.GetComponent<UIHongBaoOpen>().SetAD(MoneyADUtil.SceneId.等级红包);
            window.GetComponent<UIHongBaoOpen>().SetCallBack(() =>
            {
                GameGlobal.Get().PRecordManager.GetGameData().levelHongbao++;
                GameGlobal.Get().PRecordManager.SaveGameData();
                MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.领红包, 1);
            });

        }
    }

    /// <summary>
    /// 检查是否有红包雨
    /// </summary>
    /// <returns>红包雨可用次数</returns>
    public int CheckHongBaoYu()
    {
        // Resets the daily rain count when the stored refresh time has passed, then returns the
        // rains left out of three.
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        if (MyTimeUtil.GetUnixTimeStamp() > gameData.hongbaoyuRefreshTime)
        {
            gameData.hongbaoyuRefreshTime = MyTimeUtil.GetNextDayFixTimeUnixTimeStamp();
            gameData.hongbaoyu = 0;
            GameGlobal.Get().PRecordManager.SaveGameData();
        }
        return _hongbaoyuCountMax - GameGlobal.Get().PRecordManager.GetGameData().hongbaoyu;
    }

    /// <summary>
    /// Held only in memory and starting at 0, so after a restart the first check reports no
    /// cooldown.
    /// </summary>
    long _hongbaoyuLastTime = 0;
    public string CheckHongBaoCD()
    {
        long now = MoneyUtil.GetUnixTimeStamp();
        long diff = now - _hongbaoyuLastTime;
        // Rains are 60 seconds apart. For example, a rain 45 seconds ago gives FormatTime(15); at
        // 60 seconds or more an empty string is returned.
        if (diff < 60)
        {
            return MyTimeUtil.FormatTime((int)(60 - diff));
        }
        else
        {
            return "";
        }
    }
    /// <summary>
    /// 领取红包雨
    /// </summary>
    /// <param name="count">个数</param>
    public void GetHongBaoYuAward(int count)
    {
        // The number of packets counted is capped at 100 per rain.
        if (count > 100)
        {
            count = 100;
        }

        _hongbaoyuLastTime = MoneyUtil.GetUnixTimeStamp();
        GameGlobal.Get().PRecordManager.GetGameData().hongbaoyu++;
        // The amount is red_rain times count, rounded to two decimals by formatting with "F2" and
        // parsing back. For example, 0.013 × 37 = 0.481 becomes 0.48.
        float value = float.Parse((float.Parse(MoneyUtil.GetHongBaoConfig().red_rain) * count).ToString("F2"));
        ShowAwardWindow(GameCurrency.CurrencyType.HongBao, value);
        GameGlobal.Get().PRecordManager.SaveGameData();
        MoneyTD.Get().SendDataCustom("MoneyRainAward");
    }

    /// <summary>
    /// 检查飞碟
    /// </summary>
    /// <returns>-1=没有飞碟</returns>
    public int CheckUFO()
    {
        // Returns -1 when this level's drop is zero or less, or when 30 UFOs have been taken
        // today. Otherwise it returns how many were taken today, not how many are left; for
        // example, 12 taken returns 12.
        CheckUFOCountRefresh();
        if (int.Parse(GetLevelConfig().drop) <= 0)
        {
            return -1;
        }
        if (_ufoCountMax - GameGlobal.Get().PRecordManager.GetGameData().ufoCount > 0)
            return GameGlobal.Get().PRecordManager.GetGameData().ufoCount;
        return -1;
    }

    /// <summary>
    /// UFO奖励
    /// </summary>
    public void GetUFOAward()
    {
        // Does not check the daily cap itself; callers rely on CheckUFO for that. The count is
        // saved along with the award.
        GameGlobal.Get().PRecordManager.GetGameData().ufoCount++;

        LevelConfig levelConfig = GetLevelConfig();
        // The reward is drop times a rate chosen from drop_rate. For example, drop "200" and rate
        // "0.5" give 100 gold.
        float addNum = int.Parse(levelConfig.drop) * float.Parse(MoneyUtil.RandomSimple(levelConfig.drop_rate.Split('|')));
        ShowAwardWindow(GameCurrency.CurrencyType.Gold, addNum);
        GameGlobal.Get().PRecordManager.SaveGameData();
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.领ufo次数, 1);
    }
    /// <summary>
    /// Unlike the shake and free gold refreshes, this one saves on every call, whether or not it
    /// reset the count.
    /// </summary>
    public void CheckUFOCountRefresh()
    {
        long now = MyTimeUtil.GetUnixTimeStamp();
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        if (now > gameData.ufoRefreshTime)
        {
            gameData.ufoRefreshTime = MyTimeUtil.GetNextDayFixTimeUnixTimeStamp();
            gameData.ufoCount = 0;
        }
        GameGlobal.Get().PRecordManager.SaveGameData();
    }
    /// <summary>
    /// 检查给玩家签到状态
    /// </summary>
    /// <returns>true=需要签到;false=不需要签到</returns>
    public bool CheckLoginStatus()
    {
        //玩家签到状态
        bool todayChecked = GameGlobal.Get().PRecordManager.GetPlayerData().today_checkin;
        // Returns true when GetDaysBetweenDate reports a day gap between the last check-in and
        // now. In that case it clears today_checkin and saves both records; otherwise it changes
        // nothing.
        long lastCheckInTime = GameGlobal.Get().PRecordManager.GetGameData().loginTime;

        // The result is not used, but the call still moves playDays forward on a new day, so it
        // changes saved data.
        int playerDays = GetPlayerDays();

        if (MoneyUtil.GetDaysBetweenDate(lastCheckInTime, MoneyUtil.GetUnixTimeStamp()) > 0)
        {
            if (GameGlobal.Get().PRecordManager.GetPlayerData().today_checkin)
            {
                GameGlobal.Get().PRecordManager.GetPlayerData().today_checkin = false;
            }
            // loginDay reaches 8 after the seventh claim. The next new day wraps it back to 1, so
            // check-in rows 1 to 7 repeat.
            if (GameGlobal.Get().PRecordManager.GetGameData().loginDay > 7)
            {
                GameGlobal.Get().PRecordManager.GetGameData().loginDay = 1;
            }
            GameGlobal.Get().PRecordManager.SavePlayerData();
            GameGlobal.Get().PRecordManager.SaveGameData();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Records whether this claim came through the double-reward ad. Only the gold branch reads it.
    /// </summary>
    bool login_ad;
    public void GetLoginAward(bool isdouble)
    {
        login_ad = isdouble;
        JsonModels.LoginConfig loginConfig = JsonReader.Get().ReadConfigs<LoginConfig>
            (GameGlobal.Get().PRecordManager.GetGameData().loginDay.ToString());
        // Type "1" rows give a random HongBao and ignore the ad flag. Other rows give the row's
        // value in gold, doubled after an ad; for example, value "50" gives 100.
        if ("1" == loginConfig.type)
        {
            MoneyAwardManager.Get().prepareAward(GameCurrency.CurrencyType.HongBao, MoneyUtil.GetRandomHongbao(), 1, 2);
            var window = UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward);
            window.Setup("红包奖励", "");
        }
        else if (login_ad)
        {
            ShowAwardWindow(GameCurrency.CurrencyType.Gold, int.Parse(loginConfig.value) * 2);
        }
        else
        {
            ShowAwardWindow(GameCurrency.CurrencyType.Gold, int.Parse(loginConfig.value));
        }
        // The day advances and the check-in time is stamped right away, whether or not the player
        // then collects the reward from the window.
        GameGlobal.Get().PRecordManager.GetGameData().loginDay++;
        GameGlobal.Get().PRecordManager.GetPlayerData().today_checkin = true;
        GameGlobal.Get().PRecordManager.GetGameData().loginTime = MoneyUtil.GetUnixTimeStamp();
        CustomEventManager.Instance().PostEvent(CustomEventId.CheckInSuccess); 
        GameGlobal.Get().PRecordManager.SaveGameData();
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.签到, 1);
        MoneyTD.Get().SendDataCustom("checkin");
    }

    /// <summary>
    /// 签到
    /// </summary>
    public void CheckIn(bool ad)
    {
        // A check-in is refused while today_checkin is set. CheckLoginStatus clears the flag on a
        // new day, so it must run before this method.
        if (GameGlobal.Get().PRecordManager.GetPlayerData().today_checkin)
        {
            UnityEngine.Debug.LogWarning("不可以重复签到！");
            return;
        }

        JsonModels.LoginConfig loginConfig = JsonReader.Get().ReadConfigs<LoginConfig>
            (GameGlobal.Get().PRecordManager.GetGameData().loginDay.ToString());

        // The ad is shown only for gold rows when requested. The reward follows only on a
        // successful ad, so a failed ad leaves the day unclaimed.
        if ("1" != loginConfig.type && ad)
        {
            MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.签到双倍奖励, (bool success) =>
            {
                if (success)
                {
                    this.GetLoginAward(true);
                }

            }, false);
        }
        else
        {
            this.GetLoginAward(false);
        }
    }

    /// <summary>
    /// Adds gold_output for each full gold_speed seconds since the last collection, up to a cap of
    /// gold_limit. Calls made before one interval has passed return the stored amount without
    /// changes.
    /// </summary>
    public int CheckEarnings()
    {
        LevelConfig levelConfig = GetLevelConfig();
        long now = MoneyUtil.GetUnixTimeStamp();
        long goldTime = GameGlobal.Get().PRecordManager.GetPlayerData().lastEarning_time;

        long lastGet = now - goldTime;
        long getNeedTime = long.Parse(levelConfig.gold_speed);

        if (lastGet < getNeedTime)
        {
            return GameGlobal.Get().PRecordManager.GetPlayerData().goldEarnings;
        }

        int max = int.Parse(levelConfig.gold_limit);

        //增加收益
        if (GameGlobal.Get().PRecordManager.GetPlayerData().goldEarnings < max)
        {
            // For example, with speed 60, output 5, limit 100, stored 40 and 250 seconds elapsed:
            // 250/60 = 4 intervals, and 40 + 20 = 60.
            int count = (int)(lastGet / getNeedTime);
            GameGlobal.Get().PRecordManager.GetPlayerData().goldEarnings += int.Parse(levelConfig.gold_output) * count;
            if (GameGlobal.Get().PRecordManager.GetPlayerData().goldEarnings > max)
            {
                GameGlobal.Get().PRecordManager.GetPlayerData().goldEarnings = max;
            }
        }
        // The timestamp moves to now, so the leftover seconds are dropped; in the example above
        // that is 10. The timestamp also moves when earnings were already at the cap.
        GameGlobal.Get().PRecordManager.GetPlayerData().lastEarning_time = MoneyUtil.GetUnixTimeStamp();

        return GameGlobal.Get().PRecordManager.GetPlayerData().goldEarnings;
    }

    /// <summary>
    /// 领取收益
    /// </summary>
    public void GetEarnings()
    {
        // Reads the earnings through CheckEarnings, then zeroes the stored amount before handing
        // out the reward.
        LevelConfig levelConfig = GetLevelConfig();
        int earnings = CheckEarnings();
        GameGlobal.Get().PRecordManager.GetPlayerData().goldEarnings = 0;

        // With a positive gold_limit this holds for any positive amount, which is then shown in
        // the ad window with videoType 2. Zero is sent straight through SendAward.
        if (earnings / float.Parse(levelConfig.gold_limit) > 0)
        {
            ShowAwardWindow(GameCurrency.CurrencyType.Gold, earnings, 2);
        }
        else
        {
            MoneyAwardManager.Get().SendAward(GameCurrency.CurrencyType.Gold, earnings, false);
            CustomEventManager.Instance().PostEvent(CustomEventId.YuanBaoEffect, earnings, "chanchu");
        }
    }

    /// <summary>
    /// 检查宝箱
    /// </summary>
    /// <returns>-1=没有</returns>
    public int CheckChest()
    {
        // Returns the chests left out of 20 today, with a floor of zero.
        CheckChestCountRefresh();
        int count = _chestCountMax - GameGlobal.Get().PRecordManager.GetGameData().chestCount;
        return count >= 0 ? count : 0;
    }

    /// <summary>
    /// 宝箱领取
    /// </summary>
    public void GetCheckAward()
    {
        // The count is raised and saved before the reward. Every tenth chest (10, 20) gives a
        // random HongBao; every other chest gives gold_click gold.
        GameGlobal.Get().PRecordManager.GetGameData().chestCount++;
        GameGlobal.Get().PRecordManager.SaveGameData();
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.领宝箱次数, 1);
        if (GameGlobal.Get().PRecordManager.GetGameData().chestCount % 10 == 0)
        {
            MoneyAwardManager.Get().prepareAward(GameCurrency.CurrencyType.HongBao, MoneyUtil.GetRandomHongbao(), 3, 1);
            var window = UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward);
            window.Setup("红包奖励", "");
        }
        else
        {
            GameGlobal.Get().PRecordManager.SaveGameData();
            LevelConfig levelConfig = GetLevelConfig();
            ShowAwardWindow(GameCurrency.CurrencyType.Gold, int.Parse(levelConfig.gold_click));
        }
        MoneyTD.Get().SendDataCustom("DBXAward");
    }
    /// <summary>
    /// Resets chestCount once the stored refresh time has passed, and saves on every call.
    /// </summary>
    public void CheckChestCountRefresh()
    {
        long now = MyTimeUtil.GetUnixTimeStamp();
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        if (now > gameData.chestRefreshTime)
        {
            gameData.chestRefreshTime = MyTimeUtil.GetNextDayFixTimeUnixTimeStamp();
            gameData.chestCount = 0;
        }
        GameGlobal.Get().PRecordManager.SaveGameData();
    }

    /// <summary>
    /// 检查新娘求婚
    /// </summary>
    /// <returns></returns>
    public int CheckWife()
    {
        // Scans wedding rows from the one after the last wedding, up to row 99, and stops at the
        // first missing row. It returns the id of the first row whose level the player has
        // reached, or 0 if there is none.
        int currentWifeIndex = GameGlobal.Get().PRecordManager.GetGameData().wifeWeddingRecord;
        int level = GameGlobal.Get().PRecordManager.GetPlayerData().level;
        for (int i = currentWifeIndex + 1; i < 100; i++)
        {
            JsonModels.WeddingConfig weddingConfig = JsonReader.Get().ReadConfigs<JsonModels.WeddingConfig>(i.ToString());
            if (weddingConfig == null)
            {
                break;
            }

            // A row above the player's level is skipped, not treated as a stop, so a later row
            // with a lower level can still be returned.
            if (level >= int.Parse(weddingConfig.level))
            {
                return int.Parse(weddingConfig.id);
            }
        }
        return 0;
    }
    /// <summary>
    /// 新娘求婚
    /// </summary>
    public string WeddingWife()
    {
        // Expects CheckWife to find a row with at least one of its three wives not yet owned. The
        // chosen id is appended to wifeList and becomes wifeWeddingRecord, which moves the next
        // CheckWife scan past this row.
        int id = CheckWife();
        JsonModels.WeddingConfig weddingConfig = JsonReader.Get().ReadConfigs<JsonModels.WeddingConfig>(id.ToString());

        string choose = "";
        string list = GameGlobal.Get().PRecordManager.GetGameData().wifeList;
        if (!HaveWife(weddingConfig.wife_1))
        {
            choose = choose + weddingConfig.wife_1 + "|";
        }
        if (!HaveWife(weddingConfig.wife_2))
        {
            choose = choose + weddingConfig.wife_2 + "|";
        }
        if (!HaveWife(weddingConfig.wife_3))
        {
            choose = choose + weddingConfig.wife_3 + "|";
        }
        // Cuts the trailing '|' that the three appends leave behind before the list is split and a
        // random entry chosen.
        choose = choose.Remove(choose.Length - 1);
        string show = MoneyUtil.RandomSimple(choose.Split('|'));
        // wifeList is a '|' separated list of ids, with no separator before the first id.
        if (list.Length > 0)
        {
            GameGlobal.Get().PRecordManager.GetGameData().wifeList = GameGlobal.Get().PRecordManager.GetGameData().wifeList + "|" + show;
        }
        else
        {
            GameGlobal.Get().PRecordManager.GetGameData().wifeList = show;
        }

        GameGlobal.Get().PRecordManager.GetGameData().wifeWeddingRecord = id;
        GameGlobal.Get().PRecordManager.GetGameData().wifeShowing = show;

        GameGlobal.Get().PRecordManager.SaveGameData();
        return show;
    }

    /// <summary>
    /// 是否拥有新娘
    /// </summary>
    /// <param name="id">新娘id</param>
    public bool HaveWife(string id)
    {
        // Wrapping the list and the id in '|' makes the match exact. For example, "|3|11|" does
        // not contain "|1|".
        return ("|" + GameGlobal.Get().PRecordManager.GetGameData().wifeList + "|").Contains("|" + id + "|");
    }

    /// <summary>
    /// 获取两个不重复的其他新娘
    /// </summary>
    /// <returns></returns>
    public string[] GetOtherWifes()
    {
        //比较
        string list = GameGlobal.Get().PRecordManager.GetGameData().wifeList;
        // Gathers the owned ids from 1 to 18, shuffles them and returns the first two, so at least
        // two must be owned for index 1 to exist.
        string totallist = "";
        for (int i = 1; i <= 18; i++)
        {
            if (HaveWife(i.ToString()))
            {
                if (totallist.Length > 0)
                {
                    totallist = totallist + "|" + i.ToString();
                }
                else
                {
                    totallist = i.ToString();
                }
            }
        }

        string[] newArr = MoneyUtil.RandomSortList(totallist.Split('|'));
        return new string[] { newArr[0], newArr[1] };
    }

    /// <summary>
    /// Result of CheckLevelUpStatues; gold holds the cost of one level part.
    /// </summary>
    public class LevelUpStatus
    {
        public bool max;//检查等级是否达到极限
        public bool ready;//检查是否可以升级
        public int gold;//还缺少的金币数量
        public bool showAD; //是否显示广告升级图标
        public float part; //检查进度
    }
    //---玩家信息修改接口

    public LevelUpStatus CheckLevelUpStatues()
    {
        // A level is bought in lv_part parts that each cost gold_lv / lv_part, with integer
        // division. For example, 1000 / 3 = 333 gold per part.
        LevelUpStatus info = new LevelUpStatus();
        JsonModels.LevelConfig levelConfig = GetLevelConfig();
        info.gold = int.Parse(levelConfig.gold_lv) / int.Parse(levelConfig.lv_part);
        if (GameGlobal.Get().PRecordManager.GetPlayerData().gold >= info.gold)
        {
            info.ready = true;
        }
        else if (GameGlobal.Get().PRecordManager.GetGameData().lingyuanbaoCount < _freeGoldPartCountMax)
        {
            // The ad icon is offered only when gold is short and fewer than 10 video gold grants
            // have been used today.
            info.showAD = true;
        }
        // Progress is parts bought divided by parts needed. For example, 2 / 3 ≈ 0.667.
        info.part = GameGlobal.Get().PRecordManager.GetPlayerData().level_part / float.Parse(levelConfig.lv_part);
        UnityEngine.Debug.Log("max" + info.max);
        UnityEngine.Debug.Log("ready" + info.ready);
        UnityEngine.Debug.Log("gold" + info.gold);
        UnityEngine.Debug.Log("showAD" + info.showAD);
        UnityEngine.Debug.Log("part" + info.part);
        return info;
    }

    public int LevelUp()
    {
        // Returns 0 when gold is short, 1 when one part was bought, and 2 when that purchase
        // completed the level. The config is read before the level changes, so the cost is the
        // current level's.
        JsonModels.LevelConfig levelConfig = GetLevelConfig();
        //检查钱够不够
        int gold = int.Parse(levelConfig.gold_lv) / int.Parse(levelConfig.lv_part);

        if (GameGlobal.Get().PGameCurrency.IsCurrencyEnough(GameCurrency.CurrencyType.Gold, gold))
        {

            if (GameGlobal.Get().PGameCurrency.ConsumeCurrency(GameCurrency.CurrencyType.Gold, gold))
            {
                GameGlobal.Get().PRecordManager.GetPlayerData().level_part++;
            }
            //满了升级
            if (GameGlobal.Get().PRecordManager.GetPlayerData().level_part == int.Parse(levelConfig.lv_part))
            {
                // The check is for equality right after buying a part. For example, with lv_part 3
                // the third successful call raises the level and sets level_part back to 0.
                GameGlobal.Get().PRecordManager.GetPlayerData().level++;
                GameGlobal.Get().PRecordManager.GetPlayerData().level_part = 0;

                // QuestChange adds a promotion point, and MoneyQuest gets the same level-up
                // separately.
                QuestChange(MoneyQuest.QuestType.升等级, 1);

                MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.升等级, 1);
                MoneyTD.Get().SendEvent_LevelUp(GameGlobal.Get().PRecordManager.GetPlayerData().level);
                MoneyTD.Get().SetLevel(GameGlobal.Get().PRecordManager.GetPlayerData().level);
                MoneyHttp.Get().SendActionLevelUp(OnSendActionLevelUpBack);
                return 2;
            }
            else
            {
                // After level 5, buying a part without levelling up shows an interstitial ad.
                if (GameGlobal.Get().PRecordManager.GetPlayerData().level > 5)
                {
                    MoneyADUtil.Get().ShowInters();
                }
                return 1;
            }

        }
        return 0;
    }
    /// <summary>
    /// Counts level-up reports the server accepted; a failed report only shows a toast.
    /// </summary>
    void OnSendActionLevelUpBack(bool success)
    {
        if (success)
        {
            Debug.Log("升级上报完成");
            GameGlobal.Get().PRecordManager.GetGameData().sendActionLevelUp++;
        }
        else
        {
            FPSCommon.Get().Toast("网络通讯异常，请恢复正常网络后重试");
        }
    }

    /// <summary>
    /// 刷新免费领元宝
    /// </summary>
    public void CheckRefreshLingyuanbao()
    {
        // Clears the daily video gold count and the auto flag when the refresh time has passed,
        // and saves on every call.
        long now = MyTimeUtil.GetUnixTimeStamp();
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        if (now > gameData.lingyuanbaoRefreshTime)
        {
            gameData.lingyuanbaoRefreshTime = MyTimeUtil.GetNextDayFixTimeUnixTimeStamp();
            gameData.lingyuanbaoCount = 0;
            gameData.autoLingyuanbao = false;
        }
        GameGlobal.Get().PRecordManager.SaveGameData();
    }

    /// <summary>
    /// 检查是否可以自动领取
    /// </summary>
    /// <returns>true=自动领取，false=上限</returns>
    public bool AutoLingyuanbao()
    {
        // Refreshes first, so on a new day this returns false until SetAutoLingyuanbao turns the
        // flag on again.
        CheckRefreshLingyuanbao();
        return GameGlobal.Get().PRecordManager.GetGameData().autoLingyuanbao;
    }

    /// <summary>
    /// 让第一次的自动领取开启
    /// </summary>
    public void SetAutoLingyuanbao()
    {
        GameGlobal.Get().PRecordManager.GetGameData().autoLingyuanbao = true;
        GameGlobal.Get().PRecordManager.SaveGameData();
    }

    public bool Lingyuanbao()
    {
        CheckRefreshLingyuanbao();
        // The cap here is GameConfig.LingyuanbaoLimit, while CheckLevelUpStatues compares the same
        // counter with _freeGoldPartCountMax.
        if (GameConfig.LingyuanbaoLimit <= GameGlobal.Get().PRecordManager.GetGameData().lingyuanbaoCount)
        {
            FPSCommon.Get().Toast("今天已经达到上限。");
            return false;
        }

        int value = int.Parse(GetLevelConfig().gold_video);
        // The count is raised and saved before the window opens, so closing the window still uses
        // up the grant.
        GameGlobal.Get().PRecordManager.GetGameData().lingyuanbaoCount++;
        GameGlobal.Get().PRecordManager.SaveGameData();

        ShowAwardWindow(GameCurrency.CurrencyType.Gold, value);
        return true;
    }

    /// <summary>
    /// 14天活动状态
    /// </summary>
    /// <returns>0=未开启，1=开启中，2=已打开可重置</returns>
    public int GetActive14DaysStatus()
    {
        // An event time of zero means no round has started. Otherwise the status depends on how
        // many of the round's three quests are claimed and whether 86400 seconds (24 hours) have
        // passed since the round started.
        if (GameGlobal.Get().PRecordManager.GetGameData().active14DaysTimes == 0)
        {
            return 0;
        }
        int now = GameGlobal.Get().PRecordManager.GetGameData().active14DaysNow;
        long time = GameGlobal.Get().PRecordManager.GetGameData().active14DaysTimes;
        int completeCount = 0;
        for (int i = 1; i <= 3; i++)
        {
            MoneyQuest.QuestData questData = MoneyQuest.Get().GetQuest("active14Days-" + now + "-" + i);
            if (questData.status == MoneyQuest.QuestStatus.已领奖)
            {
                completeCount++;
            }
        }
        // When all three are claimed, the result is 1 during the 24 hours and 0 afterwards, so a
        // new round can be started.
        if (completeCount == 3)
        {
            //已领取完毕
            if (MoneyUtil.GetUnixTimeStamp() - time > 60 * 60 * 24)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            // Past 24 hours with claims still open, the active quests are locked and 2 is
            // returned; Active14DaysRestart can then unlock them.
            if (MoneyUtil.GetUnixTimeStamp() - time > 60 * 60 * 24)
            {
                //更新状态
                for (int i = 1; i <= 3; i++)
                {
                    MoneyQuest.QuestData questData = MoneyQuest.Get().GetQuest("active14Days-" + now + "-" + i);
                    if (questData != null && questData.status == MoneyQuest.QuestStatus.激活中)
                    {
                        questData.status = MoneyQuest.QuestStatus.已锁定;
                    }
                }
                return 2;
            }
            else
            {
                return 1;
            }
        }
    }

    public List<MoneyQuest.QuestData> GetActive14DaysQuests()
    {
        // Round 0 is read as round 1. Each of the three slots is created on first request from the
        // round's config row, with the 未开启 status.
        int now = GameGlobal.Get().PRecordManager.GetGameData().active14DaysNow;
        if (now == 0) now = 1;
        Activity14DaysConfig config = JsonReader.Get().ReadConfigs<Activity14DaysConfig>(now.ToString());
        List<MoneyQuest.QuestData> data = new List<MoneyQuest.QuestData>(3);
        // Quest names are "active14Days-" + round + "-" + slot. For example, round 3 slot 2 is
        // "active14Days-3-2".
        string questName1 = "active14Days-" + now + "-" + 1;
        MoneyQuest.QuestData questData1 = MoneyQuest.Get().GetQuest(questName1);
        if (questData1 == null)
        {
            questData1 = MoneyQuest.Get().AddQuest(questName1, (MoneyQuest.QuestType)(int.Parse(config.task1_type))
                , int.Parse(config.task1_target), MoneyQuest.QuestStatus.未开启);
            questData1.desc = config.task1_desc;
            // Creating a slot deletes the same slot from the previous round, so only the current
            // round's quests remain.
            MoneyQuest.Get().DeleteQuest("active14Days-" + (now - 1) + "-" + 1);
        }
        data.Add(questData1);
        string questName2 = "active14Days-" + now + "-" + 2;
        MoneyQuest.QuestData questData2 = MoneyQuest.Get().GetQuest(questName2);
        if (questData2 == null)
        {
            questData2 = MoneyQuest.Get().AddQuest(questName2, (MoneyQuest.QuestType)(int.Parse(config.task2_type))
                , int.Parse(config.task2_target), MoneyQuest.QuestStatus.未开启);
            questData2.desc = config.task2_desc;
            MoneyQuest.Get().DeleteQuest("active14Days-" + (now - 1) + "-" + 2);
        }
        data.Add(questData2);
        string questName3 = "active14Days-" + now + "-" + 3;
        MoneyQuest.QuestData questData3 = MoneyQuest.Get().GetQuest(questName3);
        if (questData3 == null)
        {
            questData3 = MoneyQuest.Get().AddQuest(questName3, (MoneyQuest.QuestType)(int.Parse(config.task3_type))
                , int.Parse(config.task3_target), MoneyQuest.QuestStatus.未开启);
            questData3.desc = config.task3_desc;
            MoneyQuest.Get().DeleteQuest("active14Days-" + (now - 1) + "-" + 3);
        }
        data.Add(questData3);

        return data;
    }
    /// <summary>
    /// 发送14天活动奖励
    /// </summary>
    /// <param name="number">任务数量：1，2，3</param>
    /// <returns></returns>
    public bool Active14DaysAwardSend(int number)
    {
        // Selects the reward type row and amount for task 1, 2 or 3 of the current round and opens
        // the award window. Any other number returns false. Quest status is left to the caller.
        int now = GameGlobal.Get().PRecordManager.GetGameData().active14DaysNow;
        Activity14DaysConfig config = JsonReader.Get().ReadConfigs<Activity14DaysConfig>(now.ToString());
        GameCurrency.CurrencyType currencyType;
        float currencyValue;
        if (number == 1)
        {
            MoneyAwardType configAward = JsonReader.Get().ReadConfigs<MoneyAwardType>(config.task1_rewardType);
            currencyType = MoneyUtil.GetCurrencyTypeForString(configAward.id);
            currencyValue = float.Parse(config.task1_rewardValue);
        }
        else if (number == 2)
        {
            MoneyAwardType configAward = JsonReader.Get().ReadConfigs<MoneyAwardType>(config.task2_rewardType);
            currencyType = MoneyUtil.GetCurrencyTypeForString(configAward.id);
            currencyValue = float.Parse(config.task2_rewardValue);
        }
        else if (number == 3)
        {
            MoneyAwardType configAward = JsonReader.Get().ReadConfigs<MoneyAwardType>(config.task3_rewardType);
            currencyType = MoneyUtil.GetCurrencyTypeForString(configAward.id);
            currencyValue = float.Parse(config.task3_rewardValue);
        }
        else { return false; }
        ShowAwardWindow(currencyType, currencyValue);
        return true;
    }

    public void Active14DaysStart()
    {
        // The round number is raised before the quests are built, so GetActive14DaysQuests creates
        // the new round's names and deletes the old ones.
        GameGlobal.Get().PRecordManager.GetGameData().active14DaysNow++;

        MoneyTD.Get().SendDataCustom("Active14Days", GameGlobal.Get().PRecordManager.GetGameData().active14DaysNow.ToString());
        //生成任务
        GetActive14DaysQuests();
        int now = GameGlobal.Get().PRecordManager.GetGameData().active14DaysNow;
        for (int i = 1; i <= 3; i++)
        {
            MoneyQuest.QuestData questData = MoneyQuest.Get().GetQuest("active14Days-" + now + "-" + i);
            if (questData != null && questData.status == MoneyQuest.QuestStatus.未开启)
            {
                questData.status = MoneyQuest.QuestStatus.激活中;
            }
        }
        // Stamping the start time makes GetActive14DaysStatus treat the round as started, with a
        // fresh 24-hour window.
        GameGlobal.Get().PRecordManager.GetGameData().active14DaysQuestCount = 0;
        GameGlobal.Get().PRecordManager.GetGameData().active14DaysTimes = MoneyUtil.GetUnixTimeStamp();
        GameGlobal.Get().PRecordManager.SaveGameData();
    }

    public bool Active14DaysRestart()
    {
        // Moves locked quests of the current round back to active and restarts the 24-hour window.
        // It always returns true.
        int now = GameGlobal.Get().PRecordManager.GetGameData().active14DaysNow;
        for (int i = 1; i <= 3; i++)
        {
            MoneyQuest.QuestData questData = MoneyQuest.Get().GetQuest("active14Days-" + now + "-" + i);
            if (questData != null && questData.status == MoneyQuest.QuestStatus.已锁定)
            {
                questData.status = MoneyQuest.QuestStatus.激活中;
            }
        }
        GameGlobal.Get().PRecordManager.GetGameData().active14DaysTimes = MoneyUtil.GetUnixTimeStamp();
        GameGlobal.Get().PRecordManager.SaveGameData();
        MoneyTD.Get().SendDataCustom("Reset14Days", now.ToString());
        return true;
    }

    public JsonModels.Activity14DaysConfig GetActivity14DaysConfig()
    {
        int now = GameGlobal.Get().PRecordManager.GetGameData().active14DaysNow;
        return JsonReader.Get().ReadConfigs<JsonModels.Activity14DaysConfig>(now.ToString());
    }

    public bool PromotionUpgrade()
    {
        // Promotion points are spent, not just compared. For example, with 7 points and a target
        // of 5, the level rises by one and 2 points remain.
        int level = GameGlobal.Get().PRecordManager.GetGameData().promotionLevel;
        JsonModels.PromotionConfig config = JsonReader.Get().ReadConfigs<JsonModels.PromotionConfig>(level.ToString());
        //检查积分
        if (GameGlobal.Get().PRecordManager.GetGameData().promotionPoint >= int.Parse(config.target))
        {
            GameGlobal.Get().PRecordManager.GetGameData().promotionPoint -= int.Parse(config.target);
            GameGlobal.Get().PRecordManager.GetGameData().promotionLevel = level + 1;
            GameGlobal.Get().PRecordManager.SaveGameData();
            return true;
        }
        return false;
    }

    public Dictionary<string, PromotionConfig> GetPromotionConfig()
    {
        // Returns the whole promotion table keyed by row id.
        return JsonReader.Get().ReadConfigs<JsonModels.PromotionConfig>();
    }
    private void QuestChange(MoneyQuest.QuestType type, int value)
    {
        // Only level-up events add promotion points, one point per level.
        if (type == MoneyQuest.QuestType.升等级)
        {
            GameGlobal.Get().PRecordManager.GetGameData().promotionPoint++;
            GameGlobal.Get().PRecordManager.SaveGameData();
        }
    }

    /// <summary>
    /// 检查日常活动是否可领取
    /// </summary>
    public bool CheckDailyTask()
    {
        // Quests are keyed by each row's taskDesc. A missing quest is created with its type parsed
        // from the enum name in the row. The method returns true at the first completed quest, so
        // rows after it are not created or reset in that call.
        Dictionary<string, DailyTaskConfig> config = JsonReader.Get().ReadConfigs<DailyTaskConfig>();
        foreach (KeyValuePair<string, DailyTaskConfig> item in config)
        {
            MoneyQuest.QuestData task = MoneyQuest.Get().GetQuest(item.Value.taskDesc);
            if (task == null)
            {
                //添加任务
                MoneyQuest.QuestType type1 = (MoneyQuest.QuestType)System.Enum.Parse(typeof(MoneyQuest.QuestType), item.Value.type);
                MoneyQuest.Get().AddQuest(item.Value.taskDesc, type1, int.Parse(item.Value.target), MoneyQuest.QuestStatus.激活中);
            }
            else
            {
                //检查是否需要重置
                if (MoneyUtil.GetDaysBetweenDate(task.startTime, MoneyUtil.GetUnixTimeStamp()) > 0)
                {
                    // A day gap since the quest started resets that quest and also zeroes the
                    // daily points and the HongBao flag.
                    MoneyQuest.Get().ResetQuest(item.Value.taskDesc);
                    GameGlobal.Get().PRecordManager.GetGameData().dailyPoint = 0;
                    GameGlobal.Get().PRecordManager.GetGameData().dailyPointHongbao = false;
                }
                if (MoneyQuest.Get().GetQuest(item.Value.taskDesc).status == MoneyQuest.QuestStatus.已完成)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 增加日常活动的积分。
    /// </summary>
    /// <param name="point">增加的积分</param>
    /// <returns>返回非空时，代表获得了奖励</returns>
    public DailyActivityConfig AddDailyPoint(int point)
    {
        Dictionary<string, DailyActivityConfig> config = JsonReader.Get().ReadConfigs<DailyActivityConfig>();

        //检查是哪个奖励
        int lastPoint = GameGlobal.Get().PRecordManager.GetGameData().dailyPoint;
        // Points are saved before the thresholds are scanned, so the new total is kept even when
        // no reward is crossed.
        GameGlobal.Get().PRecordManager.GetGameData().dailyPoint += point;
        GameGlobal.Get().PRecordManager.SaveGameData();
        foreach (KeyValuePair<string, DailyActivityConfig> item in config)
        {
            int target = int.Parse(item.Value.avtivityValue);
            // A row is returned when the new points pass its threshold for the first time. For
            // example, 30 → 50 crosses 40. If several rows are crossed, only the first one met in
            // the dictionary's enumeration is returned.
            if (target > lastPoint && target <= GameGlobal.Get().PRecordManager.GetGameData().dailyPoint)
            {
                return item.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 领次数
    /// </summary>
    /// <returns></returns>
    public int GetZhuanPanCount()
    {
        // Refreshes before reading, so a passed refill time sets the count back to 10 first.
        CheckZhuanPanRefresh();
        return GameGlobal.Get().PRecordManager.GetGameData().luckeyWheelCount;
    }

    void CheckZhuanPanRefresh()
    {

        long time = MoneyUtil.GetUnixTimeStamp();
        // The count is refilled to 10, not added to. The next refill is set for the next 12:00,
        // 18:00 or midnight in local DateTime.Now.
        if (time >= GameGlobal.Get().PRecordManager.GetGameData().luckeywheelTargetTime)
        {
            GameGlobal.Get().PRecordManager.GetGameData().luckeyWheelCount = 10;

            int hour = MoneyUtil.GetHour();
            System.DateTime next = System.DateTime.Now;
            // For example, at hour 14 the next refill is 18:00 today; from 18:00 on it is 00:00
            // tomorrow.
            if (hour < 12)
            {
                next = new System.DateTime(next.Year, next.Month, next.Day, 12, 0, 0);
            }
            else if (hour < 18)
            {
                next = new System.DateTime(next.Year, next.Month, next.Day, 18, 0, 0);
            }
            else
            {
                next = next.AddDays(1);
                next = new System.DateTime(next.Year, next.Month, next.Day);
            }
            GameGlobal.Get().PRecordManager.GetGameData().luckeywheelTargetTime = MoneyUtil.GetUnixTimeStamp(next);
            GameGlobal.Get().PRecordManager.SaveGameData();
        }
    }

    /// <summary>
    /// 进行一次大转盘
    /// </summary>
    /// <returns>1-6的数字</returns>
    public int DrawZhuanPan()
    {

        // Returns 0 when no spins are left; otherwise it uses one spin and returns a slot from 1
        // to 6.
        if (GameGlobal.Get().PRecordManager.GetGameData().luckeyWheelCount <= 0)
        {
            return 0;
        }
        GameGlobal.Get().PRecordManager.GetGameData().luckeyWheelCount--;

        GameGlobal.Get().PRecordManager.SaveGameData();
        MoneyQuest.Get().ChangeQuest(MoneyQuest.QuestType.大转盘次数, 1);

        Dictionary<string, LuckyWheelConfig> config = JsonReader.Get().ReadConfigs<LuckyWheelConfig>();
        int allWeight = 0;
        int[] weights = new int[6];
        // Players with at least 400000 HongBao draw with the weight_2 column; everyone else uses
        // weight_1. Rows "1" to "6" must exist.
        if (GameGlobal.Get().PGameCurrency.IsCurrencyEnough(GameCurrency.CurrencyType.HongBao, 400000))
        {
            for (int i = 0; i < 6; i++)
            {
                int weight = int.Parse(config[(i + 1).ToString()].weight_2);
                weights[i] = weight;
                allWeight += weight;
            }
        }
        else
        {
            for (int i = 0; i < 6; i++)
            {
                int weight = int.Parse(config[(i + 1).ToString()].weight_1);
                weights[i] = weight;
                allWeight += weight;
            }
        }

        // Random.Range with int arguments leaves out the upper bound, so the draw is from 0 to
        // allWeight - 1.
        int random = Random.Range(0, allWeight);
        //得到随机数，计算出再哪个value,返回给客户端               
        int curentAllWeight = 0;
        int retIndex = 1;
        for (int i = 0; i < weights.Length; i++)
        {
            curentAllWeight += weights[i];
            // The first slot whose running total goes above the draw wins. For example, with
            // weights 10 and 20, a draw of 25 passes 10 and then hits 30, which gives slot 2. If
            // all weights are zero, slot 1 is returned.
            if (curentAllWeight > random && random <= curentAllWeight + weights[i])
            {
                retIndex = i + 1; break;
            }
        }

        MoneyTD.Get().SendDataCustom("luckywheel");

        return retIndex;
    }

    //每天的红包
    /// <summary>
    /// 检查每日在线红包
    /// </summary>
    /// <returns>返回可领取次数</returns>
    public int GetOnlineHongbao()
    {
        // Returns the claims left today after the refresh, which sets the count to 5 on a new day.
        CheckRefreshOnlineHongbao();
        return GameGlobal.Get().PRecordManager.GetGameData().onlineHongbaoCount;
    }

    /// <summary>
    /// 领取每日在线红包
    /// </summary>
    public void LingquOnlineHongbao()
    {
        // The count drops and the time is stamped only when the window invokes its callback, while
        // the event is reported as soon as the window opens.
        UnityEngine.Component window = UIManager.Get().show(UIName.UIHongBaoOpen);
        window.GetComponent<UIHongBaoOpen>().SetCallBack(() =>
        {
            GameGlobal.Get().PRecordManager.GetGameData().lastOnlineHongbaoTime = MoneyUtil.GetUnixTimeStamp();
            GameGlobal.Get().PRecordManager.GetGameData().onlineHongbaoCount--;
            GameGlobal.Get().PRecordManager.SaveGameData();
        });
        window.GetComponent<UIHongBaoOpen>().SetMoney(MoneyUtil.GetRandomHongbao());
        window.GetComponent<UIHongBaoOpen>().SetAD(MoneyADUtil.SceneId.每日在线红包);

        MoneyTD.Get().SendDataCustom("onlineHongbao");
    }

    /// <summary>
    /// 刷新每日在线时长活动
    /// </summary>
    private void CheckRefreshOnlineHongbao()
    {
        // Works by day gap from the last refresh time rather than by a stored next-refresh time,
        // and resets to 5 claims.
        long last = GameGlobal.Get().PRecordManager.GetGameData().onlineHongbaoRefreshTime;
        if (MoneyUtil.GetDaysBetweenDate(last, MoneyUtil.GetUnixTimeStamp()) > 0)
        {
            GameGlobal.Get().PRecordManager.GetGameData().onlineHongbaoCount = 5;
            GameGlobal.Get().PRecordManager.GetGameData().onlineHongbaoRefreshTime = MoneyUtil.GetUnixTimeStamp();
            GameGlobal.Get().PRecordManager.SaveGameData();
        }
    }

    public int CheckGlobalQuest()
    {
        // The quest is created with a target of 999999999 so that it keeps counting ads; its
        // completion is returned as the running total.
        MoneyQuest.QuestData data = MoneyQuest.Get().GetQuest(_questName_TotalADCount);
        if (data == null)
        {
            data = MoneyQuest.Get().AddQuest(_questName_TotalADCount, MoneyQuest.QuestType.广告次数, 999999999, MoneyQuest.QuestStatus.激活中);
        }
        return data.completion;
    }

    /// <summary>
    /// 每日在线时间红包奖励
    /// </summary>
    public int GetDailyOnlineTimeHongbaoInfo()
    {
        // The quest has a target of 10. On a new day it is reset, and the count of today's claims
        // goes back to 0.
        MoneyQuest.QuestData data = MoneyQuest.Get().GetQuest(_questName_DailyOnlineTimeHongBao);
        if (data == null)
        {
            data = MoneyQuest.Get().AddQuest(_questName_DailyOnlineTimeHongBao, MoneyQuest.QuestType.累计在线时长, 10, MoneyQuest.QuestStatus.激活中);
        }

        if (MoneyUtil.GetDaysBetweenDate(GameGlobal.Get().PRecordManager.GetGameData().dailyOnlineTimeHongbaoTime, MoneyUtil.GetUnixTimeStamp()) > 0)
        {
            MoneyQuest.Get().ResetQuest(_questName_DailyOnlineTimeHongBao);
            GameGlobal.Get().PRecordManager.GetGameData().dailyOnlineTimeHongbaoTime = MoneyUtil.GetUnixTimeStamp();
            GameGlobal.Get().PRecordManager.GetGameData().dailyOnlineTimeHongbaoGet = 0;
            GameGlobal.Get().PRecordManager.SaveGameData();
        }

        return data.completion;
    }

    /// <summary>
    /// Allows at most four claims per day; the counter is reset by GetDailyOnlineTimeHongbaoInfo.
    /// </summary>
    public bool GetDailyOnlineTimeHongbaoAward()
    {
        //已领取第四次，不再发
        if (GameGlobal.Get().PRecordManager.GetGameData().dailyOnlineTimeHongbaoGet >= 4)
        {
            return false;
        }

        float value = MoneyUtil.GetRandomHongbao();
        ShowAwardWindow(GameCurrency.CurrencyType.HongBao, value);
        GameGlobal.Get().PRecordManager.GetGameData().dailyOnlineTimeHongbaoGet++;
        GameGlobal.Get().PRecordManager.SaveGameData();
        return true;
    }

    /// <summary>
    /// Runs the four Tixian checks for their side effects, creating or resetting ad quests, and
    /// ignores their status results.
    /// </summary>
    public void CheckTixianAll()
    {
        CheckTixianNextDayQuest();
        CheckTixianBaseQuest();
        CheckTixian2030();
        CheckTixianLevel50();
    }
    /// <summary>
    /// 检查新玩家首日提现任务
    /// </summary>
    /// <returns>0=失败，1=需要等多少天，2=需要等待多长时间，3=需要多少级，4=需要打广告的数量，5=可提现</returns>
    public int CheckTixianNextDayQuest()
    {
        // Returns 1 for too few play days, 2 for too little time since the last cash-out, 3 for
        // too low a level, 4 once the ad quest exists, and 0 when the row is missing. Whether the
        // ad quest is finished is read from the quest itself.
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        JsonPlayerData playerData = GameGlobal.Get().PRecordManager.GetPlayerData();
        int id = gameData.tixianNextDayQuestId;

        int playerDay = GetPlayerDays();
        // From the second play day on, an unset id is set to 1, and this call reads row 1.
        if (id == 0 && playerDay > 1)
        {
            //首次检查该任务
            id = 1;
            GameGlobal.Get().PRecordManager.GetGameData().tixianNextDayQuestId = 1;
            GameGlobal.Get().PRecordManager.SaveGameData();
        }
        // On play day one the id stays 0, so row "0" is read.
        NewPlayerD2CashOut config = JsonReader.Get().ReadConfigs<NewPlayerD2CashOut>(id.ToString());

        if (config != null)
        {
            //检查是否可提现，并开始任务
            if (playerDay < int.Parse(config.RequireLogin))
            {
                return 1;
            }

            // RequireInterval is in hours. For example, "24" needs 86400 seconds since
            // tixianNextDayTime.
            if (MoneyUtil.GetUnixTimeStamp() - gameData.tixianNextDayTime < int.Parse(config.RequireInterval) * 3600)
            {
                //等待时间不够
                return 2;
            }
            if (playerData.level < int.Parse(config.RequireLv))
            {
                return 3;
            }
            //检查视频观看
            MoneyQuest.QuestData data = MoneyQuest.Get().GetQuest(questName_TixianNextDay + "_" + id);
            // A quest in the 未开启 status is reset so that ad counting starts again.
            if (data == null)
            {
                MoneyQuest.Get().AddQuest(questName_TixianNextDay + "_" + id, MoneyQuest.QuestType.广告次数, int.Parse(config.RequireVideo), MoneyQuest.QuestStatus.激活中);
            }
            else if (data.status == MoneyQuest.QuestStatus.未开启)
            {
                MoneyQuest.Get().ResetQuest(questName_TixianNextDay + "_" + id);
            }

            return 4;
        }
        return 0;
    }

    /// <summary>
    /// 最终提现动作（时间+任务）。
    /// 必须先检查别的再提现，以免造成误扣钱。
    /// </summary>
    public bool FinalTixianNextDay(int targetId)
    {
        // The target id must match the current row, so a stale request cannot cash out a later
        // row.
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        JsonPlayerData playerData = GameGlobal.Get().PRecordManager.GetPlayerData();
        int curId = gameData.tixianNextDayQuestId;
        if (targetId != curId)
        {
            return false;
        }
        int id = gameData.tixianNextDayQuestId;
        //检查扣钱
        NewPlayerD2CashOut config = JsonReader.Get().ReadConfigs<NewPlayerD2CashOut>(id.ToString());
        // HongBao is spent first; the quest, id and time change only when ConsumeCurrency
        // succeeds.
        if (GameGlobal.Get().PGameCurrency.ConsumeCurrency(GameCurrency.CurrencyType.HongBao, float.Parse(config.Money)))
        {
            //删除数据库
            MoneyQuest.Get().DeleteQuest(questName_TixianNextDay + "_" + id);
            GameGlobal.Get().PRecordManager.GetGameData().tixianNextDayQuestId++;
            GameGlobal.Get().PRecordManager.GetGameData().tixianNextDayTime = MoneyUtil.GetUnixTimeStamp();
            GameGlobal.Get().PRecordManager.SaveGameData();

            MoneyTD.Get().SendDataCustom("cash_day2", id.ToString());

            return true;
        }
        else
        {
            return false;
        }

    }

    public void CheckTixianBaseQuest()
    {
        // Checks every CashOut row, so ad quests are created for all rows the player qualifies
        // for.
        Dictionary<string, CashOut> cashOutList = JsonReader.Get().ReadConfigs<CashOut>();
        foreach (KeyValuePair<string, CashOut> item in cashOutList)
        {
            CheckTixianBaseQuest(item.Value);
        }
    }
    /// <summary>
    /// 检查新玩家基础提现任务
    /// </summary>
    /// <returns>0=失败，1=需要等多少天，2=需要等待多长时间，3=需要多少级，4=需要打广告的数量，5=可提现</returns>
    public int CheckTixianBaseQuest(CashOut config)
    {
        // Returns 1 for too few play days, 3 for too low a level, 4 while the ad quest is active,
        // and 0 otherwise. This track has no time check, so it never returns 2.
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        JsonPlayerData playerData = GameGlobal.Get().PRecordManager.GetPlayerData();
        int id = int.Parse(config.id);


        //检查是否可提现，并开始任务
        if (GetPlayerDays() < int.Parse(config.RequireLogin))
        {
            return 1;
        }

        if (playerData.level < int.Parse(config.RequireLv))
        {
            return 3;
        }

        //检查视频观看
        MoneyQuest.QuestData data = MoneyQuest.Get().GetQuest(questName_TixianBase + "_" + id);
        if (data == null)
        {
            data = MoneyQuest.Get().AddQuest(questName_TixianBase + "_" + id, MoneyQuest.QuestType.广告次数, int.Parse(config.RequireVideo), MoneyQuest.QuestStatus.激活中);
        }

        // A finished or claimed quest is not active, so it gives 0.
        if (data.status == MoneyQuest.QuestStatus.激活中)
        {
            return 4;//未完成
        }

        return 0;
    }

    /// <summary>
    /// 最终提现动作（时间+任务）。
    /// 必须先检查别的再提现，以免造成误扣钱。
    /// </summary>
    public bool FinalTixianBase(int targetId)
    {
        // Same guard and payment order as the next-day track. The quest is marked as awarded
        // rather than deleted, and no time is stamped.
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        JsonPlayerData playerData = GameGlobal.Get().PRecordManager.GetPlayerData();
        int curId = gameData.tixianBaseQuestId;
        if (targetId != curId)
        {
            return false;
        }
        int id = gameData.tixianBaseQuestId;
        //检查扣钱
        CashOut config = JsonReader.Get().ReadConfigs<CashOut>(id.ToString());
        if (GameGlobal.Get().PGameCurrency.ConsumeCurrency(GameCurrency.CurrencyType.HongBao, float.Parse(config.Money)))
        {
            // The quest is kept in the awarded state, so CheckTixianBaseQuest returns 0 for this
            // row from then on.
            MoneyQuest.Get().AwardQuest(questName_TixianBase + "_" + id);
            GameGlobal.Get().PRecordManager.GetGameData().tixianBaseQuestId++;
            GameGlobal.Get().PRecordManager.SaveGameData();

            MoneyTD.Get().SendDataCustom("cash_base", id.ToString());

            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// 检查新玩家2030提现任务
    /// </summary>
    /// <returns>0=失败，1=需要等多少天，2=需要等待多长时间，3=需要多少级，4=需要打广告的数量，5=可提现</returns>
    public int CheckTixian2030()
    {
        // Checks only the time since the last cash-out and the ad quest; the level and play-day
        // fields are not read here.
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        JsonPlayerData playerData = GameGlobal.Get().PRecordManager.GetPlayerData();
        int id = gameData.tixian2030QuestId;

        NewPlayerD20CashOut config = JsonReader.Get().ReadConfigs<NewPlayerD20CashOut>(id.ToString());

        if (config != null)
        {
            if (MoneyUtil.GetUnixTimeStamp() - gameData.tixian2030Time < int.Parse(config.RequireInterval) * 3600)
            {
                //等待时间不够
                return 2;
            }
            //检查视频观看
            MoneyQuest.QuestData data = MoneyQuest.Get().GetQuest(questName_Tixian2030 + "_" + id);
            if (data == null)
            {
                data = MoneyQuest.Get().AddQuest(questName_Tixian2030 + "_" + id, MoneyQuest.QuestType.广告次数, int.Parse(config.RequireVideo), MoneyQuest.QuestStatus.激活中);
            }
            // Returns 4 while ads are still owed; a completed quest gives 0.
            if (data.status == MoneyQuest.QuestStatus.激活中)
            {
                return 4;
            }
        }

        return 0;
    }
    /// <summary>
    /// 最终提现动作（时间+任务）。
    /// 必须先检查别的再提现，以免造成误扣钱。
    /// </summary>
    public bool FinalTixian2030(int targetId)
    {
        // Besides the id match, rows whose IsTrue is "0" are refused before any HongBao is spent.
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        JsonPlayerData playerData = GameGlobal.Get().PRecordManager.GetPlayerData();
        int curId = gameData.tixian2030QuestId;
        if (targetId != curId)
        {
            return false;
        }
        int id = gameData.tixian2030QuestId;
        //检查扣钱
        NewPlayerD20CashOut config = JsonReader.Get().ReadConfigs<NewPlayerD20CashOut>(id.ToString());
        if (config.IsTrue == "0")
        {
            return false;
        }
        // On success the quest is deleted, the id advances and the time is stamped, which starts
        // the next row's waiting interval.
        if (GameGlobal.Get().PGameCurrency.ConsumeCurrency(GameCurrency.CurrencyType.HongBao, float.Parse(config.Money)))
        {
            //删除数据库
            MoneyQuest.Get().DeleteQuest(questName_Tixian2030 + "_" + id);
            GameGlobal.Get().PRecordManager.GetGameData().tixian2030QuestId++;
            GameGlobal.Get().PRecordManager.GetGameData().tixian2030Time = MoneyUtil.GetUnixTimeStamp();
            GameGlobal.Get().PRecordManager.SaveGameData();
            MoneyTD.Get().SendDataCustom("cash_2030", id.ToString());
            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// 检查新玩家50级提现任务
    /// </summary>
    /// <returns>0=失败，1=需要等多少天，2=需要等待多长时间，3=需要多少级，4=需要打广告的数量，5=可提现</returns>
    public int CheckTixianLevel50()
    {
        // Works like CheckTixian2030 with its own row table, quest prefix and timestamp.
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        JsonPlayerData playerData = GameGlobal.Get().PRecordManager.GetPlayerData();
        int id = gameData.tixianLevel50QuestId;

        NewPlayerLvUpCashOut config = JsonReader.Get().ReadConfigs<NewPlayerLvUpCashOut>(id.ToString());

        if (config != null)
        {
            if (MoneyUtil.GetUnixTimeStamp() - gameData.tixianLevel50Time < int.Parse(config.RequireInterval) * 3600)
            {
                //等待时间不够
                return 2;
            }
            //检查视频观看
            MoneyQuest.QuestData data = MoneyQuest.Get().GetQuest(questName_TixianLevel50 + "_" + id);
            if (data == null)
            {
                data = MoneyQuest.Get().AddQuest(questName_TixianLevel50 + "_" + id, MoneyQuest.QuestType.广告次数, int.Parse(config.RequireVideo), MoneyQuest.QuestStatus.激活中);
            }

            if (data.status == MoneyQuest.QuestStatus.激活中)
            {
                return 4;
            }

        }

        return 0;
    }
    /// <summary>
    /// 最终提现动作（时间+任务）。
    /// 必须先检查别的再提现，以免造成误扣钱。
    /// </summary>
    public bool FinalTixianLevel50(int targetId)
    {
        // Same guard, payment and advance order as FinalTixian2030, without the IsTrue check.
        JsonGameData gameData = GameGlobal.Get().PRecordManager.GetGameData();
        JsonPlayerData playerData = GameGlobal.Get().PRecordManager.GetPlayerData();
        int curId = gameData.tixianLevel50QuestId;
        if (targetId != curId)
        {
            return false;
        }
        int id = gameData.tixianLevel50QuestId;
        //检查扣钱
        NewPlayerLvUpCashOut config = JsonReader.Get().ReadConfigs<NewPlayerLvUpCashOut>(id.ToString());
        // HongBao is spent before the quest is deleted and the id advanced, so a failed payment
        // changes nothing.
        if (GameGlobal.Get().PGameCurrency.ConsumeCurrency(GameCurrency.CurrencyType.HongBao, float.Parse(config.Money)))
        {
            //删除数据库
            MoneyQuest.Get().DeleteQuest(questName_TixianLevel50 + "_" + id);
            GameGlobal.Get().PRecordManager.GetGameData().tixianLevel50QuestId++;
            GameGlobal.Get().PRecordManager.GetGameData().tixianLevel50Time = MoneyUtil.GetUnixTimeStamp();
            GameGlobal.Get().PRecordManager.SaveGameData();
            MoneyTD.Get().SendDataCustom("cash_50", id.ToString());
            return true;
        }
        else
        {
            return false;
        }

    }

    public string CheckShortcutsInfo(out string value, out string txt)
    {
        // Picks the Tixian panel, amount text and hint text for the shortcut. Play day one always
        // shows a fixed next-day offer.
        int playDay = GetPlayerDays();
        string panel = "";
        if (playDay == 1)
        {
            //第一天显示18.8
            value = "¥18.8";
            txt = "明日登陆即可提现";
            return UIName.UITixianNextDay;
        }


        int today = GameGlobal.Get().PRecordManager.GetGameData().tixianNextDayQuestId;
        int day20 = GameGlobal.Get().PRecordManager.GetGameData().tixian2030QuestId;
        int all = GameGlobal.Get().PRecordManager.GetGameData().tixianBaseQuestId;

        int id = 0;
        long qtime = 0;
        string qName = "";
        int status = 0;
        int intervalHours;
        string money;
        int lv = 0;

        // An unset next-day id is read as 1 here, matching what CheckTixianNextDayQuest does from
        // day two on.
        if (today == 0)
        {
            today = 1;
        }

        // The next-day track takes priority while its id is within the row count. After that, 20
        // or more play days select the 2030 track, and anything else selects the base track.
        if (today <= JsonReader.Get().ReadConfigs <NewPlayerD2CashOut>().Count)
        {
            //首日
            NewPlayerD2CashOut newPlayerD2CashOut = JsonReader.Get().ReadConfigs<NewPlayerD2CashOut>(today.ToString());
            status = CheckTixianNextDayQuest();
            intervalHours = int.Parse(newPlayerD2CashOut.RequireInterval);
            money = newPlayerD2CashOut.Money;
            lv = int.Parse(newPlayerD2CashOut.RequireLv);
            id = today;
            qtime = GameGlobal.Get().PRecordManager.GetGameData().tixianNextDayTime;
            qName = questName_TixianNextDay;
            panel = UIName.UITixianNextDay;
        }
        else if (playDay >= 20)
        {
            //20天
            NewPlayerD20CashOut newPlayerD20CashOut = JsonReader.Get().ReadConfigs<NewPlayerD20CashOut>(day20.ToString());
            // Runs the 2030 check for the status and reads the matching row for its amount, level
            // and interval.
            status = CheckTixian2030();
            intervalHours = int.Parse(newPlayerD20CashOut.RequireInterval);
            money = newPlayerD20CashOut.Money;
            lv = int.Parse(newPlayerD20CashOut.RequireLv);
            id = day20;
            qtime = GameGlobal.Get().PRecordManager.GetGameData().tixian2030Time;
            qName = questName_Tixian2030;
            panel = UIName.UITixian2030;
        }
        else
        {
            //基础
            CashOut baseCashOut = JsonReader.Get().ReadConfigs<CashOut>(all.ToString());
            // The base track leaves qtime at 0, which causes no problem because
            // CheckTixianBaseQuest never returns 2.
            status = CheckTixianBaseQuest(baseCashOut);
            intervalHours = int.Parse(baseCashOut.RequireInterval);
            money = baseCashOut.Money;
            lv = int.Parse(baseCashOut.RequireLv);
            id = all;
            qName = questName_TixianBase;
            panel = UIName.UITixian;
        }

        value = "¥" + money;

        if (status == 2)
        {
            // The remaining seconds are interval × 3600 minus the time elapsed. For example, 24
            // hours with 20000 seconds elapsed gives 66400.
            txt = (MyTimeUtil.FormatTimeWithHour((intervalHours * 3600) - (MoneyUtil.GetUnixTimeStamp() - qtime)) + "倒计时结束后可提现");
        }
        else if (status == 3)
        {
            txt = ("再升<color=yellow>" + (lv - GameGlobal.Get().PRecordManager.GetPlayerData().level) + "</color>级可立即提现");
        }
        else
        {
            // For any other status the hint comes from the ad quest: an empty hint when the quest
            // is missing, a cash-out hint when it is finished, or target minus completion videos
            // still to watch.
            MoneyQuest.QuestData quest = MoneyQuest.Get().GetQuest(qName + "_" + id);
            if (quest == null)
            {
                txt = "";
                return panel;
            }
            if (quest.status == MoneyQuest.QuestStatus.已完成)
            {
                txt = ("立即提现到微信");
            }
            else
            {
                txt = ("再看<color=yellow>" + (quest.target - quest.completion) + "</color>次视频可立即提现");
            }
        }

        return panel;
    }

    /// <summary>
    /// 获取玩家登陆天数
    /// </summary>
    /// <returns></returns>
    public int GetPlayerDays()
    {
        // Adds one play day and stamps the time when GetDaysBetweenDate reports a gap, so several
        // calls on the same day count only once.
        long now = MoneyUtil.GetUnixTimeStamp();
        if (MoneyUtil.GetDaysBetweenDate(GameGlobal.Get().PRecordManager.GetGameData().lastGameTime, now) > 0)
        {
            GameGlobal.Get().PRecordManager.GetGameData().lastGameTime = MoneyUtil.GetUnixTimeStamp();
            GameGlobal.Get().PRecordManager.GetGameData().playDays++;
            GameGlobal.Get().PRecordManager.SaveGameData();
        }

        return GameGlobal.Get().PRecordManager.GetGameData().playDays;
    }

    /// <summary>
    /// Held only in memory and starting at 0, so the first call uploads right away. Later uploads
    /// need more than 30 seconds since the last one.
    /// </summary>
    public long uploadUserDataTime;
    public void CheckUploadUserData()
    {
        if (MoneyUtil.GetUnixTimeStamp() - uploadUserDataTime > 30)
        {
            MoneyHttp.Get().UploadUserData();
            uploadUserDataTime = MoneyUtil.GetUnixTimeStamp();
        }
    }
}
