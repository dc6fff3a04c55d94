/*
 * Shows the final amount of a granted award with a gold or red-packet icon. It shows the native ad
 * while open and hides it when closed. Confirming hides the window and runs the guide check.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIMoneyShow : UIBase
{
    public Button btn_yes;
    public Image img_icon;
    public Text txt_value;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void onShow()
    {
        base.onShow();
        MoneyADUtil.Get().ShowNative();
    }

    protected override void onHide()
    {
        base.onHide();
        MoneyADUtil.Get().HideNative();
    }

    /// <summary>
    /// The value is shown with float.ToString, so 12.5 displays as "12.5".
    /// </summary>
    public void Setup(GameCurrency.CurrencyType type, float value)
    {
        txt_value.text = value.ToString();
        if (type == GameCurrency.CurrencyType.Gold)
        {
            img_icon.sprite = MoneyUtil.GetSpriteForCache(SpriteManager.SpriteName.gold);
        }
        else
        {
            img_icon.sprite = MoneyUtil.GetSpriteForCache(SpriteManager.SpriteName.hongbao);
        }
    }

    public void OnBtnYes()
    {
        UIManager.Get().hide(UIName.UIMoneyShow);
        MoneyEvent.Get().CheckGuide();
    }

}
