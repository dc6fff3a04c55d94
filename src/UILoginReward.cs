/*
 * Daily login and online-time reward panel. updateShow lays out seven day cells from the login
 * configs, masking claimed days and, when today is claimable, highlighting its cell and showing
 * the ad claim button; the plain claim button appears two seconds later only on type "2" days.
 * Claims go through MoneyGames.CheckIn, and the CheckInSuccess event redraws the cells. A second
 * part tracks daily online time in stages and pays out up to four HongBao awards.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UILoginReward : UIBase {

    public Button btn_get;
    public Button btn_ad_get;
    public Button btn_close;
    public Sprite sp_yuanbao;
    public Sprite sp_hongbao;
    public GameObject liuguang;

    //在线奖励拿hongbao
    public Button btn_onlineAward;
    public Slider slider_time;
    public GameObject hongbaolist;
    public Transform root_day;

    /// <summary>
    /// Mirrors CheckLoginStatus at the last redraw and is cleared again after a check-in succeeds.
    /// </summary>
    private bool can_get = false;
    private float factor_reward = 1.0f;
    private GameCurrency.CurrencyType type = GameCurrency.CurrencyType.Gold;
    private string value = "";
    /// <summary>
    /// Counts down in Update; when it drops below zero the plain claim button appears. Zero means
    /// no countdown.
    /// </summary>
    public float putonglingqu_timer = 0;

    protected override void Start() {

        SendOrder2Android.Get().CheckWechat();

        btn_close.onClick.AddListener(delegate () {
            CloseSelf();
        });
        btn_get.onClick.AddListener(delegate () {
            getReward();
        });
        btn_ad_get.onClick.AddListener(delegate () {
            adGetReward();
        });
        btn_onlineAward.onClick.AddListener(delegate () {
            GetOnlineAward();
        });

        btn_get.gameObject.SetActive(false);

        CustomEventManager.Instance().RegisterEvent(CustomEventId.CheckInSuccess, onCheckInSuccess);
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        CustomEventManager.Instance().UnRegisterEvent(CustomEventId.CheckInSuccess, onCheckInSuccess);
        SendOrder2Android.Get().HideBanner();
    }

    protected override void onShow() {
        base.onShow();

        updateShow();

        ShowOnlineTime();
    }

    protected override void Update() {
        if (putonglingqu_timer > 0) {
            putonglingqu_timer -= Time.deltaTime;
            if (putonglingqu_timer < 0) {
                btn_get.gameObject.SetActive(true);
            }
        }
    }

    private void updateShow() {
        bool status = MoneyGames.Get().CheckLoginStatus();
        int day = GameGlobal.Get().PRecordManager.GetGameData().loginDay;

        can_get = status;

        // When nothing can be claimed, the ad button is hidden and a pending countdown is dropped
        // so the plain button does not appear.
        if (!can_get) {
            btn_ad_get.gameObject.SetActive(false);
            putonglingqu_timer = 0;
        }

        var configs = JsonReader.Get().ReadLoginConfigs();
        // Expects at least seven login configs in day order; cell i+1 uses configs[i].
        for (int i = 0; i < 7; i++) {
            var config = configs[i];
            var trans = root_day.Find("day" + (i + 1));
            trans.Find("num").gameObject.GetComponent<Text>().text = "+" + config.value;
            var obj_icon = trans.Find("icon_reward");
            // Type "2" uses sp_yuanbao and any other type sp_hongbao; type "1" icons are then
            // shrunk to 70%.
            obj_icon.GetComponent<Image>().sprite = config.type == "2" ? sp_yuanbao : sp_hongbao;
            obj_icon.GetComponent<Image>().SetNativeSize();
            obj_icon.transform.localScale = config.type == "1" ? new Vector3(0.7f, 0.7f, 1f) : Vector3.one;
            // A day below loginDay counts as claimed: with loginDay 3, days 1 and 2 get the mask
            // and the flag.
            if (day > int.Parse(config.id)) {
                trans.Find("mask").gameObject.SetActive(true);
                trans.Find("flag_get").gameObject.SetActive(true);
                btn_get.gameObject.SetActive(false);
                btn_ad_get.gameObject.SetActive(false);

            } else if (day == int.Parse(config.id) && status) {
                trans.Find("mask").gameObject.SetActive(!status);
                trans.Find("flag_get").gameObject.SetActive(!status);

                if (can_get) {
                    if (config.type == "2") {
                        type = GameCurrency.CurrencyType.Gold;
                        btn_ad_get.transform.Find("yuanbao").gameObject.SetActive(true);
                        btn_ad_get.transform.Find("hongbao").gameObject.SetActive(false);
                        if (can_get) {
                            // Only Gold days start the two-second wait for the plain button;
                            // HongBao days offer just the ad claim.
                            putonglingqu_timer = 2;
                        }
                    } else {
                        type = GameCurrency.CurrencyType.HongBao;
                        btn_ad_get.transform.Find("yuanbao").gameObject.SetActive(false);
                        btn_ad_get.transform.Find("hongbao").gameObject.SetActive(true);
                    }
                    // Stored for the ad button label, which is written under "yuanbao" whichever
                    // icon is active.
                    value = config.value;
                    liuguang.gameObject.SetActive(true);
                    liuguang.transform.position = trans.position;
                    btn_ad_get.gameObject.SetActive(true);
                    btn_ad_get.transform.Find("yuanbao/lbl_num").GetComponent<Text>().text = "+" + this.value;
                } else {
                    liuguang.gameObject.SetActive(false);
                    btn_ad_get.gameObject.SetActive(false);
                    btn_get.gameObject.SetActive(false);
                }
            } else {
                trans.Find("mask").gameObject.SetActive(false);
                trans.Find("flag_get").gameObject.SetActive(false);
            }
        }
    }

    private void getReward() {
        MoneyGames.Get().CheckIn(false);
    }

    private void adGetReward() {
        MoneyGames.Get().CheckIn(true);
    }

    private void onCheckInSuccess(object[] all_params) {
        can_get = false;
        updateShow();
    }

    private void CloseSelf() {
        UIManager.Get().hide(UIName.UILOGINREWARD);
    }

    private void GetOnlineAward() {
        int stage = MoneyGames.Get().GetDailyOnlineTimeHongbaoInfo();
        int getstatus = GameGlobal.Get().PRecordManager.GetGameData().dailyOnlineTimeHongbaoGet;
        // Each tap claims at most one award, the first unclaimed one whose stage is reached; the
        // thresholds are stages 1, 2, 5 and 10. With stage 6 and two claimed, the third (stage 5)
        // is paid.
        if (stage >= 1 && getstatus < 1) {
            MoneyGames.Get().GetDailyOnlineTimeHongbaoAward();
        } else if (stage >= 2 && getstatus < 2) {
            MoneyGames.Get().GetDailyOnlineTimeHongbaoAward();
        } else if (stage >= 5 && getstatus < 3) {
            MoneyGames.Get().GetDailyOnlineTimeHongbaoAward();
        } else if (stage >= 10 && getstatus < 4) {
            MoneyGames.Get().GetDailyOnlineTimeHongbaoAward();
        } else if (getstatus < 4) {
            FPSCommon.Get().Toast("再玩一会就可以领取现金红包了");
        }

        ShowOnlineTime();
    }

    private void ShowOnlineTime() {
        int stage = MoneyGames.Get().GetDailyOnlineTimeHongbaoInfo();

        float offsetx = 0;

        // Piecewise slider position: stage 1 gives 18, 2 gives 45, stages 3 to 5 add 28/3 each (5
        // gives 73), and beyond 5 add 27/5 each, so stage 10 gives 100.
        if(stage == 0) {
            offsetx = 0;
        } else if(stage == 1) {
            offsetx = 18;
        } else if (stage == 2) {
            offsetx = 45;
        } else if (stage <= 5) {
            offsetx = 45 + 28f / 3 * (stage-2);
        } else {
            offsetx = 73 + (72 - 45f)/5 * (stage - 5);
        }

        slider_time.value = offsetx;

        int getstatus = GameGlobal.Get().PRecordManager.GetGameData().dailyOnlineTimeHongbaoGet;
        for (int i = 1; i <= 4; i++) {

            var trans = hongbaolist.transform.Find("item" + i + "/bg");
            // item1 to item4 show their bg once claimed; with two claims, item1 and item2 are
            // marked.
            if (i <= getstatus) {
                trans.gameObject.SetActive(true);
            } else {
                trans.gameObject.SetActive(false);
            }
        }

        // The button stays clickable until all four awards are claimed.
        if (getstatus < 4) {
            btn_onlineAward.interactable = true;

        } else {

            btn_onlineAward.interactable = false;
        }
    }

}
