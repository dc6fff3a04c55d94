/*
 * Runs a six-sector prize wheel with 60 degrees per sector. draw checks the remaining count and,
 * at counts 7, 4 and 2, requires a rewarded ad first. It then asks DrawZhuanPan for a reward
 * index, where 0 or below means no spin. Three chained rotation tweens follow: suZhuan speeds up,
 * sZhuan spins at constant speed and absorbs the alignment offset, and sdZhuan slows down.
 * Animations and two timers then lead to showReward and initShow. The zhuaning flag stays set from
 * the start of draw until showReward, blocking a second spin and closing the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIZhuanPan : UIBase {
    public Button btn_close;
    public Button btn_rule;
    public Button btn_zhuan;
    public GameObject obj_pan;
    public Text lbl_tip;
    public GameObject obj_shanxing;
    public DragonBones.UnityArmatureComponent _shanxing_armature_cmp;
    public DragonBones.UnityArmatureComponent _yuanxin_armature_cmp;
    public DragonBones.UnityArmatureComponent _baozhu_armature_cmp;
    public DragonBones.UnityArmatureComponent _diaoyuanbao_armature_cmp;
    public DragonBones.UnityArmatureComponent _beijingyuanbao_armature_cmp;


    protected override void Start () {
        btn_close.onClick.AddListener(()=>{
            closeSelf();
        });

        btn_zhuan.onClick.AddListener(()=>{
            draw();
        });

        btn_rule.onClick.AddListener(()=>{
            UIManager.Get().show(UIName.UIZhuanPanRule);
        });
    }

    protected override void OnDestroy () {
        base.OnDestroy();
    }

    /// <summary>
    /// Refreshes the count, button state, ad marker and effects; it runs on show and again after
    /// each reward.
    /// </summary>
    void initShow () {
        int count = MoneyGames.Get().GetZhuanPanCount();
        btn_zhuan.interactable = (count > 0);
        _baozhu_armature_cmp.animation.Play("bufaguang");
        _beijingyuanbao_armature_cmp.gameObject.SetActive(false);
        _shanxing_armature_cmp.gameObject.SetActive(false);
        _yuanxin_armature_cmp.gameObject.SetActive(false);
        _diaoyuanbao_armature_cmp.gameObject.SetActive(false);
        lbl_tip.text = "剩余次数<color=#00ff00ff>" + count.ToString() + "</color>次。";

        // Same counts as the ad check in draw, so the marker appears exactly when a spin will
        // require an ad.
        if(count == 7 || count == 4 || count == 2) {
            btn_zhuan.transform.Find("ad_flag").gameObject.SetActive(true);
        }
        else {
            btn_zhuan.transform.Find("ad_flag").gameObject.SetActive(false);
        }
    }

    protected override void onShow () {
        initShow();
    }

    bool zhuaning = false;
    int reward_index = 0;
    float start_angle;
    void draw () {
        // Ignores taps while a spin, or the ad before it, is in progress.
        if(zhuaning)
            return;

        zhuaning = true;
        int count = MoneyGames.Get().GetZhuanPanCount();
        if(count <= 0) {
            zhuaning = false;
            return;
        }

        if(count == 7 || count == 4 || count == 2) {
            MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.转盘广告, (bool success) => {
                if(success) {
                    reward_index = MoneyGames.Get().DrawZhuanPan();
                    // An index of 0 or below means the draw gave nothing, so the flag is released
                    // without spinning.
                    if(reward_index <= 0) {
                        zhuaning = false;
                        return;
                    }
                    
                    // Records the wheel's angle before spinning; sZhuan needs it to compute the
                    // stopping offset.
                    start_angle = obj_pan.transform.localEulerAngles.z;
                    suZhuan();
                }
                else {
                    zhuaning = false;
                }
            });
        }
        else {
            reward_index = MoneyGames.Get().DrawZhuanPan();
            if(reward_index <= 0) {
                zhuaning = false;
                return;
            }
            
            start_angle = obj_pan.transform.localEulerAngles.z;
            suZhuan();
        }
    }

    void suZhuan () {
        _beijingyuanbao_armature_cmp.gameObject.SetActive(true);
        _beijingyuanbao_armature_cmp.animation.Play("newAnimation", 10);
        // Speed-up phase: 1080 degrees clockwise over 2.5 s with ease-in.
        obj_pan.GetComponent<ComTween>().BlendableLocalRotateBy(new Vector3(0, 0, -1080), 2.5f, RotateMode.LocalAxisAdd, Ease.InSine).onComplete = (() => {
            sZhuan();
        });
    }

    void sZhuan () {
        // Offset between the current angle and the target sector angle (index - 1) * 60. Adding
        // 360 keeps the operand non-negative for indices 1 to 6.
        float left_x = (start_angle - (reward_index - 1) * 60 + 360) % 360;
        if(left_x != 0) {
            // Turns the offset into how far short of the full turns the constant phase must stop.
            // Start 0 and index 3 give 240, then 120.
            left_x = 360 - left_x;
        }
        // Total turn is -1080 - 1440 + left_x - 1080 = left_x - 3600, a whole number of turns plus
        // left_x. The wheel therefore stops at an angle congruent to (index - 1) * 60; the example
        // above ends at 120.
        obj_pan.GetComponent<ComTween>().BlendableLocalRotateBy(new Vector3(0, 0, -1440 + left_x), 2f, RotateMode.LocalAxisAdd, Ease.Linear).onComplete = (() => {
            sdZhuan();
        });
    }

    void sdZhuan () {
        // Slow-down phase: a final 1080 degrees with ease-out.
        obj_pan.GetComponent<ComTween>().BlendableLocalRotateBy(new Vector3(0, 0, -1080), 2.5f, RotateMode.LocalAxisAdd, Ease.OutSine).onComplete = (() => {
            _beijingyuanbao_armature_cmp.animation.Stop();
            _beijingyuanbao_armature_cmp.gameObject.SetActive(false);
            _yuanxin_armature_cmp.gameObject.SetActive(true);
            _yuanxin_armature_cmp.animation.Play("newAnimation");


            // After 0.7 s the centre effect is replaced by the falling coin effect and the sector
            // highlight.
            GameGlobal.Get().PTimer.addTimer(0.7f, true, () => {
                _yuanxin_armature_cmp.animation.Stop();
                _yuanxin_armature_cmp.gameObject.SetActive(false);

                _diaoyuanbao_armature_cmp.gameObject.SetActive(true);
                _diaoyuanbao_armature_cmp.animation.Play("newAnimation", 10);
                // Turns the highlight to the negative of the winning sector's angle.
                obj_shanxing.transform.localEulerAngles = new Vector3(0, 0, -(reward_index - 1) * 60);


                _shanxing_armature_cmp.gameObject.SetActive(true);
                _shanxing_armature_cmp.animation.Play("newAnimation", 1);


                // The reward window and refresh wait 2 more seconds so the highlight animation can
                // play.
                GameGlobal.Get().PTimer.addTimer(2.0f, true, () => {
                    showReward();
                    initShow();
                });
            });
        });
    }

    void showReward () {
        // Clearing the flag here re-enables spinning and closing.
        zhuaning = false;
        // Reward configs are keyed by the index as text; an index with no entry throws.
        JsonModels.LuckyWheelConfig rewards = JsonReader.Get().ReadConfigs<JsonModels.LuckyWheelConfig>()[reward_index.ToString()];
        if(rewards.type == "1") {
            // Type "1" is a red-packet reward of the configured value.
            MoneyAwardManager.Get().prepareAward(GameCurrency.CurrencyType.HongBao, float.Parse(rewards.value), 1, 2);
            UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward).Setup("红包奖励", "");
        }
        else {
            JsonModels.LevelConfig levelConfig = MoneyGames.Get().GetLevelConfig();
            // Any other type pays gold equal to the level's gold_video times the value: 100 and 2
            // give 200.
            MoneyGames.Get().ShowAwardWindow(GameCurrency.CurrencyType.Gold, int.Parse(levelConfig.gold_video) * float.Parse(rewards.value), 1, 2);
        }
    }

    void closeSelf () {
        // Refuses to close during a spin so the chained callbacks still have their panel.
        if(zhuaning)
            return;
        UIManager.Get().hide(UIName.UIZhuanPan);
    }
}
