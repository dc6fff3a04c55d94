/*
 * Loading screen: while it is shown, Update loads and pools one listed resource per frame and
 * moves the fill bar, and the level loader can also push progress through OnLoadLevel. After the
 * last resource it waits for forceTip, login data, user data and a short minimum time, then posts
 * LoadPrefabSuccess once. Login goes through the Android bridge on Android and an HTTP login
 * elsewhere.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UILoading : UIBase {
    public Image img_slider;

    public int index = 0;
    public bool loading = true;

    private string[] RESES = {
        "Money/img/gold",
        "Money/img/hongbao",
        "Money/img/tixianItem",
        "Money/img/tixianItemSelected",
        "UI/Money/UIMoneyRainItem",
        "UI/UITixianNextDayItem",
        "FX/Effect_hongbaobaozha",
        "FX/Coin_01",
    };

    /// <summary>
    /// Taken when the panel object is created, not on each show.
    /// </summary>
    private long _startTime = MoneyUtil.GetUnixTimeStamp();

    protected override void onShow() {
        base.onShow();
        img_slider.fillAmount = 0;
        setSound(false);
        // Paired with the removal in onHide, so repeated shows do not add duplicate handlers.
        GameGlobal.Get().PWorld.GetModule<ModGame>().OnLoadLevel += UpdateValue;

        if (Application.platform == RuntimePlatform.Android) {
            MoneyGames.Get().userDataLoading = true;
            SendOrder2Android.Get().GetCustomerUserId();
        }
        else {
            MoneyHttp.Get().SendLogin("000000", LoginCallBack);
        }
    }

    protected override void onHide() {
        base.onHide();
        GameGlobal.Get().PWorld.GetModule<ModGame>().OnLoadLevel -= UpdateValue;
    }

    public void UpdateValue(int value) {
        img_slider.fillAmount = value / 100.0f;
    }

    private void LoginCallBack(MoneyHttp.ResponseLoginData data) {
        if (data != null) {
            MoneyGames.Get().loginData = data;
        } else {
            FPSCommon.Get().Toast("用户登录失败，请检查网络连接");
        }
    }

    protected override void Update() {
        if (loading && index >= RESES.Count())
        {
            if (!GameGlobal.Get().PRecordManager.GetGameData().forceTip)
            {
                return;
            }
            if (MoneyGames.Get().loginData == null)
            {
                return;
            }
            if (MoneyGames.Get().userDataLoading)
            {
                return;
            }

            // The timestamps must differ by more than 1, so the screen is held for at least two
            // ticks of GetUnixTimeStamp after creation.
            if (MoneyUtil.GetUnixTimeStamp() - _startTime > 1) {
                // Cleared first, so the event is posted only once.
                loading = false;
                CustomEventManager.Instance().PostEvent(CustomEventId.LoadPrefabSuccess, new object[] { });

                //预加载配置表,防止主线程卡住
                var moneyAwards = JsonReader.Get().ReadConfigs<JsonModels.MoneyAwardType>();
                var t_moneyAwards = JsonReader.Get().ReadConfigs<JsonModels.MoneyAwardType>();
                if (moneyAwards == t_moneyAwards) {
                    Debug.Log("success");
                }
            }
        } else if (loading) {
            string path = RESES[index];
            GameObject go = buffet.CacheCenter.Instance().LoadGameRes(path);
            buffet.CacheCenter.Instance().InitResPool(path, go);
            index += 1;
            // Integer math maps the eight resources onto 5–95: after the first the bar is 5 + 90/8
            // = 16, after the last 95.
            UpdateValue(5 + (90 * this.index / RESES.Count()));
        }
    }
}
