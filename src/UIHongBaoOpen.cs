using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Envelope screen that may require an ad before paying out, depending on the guide state and the
/// ad scene.
/// </summary>
public class UIHongBaoOpen : UIBase {
    public Animation ani_hongbao;
    public Button btn_close;
    public Button btn_ling;
    public Text lbl_hongbao;

    public float money = 0;
    public MoneyADUtil.SceneId ad;

    private System.Action _callback;

    protected override void onShow() {
        ani_hongbao.Play("kaihongbao");
        // The panel is shown again for each packet: one listener each, not one more per show.
        btn_ling.onClick.RemoveAllListeners();
        btn_close.onClick.RemoveAllListeners();
        btn_ling.onClick.AddListener(delegate () {
            lingqu();
        });

        btn_close.onClick.AddListener(delegate () {
            UIManager.Get().hide(UIName.UIHongBaoOpen);
        });

        // Closing is disabled until the guide is finished, forcing the player to claim.
        btn_close.gameObject.SetActive(MoneyGuide.Get().CheckGuideOver());
    }

    public void SetCallBack(System.Action callback) {
        _callback = callback;
    }

    public void SetMoney(float money) {
        this.money = money;
        lbl_hongbao.text = money.ToString();
    }

    public void SetAD(MoneyADUtil.SceneId ad) {
        this.ad = ad;
    }

    private void lingqu() {
        // Ads are skipped during the guide or when the scene is NoAD, paying immediately.
        if (MoneyGuide.Get().CheckGuideOver() && ad != MoneyADUtil.SceneId.NoAD) {
            MoneyADUtil.Get().ShowAD(ad, delegate (bool success) {
                if (success) {
                    UIManager.Get().hide(UIName.UIHongBaoOpen);
                    MoneyAwardManager.Get().prepareAward(GameCurrency.CurrencyType.HongBao, money, 1);
                    UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward).Setup("红包奖励", "");
                    money = 0;
                    // Paid after the ad: resets and calls back now.
                    ad = MoneyADUtil.SceneId.NoAD;
                    if (_callback != null) {
                        _callback();
                        _callback = null;
                    }
                }
            });
            // A failed or skipped ad pays nothing and keeps the ad for the next tap.
            return;
        } else {
            UIManager.Get().hide(UIName.UIHongBaoOpen);
            MoneyAwardManager.Get().prepareAward(GameCurrency.CurrencyType.HongBao, money, 1);
            UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward).Setup("红包奖励", "");
            money = 0;
        }

        // Paid without an ad: resets and calls back right away.
        ad = MoneyADUtil.SceneId.NoAD;
        if (_callback != null) {
            _callback();
            _callback = null;
        }
    }
}
