/*
 * Shows the basic cash-out panel: the player's balance, the login day count and up to six tier
 * items, hiding tiers below the saved base quest id. Tapping an item toggles its selection and
 * fills the info panel with the unmet requirement reported by CheckTixianBaseQuest. The withdraw
 * button sends the selected tier's amount and login token to the server. OnHttpCallBack then
 * finalizes that tier locally, but only on success. selectId holds the chosen tier and sendId
 * holds the one in flight, so changing the selection while the request is pending does not change
 * which tier gets finalized.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using BestHTTP;
using Newtonsoft.Json;

public class UITixian : UIBase
{

    public Text txt_money, txt_login, txt_login2;
    public Button btn_30;
    public Button btn_tixian;
    public GameObject obj_info;
    public GameObject list;
    private string selectId = "";
    private string itemId = "";
    // The tier of the request sent last: the reply finalizes it, whatever is selected by then.
    private string sendId = "";


    protected override void Start()
    {
        base.Start();
    }

    protected override void onShow()
    {
        base.onShow();
        ShowList();
        MoneyTD.Get().SendDataCustom("cash_base_clicked");
    }

    protected override void onHide()
    {
        base.onHide();
    }


    private void ShowList()
    {
        obj_info.gameObject.SetActive(false);
        // The balance is shown with two decimals, so 12.5 becomes "12.50元".
        txt_money.text = GameGlobal.Get().PRecordManager.GetPlayerData().money.ToString("f2") + "元";
        // Below 20 login days the count is shown in red; from 20 days on, the line becomes a tap
        // hint instead.
        if (MoneyGames.Get().GetPlayerDays() < 20)
        {
            txt_login.text = "已累计登陆<color=red>" + MoneyGames.Get().GetPlayerDays().ToString() + "</color>天";
        }
        else
        {
            txt_login.text = "点击查看详情";
        }




        int curId = GameGlobal.Get().PRecordManager.GetGameData().tixianBaseQuestId;
        // Items are named item1 to item6. With curId 3, item1 and item2 are hidden as already
        // withdrawn, and item3 to item6 stay visible.
        for (int i = 1; i <= 6; i++)
        {
            if (i < curId)
            {
                list.transform.Find("item" + i).gameObject.SetActive(false);
            }
            else
            {
                list.transform.Find("item" + i).gameObject.SetActive(true);
            }
        }

    }


    public void OnBtnClose()
    {
        UIManager.Get().hide(UIName.UITixian);
    }

    public void OnBtnTixianClick()
    {
        // Nothing is selected yet, so there is no tier to send.
        if (selectId == "")
        {
            return;
        }
        // The request goes out only while the info panel is hidden. ShowItemInfo shows the panel
        // on every selection and hides it again only when the check returns 0 and the saved quest
        // id has reached the selected tier.
        if (obj_info.gameObject.activeSelf == true)
        {
            return;
        }
        // The config row is looked up by the selected tier id. Its Money string is parsed as the
        // amount, and the task name is built from the row id.
        JsonModels.CashOut data = JsonReader.Get().ReadConfigs<JsonModels.CashOut>(selectId);
        sendId = selectId;
        MoneyHttp.Get().SendTiXian(float.Parse(data.Money), "basic_cash_task_" + data.id, MoneyGames.Get().loginData.token, OnHttpCallBack);

        // Refreshing right away hides the info panel while the reply is pending; the selected
        // item's highlight is left as it is.
        ShowList();
    }

    private void OnHttpCallBack(bool success)
    {
        if (success)
        {
            // The local record is updated only after the server accepts, for the tier that was sent;
            // a false result means the local balance did not cover it.
            bool result = MoneyGames.Get().FinalTixianBase(int.Parse(sendId));
            if (result)
            {
                // The withdrawn tier is no longer selected, so a second tap sends nothing.
                selectId = "";
                ShowList();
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
    /// Called from each item's button with that item's tier id as a string.
    /// </summary>
    public void OnBtnItemClick(string _itemId)
    {
        Debug.Log(itemId);
        itemId = _itemId;
        ChangeItemStatus();
    }

    public void OnBtn30Click()
    {
        UIManager.Get().show(UIName.UITixian2030);
    }

    private void ChangeItemStatus()
    {
        // Tapping the selected item again clears the selection, hides the info panel and restores
        // the normal sprite.
        if (selectId == itemId)
        {
            selectId = "";
            obj_info.gameObject.SetActive(false);
            list.transform.Find("item" + itemId).GetComponent<Image>().sprite = MoneyUtil.GetSpriteForCache(SpriteManager.SpriteName.tixianItem);
        }
        else
        {
            if (selectId == "")
            {
                selectId = itemId;
                ShowItemInfo();
                list.transform.Find("item" + itemId).GetComponent<Image>().sprite = MoneyUtil.GetSpriteForCache(SpriteManager.SpriteName.tixianItemSelected);
            }
            else if (selectId != itemId)
            {
                // Switching tiers first restores the old item's sprite, so only one item is
                // highlighted at a time.
                list.transform.Find("item" + selectId).GetComponent<Image>().sprite = MoneyUtil.GetSpriteForCache(SpriteManager.SpriteName.tixianItem);
                selectId = itemId;
                ShowItemInfo();
                list.transform.Find("item" + itemId).GetComponent<Image>().sprite = MoneyUtil.GetSpriteForCache(SpriteManager.SpriteName.tixianItemSelected);
            }
        }
    }


    /// <summary>
    /// Fills the info panel for selectId from the code returned by CheckTixianBaseQuest, writing a
    /// requirement text for codes 0, 1, 3 and 4.
    /// </summary>
    private void ShowItemInfo()
    {
        obj_info.gameObject.SetActive(true);
        // selectId must be a numeric string here, or int.Parse throws.
        int selsectIdInt = int.Parse(selectId);
        JsonModels.CashOut data = JsonReader.Get().ReadConfigs<JsonModels.CashOut>(selectId);
        int checkResutl = MoneyGames.Get().CheckTixianBaseQuest(data);

        switch (checkResutl)
        {
            case 0://上一个档位没有提现
                // A tier above the saved quest id gets the wait-for-previous-tier hint; otherwise
                // the panel is hidden again.
                if (GameGlobal.Get().PRecordManager.GetGameData().tixianBaseQuestId < selsectIdInt)
                {
                    txt_login2.text = "最高" + data.MoneyMax + "元，提现上一档后，可提现";
                }
                else
                {
                    obj_info.gameObject.SetActive(false);
                }
                break;

            case 1://登陆次数未达到
                txt_login2.text = "最高" + data.MoneyMax + "元！累计登录" + data.RequireLogin + "天，即可提现" + "\n(已累计登陆<color=red>" + MoneyGames.Get().GetPlayerDays() + "</color>天)";
                break;

            case 2://通过了
                break;

            case 3://检测等级

                txt_login2.text = "最高" + data.MoneyMax + "元！等级到达" + data.RequireLv + "级，即可提现" + "\n(当前等级<color=red>" + GameGlobal.Get().PRecordManager.GetPlayerData().level + "</color>级)";

                break;
            case 4://检测看视频
                // Video progress is kept as a quest keyed by the base quest name plus "_" and the
                // tier id. If no such quest exists, the text is left unchanged.
                MoneyQuest.QuestData localData = MoneyQuest.Get().GetQuest(MoneyGames.Get().questName_TixianBase + "_" + selectId);
                if (localData != null)
                {
                    txt_login2.text = "最高" + data.MoneyMax + "元！累计观看" + localData.target + "次视频，即可提现" + "\n(已观看视频<color=red>" + localData.completion + "</color>次)";
                }
                break;
        }
    }
}
