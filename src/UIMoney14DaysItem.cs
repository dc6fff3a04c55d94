/*
 * Fills in one row of the 14-day activity list from a quest record and its task slot number (1 to
 * 3). It also claims that row's reward. Progress and gold amounts come from the activity and level
 * configs. The quest status sets which of the claim button, the finished mark and the award text
 * are visible. A claim updates the saved 14-day counters, shows the award window, marks the quest
 * as awarded and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMoney14DaysItem : MonoBehaviour
{
    public Button btn_get;
    public GameObject obj_over;
    public Slider slider;
    public Text txt_name;
    public Text txt_level;
    public Text txt_slider;
    public Text txt_award;

    private int _progressValue;
    private int _awardValue;
    private string _questName;

    public void InitData(MoneyQuest.QuestData quest, int number)
    {
        _questName = quest.name;
        txt_name.text = quest.desc;

        JsonModels.Activity14DaysConfig config = MoneyGames.Get().GetActivity14DaysConfig();
        JsonModels.LevelConfig levelCongig = MoneyGames.Get().GetLevelConfig();
        // Integer division, so gold_lv "1000" with lv_part "10" gives 100 gold per level part. Any
        // remainder is dropped.
        int oneLvGold = int.Parse(levelCongig.gold_lv) / int.Parse(levelCongig.lv_part);

        if (config != null)
        {
            // Any number other than 1, 2 or 3 leaves _progressValue and _awardValue as they were,
            // which is zero on a new item.
            switch (number)
            {
                case 1:
                    _progressValue = int.Parse(config.task1_progress);
                    // The reward is gold_video scaled by a factor and floored. For example,
                    // gold_video "500" with task1_rewardValue "1.5" gives 750.
                    _awardValue = Mathf.FloorToInt(int.Parse(levelCongig.gold_video) * float.Parse(config.task1_rewardValue));
                    break;
                case 2:
                    _progressValue = int.Parse(config.task2_progress);
                    _awardValue = Mathf.FloorToInt(int.Parse(levelCongig.gold_video) * float.Parse(config.task2_rewardValue));
                    break;
                case 3:
                    _progressValue = int.Parse(config.task3_progress);
                    _awardValue = Mathf.FloorToInt(int.Parse(levelCongig.gold_video) * float.Parse(config.task3_rewardValue));
                    break;
            }
            txt_award.text = "红包进度+" + _progressValue;
            // Rounds up the number of level parts the award covers. With 750 gold and 100 per
            // part, 7.5 becomes 8.
            txt_level.text = "可升" + Mathf.Ceil((float)_awardValue / oneLvGold) + "级";
        }

        // Claimed rows hide the button and the award text. Completed rows get an active button.
        // Any other status shows the button but disables it.
        if (quest.status == MoneyQuest.QuestStatus.已领奖)
        {
            btn_get.gameObject.SetActive(false);
            obj_over.gameObject.SetActive(true);
            txt_award.gameObject.SetActive(false);
        }
        else if (quest.status == MoneyQuest.QuestStatus.已完成)
        {
            btn_get.gameObject.SetActive(true);
            obj_over.gameObject.SetActive(false);
            txt_award.gameObject.SetActive(true);
            btn_get.interactable = true;
        }
        else
        {
            btn_get.gameObject.SetActive(true);
            obj_over.gameObject.SetActive(false);
            txt_award.gameObject.SetActive(true);
            btn_get.interactable = false;
        }

        slider.maxValue = quest.target;
        slider.value = quest.completion;
        txt_slider.text = quest.completion + "/" + quest.target;
    }

    /// <summary>
    /// The quest count and progress are raised before AwardQuest and SaveGameData, so the save
    /// holds both the new counters and the awarded status. The Completed14Days event fires only
    /// when the count becomes exactly 3, not on later claims.
    /// </summary>
    public void OnBtnClick()
    {
        GameGlobal.Get().PRecordManager.GetGameData().active14DaysQuestCount++;
        GameGlobal.Get().PRecordManager.GetGameData().active14DaysValue += _progressValue;
        MoneyGames.Get().ShowAwardWindow(GameCurrency.CurrencyType.Gold, _awardValue, 1, 2);
        MoneyQuest.Get().AwardQuest(_questName);
        GameGlobal.Get().PRecordManager.SaveGameData();

        if (GameGlobal.Get().PRecordManager.GetGameData().active14DaysQuestCount == 3)
        {
            MoneyTD.Get().SendDataCustom("Completed14Days", GameGlobal.Get().PRecordManager.GetGameData().active14DaysNow.ToString());
        }

    }
}
