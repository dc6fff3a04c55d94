/*
 * Shows the level-50 cash-out track, laid out like UITixian2030 but keyed by tixianLevel50QuestId
 * and gated by CheckTixianLevel50. Each tier is drawn as withdrawn, current or locked. Only the
 * current tier's button can be enabled, and only when the check code is neither 2 nor 4. A
 * countdown code turns on a redraw each second in Update. A successful server reply finalizes the
 * tier in sendId, moves its item to the end and raises the cash-out event, which redraws this
 * panel through its subscription.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UITixianLevel50 : UIBase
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
        MoneyEvent.Get().OnTiXian += ShowList;
        ShowList();
        // Opening this panel closes the level reward panel.
        UIManager.Get().hide(UIName.UITixianLevel);
        MoneyTD.Get().SendDataCustom("cash_50_clicked");
    }

    protected override void onHide()
    {
        base.onHide();
        MoneyEvent.Get().OnTiXian -= ShowList;
    }

    private void ShowList()
    {
        needAutoReflesh = false;
        int result = MoneyGames.Get().CheckTixianLevel50();
        var dict = JsonReader.Get().ReadConfigs<JsonModels.NewPlayerLvUpCashOut>();
        questId = GameGlobal.Get().PRecordManager.GetGameData().tixianLevel50QuestId;
        slider.maxValue = 60;
        // questId 1 puts the slider at 0 of 60, and each later step adds 10.
        slider.value = (questId - 1) * 10;
        JsonModels.NewPlayerLvUpCashOut data;
        // The current tier's row is read once before the loop and passed to every item, but only
        // the current item reads it; a missing row leaves data null.
        dict.TryGetValue(questId.ToString(), out data);
        for (int i = 1; i <= dict.Count; i++)
        {
            int status = 2;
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

            UpdateListItem(i, status, result, data);
            // Slider markers exist only for tiers 1 to 7; later tiers appear in the list alone.
            if (i < 8)
            {
                UpdateSliderItem(i, status);

            }
        }
    }

    public void OnBtnClose()
    {
        UIManager.Get().hide(UIName.UITixianLevel50);
    }

    public void OnBtnTixian(string itemId)
    {
        if (questId == int.Parse(itemId))
        {
            // The config row is read by itemId, which equals questId after the check above.
            JsonModels.NewPlayerLvUpCashOut data = JsonReader.Get().ReadConfigs<JsonModels.NewPlayerLvUpCashOut>(itemId);
            sendId = questId;
            MoneyHttp.Get().SendTiXian(float.Parse(data.Money), "new_player_lv50_cash_task_" + data.id, MoneyGames.Get().loginData.token, OnHttpCallBack);
        }
    }

    private void OnHttpCallBack(bool success)
    {
        if (success)
        {
            // A false result shows the insufficient-balance toast and leaves the list as it is.
            bool result = MoneyGames.Get().FinalTixianLevel50(sendId);
            if (result)
            {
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

    private void UpdateListItem(int number, int status, int result, JsonModels.NewPlayerLvUpCashOut config)
    {

        var item = list.transform.Find("item" + number);
        item.Find("bg1").gameObject.SetActive(false);
        item.Find("bg2").gameObject.SetActive(false);
        item.Find("Button").gameObject.SetActive(false);
        item.Find("mask").gameObject.SetActive(false);
        // Text2 is shown only on withdrawn tiers, so it is hidden before each redraw.
        item.Find("Text2").gameObject.SetActive(false);



        if (status == 0)
        {
            item.Find("bg1").gameObject.SetActive(true);
            item.Find("mask").gameObject.SetActive(true);
            item.Find("Text").GetComponent<Text>().text = "此档位已提现";
            item.Find("Text2").gameObject.SetActive(true);
            item.SetAsLastSibling();
        }
        else if (status == 1)
        {
            item.Find("bg2").gameObject.SetActive(true);
            item.Find("Button").gameObject.SetActive(true);
            // The button starts disabled and is enabled only in the ready branch below.
            item.Find("Button").GetComponent<Button>().interactable = false;
            if (result == 2)
            {
                needAutoReflesh = true;
                // The countdown is RequireInterval hours in seconds minus the time since
                // tixianLevel50Time. With 2 hours and 1800 seconds elapsed, 5400 seconds remain.
                item.Find("Text").GetComponent<Text>().text = MyTimeUtil.FormatTimeWithHour(int.Parse(config.RequireInterval) * 3600 - (MoneyUtil.GetUnixTimeStamp() - GameGlobal.Get().PRecordManager.GetGameData().tixianLevel50Time)) + "后\n可立即提现";
            }
            else if (result == 4)
            {
                var quest = MoneyQuest.Get().GetQuest(MoneyGames.Get().questName_TixianLevel50 + "_" + questId);
                // The videos needed are the quest target minus completion, with the quest keyed by
                // questName_TixianLevel50 plus "_" and the tier id.
                item.Find("Text").GetComponent<Text>().text = "再看" + (quest.target - quest.completion) + "次视频即可提现";
            }
            else
            {
                item.Find("Text").GetComponent<Text>().text = "可立即提现到微信";
                item.Find("Button").GetComponent<Button>().interactable = true;

            }
        }
        else
        {
            item.Find("bg1").gameObject.SetActive(true);
            item.Find("Button").gameObject.SetActive(true);
            // Locked tiers show a disabled button with the finish-previous-tier text.
            item.Find("Button").GetComponent<Button>().interactable = false;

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
        // Redraws about once a second while a countdown is shown; ShowList clears the flag again
        // once no countdown remains.
        tempTime += Time.deltaTime;
        if (tempTime > 1)
        {
            tempTime = 0;
            ShowList();
        }
    }
}
