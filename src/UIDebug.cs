/*
 * Debug panel that edits live game state from buttons and text fields: it adds currency, resets
 * all saved records, sets the player level, shifts the clock offset and changes a quest. Start
 * wires each button to its handler once and then labels the add-gold button with the serialized
 * amount. The time and level handlers, and the quest call, log or toast a message on a bad value
 * and then rethrow, so the click still fails with the original exception.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDebug : UIBase
{
    public Button btn_qingdang;
    public Button btn_addjinbi;
    public Button btn_addgbb;
    public Button btn_close;
    public Button btn_changeQuest;
    public Button btn_time;
    public Button btn_lv;
    public InputField input_questName;
    public InputField input_questValue;
    public InputField input_time;
    public InputField input_lv;
    /// <summary>
    /// The gold the add-gold button gives, set in the view (the Inspector).
    /// </summary>
    [SerializeField]
    int jinbi;

    protected override void Start()
    {
        btn_close.onClick.AddListener(delegate
        {
            CloseSelf();
        });
        btn_qingdang.onClick.AddListener(delegate
        {
            qingdang();
        });
        btn_addjinbi.onClick.AddListener(delegate
        {
           addjinbi();
        });
        btn_addgbb.onClick.AddListener(delegate
        {
            addgbb();
        });
        btn_changeQuest.onClick.AddListener(delegate
        {
            ChangeQuest();
        });
        btn_time.onClick.AddListener(delegate
        {
            OnBtnTime();
        });
        btn_lv.onClick.AddListener(delegate
        {
            OnBtnLv();
        });

        // Runs once, after the listeners are set, so the label shows jinbi as set in the Inspector
        // and is not refreshed by any other method here.
        updateShow();
    }

    private void OnBtnTime()
    {
        try
        {
            // The field text must parse as a whole long, for example "3600"; anything else is
            // logged and rethrown by the catch below.
            MoneyUtil.SetDateTimeOffset(long.Parse(input_time.text));
        }
        catch (Exception)
        {
            Debug.LogError("时间数值不正确！");
            throw;
        }
    }

    private void OnBtnLv()
    {
        try
        {
            int lv = int.Parse(input_lv.text);
            // Writes the level straight into the player data object; this method neither saves the
            // record nor posts an event.
            GameGlobal.Get().PRecordManager.GetPlayerData().level = lv;
        }
        catch (Exception)
        {
            Debug.LogError("等级数值不正确！");
            throw;
        }
    }

    private void ChangeQuest()
    {
        string questTypeStr = input_questName.text;
        int questValue = int.Parse(input_questValue.text);

        try
        {
            // The quest name field holds the enum's integer value, not a name: "2" casts to
            // QuestType 2, and a non-numeric entry throws and shows the toast.
            MoneyQuest.Get().ChangeQuest((MoneyQuest.QuestType)int.Parse(questTypeStr), questValue);
        }
        catch (Exception)
        {
            FPSCommon.Get().Toast("参数不正确");
            throw;
        }
    }

    private void CloseSelf()
    {
        UIManager.Get().hide(UIName.UIDEBUG);
    }


    private void updateShow()
    {
        // The Text is looked up on the button's own GameObject, not on a child; with jinbi 500 the
        // label ends in "500".
        btn_addjinbi.gameObject.GetComponent<Text>().text = "加金币 " + jinbi;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void addgbb()
    {
        GameGlobal.Get().PGameCurrency.AddCurrency(GameCurrency.CurrencyType.GGB, 100);
    }   

    private void addjinbi()
    {
        GameGlobal.Get().PGameCurrency.AddCurrency(GameCurrency.CurrencyType.Gold, jinbi);

    }

    private void qingdang()
    {
        // After the wipe, one CurrencyUpdate event is posted for each of Gold, HongBao, GGB and
        // Energy, so listeners for each type redraw from the reset data.
        GameGlobal.Get().PRecordManager.ResetAllData();
        CustomEventManager.Instance().PostEvent(CustomEventId.CurrencyUpdate, new object[] { GameCurrency.CurrencyType.Gold });
        CustomEventManager.Instance().PostEvent(CustomEventId.CurrencyUpdate, new object[] { GameCurrency.CurrencyType.HongBao });
        CustomEventManager.Instance().PostEvent(CustomEventId.CurrencyUpdate, new object[] { GameCurrency.CurrencyType.GGB });
        CustomEventManager.Instance().PostEvent(CustomEventId.CurrencyUpdate, new object[] { GameCurrency.CurrencyType.Energy });
    }   
}
