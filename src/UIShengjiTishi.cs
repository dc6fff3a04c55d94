/*
 * Level-up notice panel that stays blank until a FangziShengji event arrives; onShow registers the
 * handler and OnDestroy removes it. The handler darkens the mask and fills the house, wife and
 * rank text from saved game data and configs. It then drives a timed sequence of scroll and notice
 * animations. At five seconds it hides itself and hands off to a gold award window.
 */
using UnityEngine;
using DragonBones;
using UnityEngine.UI;

public class UIShengjiTishi : UIBase
{
    public UnityArmatureComponent _juan_zhou;
    public Animation _tishi_cmp;
    public XiaoRen _xiaoren;
    public Image _fangzi;
    public Wife _wife;

    public Text lbl_fangzi;
    public Text lbl_laopo;
    public Text lbl_guanzhi;

    public Image img_mask;
    public GameObject content;

    protected override void onShow()
    {
        CustomEventManager.Instance().RegisterEvent(CustomEventId.FangziShengji, onFangziShengji);
        img_mask.color = new Color(0, 0, 0, 0);
        content.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        CustomEventManager.Instance().UnRegisterEvent(CustomEventId.FangziShengji, onFangziShengji);
    }

    private void onFangziShengji(object[] all_params)
    {
        // A value of 150 out of 255 gives the mask about 59% opacity.
        img_mask.color = new Color(0, 0, 0, 150f / 255f);
        content.SetActive(true);
        _xiaoren.ShowXiaoRen();
        var config = MoneyGames.Get().GetLevelConfig();
        if ("" != GameGlobal.Get().PRecordManager.GetGameData().wifeShowing && GameGlobal.Get().PRecordManager.GetGameData().wifeShowing != null)
        {
            var wife_config = JsonReader.Get().ReadConfigs<JsonModels.WifeConfig>(GameGlobal.Get().PRecordManager.GetGameData().wifeShowing);
            lbl_laopo.text = wife_config.name;
            _wife.ShowWife(wife_config, false);
        }
        else
        {
            // When no wife is on display, the figure and its label are hidden by setting their
            // scale to zero rather than by SetActive.
            _wife.transform.localScale = Vector3.zero;
            lbl_laopo.transform.localScale = Vector3.zero;
        }
        lbl_fangzi.text = config.house;
        var lv = GameGlobal.Get().PRecordManager.GetGameData().promotionLevel;
        var promotionConfig = JsonReader.Get().ReadConfigs<JsonModels.PromotionConfig>(lv.ToString());
        lbl_guanzhi.text = promotionConfig.name;

        // The house image follows the current level config index, and SetNativeSize then resizes
        // the Image to match that sprite.
        var path = $"image/building/fangzi-{MoneyUtil.GetLvConfigIndex()}";
        _fangzi.sprite = Resources.Load<Sprite>(path);
        _fangzi.SetNativeSize();


        // Timeline from the event: the first scroll animation plays at once, the next at 0.1 s,
        // the notice at 1.5 s, the last scroll at 3.5 s and the award hand-off at 5 s.
        _juan_zhou.animation.Play("guan");

        GameGlobal.Get().PTimer.addTimer(0.1f, true, () =>
        {
            _juan_zhou.animation.Play("dakai");
        });

        GameGlobal.Get().PTimer.addTimer(1.5f, true, () =>
        {
            _tishi_cmp.Play("shengjitishi");
        });

        GameGlobal.Get().PTimer.addTimer(3.5f, true, () =>
        {
            _juan_zhou.animation.Play("kai");
        });

        GameGlobal.Get().PTimer.addTimer(5.0f, true, () =>
        {
            UIManager.Get().hide(UIName.UIShengjiTishi);
            // config was read when the event fired, so the gold amount is that level's
            // gold_reward.
            MoneyAwardManager.Get().prepareAward(GameCurrency.CurrencyType.Gold, float.Parse(config.gold_reward), 2, 2);
            var win = UIManager.Get().show<UIMoneyAward>(UIName.UIMoneyAward);
            win.SetCallBack(() =>
                {
                    // When the award window's callback runs, the UIDianBaoXiang panel opens only
                    // for players at level 3 or higher.
                    if (GameGlobal.Get().PRecordManager.GetPlayerData().level >= 3)
                    {
                        UIManager.Get().show(UIName.UIDianBaoXiang);
                    }
                });
        });
    }
}
