/*
 * Panel offering the current level's gold_video reward: the ad button plays a rewarded ad and, on
 * success, grants it through MoneyGames and closes.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class UILingYuanBao : UIBase {
    public Toggle tg_ad;
    public Text lbl_yuanbao;
    public Button btn_close;
    public Button btn_ad;

    protected override void Start() {
        btn_close.onClick.AddListener(delegate () {
            CloseSelf();
        });

        btn_ad.onClick.AddListener(delegate () {
            showAD();
        });

        updateShow();
    }

    // The panel is kept between shows: the amount is the current level's.
    protected override void onShow() {
        base.onShow();
        updateShow();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // The banner is hidden only when the panel is destroyed, not on each hide.
        SendOrder2Android.Get().HideBanner();
    }

    private void updateShow() {
        MoneyData data = MoneyGames.Get().GetLevelConfig().gold_video;
        lbl_yuanbao.text = data.getShowLabel();
    }

    private void showAD() {
        if (tg_ad.isOn) {
            // Set before the ad plays, so the auto choice stays on even if the ad then fails.
            MoneyGames.Get().SetAutoLingyuanbao();
        }
        MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.金币不足, SendAward);
    }

    private void SendAward(bool success) {
        if (success) {
            // Only a successful ad pays; otherwise the panel stays open for another try.
            MoneyGames.Get().Lingyuanbao();
            CloseSelf();
        }
    }

    private void CloseSelf() {
        UIManager.Get().hide(UIName.UILingYuanBao);
    }
}
