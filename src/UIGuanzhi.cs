/*
 * Promotion panel: it shows the current and next rank names, the points against the current rank's
 * target, and a highlight placed on the current row of a list of rank names. Promoting goes
 * through a rewarded ad at most levels, but at level 13 it spends points directly and opens
 * UIShengGuanZhuanPan. The panel refreshes on the ShengGuan event, registered in Start and removed
 * in OnDestroy.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class UIGuanzhi : UIBase {
    public Button btn_close;
    public Button btn_jinsheng;
    public Button btn_info;
    public Button btn_info_close;

    public Text lbl_cur;
    public Text lbl_next;
    public Text lbl_cost;

    public GameObject obj_info;
    public GameObject cur_bg;

    protected override void Start() {


        CustomEventManager.Instance().RegisterEvent(CustomEventId.ShengGuan, onShengGuan);

        btn_close.onClick.AddListener(delegate () {
            UIManager.Get().hide(UIName.UIGuanZhi);
        });

        btn_jinsheng.onClick.AddListener(delegate () {
            jinsheng();
        });

        btn_info.onClick.AddListener(delegate () {
            obj_info.SetActive(true);
        });

        btn_info_close.onClick.AddListener(delegate () {
            obj_info.SetActive(false);
        });

        obj_info.SetActive(false);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        CustomEventManager.Instance().UnRegisterEvent(CustomEventId.ShengGuan, onShengGuan);
    }

    protected override void onShow() {
        // Fills the labels gz1 to gz14 from configs keyed "1" to "14", so a child and a config are
        // expected for each of the 14 ranks.
        for(int i = 1;i<15;i++) {
            Transform trans = obj_info.transform.Find("gz" + i);
            var config = JsonReader.Get().ReadConfigs<JsonModels.PromotionConfig>(i.ToString());
            trans.GetComponent<Text>().text = config.name;
        }

        updateInfo();
    }

    private void updateInfo() {
        int cur_level = GameGlobal.Get().PRecordManager.GetGameData().promotionLevel;
        var cur_config = JsonReader.Get().ReadConfigs<JsonModels.PromotionConfig>(cur_level.ToString());
        var next_config = JsonReader.Get().ReadConfigs<JsonModels.PromotionConfig>((cur_level + 1).ToString());
        lbl_cur.text = cur_config.name;
        lbl_next.text = next_config.name;
        lbl_cost.text = GameGlobal.Get().PRecordManager.GetGameData().promotionPoint.ToString() + "/" + cur_config.target.ToString();

        // Rows are 30 units apart starting at y −69: level 1 sits at −69, level 3 at −129.
        cur_bg.transform.localPosition = new Vector3(0, -69 - ((cur_level - 1) * 30), 0);
    }


    private void jinsheng() {
        int cur_level = GameGlobal.Get().PRecordManager.GetGameData().promotionLevel;
        if (cur_level == 13) {
            var cur_config = JsonReader.Get().ReadConfigs<JsonModels.PromotionConfig>(cur_level.ToString());
            // The target is stored as text and parsed here; with 120 points and target "100", 100
            // is spent, leaving 20, and saved before UIShengGuanZhuanPan opens.
            if (GameGlobal.Get().PRecordManager.GetGameData().promotionPoint >= int.Parse(cur_config.target)) {
                GameGlobal.Get().PRecordManager.GetGameData().promotionPoint -= int.Parse(cur_config.target);
                GameGlobal.Get().PRecordManager.SaveGameData();

                UIManager.Get().show(UIName.UIShengGuanZhuanPan);

                updateInfo();
            } else {
                FPSCommon.Get().Toast("晋升失败。");
            }
        } else {
            // The upgrade runs only if the ad reports success; a failed ad shows nothing, while a
            // failed upgrade shows a toast.
            MoneyADUtil.Get().ShowAD(MoneyADUtil.SceneId.等级红包, delegate (bool success) {
                if (success) {
                    if (MoneyGames.Get().PromotionUpgrade()) {
                        updateInfo();
                    } else {
                        FPSCommon.Get().Toast("晋升失败。");
                    }
                }
            });
        }
    }



    private void onShengGuan(object[] all_params) {
        updateInfo();
    }
}
