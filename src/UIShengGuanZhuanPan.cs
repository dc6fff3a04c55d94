/*
 * Runs an eight-slot prize wheel. After a rewarded ad succeeds, getReward draws a weighted target
 * slot and starts the spin. Update then moves a highlight sprite around the children item1 to
 * item8. Once the spin has run for more than five seconds and the highlight lands on the target, a
 * one-second timer closes the panel and grants that slot's prize. running_time doubles as the
 * spinning flag, and end blocks new spins until CloseSelf resets it.
 */
using UnityEngine;
using DragonBones;
using static JsonModels;
using UnityEngine.UI;
using buffet;

public class UIShengGuanZhuanPan : UIBase
{
    public Button btn_get;
    public Button btn_close;
    
    public Sprite sp_normal;
    public Sprite sp_select;

    /// <summary>
    /// Slot currently highlighted, numbered 1 to 8 like the item children and the config keys.
    /// </summary>
    public int last_index = 1;
    public GameObject contect;
    /// <summary>
    /// Seconds since the spin started. Zero means idle, which is why getReward starts it at 0.01
    /// rather than 0.
    /// </summary>
    public float running_time = 0.0f;
    public float interval = 0.5f;
    public float timer = 0.0f;
    public int select_index = 1;

    private bool end = false;

    // Start is called before the first frame update
    protected override void Start()
    {
        btn_close.onClick.AddListener(() =>
        {
            CloseSelf();
        });

        btn_get.onClick.AddListener(() =>
        {
            getReward();
        });

        updateShow();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Update()
    {
        if (running_time > 0)
        {
            timer += Time.deltaTime;
            running_time += Time.deltaTime;
            if (timer >= interval)
            {
                timer = 0.0f;
                contect.transform.Find($"item{last_index}").GetComponent<Image>().sprite = sp_normal;
                last_index++;
                // Wraps 9 back to 1, which keeps the index within 1..8.
                if (last_index > 8)
                {
                    last_index %= 8;
                }
                contect.transform.Find($"item{last_index}").GetComponent<Image>().sprite = sp_select;
            }

            // These steps run every frame, not every highlight move. The interval drops by 0.05
            // per frame from 0.5 to about 0.1 during the first two seconds, then after three
            // seconds it climbs by 0.01 per frame back toward 0.5. This makes the wheel speed up
            // and then slow down.
            if (running_time < 2f && interval > 0.1f)
            {
                interval -= 0.05f;
            }
            if (running_time > 3f && interval < 0.5f)
            {
                interval += 0.01f;
            }
            // The spin stops only when the highlight reaches select_index, so the slot the player
            // sees it land on matches the prize drawn before the spin.
            if (running_time > 5f && last_index == select_index)
            {
                running_time = 0.0f;
                end = true;
                GameGlobal.Get().PTimer.addTimer(1f, true, delegate ()
                {
                    var p_configs = JsonReader.Get().ReadConfigs<PromotionSlotConfig>();
                    CloseSelf();
                    var config = p_configs[select_index.ToString()];
                    if ("金币" == config.icon)
                    {
                        var level_config = MoneyGames.Get().GetLevelConfig();
                        // Example: a value of 2 and a gold_video of 150 award 300 gold, and
                        // updateShow displays the same product rounded down.
                        MoneyGames.Get().ShowAwardWindow(GameCurrency.CurrencyType.Gold, float.Parse(config.value) * float.Parse(level_config.gold_video), 1, 2);
                    }
                    else if ("红包" == config.icon)
                    {
                        var win = UIManager.Get().show(UIName.UIHongBaoOpen);
                        win.GetComponent<UIHongBaoOpen>().SetMoney(MoneyUtil.GetRandomHongbao());
                        win.GetComponent<UIHongBaoOpen>().SetAD(MoneyADUtil.SceneId.NoAD);
                    }
                });
            }
        }
    }

    void updateShow()
    {
        var p_configs = JsonReader.Get().ReadConfigs<PromotionSlotConfig>();
        var level_config = MoneyGames.Get().GetLevelConfig();
        for (int i = 1; i <= 8; i++)
        {
            var config = p_configs[i.ToString()];
            if ("金币" == config.icon)
            {
                contect.transform.Find($"item{i}/num").GetComponent<Text>().text = System.Math.Floor(float.Parse(config.value) * float.Parse(level_config.gold_video)).ToString();
            }
            else if ("红包" == config.icon)
            {
                contect.transform.Find($"item{i}/num").GetComponent<Text>().text = "";
            }
        }
    }

    void getReward()
    {
        if (running_time > 0 || end)
        {
            return;
        }
        MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.签到双倍奖励, (success) =>
        {
            if (success)
            {
                running_time = 0.01f;
                string[] weights = new string[8];
                var p_configs = JsonReader.Get().ReadConfigs<PromotionSlotConfig>();
                for (int i = 1; i <= 8; i++)
                {
                    var config = p_configs[i.ToString()];
                    weights[i - 1] = config.weight;
                }
                // weights[k] holds the weight of config key k+1, so adding 1 turns the drawn
                // position back into a slot number.
                select_index = MoneyUtil.RandomWeight(weights) + 1;
            }
        }, false);
    }


    private void CloseSelf()
    {
        end = false;
        UIManager.Get().hide(UIName.UIShengGuanZhuanPan);
    }
}
