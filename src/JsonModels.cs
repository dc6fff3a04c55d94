/*
 * Groups the shapes that Newtonsoft.Json reads and writes: three saved records (player, game and
 * settings) and a set of read-only configuration rows. Each record class sets its defaults in a
 * parameterless constructor. The deserializer calls that constructor before filling fields from
 * the file, so any key missing from a saved file keeps its default. Every configuration row
 * derives from JsonBaseModel, whose id becomes the dictionary key when JsonReader.ReadConfigs
 * loads a table. The nested class name decides which file is loaded. All configuration values are
 * strings, so callers parse numbers and flags themselves.
 */
using System.Collections.Generic;

public class JsonModels
{
    /// <summary>
    /// Saved as player_data.json. A fresh instance replaces a save that is missing or unreadable.
    /// </summary>
    [System.Serializable]
    public class JsonPlayerData
    {
        /// <summary>
        /// A new record starts at 34900, set in the constructor rather than by an initializer.
        /// </summary>
        public int gold;
        /// <summary>
        /// On Android, when user data is to be downloaded, RecordManager checks this value right
        /// after loading: zero or less marks user data as still loading.
        /// </summary>
        public float money;
        public string name = "";
        public string userImgUrl = "";
        public bool today_checkin;
        /// <summary>
        /// The constructor sets level to 1, while level_part is never set there and starts at 0.
        /// </summary>
        public int level;
        public int level_part;
        /// <summary>
        /// Set from MyTimeUtil.GetUnixTimeStamp at construction, so a new record counts from its
        /// moment of creation.
        /// </summary>
        public long lastEarning_time;
        /// <summary>
        /// A new record starts at 33800.
        /// </summary>
        public int goldEarnings;
        /// <summary>
        /// The constructor creates this empty, but an explicit null in a saved file replaces it
        /// with null.
        /// </summary>
        public Dictionary<string, MoneyQuest.QuestData> questList;
        public string wxCode = "";

        public JsonPlayerData()
        {
            gold = 34900;
            money = 0;
            goldEarnings = 33800;
            lastEarning_time = MyTimeUtil.GetUnixTimeStamp();
            name = "";
            userImgUrl = "";
            today_checkin = false;
            level = 1;
            questList = new Dictionary<string, MoneyQuest.QuestData>();
        }
    }
    /// <summary>
    /// Saved as game_data.json. Most counters start at 0, and the constructor stamps the start and
    /// last-played times.
    /// </summary>
    [System.Serializable]
    public class JsonGameData
    {
        /// <summary>
        /// 新手期重要任务完成情况
        /// </summary>
        public int guideStep = 0;

        /// <summary>
        /// 是否强制要求看完引导
        /// </summary>
        public bool forceTip = false;

        /// <summary>
        /// 游戏开始时间
        /// </summary>
        public long startGameTime;

        /// <summary>
        /// 游戏玩了几天
        /// </summary>
        public int playDays;

        /// <summary>
        /// 上次游戏时间
        /// </summary>
        public long lastGameTime;

        /// <summary>
        /// 元宝免费领取 刷新时间
        /// </summary>
        public long lingyuanbaoRefreshTime = 0;

        /// <summary>
        /// 是否开启自动领取元宝
        /// </summary>
        public bool autoLingyuanbao = false;

        /// <summary>
        /// 免费领取元宝次数
        /// </summary>
        public int lingyuanbaoCount = 0;

        /// <summary>
        /// 幸运大转盘 次数
        /// </summary>
        public int luckeyWheelCount = 0;

        /// <summary>
        /// 幸运大转盘 目标刷新时间
        /// </summary>
        public long luckeywheelTargetTime = 0;

        /// <summary>
        /// UFO 免费领取数量次数
        /// </summary>
        public int freeGoldAwardCount = 0;

        /// <summary>
        /// 免费领钱 奖励形式 奖励的领取进度 0 7（元宝） + 1-6（天天领钱专属奖励信息到配置里去了 默认第一天）
        /// </summary>
        public int freeGoldAwardIndex = 0;

        /// <summary>
        /// 每日领取元宝刷新时间
        /// </summary>
        public long freeGoldRefreshTime;

        /// <summary>
        /// 摇一摇 领取次数
        /// </summary>
        public int yaoyaoCount = 0;

        /// <summary>
        /// 摇一摇 领取次数刷新时间
        /// </summary>
        public long yaoyaoCountRefreshTime;

        /// <summary>
        /// 当前等级可以领取的红包
        /// </summary>
        public int levelHongbao = 0;

        /// <summary>
        /// 当前等级可以领取的红包雨
        /// </summary>
        public int hongbaoyu = 0;

