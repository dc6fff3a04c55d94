/*
 * Window for a 14-day quest event. It reads the event status, the current day, the countdown and
 * the progress from MoneyGames and the saved game data, and shows them through masks, day tabs,
 * three quest rows and a progress slider. OnEnable refreshes everything, Update refreshes the
 * countdown and the slider about once a second, and while the window is shown, each quest status
 * change rebuilds the quest rows. The buttons start the event, restart it after an ad, or only
 * show toasts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMoney14Days : UIBase
{
    public Button btn_get;//领取
    public Button btn_start;//开始
    public Button btn_reset;//重置

    public Button btn_close;//关闭

    public Button btn_tab_1;
    public Button btn_tab_2;
    public Button btn_tab_3;
    public Button btn_tab_4;

    public Text txt_reset;
    public Text txt_time;
    public Text txt_time2;

    public Text txt_slider;

    public GameObject obj_list;

    public GameObject obj_tags;

    public GameObject mask_reset;
    public GameObject mask_active;

    public Slider slider_award;

    float _tempTime;
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        _tempTime += Time.deltaTime;
        // Refreshes after each second of accumulated frame time instead of every frame.
        if (_tempTime > 1f)
        {
            UpdateTime();
            _tempTime = 0f;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        CheckStatus();
        UpdateTabs();
        UpdateQuestList();
        UpdateTime();
    }

    protected override void onShow()
    {
        base.onShow();
        // Subscribed on show and removed on hide, so a hidden window gets no quest updates and the
        // handler is not added twice.
        MoneyQuest.Get().OnQuestStatusChange += OnEventQuestStatus;
    }

    protected override void onHide()
    {
        base.onHide();
        MoneyQuest.Get().OnQuestStatusChange -= OnEventQuestStatus;
    }

    // 0 活动未开始
    // 1 活动中
    // 2 活动结束 但是没有达成目标
    private void CheckStatus()
    {
        List<MoneyQuest.QuestData> list = MoneyGames.Get().GetActive14DaysQuests();
        int status = MoneyGames.Get().GetActive14DaysStatus();
        // Status 0 shows only the activation mask, 1 shows the countdown texts, and 2 shows the
        // reset mask and its text; any other value leaves the views unchanged.
        if (status == 0)
        {
            mask_active.SetActive(true);
            mask_reset.SetActive(false);
            txt_reset.gameObject.SetActive(false);
            txt_time.gameObject.SetActive(false);
            txt_time2.gameObject.SetActive(false);
        }
        else if (status == 1)
        {
            mask_active.SetActive(false);
            mask_reset.SetActive(false);
            txt_reset.gameObject.SetActive(false);
            txt_time.gameObject.SetActive(true);
            txt_time2.gameObject.SetActive(true);
            UpdateTime();
        }
        else if (status == 2)
        {
            mask_active.SetActive(false);
            mask_reset.SetActive(true);
            txt_reset.gameObject.SetActive(true);
            txt_time.gameObject.SetActive(false);
            txt_time2.gameObject.SetActive(false);
        }
    }

    private void UpdateTime()
    {
        if (MoneyGames.Get().GetActive14DaysStatus() == 1)
        {
            long times = GameGlobal.Get().PRecordManager.GetGameData().active14DaysTimes;
            // Seconds left in the current 24-hour window: 86400 minus the time since
            // active14DaysTimes. For example, 3600 s elapsed leaves 82800.
            long targetTime = 1 * 60 * 60 * 24 - (MoneyUtil.GetUnixTimeStamp() - times);
            txt_time.text = MyTimeUtil.FormatTimeWithHour(targetTime);
        }
        slider_award.value = GameGlobal.Get().PRecordManager.GetGameData().active14DaysValue;
        // Shows the slider's value over its maximum.
        txt_slider.text = slider_award.value + "/" + slider_award.maxValue;
    }

    private void UpdateTabs()
    {
        int nowDay = GameGlobal.Get().PRecordManager.GetGameData().active14DaysNow;
        // Day 0, before the event starts, is shown as day 1.
        if (nowDay == 0)
        {
            nowDay = 1;
        }
        btn_tab_1.transform.Find("Text").GetComponent<Text>().text = nowDay.ToString();
        // The tabs show the current day and up to three following days, never past 14. At day 12,
        // tab 4 keeps its previous text.
        if (nowDay + 1 <= 14)
        {
            btn_tab_2.transform.Find("Text").GetComponent<Text>().text = (nowDay + 1).ToString();
        }
        if (nowDay + 2 <= 14)
        {
            btn_tab_3.transform.Find("Text").GetComponent<Text>().text = (nowDay + 2).ToString();
        }
        if (nowDay + 3 <= 14)
        {
            btn_tab_4.transform.Find("Text").GetComponent<Text>().text = (nowDay + 3).ToString();
        }
    }

    private void UpdateQuestList()
    {
        List<MoneyQuest.QuestData> list = MoneyGames.Get().GetActive14DaysQuests();
        // Rows quest_1 to quest_3 take list[0] to list[2], so the list needs at least three
        // entries.
        for (int i = 1; i <= 3; i++)
        {
            obj_list.transform.Find("quest_" + i).GetComponent<UIMoney14DaysItem>().InitData(list[i - 1], i);
        }
    }

    public void OnBtnClose()
    {
        UIManager.Get().hide(UIName.UIMoney14Days);
    }

    public void OnBtnReset()
    {
        MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.开服活动重新激活, Active14DaysRestart, false);
    }

    public void OnBtnStart()
    {
        // After the event starts, the tabs, masks and rows are refreshed from the new state.
        MoneyGames.Get().Active14DaysStart();
        UpdateTabs();
        CheckStatus();
        UpdateQuestList();
    }

    public void OnBtnTab(string number)
    {
        // Only tab 1 responds silently; every other tab shows a lock message.
        if (number != "1")
        {
            FPSCommon.Get().Toast("完成前面的任务才能解锁");
        }
    }
    public void OnBtnTixian()
    {
        // Neither branch pays out; which toast appears depends only on whether the slider is full.
        if(slider_award.value < slider_award.maxValue)
        {
            FPSCommon.Get().Toast("红包进度不满，无法提现");
        }else
        {
            FPSCommon.Get().Toast("今日奖励兑换名额已满，请明天再来");
        }
    }
    private void OnEventQuestStatus(MoneyQuest.QuestStatus questStatus)
    {
        UpdateQuestList();
    }

    private void Active14DaysRestart(bool success)
    {
        if (!success)
        {
            return;
        }
        // On true, the masks and rows are refreshed. On false, the window only shows a toast and
        // stays as it is.
        if (MoneyGames.Get().Active14DaysRestart())
        {
            CheckStatus();
            UpdateQuestList();
        }
        else
        {
            FPSCommon.Get().Toast("广告币不足，观看视频可获得广告币");
        }
    }
}
