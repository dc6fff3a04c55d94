/*
 * Shows a HongBao award: onShow restarts the idle animation and the claim listener, and a tap
 * plays the opening animation and, 1.05 seconds later, hands the amount from SetMoney to the award
 * manager and opens UIMoneyAward.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;

public class UIHongBao : UIBase {
    public Animation ani_hongbao;
    public Button btn_ling;

    public float money = 0;

    protected override void onShow() {
        ani_hongbao.Play("hongbao_idle");
        // The panel is shown again for each packet: one click handler, not one more per show.
        btn_ling.onClick.RemoveAllListeners();
        btn_ling.onClick.AddListener(delegate () {
            lingqu();
        });
    }

    public void SetMoney(float money) {
        this.money = money;
    }

    private void lingqu() {
        ani_hongbao.Play("hongbao_kai");
        GameGlobal.Get().PTimer.addTimer(1.05f, true, delegate () {
            UIManager.Get().hide(UIName.UIHongBao);
            MoneyAwardManager.Get().prepareAward(GameCurrency.CurrencyType.HongBao, money, 1);
            UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward).Setup("红包奖励", "");
            // Cleared after paying, so the next show pays 0 unless SetMoney is called again.
            money = 0;
        });
    }
}