        /// <summary>
        /// 红包雨次数的刷新时间
        /// </summary>
        public long hongbaoyuRefreshTime;

        /// <summary>
        /// UFO 出现的数量
        /// </summary>
        public int ufoCount = 0;

        /// <summary>
        /// UFO 出现数量的刷新时间
        /// </summary>
        public long ufoRefreshTime;

        /// <summary>
        /// 连续登陆第几天了
        /// </summary>
        public int loginDay = 1;

        /// <summary>
        /// 连续登陆的时间
        /// </summary>
        public long loginTime;

        /// <summary>
        /// 宝盒点击的次数
        /// </summary>
        public int chestCount = 0;

        /// <summary>
        /// 宝盒点击的次数刷新时间
        /// </summary>
        public long chestRefreshTime;

        /// <summary>
        /// Set to 7 by this initializer only; the constructor does not touch it.
        /// </summary>
        public int freeGoldStepNow = 7;
        /// <summary>
        /// 当前选择的新娘次元（ID）
        /// </summary>
        public string selectWife;

        /// <summary>
        /// 当前显示的新郎新娘次元(ID)（武侠世界(1,7)，(废土(2,8)，现代(3,9)，科幻(4,10)，东方世界(5,11)，边缘世界(6,12)）
        /// </summary>
        public string wifeShowing = "";

        /// <summary>
        /// 新娘列表结婚记录
        /// </summary>
        public string wifeList = "";

        /// <summary>
        /// 记录了婚礼进度（上次查看到哪个婚礼）
        /// </summary>
        public int wifeWeddingRecord;

        /// <summary>
        /// 领取在线红包的次数
        /// </summary>
        public int onlineHongbaoCount;

        /// <summary>
        /// 在线红包的刷新时间
        /// </summary>
        public long onlineHongbaoRefreshTime;

        /// <summary>
        /// 最后一次在线红包时间
        /// </summary>
        public long lastOnlineHongbaoTime;

        /// <summary>
        /// 14天活动任务当前天数
        /// </summary>
        public int active14DaysNow = 0;

        /// <summary>
        /// 14天活动任务当前完成值
        /// </summary>
        public int active14DaysValue;

        /// <summary>
        /// 14天活动任务完成次数
        /// </summary>
        public long active14DaysTimes;

        /// <summary>
        /// 14天活动任务完成问题
        /// </summary>
        public int active14DaysQuestCount;

        /// <summary>
        /// 当前推广积分
        /// </summary>
        public int promotionPoint;

        /// <summary>
        /// 推广等级
        /// </summary>
        public int promotionLevel = 1;

        /// <summary>
        /// 每日活动——活跃度
        /// </summary>
        public int dailyPoint = 0;

        /// <summary>
        /// 每日活动——活跃红包
        /// </summary>
        public bool dailyPointHongbao;

        /// <summary>
        /// 每日活动——在线时长
        /// </summary>
        public long dailyOnlineTimeHongbaoTime;

        /// <summary>
        /// 每日活动——在线时长
        /// </summary>
        public int dailyOnlineTimeHongbaoGet;

        /// <summary>
        /// 每天提现——play day + 配置表中的id（下一天新手提现任务完成时间戳）
        /// </summary>
        public int tixianNextDayQuestId = 0;

        /// <summary>
        /// A long with no initializer, so it is 0 until assigned.
        /// </summary>
        public long tixianNextDayTime;

        /// <summary>
        /// 新手提现的最低额度+全局时间戳（配置表id）
        /// </summary>
        public int tixianBaseQuestId;

        /// <summary>
        /// 30-1天后的 任务完成次数+全局时间戳（配置表id）
        /// </summary>
        public int tixian2030QuestId = 1;

        /// <summary>
        /// 0 for a new record, while tixian2030QuestId beside it starts at 1.
        /// </summary>
        public long tixian2030Time;

        /// <summary>
        /// 50自新手完成次数+全局时间戳（配置表id）
        /// </summary>
        public int tixianLevel50QuestId = 1;

        /// <summary>
        /// Likewise 0 for a new record, while tixianLevel50QuestId starts at 1.
        /// </summary>
        public long tixianLevel50Time;
        
        /// <summary>
        /// 是否已领取1-50级 提现资源
        /// </summary>
        public int tixianLevelGet;
        
        /// <summary>
        /// Starts at 1, set by both the initializer and the constructor.
        /// </summary>
        public int sendActionLevelUp = 1;

