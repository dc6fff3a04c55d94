/*
 * Shows the next-day cash-out list. On the first calendar day since startGameTime it shows a
 * preview list. From the next day on, it shows tiers drawn as withdrawn, current or locked against
 * tixianNextDayQuestId. Item objects are created from the UI/UITixianNextDayItem prefab only while
 * a list container is empty. Later calls just update the existing children found by "item" plus
 * the tier number, and the panel redraws on the cash-out event while shown.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


public class UITixianNextDay : UIBase
{
    public GameObject list_day1, list_1;

    public GameObject list_day2, list_2;
    public GameObject txt_day1;
    public GameObject txt_day2;
    protected override void Start()
    {
        base.Start();
    }

    protected override void onShow()
    {
        base.onShow();
        MoneyEvent.Get().OnTiXian += ShowList;
        ShowList();
        MoneyTD.Get().SendDataCustom("cash_day2_clicked");
    }

    protected override void onHide()
    {
        base.onHide();
        MoneyEvent.Get().OnTiXian -= ShowList;
    }

    private void ShowList()
    {
        // Runs before drawing; its return value is not used here.
        MoneyGames.Get().CheckTixianNextDayQuest();

        // More than zero days between the first start and now selects the day-two list.
        if (MoneyUtil.GetDaysBetweenDate(GameGlobal.Get().PRecordManager.GetGameData().startGameTime, MoneyUtil.GetUnixTimeStamp()) > 0)
        {
            txt_day1.SetActive(false);
            txt_day2.SetActive(true);

            Dictionary<string, JsonModels.NewPlayerD2CashOut> dict = JsonReader.Get().ReadConfigs<JsonModels.NewPlayerD2CashOut>();

            list_1.gameObject.SetActive(false);
            list_2.gameObject.SetActive(true);

            int currId = GameGlobal.Get().PRecordManager.GetGameData().tixianNextDayQuestId;
            // Items are created only once; on later redraws the container already has children, so
            // only the statuses change.
            if (list_day2.transform.childCount == 0)
            {

                for (int i = 1; i <= dict.Count; i++)
                {
                    JsonModels.NewPlayerD2CashOut data;
                    dict.TryGetValue(i.ToString(), out data);
                    GameGlobal.Get().PWorld.GetEntityManager<TixianNextDayItemManager>().CreateEntity<TixianNextDayItemEntity>("UI/UITixianNextDayItem").ShowDay2(data, list_day2.transform);
                }

            }
            for (int i = 1; i <= dict.Count; i++)
            {
                int status = 2;
                // With currId 2, tier 1 is withdrawn, tier 2 is current, and tiers 3 and up are
                // locked.
                if (currId > i)
                {
                    status = 0;
                }
                else if (currId == i)
                {
                    status = 1;
                }
                else
                {
                    status = 2;
                }

                list_day2.transform.Find("item" + i).GetComponent<UITixianNextDayItem>().UpdateDay2(status);

            }
        }
        else
        {
            txt_day1.SetActive(true);
            txt_day2.SetActive(false);
            Dictionary<string, JsonModels.NewPlayerD2Display> dict = JsonReader.Get().ReadConfigs<JsonModels.NewPlayerD2Display>();

            list_1.gameObject.SetActive(true);
            list_2.gameObject.SetActive(false);
            if (list_day1.transform.childCount == 0)
            {
                for (int i = 1; i <= dict.Count; i++)
                {
                    JsonModels.NewPlayerD2Display data;
                    dict.TryGetValue(i.ToString(), out data);
                    GameGlobal.Get().PWorld.GetEntityManager<TixianNextDayItemManager>().CreateEntity<TixianNextDayItemEntity>("UI/UITixianNextDayItem").ShowDay1(data, list_day1.transform);
                }
            }
            for (int i = 1; i <= dict.Count; i++)
            {
                // The indexer throws if a tier key is missing, unlike the TryGetValue used when
                // the items were created.
                list_day1.transform.Find("item" + i).GetComponent<UITixianNextDayItem>().Day1Init(dict[i.ToString()]);
            }
        }
    }

    public void OnBtnClose()
    {
        UIManager.Get().hide(UIName.UITixianNextDay);
    }
}
