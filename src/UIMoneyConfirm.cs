/*
 * Shows a yes/no dialog with custom texts. On yes it runs a caller-supplied action and then
 * closes. It shows the native ad while open and hides it on close.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIMoneyConfirm : UIBase
{
    public Button btn_yes;
    public Button btn_no;
    public Text txt_value;

    private Action _callback_yes;

    protected override void Awake()
    {
        base.Awake();
        InitComponent();
    }

    protected override void onShow()
    {
        base.onShow();
        // The action is cleared on every show, so Setup has to be called after show to attach one.
        _callback_yes = null;
        MoneyADUtil.Get().ShowNative();
    }

    protected override void onHide()
    {
        base.onHide();
        MoneyADUtil.Get().HideNative();
    }

    public void Setup(string text, string yesText, string noText, Action callback)
    {
        txt_value.text = text;
        // Each button's label is found through a child object named "Text".
        btn_yes.transform.Find("Text").GetComponent<Text>().text = yesText;
        btn_no.transform.Find("Text").GetComponent<Text>().text = noText;
        _callback_yes = callback;
    }

    private void InitComponent()
    {
        btn_yes.onClick.AddListener(() =>
        {
            // The action runs before the dialog hides itself.
            _callback_yes();
            CloseWindow();
        });
        btn_no.onClick.AddListener(() =>
        {
            CloseWindow();
        });
    }

    private void CloseWindow()
    {
        UIManager.Get().hide(UIName.UIMoneyConfirm);
    }

}