        /// <summary>
        /// Sets playDays and tixianBaseQuestId to 1 although their declarations have no
        /// initializer, so a new record differs from their type defaults. The other assignments
        /// repeat values the initializers already give.
        /// </summary>
        public JsonGameData()
        {
            lingyuanbaoRefreshTime = 0;
            autoLingyuanbao = false;
            lingyuanbaoCount = 0;
            wifeList = "";
            wifeShowing = "";
            active14DaysNow = 0;
            promotionLevel = 1;
            playDays = 1;
            tixianBaseQuestId = 1;
            sendActionLevelUp = 1;

            startGameTime = MoneyUtil.GetUnixTimeStamp();
            lastGameTime = MoneyUtil.GetUnixTimeStamp();
            loginDay = 1;
        }
    }

    /// <summary>
    /// Saved as setting_data.json. All three switches start on, and RecordManager flips each one
    /// with a matching Change method that saves at once.
    /// </summary>
    [System.Serializable]
    public class JsonSettingData
    {
        public bool sound;
        public bool music;
        public bool vibrate;
        public JsonSettingData()
        {
            sound = true;
            music = true;
            vibrate = true;
        }
    }
    
    /// <summary>
    /// Loaded by ReadConfigs from a file named MoneyAwardType, keyed by the id inherited from
    /// JsonBaseModel.
    /// </summary>
    [System.Serializable]
    public class MoneyAwardType : JsonBaseModel
    {
        public string name;
        public string desc;
        public string img1;
        public string img2;
    }

    /// <summary>
    /// Base of every config row. ReadConfigs casts each deserialized row to this type to read id,
    /// so a type that does not derive from it cannot be loaded that way. Two rows with the same id
    /// make the load throw.
    /// </summary>
    [System.Serializable]
    public class JsonBaseModel
    {
        /// <summary>
        /// A string, so ids match only by exact text: "1" and "01" are different keys.
        /// </summary>
        public string id;
    }

    /// <summary>
    /// Read by ReadLoginConfigs from LoginConfig.json; GetLoginData then matches its id against a
    /// day string.
    /// </summary>
    [System.Serializable]
    public class LoginConfig : JsonBaseModel
    {
        public string type;
        public string value;
    }

    /// <summary>
    /// Every figure here is a string and must be parsed before arithmetic. JSON keys are matched to
    /// these field names, and a key with no matching field is ignored, so a renamed field silently
    /// stays null.
    /// </summary>
    [System.Serializable]
    public class LevelConfig : JsonBaseModel
    {
        public string drop; //":"1001",
        public string drop_rate; //":"0",
        public string gold_click; //":"15",
        public string gold_limit; //":"100",
        public string gold_lv; //":"200",
        public string lv_part; //":"5",
        public string gold_output; //":"5",
        public string gold_reward; //":"200",
        public string gold_speed; //":"0",
        public string gold_video; //":"15",
        public string house; //":"",
        public string name; //":"Level_1",
        public string shake; //":"100",
        public string shake_rate; //":"10",
        public string shake_reward; //":"5",
        public string task_reward_1; //":"200",
        public string task_reward_2; //":"500",
        public string task_reward_3; //":"700",
        public string task_reward_4; //":"1500"
    }

    /// <summary>
    /// Its min and max pairs are separate strings, so any range check needs both parsed first.
    /// </summary>
    [System.Serializable]
    public class RedPacket : JsonBaseModel
    {
        public string balance_min; // 等级范围参考配置表Level_LvPart，balance_max = balance_min + drop
        public string balance_max;
        public string random_min;
        public string random_max;
        public string red_rain;
    }

    /// <summary>
    /// level is its own field, separate from id. Finding a row by level means scanning the values
    /// rather than using the dictionary key.
    /// </summary>
    [System.Serializable]
    public class LevelRedReward : JsonBaseModel
    {
        public string level;
        public string min;
        public string max;
    }

    /// <summary>
    /// Holds exactly three wife_ slots as separate fields; more per row would need new fields.
    /// </summary>
    [System.Serializable]
    public class WeddingConfig : JsonBaseModel
    {
        public string level;
        public string wife_1;
        public string wife_2;
        public string wife_3;
    }

    /// <summary>
    /// Each field is filled from the JSON key of the same name, and all seven are plain text.
    /// </summary>
    [System.Serializable]
    public class WifeConfig : JsonBaseModel
    {
        public string LiteraryQuotation;
        public string intro;
        public string name;
        public string body_pic;
        public string head_pic;
        public string sound;
        public string talk;
    }

