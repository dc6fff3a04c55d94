/*
 * Shows a stepped cash-out track as a slider and a list of tiers. Each tier is drawn as withdrawn,
 * current or locked by comparing its number with the saved tixian2030QuestId. ShowList reads the
 * gating code from CheckTixian2030 once and applies it only to the current tier; a countdown code
 * turns on a once-per-second redraw in Update. Withdrawing sends the current tier's amount to the
 * server. On success, OnHttpCallBack finalizes the tier stored in sendId and raises the cash-out
 * event, which redraws this panel while it is shown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UITixian2030 : UIBase
{
    public Slider slider;
    public GameObject list;
    private int questId;
    // The tier of the request sent last: the reply finalizes it, though questId moves on.
    private int sendId;
    private bool needAutoReflesh = false;
    private float tempTime = 0;
    protected override void Start()
    {
        base.Start();
    }

    protected override void onShow()
    {
        base.onShow();
        // The handler is added only while the panel is shown and removed in onHide, so the event
        // never redraws a hidden panel.
        MoneyEvent.Get().OnTiXian += ShowList;
        ShowList();
        MoneyTD.Get().SendDataCustom("cash_2030_clicked");
    }

    protected override void onHide()
    {
        base.onHide();
        MoneyEvent.Get().OnTiXian -= ShowList;
    }

    private void ShowList()
    {
        // The flag is cleared first so the per-second redraw stops once no tier is in the
        // countdown state.
        needAutoReflesh = false;
        int result = MoneyGames.Get().CheckTixian2030();
        var dict = JsonReader.Get().ReadConfigs<JsonModels.NewPlayerD20CashOut>();
        questId = GameGlobal.Get().PRecordManager.GetGameData().tixian2030QuestId;
        // Each step is worth 10 of the 60 slider units: questId 1 gives 0 and questId 4 gives 30.
        slider.maxValue = 60;
        slider.value = (questId - 1) * 10;

        for (int i = 1; i <= dict.Count; i++)
        {
            int status = 2;
            // Tiers below questId are withdrawn (0), the tier equal to it is current (1), and
            // later tiers are locked (2).
            if (questId > i)
            {
                status = 0;
            }
            else if (questId == i)
            {
                status = 1;
            }
            else
            {
                status = 2;
            }
            JsonModels.NewPlayerD20CashOut data;
            // The row looked up is the current tier's, not tier i's, and UpdateListItem reads it
            // only for the current tier; a missing row leaves data null.
            dict.TryGetValue(questId.ToString(), out data);
            UpdateListItem(i, status, result, data);
            UpdateSliderItem(i, status);
        }
    }

    public void OnBtnClose()
    {
        UIManager.Get().hide(UIName.UITixian2030);
    }

    public void OnBtnTixian(string itemId)
    {
        // Only the current tier can be withdrawn, so taps on other items are ignored.
        if (questId == int.Parse(itemId))
        {
            JsonModels.NewPlayerD20CashOut data = JsonReader.Get().ReadConfigs<JsonModels.NewPlayerD20CashOut>(questId.ToString());
            sendId = questId;
            MoneyHttp.Get().SendTiXian(float.Parse(data.Money), "new_player_20th_day_cash_task_" + data.id, MoneyGames.Get().loginData.token, OnHttpCallBack);
        }
    }

    private void OnHttpCallBack(bool success)
    {
        if (success)
        {
            bool result = MoneyGames.Get().FinalTixian2030(sendId);
            if (result)
            {
                // The withdrawn item moves to the end of the list, just as UpdateListItem does for
                // every withdrawn tier.
                list.transform.Find("item" + sendId).SetAsLastSibling();
                FPSCommon.Get().Toast("提现申请已提交，红包随后会提现到微信");
                MoneyEvent.Get().TiXian();
            }
            else
            {
                FPSCommon.Get().Toast("红包余额不足！");
            }
        }
        else
        {
            FPSCommon.Get().Toast("服务器繁忙，请稍后再试");
        }
    }

    /// <summary>
    /// Every part of the item is turned off first and then only the parts for its status are turned
    /// on, so parts left over from the previous status are hidden.
    /// </summary>
    private void UpdateListItem(int number, int status, int result, JsonModels.NewPlayerD20CashOut config)
    {

        var item = list.transform.Find("item" + number);
        item.Find("bg1").gameObject.SetActive(false);
        item.Find("bg2").gameObject.SetActive(false);
        item.Find("Button").gameObject.SetActive(false);
        item.Find("mask").gameObject.SetActive(false);

        if (status == 0)
        {
            item.Find("bg1").gameObject.SetActive(true);
            item.Find("mask").gameObject.SetActive(true);
            item.Find("Text").GetComponent<Text>().text = "此档位已提现";
            // Withdrawn tiers are pushed to the end of the list, below the pending ones.
            item.SetAsLastSibling();
        }
        else if (status == 1)
        {
            item.Find("bg2").gameObject.SetActive(true);
            item.Find("Button").gameObject.SetActive(true);
            // Only a tier that CheckTixian2030 lets cash out gets an enabled button.
            item.Find("Button").GetComponent<Button>().interactable = result == 0;
            if (result == 2)
            {
                needAutoReflesh = true;
                // The remaining seconds are the required interval in hours times 3600, minus the
                // time since tixian2030Time. With 24 hours and 3600 seconds elapsed, this formats
                // 82800 seconds.
                item.Find("Text").GetComponent<Text>().text = MyTimeUtil.FormatTimeWithHour(int.Parse(config.RequireInterval) * 3600 - (MoneyUtil.GetUnixTimeStamp() - GameGlobal.Get().PRecordManager.GetGameData().tixian2030Time)) + "后\n可立即提现";
            }
            else if (result == 4)
            {
                var quest = MoneyQuest.Get().GetQuest(MoneyGames.Get().questName_Tixian2030 + "_" + questId);
                // Shows the videos still needed as target minus completion; a target of 3 with
                // completion 1 reads 2.
                item.Find("Text").GetComponent<Text>().text = "再看" + (quest.target - quest.completion) + "次视频即可提现";
            }
            else
            {
                item.Find("Text").GetComponent<Text>().text = "可立即提现到微信";
            }
        }
        else
        {
            item.Find("bg1").gameObject.SetActive(true);
            item.Find("Button").gameObject.SetActive(true);
            item.Find("Text").GetComponent<Text>().text = "请先完成上一档提现";
        }
    }

    private void UpdateSliderItem(int number, int status)
    {
        var item = slider.transform.Find("item" + number);
        item.Find("bg1").gameObject.SetActive(false);
        item.Find("bg2").gameObject.SetActive(false);
        item.Find("hongbao1").gameObject.SetActive(false);
        item.Find("hongbao2").gameObject.SetActive(false);
        item.Find("light").gameObject.SetActive(false);
        if (status == 0)
        {
            item.Find("bg2").gameObject.SetActive(true);
            item.Find("hongbao2").gameObject.SetActive(true);
        }
        else if (status == 1)
        {
            item.Find("bg1").gameObject.SetActive(true);
            item.Find("hongbao1").gameObject.SetActive(true);
            item.Find("light").gameObject.SetActive(true);
        }
        else
        {
            item.Find("bg1").gameObject.SetActive(true);
            item.Find("hongbao1").gameObject.SetActive(true);
        }

    }

    protected override void Update()
    {
        base.Update();
        if (needAutoReflesh == false)
        {
            return;
        }
        // Time builds up only while a countdown is shown, and the list is redrawn once more than
        // one second has gathered.
        tempTime += Time.deltaTime;
        if (tempTime > 1)
        {
            tempTime = 0;
            ShowList();
        }
    }
}
