/*
 * Lucky wheel window that runs a weighted draw over six slots and moves a highlight around icons
 * icon_1 to icon_6 until it stops on the drawn slot. A click goes through CheckVideo, which may
 * show an ad first. StartDraw then spends one stored spin, picks the award and sets stepNow to 1.
 * From then on, Update calls CricleRun each frame, which moves the highlight through ShowNext.
 * When the last phase ends on the drawn slot, CricleRun hands ShowAward to the shared timer.
 * CheckReset refills the spins to maxCount once the saved target time has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UILuckeyWheel : UIBase
{
    /// <summary>
    /// Six slots; slot i is shown by the icon named icon_(i+1).
    /// </summary>
    private LuckyAward[] awardList = new LuckyAward[6];
    public class LuckyAward
    {
        public string name;
        public GameCurrency.CurrencyType type;
        public int number;
        public int weight;
    }

    /// <summary>
    /// Phase durations and interval multipliers, indexed by stepNow, where phase 0 means idle.
    /// </summary>
    float[] stepTimeList = new float[3] { 1.5f, 3, 3 };
    float[] stepAcc = new float[3] { 0.15f, 1, 1.1f };

    public Button btn_close;
    public GameObject block;
    public GameObject iconList;
    /// <summary>
    /// Starting number of seconds between highlight moves.
    /// </summary>
    private readonly float START_SPEED = 0.2f;

    private float speedNow;
    int selectedNow = 1;

    public Button btn_StartDraw;
    /// <summary>
    /// 1-based slot number of the drawn award, which is compared with selectedNow to decide where
    /// to stop.
    /// </summary>
    int awardIndex = 10;

    int stepNow = 0; //标记当前处于哪一步
    float stepTime = 0.0f; //记录当前阶段已经运行了多久
    float keepTime = 0.0f; //记录没跳到下一个icon的时候累计了多少秒

    LuckyAward _award;

    int maxCount = 10;
    protected override void Awake()
    {
        base.Awake();
        InitCompent();
        initAward();
    }

    protected override void Start()
    {
        base.Start();

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        block.SetActive(false);
        CheckReset();
    }

    protected override void Update()
    {
        base.Update();
        CricleRun(Time.deltaTime);
    }

    void InitCompent()
    {
        btn_StartDraw.onClick.AddListener(() =>
        {
            CheckVideo();
        });

        btn_close.onClick.AddListener(() =>
        {
            UIManager.Get().hide(UIName.UILuckeyWheel);
        });
    }
    /// <summary>
    /// Sum of all slot weights; the random roll falls between 0 and totalWeight - 1.
    /// </summary>
    int totalWeight = 0;
    void initAward()
    {
        // The table and its total are rebuilt on each call, so each draw checks the HongBao
        // balance again.
        awardList = new LuckyAward[6];
        totalWeight = 0;
        // 是否有红包
        if (GameGlobal.Get().PGameCurrency.IsCurrencyEnough(GameCurrency.CurrencyType.HongBao, 40) == true)
        {
            initAward_2();
            return;
        }
        initAward_1();
    }

    /// <summary>
    /// Every slot has weight 100, for a total of 600, so each slot has a 1 in 6 chance.
    /// </summary>
    void initAward_1()
    {
        LuckyAward award1 = new LuckyAward();
        award1.name = "金币x100";
        award1.type = GameCurrency.CurrencyType.Gold;
        award1.number = 100;
        award1.weight = 100;
        awardList[0] = award1;
        totalWeight += award1.weight;

        LuckyAward award2 = new LuckyAward();
        award2.name = "红包x10";
        award2.type = GameCurrency.CurrencyType.HongBao;
        award2.number = 10;
        award2.weight = 100;
        awardList[1] = award2;
        totalWeight += award2.weight;


        LuckyAward award3 = new LuckyAward();
        award3.name = "金币x200";
        award3.type = GameCurrency.CurrencyType.Gold;
        award3.number = 200;
        award3.weight = 100;
        awardList[2] = award3;
        totalWeight += award3.weight;
        LuckyAward award4 = new LuckyAward();
        award4.name = "红包x20";
        award4.type = GameCurrency.CurrencyType.HongBao;
        award4.number = 20;
        award4.weight = 100;
        awardList[3] = award4;
        totalWeight += award4.weight;

        LuckyAward award5 = new LuckyAward();
        award5.name = "金币x300";
        award5.type = GameCurrency.CurrencyType.Gold;
        award5.number = 300;
        award5.weight = 100;
        awardList[4] = award5;
        totalWeight += award5.weight;

        LuckyAward award6 = new LuckyAward();
        award6.name = "红包x30";
        award6.type = GameCurrency.CurrencyType.HongBao;
        award6.number = 30;
        award6.weight = 100;
        awardList[5] = award6;
        totalWeight += award6.weight;
    }

    /// <summary>
    /// Gold slots keep weight 100 and HongBao slots get 0, for a total of 300. A zero-weight slot
    /// never raises the running sum, so it can never be the first sum to exceed the roll.
    /// </summary>
    void initAward_2()
    {
        LuckyAward award1 = new LuckyAward();
        award1.name = "金币x100";
        award1.type = GameCurrency.CurrencyType.Gold;
        award1.number = 100;
        award1.weight = 100;
        awardList[0] = award1;
        totalWeight += award1.weight;

        LuckyAward award2 = new LuckyAward();
        award2.name = "红包x10";
        award2.type = GameCurrency.CurrencyType.HongBao;
        award2.number = 10;
        award2.weight = 0;
        awardList[1] = award2;
        totalWeight += award2.weight;


        LuckyAward award3 = new LuckyAward();
        award3.name = "金币x200";
        award3.type = GameCurrency.CurrencyType.Gold;
        award3.number = 200;
        award3.weight = 100;
        awardList[2] = award3;
        totalWeight += award3.weight;
        LuckyAward award4 = new LuckyAward();
        award4.name = "红包x20";
        award4.type = GameCurrency.CurrencyType.HongBao;
        award4.number = 20;
        award4.weight = 0;
        awardList[3] = award4;
        totalWeight += award4.weight;

        LuckyAward award5 = new LuckyAward();
        award5.name = "金币x300";
        award5.type = GameCurrency.CurrencyType.Gold;
        award5.number = 300;
        award5.weight = 100;
        awardList[4] = award5;
        totalWeight += award5.weight;

        LuckyAward award6 = new LuckyAward();
        award6.name = "红包x30";
        award6.type = GameCurrency.CurrencyType.HongBao;
        award6.number = 30;
        award6.weight = 0;
        awardList[5] = award6;
        totalWeight += award6.weight;
    }

    public void CheckVideo()
    {
        // 处于转动中
        if (stepNow != 0)
        {
            return;
        }

        // Spins left in the current period, refilled by CheckReset.
        int count = GameGlobal.Get().PRecordManager.GetGameData().luckeyWheelCount;

        if (count <= 0)
        {
            return;
        }
        // Counts 9, 7 and 4 are the 2nd, 4th and 7th spins after a refill to 10, and they require
        // an ad. StartDraw runs as the ad callback and stops if the ad did not succeed.
        if(count == 9 || count == 7 || count == 4)
        {
            MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.转盘广告, StartDraw, false);
        }else
        {
            StartDraw(true);
        }
    }


    public void StartDraw(bool success)
    {
        if (!success)
        {
            return;
        }

        // The spin is spent and saved before the animation starts.
        GameGlobal.Get().PRecordManager.GetGameData().luckeyWheelCount--;
        GameGlobal.Get().PRecordManager.SaveGameData();
        initAward();
        block.SetActive(true);
        // Default award, slot 2, kept if the loop below matches no slot.
        awardIndex = 2;
        _award = awardList[1];
        stepTime = 0f;
        keepTime = 0f;
        tempSelectCount = 0;

        //先取出权重数值，再根据数值范围随机奖励
        int randomWeight = Random.Range(0, this.totalWeight);

        int tempWeight = 0;
        // Example: with all weights at 100 and a roll of 250, the running sums are 100, 200 and
        // 300. Index 2 is the first sum above 250, so awardIndex becomes 3.
        for (int i = 0; i < awardList.Length; i++)
        {
            tempWeight += awardList[i].weight;
            //tempWeight是累加的，第一个大于随机数值的区间就是抽中的奖励
            if (tempWeight > randomWeight && randomWeight <= (tempWeight + awardList[i].weight))
            {
                _award = awardList[i];
                awardIndex = i + 1; //为icon名字后缀赋值
                break;
            }
        }

        // Clears the highlight left by the previous spin and restarts it on icon_1.
        iconList.transform.Find("icon_" + selectedNow).Find("bg_red").gameObject.SetActive(false);
        selectedNow = 1;
        iconList.transform.Find("icon_" + 1).Find("bg_red").gameObject.SetActive(true);

        speedNow = START_SPEED;
        // A nonzero phase makes the next CricleRun start the animation.
        stepNow = 1;
    }

    int tempSelectCount = 0; //用于保证光标经过结尾的时候有2/3概率不停下来，而是保持转动，直到大于一定限度后才停下来

    /// <summary>
    /// 调整转盘转动节奏的函数
    /// </summary>
    /// <param name="dt">帧与帧之前的时间</param>
    void CricleRun(float dt)
    {
        if (stepNow == 0)
        {
            return;
        }

        // Phase 1 lasts stepTimeList[1] = 3 s with multiplier 1, so the highlight moves every 0.2
        // s. Once that time is used up, phase 2 begins with stepTime reset.
        if (stepTime >= stepTimeList[stepNow])
        {
            //时间运行完后第二种情况，闪光最后一个并且最后一个要等于之前抽到的奖励
            if (stepNow == stepTimeList.Length - 1)
            {
                // The last phase never resets stepTime, so after its 3 s this check runs every
                // frame. tempSelectCount grows by one per frame up to 4; after that, the spin
                // stops the first time the highlight is on awardIndex.
                if ((selectedNow == this.awardIndex) && (tempSelectCount >= 4))
                {
                    // ShowAward is registered on the shared GameTimer with 2f, and stepNow 0 stops
                    // the animation at once.
                    GameGlobal.Get().PTimer.addTimer(2f, true, ShowAward);

                    stepNow = 0;
                    return;
                }
                else
                {
                    tempSelectCount += 1;
                    //下面正常往下运行
                }
            }
            //时间运行完后第一种情况，判断是还有没有下个闪烁阶段
            else
            {
                //如果状态的时间已经运行完下一个状态就是最长的闪动，则可以先赋值，让动效部分保证长时间运行
                if (stepNow + 1 == stepTimeList.Length - 1)
                {
                    stepNow += 1;
                }
                //如果没有，下一个阶段照常
                else
                {
                    stepNow += 1;
                }
                stepTime = 0f;
            }
        }

        stepTime += dt;

        // The highlight moves when keepTime reaches the current interval, and the interval is then
        // scaled by the phase multiplier. In phase 2 (1.1), the gaps grow to 0.2, 0.22, 0.242 s
        // and so on, so the wheel slows down.
        if (keepTime >= speedNow)
        {
            ShowNext();
            keepTime = 0f;
            speedNow *= stepAcc[stepNow];
        }

        keepTime += dt;
    }

    void ShowNext()
    {
        iconList.transform.Find("icon_" + selectedNow).Find("bg_red").gameObject.SetActive(false);
        selectedNow += 1;
        // Wraps from the last icon, 6, back to 1.
        if (selectedNow > awardList.Length)
        {
            selectedNow = 1;
        }
        iconList.transform.Find("icon_" + selectedNow).Find("bg_red").gameObject.SetActive(true);
    }


    void ShowAward()
    {
        MoneyAwardManager.Get().prepareAward(_award.type, _award.number, 1, 2);
        UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward).Setup("恭喜获得奖励", "");
        // Unblocks the window that StartDraw blocked during the spin.
        block.SetActive(false);
    }

    void CheckReset()
    {
        long curTime = MoneyUtil.GetUnixTimeStamp();
        // The refill happens only when the window is enabled after the saved target time.
        if (curTime >= GameGlobal.Get().PRecordManager.GetGameData().luckeywheelTargetTime)
        {
            GameGlobal.Get().PRecordManager.GetGameData().luckeyWheelCount = maxCount;
            //是否到了12点
            int hour = MoneyUtil.GetHour();
            System.DateTime now = System.DateTime.Now;
            // The next refill time is noon today before 12:00, 18:00 today before 18:00, and
            // midnight tomorrow otherwise. For example, opening the window at 14:30 sets 18:00
            // today.
            if (hour < 12)
            {
                now = new System.DateTime(now.Year, now.Month, now.Day, 12, 0, 0);
            }
            else if (hour < 18)
            {
                now = new System.DateTime(now.Year, now.Month, now.Day, 18, 0, 0);
            }
            else
            {
                now = now.AddDays(1);
                now = new System.DateTime(now.Year, now.Month, now.Day);
            }
            // Stored as Unix seconds taken from local time, cast to int.
            GameGlobal.Get().PRecordManager.GetGameData().luckeywheelTargetTime = (int)new System.DateTimeOffset(now).ToUnixTimeSeconds();
            GameGlobal.Get().PRecordManager.SaveGameData();
        }
    }
}