    /// <summary>
    /// Three tasks are flattened into fields with the prefixes task1_ to task3_, six fields each. A
    /// caller choosing task n must select fields by prefix, and a fourth task needs six new fields.
    /// </summary>
    [System.Serializable]
    public class Activity14DaysConfig : JsonBaseModel
    {
        public string task1_type;
        public string task1_target;
        public string task1_desc;
        public string task1_rewardType;
        public string task1_rewardValue;
        public string task1_progress;
        public string task2_type;
        public string task2_target;
        public string task2_desc;
        public string task2_rewardType;
        public string task2_rewardValue;
        public string task2_progress;
        public string task3_type;
        public string task3_target;
        public string task3_desc;
        public string task3_rewardType;
        public string task3_rewardValue;
        public string task3_progress;
    }

    [System.Serializable]
    public class PromotionConfig : JsonBaseModel
    {
        public string name;
        public string target;
    }

    /// <summary>
    /// weight is text like every other value here and must be parsed before use.
    /// </summary>
    [System.Serializable]
    public class PromotionSlotConfig : JsonBaseModel
    {
        public string icon;
        public string value;
        public string weight;
    }

    [System.Serializable]
    public class DailyTaskConfig : JsonBaseModel
    {
        public string type;
        public string target;
        public string taskDesc;
        public string rewardType;
        public string rewardValue;
        /// <summary>
        /// Keeps this spelling because it must match the JSON key it is filled from.
        /// DailyActivityConfig below uses the same name.
        /// </summary>
        public string avtivityValue;
    }

    [System.Serializable]
    public class DailyActivityConfig : JsonBaseModel
    {
        public string avtivityValue;
        public string rewardType;
        public string rewardValue;
    }

    /// <summary>
    /// Carries two separate weight columns; the caller decides which one applies.
    /// </summary>
    [System.Serializable]
    public class LuckyWheelConfig : JsonBaseModel
    {
        // 1020_1 是 10元口子
        public string slotImg;
        public string type;
        public string desc;
        public string value;
        public string weight_1; //0
        public string weight_2; //400
    }
    
    /// <summary>
    /// Loaded from its own NewPlayerD2Display file, because ReadConfigs picks the file by class
    /// name.
    /// </summary>
    [System.Serializable]
    public class NewPlayerD2Display : JsonBaseModel
    {
        public string Money;
        public string RequireVideo;
    }

    /// <summary>
    /// Same fields as CashOut except MoneyMax, which this class lacks.
    /// </summary>
    [System.Serializable]
    public class NewPlayerD2CashOut : JsonBaseModel
    {
        public string IsTrue; //true
        public string IsOnlyOne; //true
        public string Money; //2
        public string UnlockCondition; //D1活跃消耗 999元 + 2元观看30个视频
        public string RequireLogin; //2
        public string RequireInterval; //1
        public string RequireLv; //10
        public string RequireVideo; //10
        public string RequireBalance; //50
    }

    /// <summary>
    /// IsTrue and IsOnlyOne are strings, so a check compares text such as "true" rather than a
    /// bool.
    /// </summary>
    [System.Serializable]
    public class CashOut : JsonBaseModel
    {
        public string IsTrue; //true
        public string IsOnlyOne; //true
        public string Money; //4
        public string MoneyMax;
        public string UnlockCondition; //D2活跃消耗 2元 + 4元观看60个视频
        public string RequireLogin; //1
        public string RequireInterval; //10
        public string RequireLv; //20
        public string RequireVideo; //20
        public string RequireBalance; //250
    }

    /// <summary>
    /// Same field set as CashOut and NewPlayerLvUpCashOut, but read from its own file because the
    /// class name selects it.
    /// </summary>
    [System.Serializable]
    public class NewPlayerD20CashOut : JsonBaseModel
    {
        public string IsTrue; // 未使用参数
        public string IsOnlyOne; // 只出现一个提现档位
        public string Money; // 提现金额（元）
        public string MoneyMax;
        public string UnlockCondition; // 解锁条件描述
        public string RequireLogin; // 每日登录要求
        public string RequireInterval; // 观看视频间隔（秒）//30
        public string RequireLv; // 升级等级要求 //50
        public string RequireVideo; // 观看视频次数要求 //60
        public string RequireBalance; // 金币余额要求
    }
    /// <summary>
    /// Identical fields to NewPlayerD20CashOut. It is kept as a separate class so ReadConfigs reads
    /// a separate file and keeps a separate cache entry.
    /// </summary>
    [System.Serializable]
    public class NewPlayerLvUpCashOut : JsonBaseModel
    {
        public string IsTrue;
        public string IsOnlyOne;
        public string Money;
        public string MoneyMax;
        public string UnlockCondition; // 解锁条件描述
        public string RequireLogin; // 每日登录要求
        public string RequireInterval; // 观看视频间隔（秒）//30
        public string RequireLv; // 升级等级要求 //50
        public string RequireVideo; // 观看视频次数要求 //60
        public string RequireBalance; // 金币余额要求
    }
}
