/*
 * Shows the daily quest list and the daily activity points. Items are built or refreshed from the
 * DailyTaskConfig table each time the panel is enabled. While the panel is shown, it subscribes to
 * quest status changes and redraws the points when a quest is claimed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMoneyQuest : UIBase
{
    public Button btn_close;
    public GameObject questList;
    public Slider slider;
    public Text txt_point;


    protected override void Awake()
    {
        base.Awake();
        InitComponent();
    }

    /// <summary>
    /// The subscription is made on show and removed on hide, so hidden panels get no status
    /// updates.
    /// </summary>
    protected override void onShow()
    {
        base.onShow();
        MoneyQuest.Get().OnQuestStatusChange += OnEventQuestStatus;
    }

    protected override void onHide()
    {
        base.onHide();
        MoneyQuest.Get().OnQuestStatusChange -= OnEventQuestStatus;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        ShowQuestList();
        ShowPoint();
    }

    /// <summary>
    /// Items are created only while the list has fewer children than there are configs. After that,
    /// each config finds its existing item by the name "item_" + id. With 5 configs, the first
    /// opening creates 5 items and later openings refresh those same 5.
    /// </summary>
    private void ShowQuestList()
    {
        var dailtydata = JsonReader.Get().ReadConfigs<JsonModels.DailyTaskConfig>();

        foreach (JsonModels.DailyTaskConfig data in dailtydata.Values)
        {
            if (questList.transform.childCount < dailtydata.Count)
            {
                GameObject go = Instantiate(Resources.Load<GameObject>("UI/Money/UIMoneyQuestItem"));
                go.name = "item_" + data.id;
                go.transform.SetParent(questList.transform);
                go.GetComponent<UIMoneyQuestItem>().SetUpData(data);
            }
            else
            {
                questList.transform.Find("item_" + data.id).GetComponent<UIMoneyQuestItem>().SetUpData(data);
            }
        }
    }

    private void ShowPoint()
    {
        // The point bar has a fixed maximum of 100, whatever dailyPoint holds.
        slider.maxValue = 100;
        slider.value = GameGlobal.Get().PRecordManager.GetGameData().dailyPoint;
        txt_point.text = GameGlobal.Get().PRecordManager.GetGameData().dailyPoint.ToString();
    }

    private void InitComponent()
    {
        btn_close.onClick.AddListener(() =>
        {
            CloseWindow();
        });
    }

    private void CloseWindow()
    {
        UIManager.Get().hide(UIName.UIMoneyQuest);
    }

    private void OnEventQuestStatus(MoneyQuest.QuestStatus questStatus)
    {
        if (questStatus == MoneyQuest.QuestStatus.已领奖)
        {
            ShowPoint();
        }
    }
}
