/*
 * Shows level-based red-packet rewards at levels 15, 30 and 45, a slider for the player's level,
 * and an entry to the level-50 cash-out panel. tixianLevelGet stores the highest level tier
 * already claimed. OnBtnAward claims tiers in order, adds the tier's red-packet amount and saves.
 * It then calls UpdateInfo, which hides buttons and positions the slider.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UITixianLevel : UIBase
{
    public Button btn_15_1, btn_15_2, btn_30_1, btn_30_2, btn_45_1, btn_45_2, btn_50, btn_how;
    public Slider slider;
    public Text txt_level, txt_over_15, txt_over_30, txt_over_45;
    protected override void Start()
    {
        base.Start();
    }

    protected override void onShow()
    {
        base.onShow();
        UpdateInfo();
    }

    protected override void onHide()
    {
        base.onHide();
    }

    public void OnBtnAward(string targetId)
    {
        // finishId is the last claimed tier, such as 15 after the first claim; a tier at or below
        // it is ignored, so each tier pays once.
        int finishId = GameGlobal.Get().PRecordManager.GetGameData().tixianLevelGet;

        if (finishId < int.Parse(targetId))
        {
            if (targetId == "15")
            {
                GameGlobal.Get().PGameCurrency.AddCurrency(GameCurrency.CurrencyType.HongBao, 2.88f);
            }
            else if (targetId == "30")
            {
                // Tiers 30 and 45 require the tier before them to be claimed first.
                if (finishId < 15)
                {
                    FPSCommon.Get().Toast("请先领取前一档位的奖励");
                    return;
                }
                GameGlobal.Get().PGameCurrency.AddCurrency(GameCurrency.CurrencyType.HongBao, 6.88f);
            }
            else if (targetId == "45")
            {
                if (finishId < 30)
                {
                    FPSCommon.Get().Toast("请先领取前一档位的奖励");
                    return;
                }
                GameGlobal.Get().PGameCurrency.AddCurrency(GameCurrency.CurrencyType.HongBao, 8.88f);
            }
            // The tier number itself is stored, so later checks compare against 15, 30 or 45.
            GameGlobal.Get().PRecordManager.GetGameData().tixianLevelGet = int.Parse(targetId);
            GameGlobal.Get().PRecordManager.SaveGameData();
            UpdateInfo();
        }
    }

    public void OnBtnToast(string targetLevel)
    {
        FPSCommon.Get().Toast("升到" + targetLevel + "级可领取现金红包奖励");
    }

    private void UpdateInfo()
    {
        int getStatus = GameGlobal.Get().PRecordManager.GetGameData().tixianLevelGet;
        int playerLv = GameGlobal.Get().PRecordManager.GetPlayerData().level;
        txt_level.text = playerLv.ToString();
        // The first button of each tier is hidden once that tier is claimed.
        if (getStatus >= 15)
        {
            btn_15_1.gameObject.SetActive(false);
        }
        if (getStatus >= 30)
        {
            btn_30_1.gameObject.SetActive(false);
        }
        if (getStatus >= 45)
        {
            btn_45_1.gameObject.SetActive(false);
        }


        // The slider is piecewise. Each 15-level span covers 50 units from its start (0, 40 and
        // 130), and levels 45 to 50 cover 50 units from 215. For example, level 20 gives 40 +
        // 5/15*50 ≈ 56.7. From level 50 on, the slider is left as it is.
        if (playerLv < 15)
        {
            slider.value = 0;
        }
        else if (playerLv < 30)
        {
            // The second button of each tier is hidden once the player's level reaches that tier.
            btn_15_2.gameObject.SetActive(false);
            slider.value = 40 + (playerLv - 15) / 15f * 50;
        }
        else if (playerLv < 45)
        {
            btn_15_2.gameObject.SetActive(false);
            btn_30_2.gameObject.SetActive(false);
            slider.value = 130 + (playerLv - 30) / 15f * 50;
        }
        else if (playerLv < 50)
        {
            btn_15_2.gameObject.SetActive(false);
            btn_30_2.gameObject.SetActive(false);
            btn_45_2.gameObject.SetActive(false);
            slider.value = 215 + (playerLv - 45) / 5f * 50;
        }
        else
        {
            btn_15_2.gameObject.SetActive(false);
            btn_30_2.gameObject.SetActive(false);
            btn_45_2.gameObject.SetActive(false);
        }
    }

    public void OnBtnClose()
    {
        UIManager.Get().hide(UIName.UITixianLevel);
    }

    public void OnBtn50()
    {
        // The level-50 panel opens only from level 50; below that, a toast states the requirement.
        if (GameGlobal.Get().PRecordManager.GetPlayerData().level < 50)
        {
            FPSCommon.Get().Toast("达到50级 即可领取现金奖励");
            return;
        }

        UIManager.Get().show(UIName.UITixianLevel50);
    }
}
