/*
 * Shows a prepared currency award and lets the player claim it, either directly or through a
 * rewarded video. onShow reads the pending award from MoneyAwardManager, hides every button, and
 * after a 2-second timer ShowBtn reveals the buttons that match the currency type and videoType.
 * Callers can add a description, an auto-close countdown and a callback after the window is shown.
 * Claiming goes through GetAward, which sends the award, runs the callback, closes the window, and
 * then either opens UIMoneyShow or runs the guide check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMoneyAward : UIBase
{
    public Button btn_close;
    public Button btn_gold;
    public Button btn_money;
    public Button btn_goldFree;
    public Button btn_goldVideo;
    public Button btn_moneyVideo;
    public Image img_icon;
    public Text txt_value;
    public Text txt_descpribe;
    public Text txt_title;
    public GameObject timeSpace;
    public GameObject btnFree;
    public Text txt_time;

    private Action _callback;
    /// <summary>
    /// autoClose and timeCount drive the countdown in Update. showConfirm makes the close button
    /// ask for confirmation first.
    /// </summary>
    private bool autoClose = false;
    private float timeCount;
    private bool showConfirm = false;
    private MoneyAwardManager.MoneyAward _award;
    private float _finalValue;

    protected override void Awake()
    {
        base.Awake();
        InitComponent();
    }

    protected override void onShow()
    {
        base.onShow();
        HideAll();
        // The amount shown is the prepared number. The value actually granted is only known later,
        // from SendAward.
        _award = MoneyAwardManager.Get().GetPreAward();
        txt_value.text = _award.number.ToString();
        showConfirm = false;
        MoneyTimerMgr.Instance.AddTimer("UIMoneyAward btn", 2f, ShowBtn);
        if (_award.type == GameCurrency.CurrencyType.Gold)
        {
            img_icon.sprite = MoneyUtil.GetSpriteForCache(SpriteManager.SpriteName.gold);
            txt_title.text = "恭喜获得元宝";
        }
        else
        {
            img_icon.sprite = MoneyUtil.GetSpriteForCache(SpriteManager.SpriteName.hongbao);
            txt_title.text = "恭喜获得红包";
        }
        MoneyADUtil.Get().ShowNative();
        buffet.FxManager.Instance().PlayAsChild("FX/Coin_01", transform, new Vector3(0, 683, 0), Quaternion.Euler(180, 0, 0),2f);
    }

    protected override void onHide()
    {
        base.onHide();
    }

    /// <summary>
    /// An empty title keeps the title that onShow chose from the currency type.
    /// </summary>
    public void Setup(string descpribe, string title = "")
    {
        txt_descpribe.text = descpribe;
        if (title != "")
        {
            txt_title.text = title;
        }
    }

    /// <summary>
    /// Shows the countdown and starts it. A value of 5, for example, closes the window about 5
    /// seconds later through Update.
    /// </summary>
    public void SetTimeOut(long time)
    {
        timeSpace.SetActive(true);
        timeCount = time;
        autoClose = true;
    }

    public void SetCallBack(Action callback)
    {
        _callback = callback;
    }

    private void InitComponent()
    {
        btn_close.onClick.AddListener(() =>
        {
            CheckClose();
        });
        btn_gold.onClick.AddListener(() =>
        {
            GetAward(false);
        });
        btn_money.onClick.AddListener(() =>
        {
            GetAward(false);
        });
        btn_goldFree.onClick.AddListener(() =>
        {
            GetAward(false);
        });
        btn_goldVideo.onClick.AddListener(() =>
        {
            ShowVideo();
        });
        btn_moneyVideo.onClick.AddListener(() =>
        {
            ShowVideo();
        });
        timeSpace.SetActive(false);
    }

    private void HideAll()
    {
        btn_close.gameObject.SetActive(false);
        btn_gold.gameObject.SetActive(false);
        btn_money.gameObject.SetActive(false);
        btn_goldFree.gameObject.SetActive(false);
        btn_goldVideo.gameObject.SetActive(false);
        btn_moneyVideo.gameObject.SetActive(false);
    }

    /// <summary>
    /// The callback runs before CloseWindow, which clears it. A positive granted value opens
    /// UIMoneyShow unless videoType is 1, and an interstitial follows only when no ad was watched.
    /// Otherwise the native ad is hidden and the guide check runs.
    /// </summary>
    private void GetAward(bool adSuccess)
    {
        _finalValue = MoneyAwardManager.Get().SendAward(adSuccess);
        if (_callback != null)
        {
            _callback();
        }
        CloseWindow();
        if (_finalValue > 0 && _award.videoType != 1)
        {
            UIMoneyShow ui = UIManager.Get().show<UIMoneyShow>(UIName.UIMoneyShow);
            ui.Setup(_award.type, _finalValue);
            if (!adSuccess)
            {
                MoneyADUtil.Get().ShowInters();
            }
        }
        else
        {
            MoneyADUtil.Get().HideNative();
            MoneyEvent.Get().CheckGuide();
        }
    }

    /// <summary>
    /// GetAward is passed as the ad callback, so the ad result reaches it as adSuccess.
    /// </summary>
    private void ShowVideo()
    {
        MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.通用奖励翻倍, GetAward, false);
    }

    private void CloseWindow()
    {
        timeSpace.SetActive(false);
        autoClose = false;
        // Clearing the callback and the text stops a later show from reusing them.
        _callback = null;
        txt_descpribe.text = "";
        UIManager.Get().hide(UIName.UIMoneyAward);
    }

    /// <summary>
    /// When showConfirm is set, the close button opens UIMoneyConfirm, whose confirm action closes
    /// this window.
    /// </summary>
    private void CheckClose()
    {
        if (showConfirm)
        {
            ShowConfirm();
            return;
        }
        MoneyADUtil.Get().HideNative();
        CloseWindow();
    }

    private void ShowConfirm()
    {
        UIMoneyConfirm ui = UIManager.Get().show<UIMoneyConfirm>(UIName.UIMoneyConfirm);
        ui.Setup("确认继续操作吗？", "坚持继续", "还是算了", () =>
        {
            CloseWindow();
        });
    }

    protected override void Update()
    {
        base.Update();
        if (autoClose)
        {
            // The displayed seconds are floored, so 4.98 shows "4". The window closes on the first
            // frame where the time reaches zero or below.
            timeCount -= Time.deltaTime;
            txt_time.text = Mathf.FloorToInt(timeCount).ToString();
            if (timeCount <= 0)
            {
                MoneyADUtil.Get().HideNative();
                CloseWindow();
            }
        }
    }

    /// <summary>
    /// For gold: videoType 1 shows only btn_gold, 2 shows the free and video buttons, and any other
    /// value shows video and close. For other currencies: 3 shows only the video button, 2 adds
    /// close, and both 2 and 3 turn on confirmation. 1 shows only btn_money, and any other value
    /// shows no button.
    /// </summary>
    private void ShowBtn()
    {
        FixBtnFree();
        if (_award.type == GameCurrency.CurrencyType.Gold)
        {
            if (_award.videoType == 1)
            {
                btn_gold.gameObject.SetActive(true);
            }
            else if (_award.videoType == 2)
            {
                btn_goldFree.gameObject.SetActive(true);
                btn_goldVideo.gameObject.SetActive(true);
            }
            else
            {
                btn_goldVideo.gameObject.SetActive(true);
                btn_close.gameObject.SetActive(true);
            }
            return;
        }

        if (_award.videoType == 3)
        {
            btn_moneyVideo.gameObject.SetActive(true);
            showConfirm = true;
        }
        else if (_award.videoType == 2)
        {
            btn_moneyVideo.gameObject.SetActive(true);
            btn_close.gameObject.SetActive(true);
            showConfirm = true;
        }
        else if (_award.videoType == 1)
        {
            btn_money.gameObject.SetActive(true);
        }
    }

    private void FixBtnFree()
    {
        // ratio is about 1.3333, and 750 / ratio truncates to 562, so btnFree sits at y = 562 -
        // 683 = -121.
        float ratio = 1000 / 750.0f;
        int desY = (int)(750 / ratio);
        btnFree.transform.localPosition = new Vector3(0, desY - 683, 0);
    }

}
