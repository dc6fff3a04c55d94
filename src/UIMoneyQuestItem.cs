/*
 * Draws one daily quest row and handles claiming it. SetUpData reads the quest record by its task
 * description and shows the title, points, reward and progress. It also reorders the row: complete
 * rows move to the top, and claimed rows move toward the end one frame later. OnClick adds
 * activity points, prepares and shows the award window, and marks the quest as awarded. It can
 * also chain a second, larger award once the first window calls back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIMoneyQuestItem : MonoBehaviour
{
    public Button btn_get;
    public Text txt_title;
    public Text txt_award;
    public Text txt_point;
    public Text txt_value;
    public Slider slider;
    public GameObject obj_over;
    public Image img_hongbao;

    private JsonModels.DailyTaskConfig config;
    private JsonModels.DailyActivityConfig bigAward;

    private GameCurrency.CurrencyType type;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetUpData(JsonModels.DailyTaskConfig _config)
    {
        config = _config;
        MoneyQuest.QuestData data = MoneyQuest.Get().GetQuest(config.taskDesc);
        int completion = data.completion;
        txt_title.text = config.taskDesc;
        txt_point.text = "活跃度+" + config.avtivityValue;
        // rewardType must be an exact CurrencyType member name, or Enum.Parse throws.
        type = (GameCurrency.CurrencyType)Enum.Parse(typeof(GameCurrency.CurrencyType), config.rewardType);
        if (type == GameCurrency.CurrencyType.HongBao)
        {
            txt_award.gameObject.SetActive(false);
            img_hongbao.gameObject.SetActive(true);
        }
        else
        {
            txt_award.gameObject.SetActive(true);
            img_hongbao.gameObject.SetActive(false);
        }
        // The gold text is always computed, even for HongBao rewards, where it stays hidden.
        txt_award.text = GetRealAward(int.Parse(config.rewardValue)) + "元宝";
        txt_value.text = completion + "/" + config.target;
        slider.maxValue = int.Parse(config.target);
        slider.value = completion;

        if (data.status == MoneyQuest.QuestStatus.已领奖)
        {
            btn_get.gameObject.SetActive(false);
            obj_over.SetActive(true);
            StartCoroutine(Sort(1000));
        }
        else
        {
            btn_get.gameObject.SetActive(true);
            obj_over.SetActive(false);
        }

        // A claimed row whose completion has reached its target also runs SetAsFirstSibling here.
        // The Sort coroutine then moves it later.
        if (completion < slider.maxValue)
        {
            btn_get.interactable = false;
        }
        else
        {
            btn_get.interactable = true;
            transform.SetAsFirstSibling();
        }


    }

    /// <summary>
    /// Waits one frame, so the move runs after the sibling changes made during the current setup
    /// pass.
    /// </summary>
    private IEnumerator Sort(int index)
    {
        yield return null;
        transform.SetSiblingIndex(index);
    }

    public void OnClick()
    {
        // AddDailyPoint returns the activity reward config when one is earned, or null otherwise.
        // Only a non-null result chains ShowBigAward.
        bigAward = MoneyGames.Get().AddDailyPoint(int.Parse(config.avtivityValue));
        if (type == GameCurrency.CurrencyType.Gold)
        {
            MoneyAwardManager.Get().prepareAward(type, GetRealAward(int.Parse(config.rewardValue)), 1, 2);
        }
        else if (type == GameCurrency.CurrencyType.HongBao)
        {
            MoneyAwardManager.Get().prepareAward(type, float.Parse(config.rewardValue), 3, 1);
        }

        UIMoneyAward ui = UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward);
        ui.Setup("任务奖励", "");
        if (bigAward != null)
        {
            ui.SetCallBack(ShowBigAward);
        }
        MoneyQuest.Get().AwardQuest(config.taskDesc);
        // The row is redrawn after AwardQuest, so it switches to the claimed layout.
        SetUpData(config);
        MoneyTD.Get().SendDataCustom("DailyQuest", config.id);
    }

    /// <summary>
    /// UIMoneyAward calls this as its callback when the first award is claimed. After 1 s, it
    /// prepares the activity reward and opens the award window again.
    /// </summary>
    public void ShowBigAward()
    {
        MoneyTimerMgr.Instance.AddTimer("UIMoneyQuestItem ShowBigAward", 1.0f, () =>
        {
            GameCurrency.CurrencyType type = (GameCurrency.CurrencyType)Enum.Parse(typeof(GameCurrency.CurrencyType), bigAward.rewardType);
            MoneyAwardManager.Get().prepareAward(type, int.Parse(bigAward.rewardValue), 1, 2);
            UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward);
            MoneyTD.Get().SendDataCustom("DailyBigAward", bigAward.id);
        });
    }

    /// <summary>
    /// Multiplies by the level's gold_click. A value of 2 with gold_click "50" gives 100.
    /// </summary>
    private int GetRealAward(int value)
    {
        JsonModels.LevelConfig levelCongig = MoneyGames.Get().GetLevelConfig();
        return value * int.Parse(levelCongig.gold_click);
    }
}
