/*
 * Drives one row of a next-day cash-out offer, in one of two modes. Day1Init compares the required
 * video count with videos already watched and tells the player what is left. The day-1 button
 * plays an ad and, on success, rebuilds the row. Day2Init shows the day-2 button, and UpdateDay2
 * maps a status code and a quest check to the button state and text. While status is 1, Update
 * re-runs UpdateDay2 about once per second so the countdown refreshes. OnClickDay2 sends the
 * cash-out request, and OnHttpCallBack reports the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITixianNextDayItem : MonoBehaviour {
    public Text text_money;
    public Text text_content;
    public Button btn_day1;
    public Button btn_day2;
    public Image img_day1;
    JsonModels.NewPlayerD2Display config;
    JsonModels.NewPlayerD2CashOut config2;
    /// <summary>
    /// Day-2 tier state: 0 already cashed out, 1 currently claimable tier, anything else waits for
    /// the previous tier.
    /// </summary>
    int status;
    float tempTime = 0f;

    public void Day1Init (JsonModels.NewPlayerD2Display _config) {
        config = _config;
        text_money.text = config.Money;
        btn_day1.gameObject.SetActive(true);
        btn_day2.gameObject.SetActive(false);
        img_day1.gameObject.SetActive(true);

        // Throws if the configured count is not an integer.
        int need_video = int.Parse(config.RequireVideo);
        int quested_video = MoneyGames.Get().CheckGlobalQuest();

        // Once enough videos are watched, the ad button disappears and the text only promises
        // tomorrow's cash-out.
        if (quested_video >= need_video) {
            btn_day1.gameObject.SetActive(false);
            text_content.text = "明日登陆 可<color=red>立即提现</color>到微信";
        }
        else {
            btn_day1.gameObject.SetActive(true);
            // Shows the shortfall: 5 required and 3 watched gives "2" more videos.
            text_content.text = "再看<color=red>" + (need_video - quested_video) + "次</color>视频 明日登陆即可提现";
        }
    }

    public void Day2Init (JsonModels.NewPlayerD2CashOut _config) {
        config2 = _config;
        text_money.text = config2.Money;
        btn_day1.gameObject.SetActive(false);
        btn_day2.gameObject.SetActive(true);
        img_day1.gameObject.SetActive(false);

        int need_video = int.Parse(config2.RequireVideo);
    }

    public void UpdateDay2 (int _status) {
        status = _status;

        // Hides the button for a tier that has already been paid out.
        if (status == 0) {
            btn_day2.gameObject.SetActive(false);
            this.text_content.text = "此档位已提现";
        }
        else if (status == 1) {
            btn_day2.gameObject.SetActive(true);
            // Shown but disabled by default; only the completed-quest branch of case 4 enables it.
            btn_day2.interactable = false;
            int ret = MoneyGames.Get().CheckTixianNextDayQuest();
            switch (ret) {
                case 1:
                    this.text_content.text = "登录天数不足";
                    break;
                case 2:
                    // Remaining seconds are the interval in hours times 3600 minus the time
                    // elapsed since tixianNextDayTime. An interval of 24 with 3600 s elapsed
                    // leaves 82800 s.
                    this.text_content.text = MyTimeUtil.FormatTimeWithHour(int.Parse(config2.RequireInterval) * 3600 - (MoneyUtil.GetUnixTimeStamp() - GameGlobal.Get().PRecordManager.GetGameData().tixianNextDayTime)) + "\n倒计时结束后可提现";
                    break;
                case 3:
                    // Shows the level gap: required level 10 at level 7 gives "3" more levels.
                    this.text_content.text = "再升<color=red>" + (int.Parse(config2.RequireLv) - GameGlobal.Get().PRecordManager.GetPlayerData().level) + "</color>级\n可立即提现";
                    break;
                case 4:
                    // The quest key joins the shared quest name, "_" and this tier's id, so each
                    // tier tracks its own video count.
                    MoneyQuest.QuestData _quest = MoneyQuest.Get().GetQuest(MoneyGames.Get().questName_TixianNextDay + "_" + config2.id);
                    if (_quest.status == MoneyQuest.QuestStatus.已完成) {
                        this.text_content.text = "立即提现到微信";
                        btn_day2.interactable = true;
                    }
                    else {
                        this.text_content.text = "再看<color=red>" + (_quest.target - _quest.completion) + "</color>次视频\n可立即提现";
                    }
                    break;
            }
        }
        else {
            btn_day2.gameObject.SetActive(false);
            btn_day2.interactable = false;
            this.text_content.text = "提现上一档后\n可立即提现";
        }
    }

    public void OnClickDay1 () {
        MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.次日提现, ResetInfo);
    }

    public void OnClickDay2 () {
        if (GameGlobal.Get().PRecordManager.GetPlayerData().money > float.Parse(config2.Money)) {
            // Sends only when the balance strictly exceeds the amount, so a balance exactly equal
            // to it sends nothing. The task name embeds the tier id.
            MoneyHttp.Get().SendTiXian(float.Parse(config2.Money), "new_player_2nd_day_cash_task_" + config2.id, MoneyGames.Get().loginData.token, OnHttpCallBack);
        }
    }

    void OnHttpCallBack(bool success) {
        if (success) {
            // Even after a successful request, the local finalisation decides between the success
            // and insufficient-balance messages.
            if (MoneyGames.Get().FinalTixianNextDay(int.Parse(config2.id))) {
                // Setting status to 0 stops the per-second polling in Update.
                status = 0;
                FPSCommon.Get().Toast("提现申请已提交，红包随后会提现到微信");
                MoneyEvent.Get().TiXian();
            }
            else {
                FPSCommon.Get().Toast("红包余额不足！");
            }
        }
        else {
            FPSCommon.Get().Toast("服务器繁忙，请稍后再试");
        }
    }

    void ResetInfo (bool success) {
        if (success) {
            // Re-runs Day1Init after a watched ad so the remaining-video count reflects the new
            // view.
            Day1Init(config);
        }
    }

    void Update () {
        if (status == 1) {
            tempTime += Time.deltaTime;

            // Throttles refreshes to about once per second, which also ticks the countdown text of
            // case 2.
            if (tempTime > 1f) {
                tempTime = 0f;
                UpdateDay2(status);
            }
        }
    }
}
